/*
 * Base for specifications that project an entity to another type, adding language helpers. The
 * current language is the first Idioma whose Sigla equals CultureInfo.CurrentCulture.Name,
 * ignoring case, such as "pt-BR". The default language is simply the first Idioma returned.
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
    public abstract class LgFullSelectSpecification<TE, TO> : LgSelectSpecification<TE, TO> where TE : BaseEntity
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
        /// Each read runs the query again. If no Idioma matches the culture, IdiomaCorrente is null
        /// and this throws NullReferenceException.
        /// </summary>
        public int IdiomaCorrenteId { get { return IdiomaCorrente.Id; } }
        public int IdiomaPadraoId { get { return IdiomaPadrao.Id; } }
    }
}
