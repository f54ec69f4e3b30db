/*
 * Looks up CategoriaUnica rows paired with their translated name in one language, optionally
 * narrowed by a case-insensitive substring of that name. DefineParameters must run first to set
 * the term and language. Where then builds the join and the filter, and Order sorts the projected
 * TextId results by name.
 */
using LgModel;
using selsalio.infraestrutura.especificacoes;
using System.Linq;
using LgVModel;

namespace LgEspecificacoes
{
    public class CategoriaUnicaPorTermoSpec
        : LgFullSelectSpecification<CategoriaUnica, TextId>
    {
        private string Termo { get; set; }
        private int? IdIdioma { get; set; }

        public CategoriaUnicaPorTermoSpec DefineParameters(string termo, int? idIdioma = null)
        {
            Termo = termo;
            // A null idIdioma falls back to IdiomaCorrenteId, so the join in Where filters on the
            // current language unless a language is given.
            IdIdioma = idIdioma ?? IdiomaCorrenteId;
            return this;
        }

        public override IQueryable<TextId> Where(IQueryable<CategoriaUnica> categoriaUnica)
        {
            var traducoes = Get<CategoriaUnicaTraducao>();

            var query = from categoria in categoriaUnica
                        join traducao in traducoes on categoria.Id equals traducao.IdCategoriaUnica
                        where (traducao.IdIdioma == IdIdioma)
                        select new TextId
                        {
                            Id = categoria.Id,
                            Text = traducao.Nome
                        };

            if (!string.IsNullOrWhiteSpace(Termo))
            {
                // Termo is lowercased in place, so it stays lowercased after the first Where call.
                // Both sides are lowered, so the term "VEN" matches the name "Vendas".
                Termo = Termo.ToLower();
                query = query.Where(categoria => categoria.Text.ToLower().Contains(Termo));
            }
        
            return query;
        }

        public override IOrderedQueryable<TextId> Order(IQueryable<TextId> query)
        {
            return query.OrderBy(traducao => traducao.Text);
        }
    }

}
