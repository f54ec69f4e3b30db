/*
 * Provides a fixed list of two sexes with ids 1 and 2. Each name is read from the translation
 * service by its resource key and then title-cased with the current culture.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using LgService;
using LgValidation;
using Selsalio.Arquitetura.Model;
using Selsalio.Arquitetura.Specifications;
using LgUtil;
using LgModel;
using LgVModel;
using LgEntidades;
using LgInfraServico;
using LgEnumeradores;
using Selsalio.Arquitetura.Interfaces;
using Selsalio.Arquitetura.Extensions;

using br.ixvanor.produto.core.dominio.Core.ObjetosValor;

namespace LgService
{
    public class SexoService : Selsalio.Arquitetura.Services.TransactionalService
    {

        [ExcludeFromCodeCoverage]
        protected virtual TraducaoService TraducaoService => null;
        
        /// <summary>
        /// A new list is built on every call, which costs two translation lookups each time.
        /// UsuarioService.TratarPerfilSexo calls this once for each requested id.
        /// </summary>
        public List<Sexo> List()
        {
            return new List<Sexo> {
                new Sexo
                {
                    // UsuarioService matches incoming sex filter ids against these two ids. Any
                    // other id becomes an empty name there.
                    Id = 1,
                    Nome = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(TraducaoService.ObtenhaResource("masculino"))
                },
                new Sexo
                {
                    Id = 2,
                    Nome = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(TraducaoService.ObtenhaResource("feminino")) 
                }
            };
        }
    }
}
