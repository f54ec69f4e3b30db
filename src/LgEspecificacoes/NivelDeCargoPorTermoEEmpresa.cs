/*
 * Builds a list of NivelDeCargo entries with their translated name and their company's translated
 * name, both in the current language, for a search that can narrow by ids, companies and a name
 * substring. DefinaPatametros must run first: it lowercases the term and replaces null lists with
 * empty ones, so Where can test them without null checks. Where joins the level translations, then
 * the company translations, applies each optional filter only when its input is non-empty, and
 * projects to PrioridadeNomeIdEmpresa. Order sorts the result by Nome.
 */
using LgModel;
using LgVModel;
using selsalio.infraestrutura.especificacoes;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LgEspecificacoes
{
    public class NivelDeCargoPorTermoEEmpresa
        : LgFullSelectSpecification<LgModel.NivelDeCargo, PrioridadeNomeIdEmpresa>
    {
        private string termo;
        private List<int> empresas;
        private List<int> idEsperado;

        public NivelDeCargoPorTermoEEmpresa DefinaPatametros(string termo, List<int> empresas, List<int> idEsperado)
        {
            // The term is lowered once here, and Where lowers each name too, so "GER" matches
            // "Gerente".
            this.termo = termo?.ToLower();
            this.empresas = empresas ?? new List<int>();
            this.idEsperado = idEsperado ?? new List<int>();
            return this;
        }

        public override IQueryable<PrioridadeNomeIdEmpresa> Where(IQueryable<LgModel.NivelDeCargo> query)
        {
            var traducoes = Get<T_NivelDeCargoTraducao>();
            var empresasTraducoes = Get<EmpresaTraducao>();


            // This first join is not yet limited to one language. A level with translations in
            // several languages yields one row per translation until the next query keeps only the
            // current language for both the level and the company.
            var query_cargos_nivel_idioma_atual =
                from entidade in query
                join traducao in traducoes on entidade.Id equals traducao.IdEmpresaCargoNivel
                select new
                {
                    nivelCargo = entidade,
                    traducao
                };


            // Busca empresas somente idioma atual
            var query_cargos_nivel_empresa =
                from entidade in query_cargos_nivel_idioma_atual
                join traducaoEmpresa in empresasTraducoes
                    on entidade.nivelCargo.IdEmpresa equals traducaoEmpresa.IdEmpresa
                where entidade.traducao.IdIdioma == IdiomaCorrenteId && traducaoEmpresa.IdIdioma == IdiomaCorrenteId
                select new
                {
                    entidade,
                    traducaoEmpresa
                };



            // The filters combine with AND: idEsperado [3, 5] with empresas [10] keeps only levels
            // 3 or 5 that belong to company 10. An empty list skips its filter and does not
            // exclude everything.
            if (idEsperado.Any())
            {
                query_cargos_nivel_empresa = query_cargos_nivel_empresa
                        .Where(x => idEsperado.Contains(x.entidade.nivelCargo.Id));
            }

            if (empresas.Count > 0)
            {
                query_cargos_nivel_empresa = query_cargos_nivel_empresa
                        .Where(x => empresas.Contains(x.entidade.nivelCargo.IdEmpresa.Value));
            }

            if (!String.IsNullOrWhiteSpace(termo))
            {
                query_cargos_nivel_empresa = query_cargos_nivel_empresa
                    .Where(x => x.entidade.traducao.Nome.ToLower().Contains(termo));
            }

            return
                query_cargos_nivel_empresa.Select
                (
                    x => new PrioridadeNomeIdEmpresa()
                    {
                        Id = x.entidade.nivelCargo.Id,
                        Nome = x.entidade.traducao.Nome,
                        EmpresaId = x.entidade.nivelCargo.IdEmpresa.Value,
                        EmpresaNome = x.traducaoEmpresa.Nome,
                        Identificador = x.entidade.nivelCargo.IdentificadorCliente ?? "",
                        Prioridade = x.entidade.nivelCargo.Prioridade
                    }
                );
        }

        public override IOrderedQueryable<PrioridadeNomeIdEmpresa> Order(IQueryable<PrioridadeNomeIdEmpresa> query)
        {
            return query.OrderBy(x => x.Nome);
        }
    }
}
