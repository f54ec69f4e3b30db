/*
 * Finds course category translations in one language, optionally by name ignoring case, and
 * returns them as NomeId pairs keyed by IdCursoCategoria, sorted by name.
 */
using selsalio.infraestrutura.especificacoes;
using LgEntidades;
using LgModel;
using LgVModel;
using System.Linq;

namespace LgEspecificacoes
{
    public class CursoCategoriaTraducaoPorNomeSpec : LgFullSelectSpecification<CursoCategoriaTraducao, NomeId>
    {
        string Nome { get; set; }
        Idioma Idioma { get; set; }

        public CursoCategoriaTraducaoPorNomeSpec DefineParameters(string nome = "", Idioma idioma = null)
        {
            // The name is lowered once here so that Where can compare it with the lowered stored
            // name; a null name stays null and, like blank text, disables the name filter.
            Nome = nome?.ToLower();
            Idioma = idioma ?? new Idioma() { Id = 1, Sigla = "pt-BR" };
            return this;
        }

        public override IQueryable<NomeId> Where(IQueryable<CursoCategoriaTraducao> query)
        {
            var queryT = query.Where(traducao => traducao.IdIdioma == Idioma.Id);

            if (!string.IsNullOrWhiteSpace(Nome))
            {
                // Example: a stored name of "VENDAS" matches DefineParameters("Vendas"), because
                // both sides are compared in lower case.
                queryT = queryT.Where(traducao => traducao.Nome.ToLower().ToLower().Equals(Nome));
            }
            
            var result = queryT.Select(traducao => new NomeId
            {
                Id = traducao.IdCursoCategoria,
                Nome = traducao.Nome
            }
            );

            return result;
        }

        public override IOrderedQueryable<NomeId> Order(IQueryable<NomeId> query)
        {
            return query.OrderBy(traducao => traducao.Nome);
        }
    }
}
