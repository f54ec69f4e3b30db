/*
 * Lists the audiences that rules point to. Each non-deleted audience is joined to its rules, and
 * only rules whose Tipo names the audience entity type are kept, each yielding one simplified row.
 * Order sorts by IdentificadorCliente, and DefinaParametros takes no arguments and returns the
 * instance.
 */
using selsalio.infraestrutura.especificacoes;
using LgModel;
using LgVModel;
using System.Linq;

namespace LgEspecificacoes
{
    public class RegraPublicoAlvoTodosPublicoAlvoVinculadoSpec : LgFullSelectSpecification<PublicoAlvo, PublicoAlvoSimplificado>
    {
        public RegraPublicoAlvoTodosPublicoAlvoVinculadoSpec DefinaParametros()
        {
            return this;
        }

        public override IQueryable<PublicoAlvoSimplificado> Where(IQueryable<PublicoAlvo> query)
        {
            IQueryable<RegraDePublicoAlvo> regras = Get<RegraDePublicoAlvo>();
            // The rule's Valor is parsed as the target audience id and fills both Id and
            // ConteudoId. IdentificadorCliente, PossuiRegras and IdPai come from the audience that
            // owns the rule. Distinct collapses duplicate rows, such as two rules of one audience
            // that name the same target.
            return query.Join(regras, _publicoAlvo => _publicoAlvo.Id, regra => regra.PublicoAlvoId, (publicoAlvo, regra) => new { publicoAlvo = publicoAlvo, regra = regra })
                        .Where(x => x.publicoAlvo.Excluido == false && (x.regra.Tipo.ToString()) == LgEnumeradores.EnumTipoDeEntidade.PublicoAlvo.ToString()).Select(x => new PublicoAlvoSimplificado()
                        {
                            Id = int.Parse(x.regra.Valor),
                            ConteudoId = int.Parse(x.regra.Valor),
                            IdentificadorCliente = x.publicoAlvo.IdentificadorCliente,
                            TipoDeConteudo = LgEnumeradores.EnumTipoConteudoParaOperacao.PublicoAlvo,
                            PossuiRegras = x.publicoAlvo.PossuiRegras,
                            IdPai = x.publicoAlvo.IdPai
                        }).Distinct();
        }

        public override IOrderedQueryable<PublicoAlvoSimplificado> Order(IQueryable<PublicoAlvoSimplificado> query)
        {
            return query.OrderBy(x => x.IdentificadorCliente);
        }

    }
}
