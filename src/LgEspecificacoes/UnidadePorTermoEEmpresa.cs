/*
 * Lists units with their translated name, their company's translated name and their city, all in
 * the current language. Optional lists of unit, company, city and state ids and a search term
 * narrow the list, which is sorted by unit name. DefinaPatametros stores these filters and
 * replaces null lists with empty ones, so Where can test Count and Any without null checks. An
 * empty list or a blank term skips its filter. The two Join calls are inner joins, so a unit that
 * has no unit translation or no company translation row is dropped.
 */
using selsalio.infraestrutura.especificacoes;
using LgModel;
using LgVModel;
using System.Collections.Generic;
using System.Linq;

namespace LgEspecificacoes
{
    public class UnidadePorTermoEEmpresa : LgFullSelectSpecification<Unidade, NomeIdRelacionamento>
    {
        string termo;
        List<int> empresas;
        List<int> idEsperado;
        List<int> cidades;
        List<int> estados;

        public UnidadePorTermoEEmpresa DefinaPatametros(string termo, List<int> empresas, List<int> idEsperado, List<int> cidades, List<int> estados)
        {
            this.termo = termo?.ToLower();
            this.empresas = empresas ?? new List<int>();
            this.idEsperado = idEsperado ?? new List<int>();
            this.cidades = cidades ?? new List<int>();
            this.estados = estados ?? new List<int>();

            return this;
        }

        public override IQueryable<NomeIdRelacionamento> Where(IQueryable<Unidade> query)
        {
            // These queries are composed into a single expression, and nothing executes until the
            // result is enumerated.
            IQueryable<T_UnidadeTraducao> traducaoUnidadeQuery = Get<T_UnidadeTraducao>();
            IQueryable<EmpresaTraducao> empresaTraducaoQuery = Get<EmpresaTraducao>();
            IQueryable<Cidade> cidadeQuery = Get<Cidade>();

            // The related entity is the unit's city, a left join because IdCidade may be null.
            var resultQuery = query
                    .Join(
                        traducaoUnidadeQuery,
                        _entidade => _entidade.Id,
                        _traducao => _traducao.IdEmpresaUnidade,
                        (unidade, traducao) => new { unidade, traducao }
                     )
                     .Join(
                        empresaTraducaoQuery,
                        _entidade => _entidade.unidade.IdEmpresa,
                        _traducao => _traducao.IdEmpresa,
                        (entidade, traducaoEmpresa) => new { entidade.unidade, entidade.traducao, traducaoEmpresa }
                    )
                    .GroupJoin(
                        cidadeQuery,
                        _entidade => _entidade.unidade.IdCidade,
                        _cidade => _cidade.Id,
                        (entidade, cidadesDaUnidade) => new { entidade.unidade, entidade.traducao, entidade.traducaoEmpresa, cidadesDaUnidade }
                    )
                    .SelectMany(x => x.cidadesDaUnidade.DefaultIfEmpty(), (x, cidade) => new { x.unidade, x.traducao, x.traducaoEmpresa, cidade })
                    .Where(x => x.traducao.IdIdioma == IdiomaCorrenteId && x.traducaoEmpresa.IdIdioma == IdiomaCorrenteId);

            // The filters combine with AND. For example, units [3, 7] with companies [2] keeps
            // only units 3 or 7 that also belong to company 2.
            if (idEsperado.Any())
            {
                resultQuery = resultQuery
                    .Where(x => idEsperado.Contains(x.unidade.Id));
            }
            if (empresas.Count > 0)
            {
                resultQuery = resultQuery
                   .Where(x => empresas.Contains(x.unidade.IdEmpresa.Value));
            }
            if (cidades.Count > 0)
            {
                resultQuery = resultQuery
                   .Where(x => cidades.Contains(x.unidade.IdCidade.Value));
            }
            if (estados.Count > 0)
            {
                resultQuery = resultQuery
                   .Where(x => estados.Contains(x.cidade.IdEstado));
            }
            // The term was lowered in DefinaPatametros and the name is lowered here, so "sul"
            // matches "Unidade SUL". Only the unit's translated name is searched.
            if (!string.IsNullOrWhiteSpace(termo))
            {
                resultQuery = resultQuery
                     .Where(x => x.traducao.Nome.ToLower().Contains(termo));
            }

            // IdEntidade and NomeEntidade carry the city, and a null IdentificadorCliente becomes
            // an empty string.
            return resultQuery
                .Select(x => new NomeIdRelacionamento
                {
                    Id = x.unidade.Id,
                    Nome = x.traducao.Nome,
                    EmpresaId = x.unidade.IdEmpresa.Value,
                    EmpresaNome = x.traducaoEmpresa.Nome,
                    Identificador = x.unidade.IdentificadorCliente ?? "",
                    IdEntidade = x.unidade.IdCidade,
                    NomeEntidade = x.cidade.Nome
                }
               );
        }

        public override IOrderedQueryable<NomeIdRelacionamento> Order(IQueryable<NomeIdRelacionamento> query)
        {
            return query.OrderBy(x => x.Nome);
        }
    }
}
