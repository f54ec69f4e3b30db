/*
 * Reads the PermitirManterVisibilidadeEmConteudosEmAndamento flag from every ConfiguracaoProduto
 * row as a query of bools. DefineParameters takes no input, and Where does no filtering, only the
 * projection. Order sorts the values so that false comes before true.
 */
using LgModel;
using selsalio.infraestrutura.especificacoes;
using System.Linq;

namespace LgEspecificacoes
{
    public class PermiteManterVisibilidadeSpec
        : LgFullSelectSpecification<ConfiguracaoProduto, bool>
    {
        public PermiteManterVisibilidadeSpec DefineParameters()
        {
            return this;
        }

        public override IQueryable<bool> Where(IQueryable<ConfiguracaoProduto> query)
        {
            return query.Select(configuracao => configuracao.PermitirManterVisibilidadeEmConteudosEmAndamento);
        }

        public override IOrderedQueryable<bool> Order(IQueryable<bool> query)
        {
            return query.OrderBy(x => x);
        }
    }
}
