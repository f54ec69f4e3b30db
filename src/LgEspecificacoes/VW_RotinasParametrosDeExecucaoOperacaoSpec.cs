/*
 * Searches VW_RotinasParametrosDeExecucaoOperacao rows by a single term and lists them with the
 * newest DataUltimaAtualizacao first.
 */
using Selsalio.Arquitetura.Specifications;
using LgModel;
using System.Linq;

namespace LgEspecificacoes
{
    public class VW_RotinasParametrosDeExecucaoOperacaoSpec : LgSpecification<VW_RotinasParametrosDeExecucaoOperacao>
    {
        string Termo;
        public VW_RotinasParametrosDeExecucaoOperacaoSpec DefinaPatametros(string _termo = "")
        {
            Termo = _termo;
            return this;
        }
        public override IQueryable<VW_RotinasParametrosDeExecucaoOperacao> Where(IQueryable<VW_RotinasParametrosDeExecucaoOperacao> query)
        {
            if (!string.IsNullOrEmpty(Termo))
            {
                int intTer;
                int.TryParse(Termo, out intTer);
                // Because & binds tighter than ||, a numeric term matches ConteudoId or a
                // TipoOperacao substring, while a non-numeric term or "0" leaves intTer at 0 and
                // disables the ConteudoId test. Example: "42" matches ConteudoId 42 or a
                // TipoOperacao containing "42", but "abc" matches only the substring.
                query = query.Where(rotina => intTer != 0 & rotina.ConteudoId == intTer || rotina.TipoOperacao.Contains(Termo));
            }
            return query;

        }
        public override IOrderedQueryable<VW_RotinasParametrosDeExecucaoOperacao> Order(IQueryable<VW_RotinasParametrosDeExecucaoOperacao> query)
        {
            return query.OrderByDescending(rotina => rotina.DataUltimaAtualizacao);
        }
    }
}
