/*
 * Builds a query that turns one non-deleted PublicoAlvo, chosen by the id given to
 * DefinaPatametros, into a PublicoAlvoSimplificadoComRegras that carries its rules and its
 * internal hierarchy. Where first group-joins the target to its RegraDePublicoAlvo rows, then
 * joins the result to PublicoAlvoHierarquia, filters it and projects it. Order sorts the projected
 * rows by IdentificadorCliente.
 */
using Selsalio.Arquitetura.Specifications;
using LgEnumeradores;
using LgModel;
using LgVModel;
using System.Linq;

namespace LgEspecificacoes
{
    public class PublicoAlvoComRegrasSpec : LgSelectSpecification<PublicoAlvo, PublicoAlvoSimplificadoComRegras>
    {
        /// <summary>
        /// Target id used by the filter in Where; it stays 0 until DefinaPatametros sets it.
        /// </summary>
        int id;
        /// <summary>
        /// Returns this so the call can be chained when the spec is built.
        /// </summary>
        public PublicoAlvoComRegrasSpec DefinaPatametros(int id)
        {
            this.id = id;
            return this;
        }

        public override IQueryable<PublicoAlvoSimplificadoComRegras>
             Where(IQueryable<PublicoAlvo> query)
        {
            var regra   = Get<RegraDePublicoAlvo>();
            var hierarquias = Get<PublicoAlvoHierarquia>();

            // Group join: each target keeps all of its rules in regras, and a target with no rules
            // still comes through with an empty set.
            var joinPradao = from publicoAlvo in query
                             join regraDoPublico in regra on
                             publicoAlvo.Id equals regraDoPublico.PublicoAlvoId into regras
                             select new { publicoAlvo, regras };

            // Inner join: a target with no PublicoAlvoHierarquia row whose Id equals its own is
            // dropped here.
            var joinHierarquia = from publico in joinPradao
                                 join hierarquia in hierarquias on
                                 publico.publicoAlvo.Id equals hierarquia.Id
                                 select new { publico.publicoAlvo, publico.regras, hierarquia };

            return
                from x in joinHierarquia
                where x.hierarquia.Id == x.publicoAlvo.Id
                where !x.publicoAlvo.Excluido
                where x.publicoAlvo.Id == id
                select new PublicoAlvoSimplificadoComRegras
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
                };
        }

        public override IOrderedQueryable<PublicoAlvoSimplificadoComRegras> Order(IQueryable<PublicoAlvoSimplificadoComRegras> query)
        {
            return query.OrderBy(x => x.IdentificadorCliente);
        }
    }

}
