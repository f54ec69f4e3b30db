/*
 * Supplies a fixed list of user profiles built in code. The ids run from 1 to 3, each with a
 * constant identifier and a display name taken from translation resources.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Selsalio.Arquitetura.Services;
using LgInfraServico;
using LgModel;

namespace LgService
{
    public class PerfilDeUsuarioService : TransactionalService
    {
        [ExcludeFromCodeCoverage]
        protected virtual TraducaoService TraducaoService { get; }
        
        public List<PerfilDeUsuario> List()
        {
            // A new list is built and three resources are fetched on every call. ToTitleCase
            // follows the current culture, so a resource reading "usuario externo" would display
            // as "Usuario Externo".
            return new List<PerfilDeUsuario>()
            {
                new PerfilDeUsuario() { Id = 1, Nome = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(TraducaoService.ObtenhaResource("administrador")), Identificador = "Administrador" },
                new PerfilDeUsuario() { Id = 2, Nome = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(TraducaoService.ObtenhaResource("usuario")), Identificador = "Usuario"},
                new PerfilDeUsuario() { Id = 3, Nome = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(TraducaoService.ObtenhaResource("usuarioExterno")), Identificador = "UsuarioExterno"}
            };
        }
    }
}
