/*
 * Fetches the DepartamentoTraducao rows of one department, either in one language or in every
 * language, ordered by department id.
 */
using selsalio.infraestrutura.especificacoes;
using LgModel;
using System.Linq;

namespace LgEspecificacoes
{
    public class DepartamentoTraducaoPorIdDepartamentoSpec : LgFullSpecification<DepartamentoTraducao>
    {
        private int Id { get; set; }
        private int IdIdioma { get; set; }
        /// <summary>
        /// Only DefineParameters sets this flag. It is true when no language was passed, and then
        /// Where skips the language condition.
        /// </summary>
        private bool IdIdiomaIgualNull { get; set; }

        public DepartamentoTraducaoPorIdDepartamentoSpec DefineParameters(int id, int? idIdioma = null)
        {
            Id = id;

            // When no language is given, this holds the current language id but Where ignores it.
            // For example, (7, 3) keeps only the language 3 rows of department 7.
            IdIdioma = idIdioma ?? IdiomaCorrenteId;
            IdIdiomaIgualNull = !idIdioma.HasValue;

            return this;
        }

        public override IQueryable<DepartamentoTraducao> Where(IQueryable<DepartamentoTraducao> query)
        {
            if (IdIdiomaIgualNull)
                return query.Where(x => x.IdDepartamento == Id);
            else
                return query.Where(x => x.IdDepartamento == Id && x.IdIdioma == IdIdioma);
        }

        public override IOrderedQueryable<DepartamentoTraducao> Order(IQueryable<DepartamentoTraducao> query)
        {
            return query.OrderBy(x => x.IdDepartamento);
        }
    }
}
