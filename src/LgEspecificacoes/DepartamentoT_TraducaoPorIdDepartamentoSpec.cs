/*
 * Fetches the T_DepartamentoTraducao rows of one department, either in a single language or in
 * every language, ordered by department id.
 */
using selsalio.infraestrutura.especificacoes;
using LgModel;
using System.Linq;

namespace LgEspecificacoes
{
    public class DepartamentoT_TraducaoPorIdDepartamentoSpec : LgFullSpecification<T_DepartamentoTraducao>
    {
        private int Id { get; set; }
        private int IdIdioma { get; set; }
        /// <summary>
        /// This has a public setter, so changing it after DefineParameters switches between the
        /// all-languages query and the one-language query, which uses IdIdioma.
        /// </summary>
        public bool IdIdiomaIgualNull { get; set; }

        /// <summary>
        /// Leaving idIdioma null sets the flag, and Where then drops the language condition. For
        /// example, (5) yields all translations of department 5, while (5, 2) yields only language
        /// 2.
        /// </summary>
        public DepartamentoT_TraducaoPorIdDepartamentoSpec DefineParameters(int id, int? idIdioma = null)
        {
            Id = id;

            IdIdioma = idIdioma ?? IdiomaCorrenteId;
            IdIdiomaIgualNull = !idIdioma.HasValue;

            return this;
        }

        public override IQueryable<T_DepartamentoTraducao> Where(IQueryable<T_DepartamentoTraducao> query)
        {
            if (IdIdiomaIgualNull)
                return query.Where(x => x.IdDepartamento == Id);
            else
                return query.Where(x => x.IdDepartamento == Id && x.IdIdioma == IdIdioma);
        }

        public override IOrderedQueryable<T_DepartamentoTraducao> Order(IQueryable<T_DepartamentoTraducao> query)
        {
            return query.OrderBy(x => x.IdDepartamento);
        }
    }
}
