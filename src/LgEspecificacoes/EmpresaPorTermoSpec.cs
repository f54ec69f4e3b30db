/*
 * Searches companies by translated name in the current language. DefinaPatametros stores the term,
 * an optional id list and an active-only flag. Where restricts by status, joins each company to
 * its translation, applies the optional filters and projects the id, name and client identifier.
 * Order sorts the results by name.
 */
using selsalio.infraestrutura.especificacoes;
using System.Collections.Generic;
using System.Linq;
using LgModel;
using LgVModel;

namespace LgEspecificacoes
{
    public class EmpresaPorTermoSpec : LgFullSelectSpecification<Empresa, NomeId>
    {
        string termo;
        List<int> idEsperado;
        bool somenteAtivas;

        /// <summary>
        /// Unlike the department search, the active-only flag here defaults to true, so callers
        /// must pass false to include companies that are not active.
        /// </summary>
        public EmpresaPorTermoSpec DefinaPatametros(string termo, List<int> idEsperado = null, bool somenteAtivas = true)
        {
            this.termo = termo?.ToLower();
            this.idEsperado = idEsperado ?? new List<int>();
            this.somenteAtivas = somenteAtivas;
            return this;
        }
        public override IQueryable<NomeId> Where(IQueryable<Empresa> query)
        {
            IQueryable<EmpresaTraducao> empresaTraducaoQuery = Get<EmpresaTraducao>();

            // Active means Status equals "Ativa", and this is applied before the join.
            if (somenteAtivas)
                query = query.Where(empresa => empresa.Status.Equals("Ativa"));
            var resultQuery = query
                    .Join(
                        empresaTraducaoQuery,
                        _entidade => _entidade.Id,
                        _traducao => _traducao.IdEmpresa,
                        (empresa, traducao) => new { empresa, traducao }
                     )
                     .Where(x => x.traducao.IdIdioma == IdiomaCorrenteId);

            if (idEsperado.Any())
            {
                resultQuery = resultQuery
                    .Where(x => idEsperado.Contains(x.empresa.Id));
            }

            if (!string.IsNullOrWhiteSpace(termo))
            {
                // Both sides are lower-cased, so the match ignores letter case; for example, the
                // term "NORTE" finds "Grupo Norte".
                resultQuery = resultQuery
                     .Where(x => x.traducao.Nome.ToLower().Contains(termo));
            }

            // Identificador falls back to an empty string when the company has no client
            // identifier.
            return resultQuery.Select(x => new NomeIdentificador
                {
                    Id = x.empresa.Id,
                    Nome = x.traducao.Nome,
                    Identificador = x.empresa.IdentificadorCliente ?? ""
                }
               );
        }

        public override System.Linq.IOrderedQueryable<NomeId> Order(IQueryable<NomeId> query)
        {
            return query.OrderBy(x => x.Nome);
        }
    }
}
