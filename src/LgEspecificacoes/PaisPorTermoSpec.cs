/*
 * Lists countries as NomeId pairs. Each Pais is joined to its PaisTraducao for IdiomaCorrenteId,
 * optionally restricted to given ids and to names containing a term, then sorted by translated
 * name.
 */
using selsalio.infraestrutura.especificacoes;
using LgModel;
using LgVModel;
using System.Collections.Generic;
using System.Linq;

namespace LgEspecificacoes
{
    public class PaisPorTermoSpec : LgFullSelectSpecification<Pais, NomeId>
    {
        private string termo;
        private List<int> idEsperado;

        /// <summary>
        /// Both parameters are optional. Calling DefinaPatametros() with no arguments leaves termo
        /// empty and idEsperado empty, so Where returns every country that has a current-language
        /// translation.
        /// </summary>
        public PaisPorTermoSpec DefinaPatametros(string termo = "", List<int> idEsperado = null)
        {
            this.termo = termo?.ToLower();
            this.idEsperado = idEsperado ?? new List<int>();

            return this;
        }

        public override IQueryable<NomeId> Where(IQueryable<Pais> query)
        {
            var traducoesPais = Get<PaisTraducao>();

            var queryFinal = query.Join(traducoesPais,
                _entidade => _entidade.Id,
                _traducao => _traducao.IdPais,
                (entidade, traducao) => new { pais = entidade, traducao = traducao })
                .Where(x => x.traducao.IdIdioma == IdiomaCorrenteId);

            // An empty idEsperado applies no id restriction.
            if(idEsperado.Any())
                queryFinal = queryFinal.Where(x => idEsperado.Contains(x.pais.Id));

            // The term is matched against the translated name from PaisTraducao, so the search
            // follows the current language.
            if (!string.IsNullOrWhiteSpace(termo))
                queryFinal = queryFinal.Where(x =>
                    x.traducao.Nome.ToLower().Contains(termo)
                    );

            return queryFinal
                .Select(x => new NomeId() { Id = x.pais.Id, Nome = x.traducao.Nome });
        }

        public override IOrderedQueryable<NomeId> Order(IQueryable<NomeId> query)
        {
            return query.OrderBy(x => x.Nome);
        }
    }


}
