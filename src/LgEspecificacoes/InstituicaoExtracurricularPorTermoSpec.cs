/*
 * Filters InstituicaoExtracurricular rows by an exact, case-insensitive name and, unless inactive
 * entries are requested, by active status, ordering the result by name.
 */
using selsalio.infraestrutura.especificacoes;
using LgEnumeradores;
using LgModel;
using System.Linq;

namespace LgEspecificacoes
{
    public class InstituicaoExtracurricularPorTermoSpec : LgFullSpecification<InstituicaoExtracurricular>
    {
        private string Termo { get; set; }
        private bool ExibirInativos { get; set; }
        public InstituicaoExtracurricularPorTermoSpec DefineParameters(string termo = "", bool exibirInativos = false)
        {
            // Lowercased once here so Where can compare it with a lowercased Nome; a null term
            // stays null and, like an empty one, turns the name filter off.
            Termo = termo?.ToLower();
            ExibirInativos = exibirInativos;
            return this;
        }
        public override IQueryable<InstituicaoExtracurricular> Where(IQueryable<InstituicaoExtracurricular> query)
        {
            if (!string.IsNullOrEmpty(Termo))
            {
                // Equals rather than Contains: the term "abc" matches only a name that lowercases
                // to exactly "abc", not "abcd".
                query = query.Where(instituicao => instituicao.Nome.ToLower().Equals(Termo));
            }
            if (!ExibirInativos)
            {
                query = query.Where(instituicao => instituicao.Status.Equals(EnumTipoStatus.Ativo.ToString()));
            }
            return query;
        }

        public override IOrderedQueryable<InstituicaoExtracurricular> Order(IQueryable<InstituicaoExtracurricular> query)
        {
            return query.OrderBy(x => x.Nome);
        }
    }
}
