/*
 * Builds a city lookup query. Each Cidade is inner-joined to its Estado and to the PaisTraducao
 * rows of that state's country, keeping only rows for IdiomaCorrenteId. The result is then
 * narrowed by optional state, country, id and name filters and projected to VMCidade.
 * DefinaParametros must be called before Where, because Where reads the lists it sets, and Order
 * sorts the projected rows by city name.
 */
using selsalio.infraestrutura.especificacoes;
using LgModel;
using LgVModel;
using System.Collections.Generic;
using System.Linq;

namespace LgEspecificacoes
{
    public class CidadePorTermoEEstadoSpec : LgFullSelectSpecification<Cidade, VMCidade>
    {
        private string termo;
        private List<int> estados;
        private List<int> paises;
        private List<int> idEsperado;

        /// <summary>
        /// Null lists become empty lists so Where can test Count without a null check, and an empty
        /// list means that filter is skipped. termo is lowercased once here, so Where only
        /// lowercases the column side.
        /// </summary>
        public CidadePorTermoEEstadoSpec DefinaParametros(string termo, List<int> estados, List<int> paises, List<int> idEsperado)
        {
            this.termo = termo?.ToLower();
            this.estados = estados ?? new List<int>();
            this.paises = paises ?? new List<int>();
            this.idEsperado = idEsperado ?? new List<int>();

            return this;
        }

        public override IQueryable<VMCidade> Where(IQueryable<Cidade> query)
        {
            var traducoesPais = Get<PaisTraducao>();

            var queryEstado = Get<Estado>();
            // This is an inner join, so a city whose IdEstado has no matching Estado row is
            // dropped.
            var queryCidadeEstado = query.Join(queryEstado,
                _cidade => _cidade.IdEstado,
                _estado => _estado.Id,
                (cidade, estado) => new { cidade = cidade, estado = estado });

            // Only cities whose country has a translation in the current language survive, and
            // NomePais comes from that translation.
            var queryFinal = queryCidadeEstado.Join(traducoesPais,
                _entidade => _entidade.estado.IdPais,
                _traducao => _traducao.IdPais,
                (entidade, traducaoPais) => new { entidade = entidade, traducaoPais = traducaoPais })
                .Where(x => x.traducaoPais.IdIdioma == IdiomaCorrenteId);

            // Each filter is ANDed onto the previous ones. For example, estados [3] with paises
            // [1] keeps only cities in state 3 whose state also belongs to country 1.
            if (estados.Count > 0)
                queryFinal = queryFinal.Where(x => estados.Contains(x.entidade.estado.Id));

            if (paises.Count > 0)
                queryFinal = queryFinal.Where(x => paises.Contains(x.entidade.estado.IdPais));

            if (idEsperado.Any())
                queryFinal = queryFinal.Where(x => idEsperado.Contains(x.entidade.cidade.Id));

            // This is a case-insensitive substring match: termo "Rio" was stored as "rio", so
            // "Porto do Rio" matches through its lowercased name. A blank or whitespace-only term
            // applies no filter.
            if (!string.IsNullOrWhiteSpace(termo))
                queryFinal = queryFinal.Where(x => x.entidade.cidade.Nome.ToLower().Contains(termo));


            return queryFinal
                .Select(x => new VMCidade()
                {
                    Id = x.entidade.cidade.Id,
                    Nome = x.entidade.cidade.Nome,
                    IdEstado = x.entidade.estado.Id,
                    NomeEstado = x.entidade.estado.Nome,
                    IdPais = x.traducaoPais.IdPais,
                    NomePais = x.traducaoPais.Nome
                });
        }

        public override IOrderedQueryable<VMCidade> Order(IQueryable<VMCidade> query)
        {
            var result = query.OrderBy(x => x.Nome);
            return result;
        }
    }
}
