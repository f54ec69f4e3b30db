/*
 * Builds a query of cost centres, each paired with its own name and its company's name in one
 * language, projected to NomeIdEmpresa and sorted by name. DefinaPatametros must run before Where,
 * because it fixes the language and replaces null lists with empty ones, and Where calls Any and
 * Count on those lists. Each optional filter (wanted ids, companies, search term) is appended only
 * when it has content.
 */
using selsalio.infraestrutura.especificacoes;
using LgModel;
using LgVModel;
using System.Linq;
using System.Collections.Generic;
using System;
using System.Data.Entity;
using System.Linq.Expressions;
using Selsalio.Arquitetura.Model;

namespace LgEspecificacoes
{
    public class CentroCustoPorTermoSpec : LgFullSelectSpecification<CentroCusto, NomeIdEmpresa>
    {
        string termo;
        List<int> idEsperado;
        int IdIdioma;
        List<int> empresas;

        /// <summary>
        /// Returns this so calls can be chained. A null or empty list puts no restriction on that
        /// field.
        /// </summary>
        public CentroCustoPorTermoSpec DefinaPatametros(string termo, List<int> empresas = null, List<int> idEsperado = null, bool somenteAtivas = true)
        {
            // The term is lowercased once here, and Where lowercases each name too, so "Adm"
            // matches "Administração".
            this.termo          = termo?.ToLower();
            this.idEsperado     = idEsperado ?? new List<int>();
            this.IdIdioma       = this.IdiomaCorrente?.Id ?? this.IdiomaPadrao.Id;
            this.empresas       = empresas ?? new List<int>();
            return this;
        }

        public override IQueryable<NomeIdEmpresa> Where(IQueryable<CentroCusto> query)
        {
            var _traducoes = Get<CentroCustoTraducao>();
            var _traducoesEmp = Get<EmpresaTraducao>();

            // Both joins are inner joins, so a cost centre drops out of the result when it has no
            // translation in the chosen language or when its company has none.
            var join = query.Join(_traducoes, _entidade => _entidade.Id, _traducao => _traducao.IdCentroCusto, (entidade, traducao) => new
            {
                centroCusto = entidade,
                traducao = traducao
            }).Join(_traducoesEmp, _entidade => _entidade.centroCusto.IdEmpresa, _traducao => _traducao.IdEmpresa, (entidade, traducaoEmpresa) => new
            {
                entidade = entidade,
                traducaoEmpresa = traducaoEmpresa
            }).Where(x => x.entidade.traducao.IdIdioma == IdIdioma && x.traducaoEmpresa.IdIdioma == IdIdioma);

            if (idEsperado.Any())
            {
                join = join.Where(x => idEsperado.Contains(x.entidade.centroCusto.Id));
            }

            if (empresas.Count > 0)
            {
                join = join.Where(x => empresas.Contains(x.entidade.centroCusto.IdEmpresa));
            }

            if (!string.IsNullOrWhiteSpace(termo))
            {
                // This is a case-insensitive substring match. A null, blank or whitespace-only
                // term adds no filter.
                join = join.Where(x => x.entidade.traducao.Nome.ToLower().Contains(termo));
            }

            // A null client identifier becomes an empty string in the projection.
            return join.Select(x => new NomeIdEmpresa
            {
                Id              = x.entidade.centroCusto.Id,
                Nome            = x.entidade.traducao.Nome,
                EmpresaId       = x.entidade.centroCusto.IdEmpresa,
                EmpresaNome     = x.traducaoEmpresa.Nome,
                Identificador   = x.entidade.centroCusto.IdentificadorCliente ?? ""
            });
        }

        public override IOrderedQueryable<NomeIdEmpresa> Order(IQueryable<NomeIdEmpresa> query)
        {
            return query.OrderBy(x => x.Nome);
        }
    }
}
