/*
 * Searches trail translations in one language for a case-insensitive title fragment and returns
 * id/title pairs sorted by title.
 */
using System.Linq;
using System.Linq.Expressions;
using LgModel;
using LgVModel;
using selsalio.infraestrutura.especificacoes;

namespace LgEspecificacoes
{
    public class TrilhaEscolaTextIdPorTermoSpec : LgFullSelectSpecification<TrilhaEscola, TextId>
    {
        private string Termo { get; set; }
        private int IdIdioma { get; set; }

        public TrilhaEscolaTextIdPorTermoSpec DefineParameters(string termo, int? idIdioma = null)
        {
            // Lowercased here to match the lowercased Titulo compared in Where; a null term stays
            // null.
            Termo = termo?.ToLower();
            // Without an explicit language, falls back to IdiomaCorrenteId.
            IdIdioma = idIdioma ?? IdiomaCorrenteId;

            return this;
        }

        public override IQueryable<TextId> Where(IQueryable<TrilhaEscola> query)
        {
            // The query argument is not used; rows come from the translation set returned by Get.
            var listaTraducoes = Get<TrilhaEscolaTraducao>();

            // Null, empty or whitespace-only terms skip the title filter, so every translation in
            // the language is returned.
            if (!string.IsNullOrWhiteSpace(Termo))
            {
                listaTraducoes = listaTraducoes.Where(traducao => traducao.Titulo.ToLower().Contains(Termo));
            }
            listaTraducoes = listaTraducoes.Where(traducao => traducao.IdIdioma == IdIdioma);
            var trilhas = listaTraducoes.Select(traducao => new TextId { Id = traducao.IdTrilhaEscola, Text = traducao.Titulo });

            return trilhas;
        }

        public override IOrderedQueryable<TextId> Order(IQueryable<TextId> query)
        {
            return query.OrderBy(x => x.Text);
        }
    }
}
