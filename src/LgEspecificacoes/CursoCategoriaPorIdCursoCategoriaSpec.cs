/*
 * Projects course categories into VMCursoCategoria with their name in one language, for either a
 * single category or all of them. DefineParameters stores the category id and language, Where
 * joins the categories to their translations in that language, and Order sorts the results by
 * translated name.
 */
using selsalio.infraestrutura.especificacoes;
using LgEntidades;
using LgModel;
using System.Linq;
using System.Linq.Expressions;


namespace LgEspecificacoes
{
    public class CursoCategoriaPorIdCursoCategoriaSpec : LgFullSelectSpecification<CursoCategoria, VMCursoCategoria>
    {
        int IdCursoCategoria { get; set; }
        Idioma Idioma { get; set; }

        public CursoCategoriaPorIdCursoCategoriaSpec DefineParameters(int? idCursoCategoria = null, Idioma idiomaCorrente = null)
        {

            // A null id is stored as 0, which Where treats as no id filter, so every category is
            // returned.
            IdCursoCategoria = idCursoCategoria ?? 0;
            Idioma = idiomaCorrente ?? new Idioma() { Id = 1, Sigla = "pt-BR" };
            return this;
        }

        public override IQueryable<VMCursoCategoria> Where(IQueryable<CursoCategoria> query)
        {

            if (IdCursoCategoria > 0)
            {
                query = query.Where(categoria => categoria.Id == IdCursoCategoria);
            }

            IQueryable<CursoCategoriaTraducao> queryTraducao = Get<CursoCategoriaTraducao>();
            // The id condition is repeated on the translations so both sides of the join are
            // narrowed; the inner join then drops any category without a translation in Idioma.
            queryTraducao = queryTraducao.Where(traducao =>
                        (IdCursoCategoria <= 0 || traducao.IdCursoCategoria == IdCursoCategoria)
                        && traducao.IdIdioma == Idioma.Id);

            var juncao = query.Join(queryTraducao, categoria => categoria.Id, traducao => traducao.IdCursoCategoria,
                                                                (categoria, traducao) => new { categoria, traducao });

            var result = juncao.Select(resultado => new VMCursoCategoria
            {
                Id = resultado.categoria.Id,
                Cor = resultado.categoria.Cor,
                IdCategoriaPai = resultado.categoria.IdCategoriaPai,
                IdIdioma = resultado.traducao.IdIdioma,
                Nome = resultado.traducao.Nome
            });

            return result;
        }

        public override IOrderedQueryable<VMCursoCategoria> Order(IQueryable<VMCursoCategoria> query)
        {
            return query.OrderBy(traducao => traducao.Nome);
        }
    }
}
