/*
 * Lists non-deleted target audiences as simplified records sorted by Id, and can narrow the list
 * to audiences that have rules.
 */
using Selsalio.Arquitetura.Specifications;
using LgModel;
using LgVModel;
using System.Linq;

namespace LgEspecificacoes
{
    public class PublicoAlvoGeralSpec : LgSelectSpecification<PublicoAlvo, PublicoAlvoSimplificado>
    {
        bool SomenteComRegras;

        /// <summary>
        /// With the default of false, Where adds no rules filter and returns all non-deleted
        /// audiences.
        /// </summary>
        public PublicoAlvoGeralSpec DefinaPatametros(bool somenteComRegras = false)
        {
            SomenteComRegras = somenteComRegras;
            return this;
        }

        public override IQueryable<PublicoAlvoSimplificado> Where(IQueryable<PublicoAlvo> query)
        {
            // When the flag is true, the comparison becomes PossuiRegras == true. When it is
            // false, audiences with and without rules both pass.
            if (SomenteComRegras)
            {
                query = query.Where(publicoAlvo => publicoAlvo.PossuiRegras == SomenteComRegras);
            }

            query = query.Where(publicoAlvo => !publicoAlvo.Excluido);

            // Only five fields are copied. Tipo, Ativo and IdentificadorCliente are not filled in.
            return query.Select(publicoAlvo => new PublicoAlvoSimplificado
            {
                Id = publicoAlvo.Id,
                ConteudoId = publicoAlvo.ConteudoId,
                TipoDeConteudo = publicoAlvo.TipoDeConteudo,
                PossuiRegras = publicoAlvo.PossuiRegras,
                IdPai = publicoAlvo.IdPai
            });
        }

        public override IOrderedQueryable<PublicoAlvoSimplificado> Order(IQueryable<PublicoAlvoSimplificado> query)
        {
            return query.OrderBy(x => x.Id);
        }
    }
}
