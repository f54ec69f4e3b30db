/*
 * Loads one non-deleted target audience by id and joins it with its hierarchy row. The result is a
 * simplified view model that carries the rules flag and the internal hierarchy.
 */
using System.Linq;
using Selsalio.Arquitetura.Specifications;
using LgModel;
using LgVModel;

namespace LgEspecificacoes
{
    public class PublicoAlvoGeralPorIdSpec : LgSelectSpecification<PublicoAlvo, PublicoAlvoSimplificadoComRegras>
    {

        private int id;

        /// <summary>
        /// Only stores the id and returns this for chaining. Where reads the stored id when it
        /// builds the query.
        /// </summary>
        public PublicoAlvoGeralPorIdSpec DefinaPatametros(int id)
        {
            this.id = id;

            return this;
        }
        public override IQueryable<PublicoAlvoSimplificadoComRegras> Where(IQueryable<PublicoAlvo> query)
        {
            // This asks the base specification for a queryable over the hierarchy entity, so it
            // can be joined in the same query.
            var qryAhierarquia = Get<PublicoAlvoHierarquia>();

            // The inner join on Id drops any target audience that has no matching hierarchy row.
            // The later filters then keep only the requested id and rows where Excluido is false.
            return query
                .Join(qryAhierarquia, x => x.Id, hiearquia => hiearquia.Id, (publicoAlvo, hierarquia) => new { publicoAlvo, hierarquia })
                .Where(x => x.hierarquia.Id == x.publicoAlvo.Id)
                .Where(x => x.publicoAlvo.Excluido == false)
                .Where(x => x.publicoAlvo.Id == id)
                .Select(x => new PublicoAlvoSimplificadoComRegras()
                {
                    Id = x.publicoAlvo.Id,
                    IdentificadorCliente = x.publicoAlvo.IdentificadorCliente,
                    ConteudoId = x.publicoAlvo.ConteudoId,
                    TipoDeConteudo = x.publicoAlvo.TipoDeConteudo,
                    Tipo = x.publicoAlvo.Tipo,
                    IdPai = x.publicoAlvo.IdPai,
                    PossuiRegras = x.publicoAlvo.PossuiRegras,
                    Ativo = x.publicoAlvo.Ativo,
                    HierarquiaInterna = x.hierarquia.Hierarquia,
                });
        }

        /// <summary>
        /// Results are ordered by the client identifier rather than by Id.
        /// </summary>
        public override IOrderedQueryable<PublicoAlvoSimplificadoComRegras> Order(IQueryable<PublicoAlvoSimplificadoComRegras> query)
        {
            return query.OrderBy(x => x.IdentificadorCliente);
        }
    }
}
