/*
 * Two query specifications over InscricaoAutomatica records: one matches a content id together
 * with a content type, the other matches a target audience id, and both sort by Id. Each is set up
 * by calling DefineParameters, which stores the filter values on the instance and returns it for
 * chaining, before Where and Order are applied to a query.
 */
using selsalio.infraestrutura.especificacoes;
using LgEnumeradores;
using LgModel;
using System.Linq;

namespace LgEspecificacoes
{
    public class InscricaoAutomaticaPorConteudoSpec : LgFullSpecification<InscricaoAutomatica>
    {
        private int IdConteudo { get; set; }
        public string TipoDeConteudo { get; set; }
        public InscricaoAutomaticaPorConteudoSpec DefineParameters(int idConteudo, EnumTipoConteudoParaOperacao tipoDeConteudo)
        {
            IdConteudo = idConteudo;
            // The enum is kept as its member name because TipoConteudo is compared as text, so
            // rows match on the name and not on the numeric value.
            TipoDeConteudo = tipoDeConteudo.ToString();
            return this;
        }
        public override IQueryable<InscricaoAutomatica> Where(IQueryable<InscricaoAutomatica> query)
        {
            // Both conditions must hold: a row with the right id but another content type is
            // excluded.
            return query.Where(registro => registro.IdConteudo == IdConteudo && registro.TipoConteudo.Equals(TipoDeConteudo));
        }

        public override IOrderedQueryable<InscricaoAutomatica> Order(IQueryable<InscricaoAutomatica> query)
        {
            return query.OrderBy(x => x.Id);
        }
    }

    public class InscricaoAutomaticaPorIdPublicoAlvoSpec : LgFullSpecification<InscricaoAutomatica>
    {
        private int IdPublicoAlvo { get; set; }
        public InscricaoAutomaticaPorIdPublicoAlvoSpec DefineParameters(int idPublicoAlvo)
        {
            IdPublicoAlvo = idPublicoAlvo;
            return this;
        }
        public override IQueryable<InscricaoAutomatica> Where(IQueryable<InscricaoAutomatica> query)
        {
            return query.Where(registro => registro.IdPublicoAlvo == IdPublicoAlvo);
        }

        public override IOrderedQueryable<InscricaoAutomatica> Order(IQueryable<InscricaoAutomatica> query)
        {
            return query.OrderBy(x => x.Id);
        }
    }
}
