/*
 * Builds a language-filtered list of course-category translations as Id/Text pairs, optionally
 * narrowed by a case-insensitive fragment of the name, and sorts it by text. DefineParameters must
 * run before Where, because Where reads the stored term and language.
 */
using System.Linq;
using LgEspecificacoes;
using selsalio.infraestrutura.especificacoes;
using LgEntidades;
using LgModel;
using LgVModel;


namespace LgEspecificacoes
{
    public class CursoCategoriaTraducaoTextIdPorTermoSpec : LgFullSelectSpecification<CursoCategoriaTraducao, TextId>
    {
        private string Termo { get; set; }
        private Idioma Idioma { get; set; }

        public CursoCategoriaTraducaoTextIdPorTermoSpec DefineParameters(string termo= "",
            Idioma idioma = null)
        {
            // Lowercasing once here pairs with Nome.ToLower() in Where, so "Arte" matches "Artes
            // Visuais"; a null or blank term adds no name filter.
            Termo = termo?.ToLower();
            Idioma = idioma ?? new Idioma { Id = 1, Sigla = "pt-BR" };

            return this;
        }

        public override IQueryable<TextId> Where(IQueryable<CursoCategoriaTraducao> query)
        {
            query = query.Where(traducao => traducao.IdIdioma == Idioma.Id);
            if (!string.IsNullOrWhiteSpace(Termo))
                query = query.Where(traducao => traducao.Nome.ToLower().Contains(Termo));

            var resultado = query.Select(traducao => new TextId
            {
                Id = traducao.IdCursoCategoria,
                Text = traducao.Nome
            });

            return resultado;
        }

        public override IOrderedQueryable<TextId> Order(IQueryable<TextId> query)
        {
            return query.OrderBy(traducao => traducao.Text);
        }
    }
}
