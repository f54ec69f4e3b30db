/*
 * Loads one job level with its name and its company's name in a chosen language, plus its priority
 * and client identifier, as a PrioridadeNomeIdEmpresa. DefineParameters sets the level id and
 * language, defaulting to the base default language id. Where joins NivelDeCargo to its
 * translations and to its company's translations, filters by id and language, then projects the
 * result.
 */
namespace LgEspecificacoes
{
    using Selsalio.Arquitetura.Specifications;
    using LgModel;
    using LgVModel;
    using System.Data;
    using System.Linq;
    using System.Linq.Expressions;
    using selsalio.infraestrutura.especificacoes;

    public class NivelDeCargoPorId : LgFullSelectSpecification<NivelDeCargo, PrioridadeNomeIdEmpresa>
    {
        private int IdNivelDeCargo { get; set; }

        private int IdIdioma { get; set; }

        public NivelDeCargoPorId DefineParameters(int id, int? idIdioma = null)
        {
            IdNivelDeCargo = id;
            // A null idIdioma falls back to IdiomaPadraoId.
            IdIdioma = idIdioma.HasValue ? idIdioma.Value : IdiomaPadraoId;
            return this;
        }

        public override IQueryable<PrioridadeNomeIdEmpresa> Where(IQueryable<NivelDeCargo> query)
        {
            // Level translations are matched on IdEmpresaCargoNivel against the level's Id.
            var traducoes = Get<T_NivelDeCargoTraducao>();
            // Both joins are inner joins, so a level lacking either translation in the chosen
            // language is not returned.
            var empresasTraducoes = Get<EmpresaTraducao>();

            // Name and company name both in the stored language.
            var query_cargo_nivel =
                from entidade in query
                join traducao in traducoes on entidade.Id equals traducao.IdEmpresaCargoNivel
                join traducaoEmpresa in empresasTraducoes on entidade.IdEmpresa equals traducaoEmpresa.IdEmpresa
                where entidade.Id == IdNivelDeCargo && traducao.IdIdioma == IdIdioma && traducaoEmpresa.IdIdioma == IdIdioma
                select new
                {
                    // The anonymous type carries the entity and both translations into the
                    // projection below.
                    nivelCargo = entidade,
                    traducao,
                    traducaoEmpresa
                };

            // IdEmpresa is nullable and read with .Value; the inner company join already limits
            // rows to levels with a matching IdEmpresa. A null IdentificadorCliente is returned as
            // "".
            return
                query_cargo_nivel.Select
                (
                    x => new PrioridadeNomeIdEmpresa()
                    {
                        Id = x.nivelCargo.Id,
                        Nome = x.traducao.Nome,
                        EmpresaId = x.nivelCargo.IdEmpresa.Value,
                        EmpresaNome = x.traducaoEmpresa.Nome,
                        Identificador = x.nivelCargo.IdentificadorCliente ?? "",
                        Prioridade = x.nivelCargo.Prioridade
                    }
                );
        }

        public override IOrderedQueryable<PrioridadeNomeIdEmpresa> Order(IQueryable<PrioridadeNomeIdEmpresa> query)
        {
            return query.OrderBy(nivelDeCargo => nivelDeCargo.Id);
        }
    }
}
