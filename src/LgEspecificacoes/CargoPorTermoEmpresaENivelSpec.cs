/*
 * Builds a filtered, name-ordered list of cargos as NomeIdNivelEmpresa rows. DefinaPatametros
 * stores optional filters, and Where uses them later. Where joins each cargo to its translation,
 * its company's translation and, optionally, its level's translation. It keeps only rows in the
 * current language, applies each filter that was set, and projects the result.
 */
namespace LgEspecificacoes
{
    using LgModel;
    using System.Data;
    using System.Linq;
    using System.Collections.Generic;
    using LgVModel;
    using selsalio.infraestrutura.especificacoes;

    public class CargoPorTermoEmpresaENivelSpec : LgFullSelectSpecification<Cargo, NomeIdNivelEmpresa>
    {
        private bool somenteAtivo;
        private string termo;
        private List<int> empresas;
        private List<int> niveis;
        private List<int> idEsperado;

        public CargoPorTermoEmpresaENivelSpec DefinaPatametros(string termo, List<int> empresas = null, List<int> niveis = null, List<int> idEsperado = null, bool somenteAtivo = false)
        {
            // The term is lowered here so the Contains check in Where can compare it against a
            // lowered name; a null term stays null and turns that filter off.
            this.termo = termo?.ToLower();
            // Null lists become empty lists, so the Any/Count checks in Where read them as "no
            // filter" and never have to handle null.
            this.empresas = empresas ?? new List<int>();
            this.niveis = niveis ?? new List<int>();
            this.idEsperado = idEsperado ?? new List<int>();
            this.somenteAtivo = somenteAtivo;

            return this;
        }

        public override IQueryable<NomeIdNivelEmpresa> Where(IQueryable<Cargo> query)
        {
            var cargoTraducaoIQueryable = this.Get<T_CargoTraducao>();
            var traducaoEmpresaIQueryable = this.Get<EmpresaTraducao>();
            var nivelTraducaoIQueryable = this.Get<T_NivelDeCargoTraducao>();

            // The two Joins are inner joins, so a cargo with no cargo or company translation is
            // dropped. GroupJoin plus DefaultIfEmpty is a left join, so a cargo with no level
            // translation gets one row with a null cargoNivelTraducao. The final Where lets that
            // null through but drops level rows in other languages.
            var queryFiltrada = query
                .Join(cargoTraducaoIQueryable, cargo => cargo.Id, cargoTraducao => cargoTraducao.IdCargo, (cargo, cargoTraducao) => new { cargo, cargoTraducao })
               .Join(traducaoEmpresaIQueryable, res => res.cargo.IdEmpresa, traducaoEmpresa => traducaoEmpresa.IdEmpresa, (res, traducaoEmpresa) => new { res.cargo, res.cargoTraducao, traducaoEmpresa })
               .GroupJoin(nivelTraducaoIQueryable, res => res.cargo.IdEmpresaCargoNivel, cargoNivelTraducao => cargoNivelTraducao.IdEmpresaCargoNivel, (res, cargoNivelTraducoes) => new { res.cargo, res.cargoTraducao, res.traducaoEmpresa, cargoNivelTraducoes })
               .SelectMany(res => res.cargoNivelTraducoes.DefaultIfEmpty(), (res, cargoNivelTraducao) => new { res.cargo, res.traducaoEmpresa, res.cargoTraducao, cargoNivelTraducao })
               .Where(x => x.cargoTraducao.IdIdioma == this.IdiomaCorrenteId && x.traducaoEmpresa.IdIdioma == this.IdiomaCorrenteId && (x.cargoNivelTraducao == null || x.cargoNivelTraducao.IdIdioma == this.IdiomaCorrenteId));

            // Each filter below is added only when its list or flag is set, and all added filters
            // must hold together; for example, empresas {3} and niveis {7} keep only cargos of
            // company 3 at level 7.
            if (this.idEsperado.Any())
            {
                 queryFiltrada = queryFiltrada.Where(x => this.idEsperado.Contains(x.cargo.Id));
            }

            if (this.empresas.Count > 0)
            {
                queryFiltrada = queryFiltrada.Where(x => this.empresas.Contains(x.cargo.IdEmpresa));
            }

            if (this.niveis.Count > 0)
            {
                queryFiltrada = queryFiltrada.Where(x => this.niveis.Contains(x.cargo.IdEmpresaCargoNivel.Value));
            }

            if (!string.IsNullOrWhiteSpace(this.termo))
            {
                // The match is a case-insensitive substring test: a term of "ana" matches a name
                // such as "Analista".
                queryFiltrada = queryFiltrada.Where(x => x.cargoTraducao.Nome.ToLower().Contains(this.termo));
            }

            if (this.somenteAtivo)
            {
                queryFiltrada = queryFiltrada.Where(x => x.cargo.Ativo == true);
            }

            // Identificador is returned as "" when IdentificadorCliente is null, while NivelId and
            // NivelNome can still be null for cargos without a level.
            return queryFiltrada.Select(x => new NomeIdNivelEmpresa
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

        /// <summary>
        /// The rows are sorted by the translated cargo name in the current language.
        /// </summary>
        public override IOrderedQueryable<NomeIdNivelEmpresa> Order(IQueryable<NomeIdNivelEmpresa> query)
        {
            return query.OrderBy(x => x.Nome);
        }
    }
}
