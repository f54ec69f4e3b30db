/*
 * Base for entity specifications with the same language helpers. The current language matches
 * CultureInfo.CurrentCulture.Name, such as "pt-BR", ignoring case. The default language is the
 * first Idioma returned.
 */
using Selsalio.Arquitetura.Model;
using Selsalio.Arquitetura.Specifications;
using LgEntidades;
using System;
using System.Globalization;
using System.Linq;
using System.Web;

namespace selsalio.infraestrutura.especificacoes
{
    public abstract class LgFullSpecification<TE> : LgSpecification<TE> where TE : BaseEntity
    {
        public Idioma IdiomaCorrente
        {
            get
            {
                return Get<Idioma>().FirstOrDefault(x => x.Sigla.Equals(CultureInfo.CurrentCulture.Name, StringComparison.CurrentCultureIgnoreCase));
            }
        }

        public Idioma IdiomaPadrao
        {
            get
            {
                return Get<Idioma>().FirstOrDefault();
            }
        }

        /// <summary>
        /// Each read runs a new query. If no language matches the current culture, IdiomaCorrente
        /// is null and this throws NullReferenceException.
        /// </summary>
        public int IdiomaCorrenteId { get { return IdiomaCorrente.Id; } }
        public int IdiomaPadraoId { get { return IdiomaPadrao.Id; } }

    }
}
