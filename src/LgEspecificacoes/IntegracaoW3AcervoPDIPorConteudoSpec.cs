/*
 * Selects IntegracaoW3AcervoPDI records tied to one content item, matching the content id against
 * IdTreinamentoExterno and the content type name against TipoTreinamentoExterno, ordered by Id.
 */
using selsalio.infraestrutura.especificacoes;
using LgEnumeradores;
using LgModel;
using LgVModel;
using System.Linq;

namespace LgEspecificacoes
{
    public class IntegracaoW3AcervoPDIPorConteudoSpec : LgFullSpecification<IntegracaoW3AcervoPDI>
    {
        private int IdConteudo { get; set; }
        private string TipoConteudo { get; set; }

        public IntegracaoW3AcervoPDIPorConteudoSpec DefineParameters(int idConteudo, EnumTipoConteudoParaOperacao tipoConteudo)
        {
            IdConteudo = idConteudo;
            // Kept as the enum member name because TipoTreinamentoExterno is compared as text.
            TipoConteudo = tipoConteudo.ToString();
            return this;
        }

        public override IQueryable<IntegracaoW3AcervoPDI> Where(IQueryable<IntegracaoW3AcervoPDI> query)
        {
            var listaPeD = query
                .Where(registro => registro.IdTreinamentoExterno == IdConteudo && registro.TipoTreinamentoExterno.Equals(TipoConteudo));

            return listaPeD;
        }

        public override IOrderedQueryable<IntegracaoW3AcervoPDI> Order(IQueryable<IntegracaoW3AcervoPDI> query)
        {
            return query.OrderBy(x => x.Id);
        }
    }
}
