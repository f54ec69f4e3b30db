/*
 * Filters ConteudoBaseRestritoPara rows to those whose IdPublicoAlvo equals the value set by
 * DefineParameters, and orders them by IdConteudoBase. DefineParameters must be called before
 * Where; otherwise IdPublicoAlvo keeps its default of 0 and only rows with that id match.
 */
using LgModel;
using selsalio.infraestrutura.especificacoes;
using System.Linq;

namespace LgEspecificacoes
{
    public class ConteudoBaseRestritoParaPorIdPublicoAlvoSpec
        : LgFullSpecification<ConteudoBaseRestritoPara>
    {
        private int IdPublicoAlvo { get; set; }
        public ConteudoBaseRestritoParaPorIdPublicoAlvoSpec DefineParameters(int idDoPublicoAlvo)
        {
            IdPublicoAlvo = idDoPublicoAlvo;
            return this;
        }

        public override IQueryable<ConteudoBaseRestritoPara> Where(IQueryable<ConteudoBaseRestritoPara> query)
        {
            return query.Where(x => x.IdPublicoAlvo == IdPublicoAlvo);
        }

        public override IOrderedQueryable<ConteudoBaseRestritoPara> Order(IQueryable<ConteudoBaseRestritoPara> query)
        {
            return query.OrderBy(x => x.IdConteudoBase);
        }
    }
}
