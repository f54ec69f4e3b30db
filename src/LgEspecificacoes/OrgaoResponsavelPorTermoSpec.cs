/*
 * Searches responsible bodies by text or code and returns the id, translated name and code of each
 * match, sorted by name. DefinaPatametros must run first, since Where reads the stored term, id
 * list and active flag, and it returns the instance for chaining. Where narrows by status, joins
 * each body to its current-language translations, then applies the optional id and term filters
 * before projecting.
 */
using Selsalio.Arquitetura.Model;
using LgModel;
using LgVModel;
using selsalio.infraestrutura.especificacoes;
using System.Collections.Generic;
using System.Linq;

namespace LgEspecificacoes
{
    public class OrgaoResponsavelPorTermoSpec : LgFullSelectSpecification<OrgaoResponsavel, NomeIdCodigo>
    {
        private string termo;
        private List<int> idEsperado;
        private bool somenteAtivas;

        public OrgaoResponsavelPorTermoSpec DefinaPatametros(string termo, List<int> idEsperado = null, bool somenteAtivas = true)
        {
            // The term is lowercased once here to pair with the lowercased Descricao in Where, so
            // matching ignores case. A null term stays null and later skips the text filter.
            this.termo = termo?.ToLower();
            // A null list becomes empty, so the Any() check in Where skips the id filter instead
            // of failing.
            this.idEsperado = idEsperado ?? new List<int>();
            this.somenteAtivas = somenteAtivas;
            return this;
        }

        public override IQueryable<NomeIdCodigo> Where(IQueryable<OrgaoResponsavel> query)
        {
            var traducoes = Get<T_OrgaoResponsavelTraducao>();

            if (somenteAtivas)
            {
                query = query.Where(orgaoResponsavel => orgaoResponsavel.Status.Equals("Ativo"));
            }

            // This is an inner join, so a body with no translation in the current language drops
            // out of the result.
            var retornoJoin = query.Join(traducoes, _orgaoResponsavel => _orgaoResponsavel.Id, _traducao => _traducao.IdOrgaoResponsavel, (_orgaoResponsavel, _traducao) => new { orgaoResponsavel = _orgaoResponsavel, traducao = _traducao })
                                    .Where(retornoDoJoin => retornoDoJoin.traducao.IdIdioma == IdiomaCorrente.Id);
            if (idEsperado.Any())
            {
                retornoJoin = retornoJoin.Where(retornoDoJoin => idEsperado.Contains(retornoDoJoin.orgaoResponsavel.Id));
            }
            if (!string.IsNullOrWhiteSpace(termo))
            {
                // Code is matched as text, so the term "12" also matches code 3125.
                retornoJoin = retornoJoin.Where(retornoDoJoin => retornoDoJoin.traducao.Descricao.ToLower().Contains(termo)
                                                        || retornoDoJoin.orgaoResponsavel.Codigo.ToString().Contains(termo));
            }

            return retornoJoin.Select(retornoJoin => new NomeIdCodigo
            {
                Id = retornoJoin.orgaoResponsavel.Id,
                Nome = retornoJoin.traducao.Descricao,
                Codigo = retornoJoin.orgaoResponsavel.Codigo
            });
        }

        public override IOrderedQueryable<NomeIdCodigo> Order(IQueryable<NomeIdCodigo> query)
        {
            return query.OrderBy(x => x.Nome);
        }

    }
}
