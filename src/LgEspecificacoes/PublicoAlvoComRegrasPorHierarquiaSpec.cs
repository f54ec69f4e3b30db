/*
 * Returns target audiences that are not deleted, have rules, and whose hierarchy text contains the
 * given value. Each one comes back with its rules and its PublicoAlvoHierarquia row, projected
 * into a simplified record and sorted by client identifier. Where reads the value stored by
 * DefineParameters, so set that value before the query is built. DefineParameters returns the spec
 * itself so calls can be chained.
 */
using Selsalio.Arquitetura.Specifications;
using LgModel;
using LgVModel;
using System.Linq;

namespace LgEspecificacoes
{
    public class PublicoAlvoComRegrasPorHierarquiaSpec : LgSelectSpecification<PublicoAlvo, PublicoAlvoSimplificadoComRegras>
    {
        string Hierarquia { get; set; }
        public PublicoAlvoComRegrasPorHierarquiaSpec DefineParameters(string hierarquia)
        {
            Hierarquia = hierarquia;
            return this;
        }
        public override IQueryable<PublicoAlvoSimplificadoComRegras> Where(IQueryable<PublicoAlvo> query)
        {
            // Contains is a substring match, so the filter "1.2" keeps "1.2" and "1.2.5", and also
            // "11.2".
            query = query.Where(x => x.Hierarquia.Contains(Hierarquia))
                         .Where(x => !x.Excluido && x.PossuiRegras);

            // GroupJoin keeps every filtered audience, and an audience with no rules gets an empty
            // regras sequence. The following Join drops any audience that has no
            // PublicoAlvoHierarquia row with the same Id.
            return query.GroupJoin(Get<RegraDePublicoAlvo>(),
                        _publicoAlvo => _publicoAlvo.Id,
                        regra => regra.PublicoAlvoId,
                        (publicoAlvo, regras) => new { publicoAlvo, regras })
                    .Join(Get<PublicoAlvoHierarquia>(),
                        _publico => _publico.publicoAlvo.Id,
                        hiearquia => hiearquia.Id,
                        (publico, hierarquia) => new { publico.publicoAlvo, publico.regras, hierarquia })                    
                    .Where(x=> x.hierarquia.Id == x.publicoAlvo.Id)
                    .Where(x=> !x.publicoAlvo.Excluido)
                    .Select(x => new PublicoAlvoSimplificadoComRegras
                    {
                        Id = x.publicoAlvo.Id,
                        IdentificadorCliente = x.publicoAlvo.IdentificadorCliente,
                        ConteudoId = x.publicoAlvo.ConteudoId,
                        TipoDeConteudo = x.publicoAlvo.TipoDeConteudo,
                        Tipo = x.publicoAlvo.Tipo,
                        IdPai = x.publicoAlvo.IdPai,
                        PossuiRegras = x.publicoAlvo.PossuiRegras,
                        Ativo = x.publicoAlvo.Ativo,
                        Regras = x.regras,
                        HierarquiaInterna = x.hierarquia.Hierarquia
                    });
        }
        public override IOrderedQueryable<PublicoAlvoSimplificadoComRegras> Order(IQueryable<PublicoAlvoSimplificadoComRegras> query)
        {
            return query.OrderBy(x => x.IdentificadorCliente);
        }
    }
}
