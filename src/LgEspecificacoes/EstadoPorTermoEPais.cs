/*
 * Builds a state lookup query. Each Estado is inner-joined to the PaisTraducao rows of its country
 * for IdiomaCorrenteId, narrowed by optional country, id and name filters, and projected to
 * EstadoPais carrying the translated country name. DefinaPatametros must run before Where, since
 * Where reads the lists it initializes, and Order sorts by state name.
 */
using selsalio.infraestrutura.especificacoes;
using LgModel;
using LgVModel;
using System.Collections.Generic;
using System.Linq;

namespace LgEspecificacoes
{
    public class EstadoPorTermoEPais : LgFullSelectSpecification<Estado, EstadoPais>
    {
        private string termo;
        private List<int> pais;
        private List<int> idEsperado;

        /// <summary>
        /// Null lists are replaced by empty ones, which mean no filter. termo is lowercased once,
        /// so the comparison in Where only lowercases Nome.
        /// </summary>
        public EstadoPorTermoEPais DefinaPatametros(string termo, List<int> pais, List<int> idEsperado)
        {
            this.termo = termo?.ToLower();
            this.pais = pais ?? new List<int>();
            this.idEsperado = idEsperado ?? new List<int>();

            return this;
        }

        public override IQueryable<EstadoPais> Where(IQueryable<Estado> query)
        {
            var traducoesPais = Get<PaisTraducao>();

            // This inner join excludes states whose country lacks a translation in the current
            // language.
            var queryFinal = query.Join(traducoesPais,
                _entidade => _entidade.IdPais,
                _traducaoPais => _traducaoPais.IdPais,
                (entidade, traducao) => new { estado = entidade, traducao = traducao })
                .Where(x => x.traducao.IdIdioma == IdiomaCorrenteId);

            if (pais.Count > 0)
                queryFinal = queryFinal.Where(x => pais.Contains(x.estado.IdPais));

            // Filters stack with AND: pais [2] plus idEsperado [10, 11] keeps states 10 and 11
            // only if they belong to country 2.
            if (idEsperado.Any())
                queryFinal = queryFinal.Where(x => idEsperado.Contains(x.estado.Id));

            // A whitespace-only termo is ignored rather than used as a search term.
            if (!string.IsNullOrWhiteSpace(termo))
                queryFinal = queryFinal.Where(x =>
                    x.estado.Nome.ToLower().Contains(termo)
                    );

            return queryFinal
                .Select(x => new EstadoPais()
                {
                    Id = x.estado.Id,
                    Nome = x.estado.Nome,
                    Sigla = x.estado.Sigla,
                    IdPais = x.traducao.IdPais,
                    NomePais = x.traducao.Nome
                });
        }

        public override IOrderedQueryable<EstadoPais> Order(IQueryable<EstadoPais> query)
        {
            return query.OrderBy(x => x.Nome);
        }
    }
}
