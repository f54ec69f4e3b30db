/*
 * Builds a query of audience entries joined to their translations in language 1. It filters them
 * by a lowercase search term, by rule presence, by the active flag and by the deletion and
 * visibility flags. It then projects each match to a simplified shape and sorts the result by
 * translated name. DefinaPatametros sets the filter fields and returns the same instance, so it is
 * chained before Where runs.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using Selsalio.Arquitetura.Specifications;
using LgModel;
using LgVModel;

namespace LgEspecificacoes
{
    public class PublicoAlvoTermoSpec : LgSelectSpecification<PublicoAlvo, PublicoAlvoSimplificado>
    {
        /// <summary>
        /// Fixed language id that selects the translation row, instead of the current-language id
        /// the other specifications use.
        /// </summary>
        private readonly int idiomaPadrao = 1;
        private string termo;
        private bool comRegras;
        private bool semRegras;
        private bool exibirInativos;

        public PublicoAlvoTermoSpec DefinaPatametros(bool exibirInativos, bool comRegras, bool semRegras, string _termo)
        {
            // This lowercase term and the lowered columns in Where together make the match
            // case-insensitive. A null term stays null and turns the term filter off.
            termo = _termo?.ToLower();
            this.comRegras = comRegras;
            this.semRegras = semRegras;
            this.exibirInativos = exibirInativos;

            return this;
        }

        public override IQueryable<PublicoAlvoSimplificado> Where(IQueryable<PublicoAlvo> query)
        {
            var joinedQuery =
                from publicoAlvo in query
                join traducao
                in Get<PublicoAlvoTraducao>()
                    on publicoAlvo.Id equals traducao.IdPublicoAlvo
                select new
                {
                    publicoAlvo,
                    traducao
                };
            if (!string.IsNullOrWhiteSpace(termo))
                joinedQuery = joinedQuery.Where(x => x.publicoAlvo.IdentificadorCliente.ToLower().Contains(termo) ||
                                                    x.traducao.Nome.ToLower().Contains(termo));

            // Equal flags, both true or both false, leave rule presence unfiltered. comRegras true
            // with semRegras false keeps only entries with rules, and the reverse keeps only those
            // without.
            if (comRegras != semRegras)
                joinedQuery = joinedQuery.Where(x => x.publicoAlvo.PossuiRegras == comRegras);

            if (!exibirInativos)
                joinedQuery = joinedQuery.Where(x => x.publicoAlvo.Ativo);

            joinedQuery = joinedQuery.Where(x => !x.publicoAlvo.Excluido && x.publicoAlvo.Visivel && x.traducao.IdIdioma == idiomaPadrao);

            // IdentificadorCliente receives the translated name, so Order sorts by that name.
            return joinedQuery.Select(x => new PublicoAlvoSimplificado
            {
                Id = x.publicoAlvo.Id,
                IdentificadorCliente = x.traducao.Nome,
                IdPai = x.publicoAlvo.IdPai,
                PossuiRegras = x.publicoAlvo.PossuiRegras,
                Ativo = x.publicoAlvo.Ativo
            });
        }

        public override IOrderedQueryable<PublicoAlvoSimplificado> Order(IQueryable<PublicoAlvoSimplificado> query)
        {
            return query.OrderBy(x => x.IdentificadorCliente);
        }
    }
}
