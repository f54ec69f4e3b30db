/*
 * Looks up the translated description of one responsible body. DefineParameters stores the id and
 * returns the instance for chaining, then Where and Order build the query.
 */
using Selsalio.Arquitetura.Model;
using LgModel;
using LgVModel;
using selsalio.infraestrutura.especificacoes;
using System.Linq;

namespace LgEspecificacoes
{
    public class OrgaoResponsavelNomePorIdSpec : LgFullSelectSpecification<T_OrgaoResponsavelTraducao, string>
    {
        int Id { get; set; }

        public OrgaoResponsavelNomePorIdSpec DefineParameters(int id)
        {
            Id = id;
            return this;
        }

        public override IQueryable<string> Where(IQueryable<T_OrgaoResponsavelTraducao> query)
        {
            // Yields no rows when the id has no translation in the current language, and one
            // string per matching translation row otherwise.
            return query.Where(x => x.IdOrgaoResponsavel == Id
                                    && x.IdIdioma == IdiomaCorrenteId)
                        .Select(x => x.Descricao);
        }

        public override IOrderedQueryable<string> Order(IQueryable<string> query)
        {
            return query.OrderBy(x => x);
        }
    }
}
