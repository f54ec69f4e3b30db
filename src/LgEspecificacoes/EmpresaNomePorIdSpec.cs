/*
 * Fetches a company's name in the current language. DefineParameters stores the company id and
 * returns the instance for chaining, Where keeps the translation row that matches that id and
 * language and projects its name, and Order sorts the names.
 */
using selsalio.infraestrutura.especificacoes;
using System.Linq;
using LgModel;
using LgVModel;

namespace LgEspecificacoes
{
    public class EmpresaNomePorIdSpec : LgFullSelectSpecification<EmpresaTraducao, string>
    {
        private int Id { get; set; }

        public EmpresaNomePorIdSpec DefineParameters(int id)
        {
            this.Id = id;
            return this;
        }
        public override IQueryable<string> Where(IQueryable<EmpresaTraducao> query)
        {
            return query
                .Where(x => x.IdEmpresa == Id && x.IdIdioma == IdiomaCorrenteId)
                .Select(x => x.Nome);
        }

        public override System.Linq.IOrderedQueryable<string> Order(IQueryable<string> query)
        {
            return query.OrderBy(x => x);
        }
    }
}
