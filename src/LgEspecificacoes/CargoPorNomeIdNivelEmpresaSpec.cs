/*
 * Builds a projection of one role with its translated name, its company's translated name and its
 * level's translated name, all in a single language. DefinaPatametros stores the role id and
 * language and must run before Where. Where pulls the translation sets through Get, joins them to
 * the role and projects into NomeIdNivelEmpresa. Order sorts the result by Id.
 */
using selsalio.infraestrutura.especificacoes;
using LgModel;
using LgVModel;
using System.Linq;

namespace LgEspecificacoes
{
    public class CargoPorNomeIdNivelEmpresaSpec : LgFullSelectSpecification<Cargo,NomeIdNivelEmpresa>
    {
        int IdCargo { get; set; }
        int IdIdioma { get; set; }

        public CargoPorNomeIdNivelEmpresaSpec DefinaPatametros(int id, int? idIdioma = null)
        {
            IdCargo = id;
            // When no language is given, the inherited IdiomaPadraoId is used, whereas
            // CargoT_TraducaoPorIdCargoSpec falls back to IdiomaCorrenteId.
            IdIdioma = idIdioma.HasValue? idIdioma.Value : IdiomaPadraoId;
            return this;
        }

        /// <summary>
        /// Identificador becomes an empty string when IdentificadorCliente is null, and NivelNome
        /// comes from the left-joined level translation.
        /// </summary>
        public override IQueryable<NomeIdNivelEmpresa> Where(IQueryable<Cargo> query)
        {
            // The role and company translations are inner joins, so a role lacking either
            // translation in IdIdioma yields no row; their language is checked only after the
            // joins, discarding rows in other languages.
            var cargoTraducaoIQueryable = this.Get<T_CargoTraducao>();
            var traducaoEmpresaIQueryable = this.Get<EmpresaTraducao>();
            var nivelTraducaoIQueryable = this.Get<T_NivelDeCargoTraducao>().Where(cargoNivelTraducao => cargoNivelTraducao.IdIdioma == this.IdIdioma);

            // The level is a left join narrowed to the language first, so a role without a level is still found.
            return query
                .Where(cargo => cargo.Id == this.IdCargo)
                .Join(cargoTraducaoIQueryable, cargo => cargo.Id, cargoTraducao => cargoTraducao.IdCargo, (cargo, cargoTraducao) => new { cargo, cargoTraducao })
                .Join(traducaoEmpresaIQueryable, res => res.cargo.IdEmpresa, traducaoEmpresa => traducaoEmpresa.IdEmpresa, (res, traducaoEmpresa) => new { res.cargo, res.cargoTraducao, traducaoEmpresa })
                .GroupJoin(nivelTraducaoIQueryable, res => res.cargo.IdEmpresaCargoNivel, cargoNivelTraducao => cargoNivelTraducao.IdEmpresaCargoNivel, (res, cargoNivelTraducoes) => new { res.cargo, res.cargoTraducao, res.traducaoEmpresa, cargoNivelTraducoes })
                .SelectMany(res => res.cargoNivelTraducoes.DefaultIfEmpty(), (res, cargoNivelTraducao) => new { res.cargo, res.traducaoEmpresa, res.cargoTraducao, cargoNivelTraducao })
                .Where(x => x.cargoTraducao.IdIdioma == this.IdIdioma && x.traducaoEmpresa.IdIdioma == this.IdIdioma)
                .Select(x => new NomeIdNivelEmpresa
                {
                    Id = x.cargo.Id,
                    Nome = x.cargoTraducao.Nome,
                    EmpresaId = x.cargo.IdEmpresa,
                    EmpresaNome = x.traducaoEmpresa.Nome,
                    Identificador = x.cargo.IdentificadorCliente ?? "",
                    NivelId = x.cargo.IdEmpresaCargoNivel,
                    NivelSalarial = x.cargo.NivelSalarial,
                    NivelNome = x.cargoNivelTraducao.Nome
                });
        }

        public override IOrderedQueryable<NomeIdNivelEmpresa> Order(IQueryable<NomeIdNivelEmpresa> query)
        {
            return query.OrderBy(x =>  x.Id);
        }
    }
}
