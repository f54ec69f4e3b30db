/*
 * Builds a single query describing one extracurricular course by Id: its name plus its
 * instructors, its categories translated into a chosen language, and its students taken from
 * portfolio entries. DefineParameters stores the Id and language and returns the same instance,
 * and Where reads both values, so it should be called first. Where composes each list as a
 * separate IQueryable over entity sets obtained through Get and embeds them in the final
 * projection, so nothing runs until the result is enumerated. Order then sorts the projected
 * courses by name.
 */
using System.Linq;
using System.Linq.Expressions;
using System.Web;
using LgVModel;
using selsalio.infraestrutura.especificacoes;
using LgEntidades;
using LgModel;

namespace LgEspecificacoes
{
    public class CursoExtracurricularCompletoPorIdSpec : LgFullSelectSpecification<CursoExtracurricular, VMCursoExtracurricularCompleto>
    {
        int Id { get; set; }
        Idioma Idioma { get; set; }
        /// <summary>
        /// Id defaults to 0, and a null idioma falls back to an Idioma with Id 1 and Sigla pt-BR,
        /// so the category filter in Where has a language to compare against; returning this allows
        /// chaining into the query call.
        /// </summary>
        public CursoExtracurricularCompletoPorIdSpec DefineParameters(int id = 0, Idioma idioma = null)
        {
            Id = id;
            Idioma = idioma ?? new Idioma()
            {
                Id = 1,
                Sigla = "pt-BR"
            };
            return this;
        }

        public override IQueryable<VMCursoExtracurricularCompleto> Where(IQueryable<CursoExtracurricular> query)
        {
            query = query.Where(curso => curso.Id == Id);
            var queryPortifolio = Get<PortifolioCursoExtracurricular>();

            // Portfolio rows link the course to institutions and to students' curricula; narrowing
            // them to this course once lets both the institution and the student joins below reuse
            // the filtered set.
            queryPortifolio = queryPortifolio.Where(portifolio => portifolio.IdCursoExtracurricular == Id);

            // Joins institutions to this course's portfolio rows; Distinct collapses an
            // institution that appears in several portfolio rows into one NomeId.
            var queryFornecedor = Get<InstituicaoExtracurricular>().Join(queryPortifolio, fornecedor => fornecedor.Id, portifolio => portifolio.IdInstituicaoExtracurricular,
                (fornecedor, portifolio) => new { fornecedor, portifolio }).Select(result => new NomeId { Id = result.fornecedor.Id, Nome = result.fornecedor.Nome }).Distinct();

            var queryInstrutor = Get<CursoExtracurricularInstrutor>().Where(instrutor => instrutor.IdCursoExtracurricular == Id);
            var InstrutorSimplificado = queryInstrutor.Select
                (instrutor => new NomeId
                {
                    Id = instrutor.Id,
                    Nome = instrutor.NomeInstrutor
                });

            var queryCategoria = Get<CursoExtracurricularCursoCategoria>();
            var queryCategoriaTraduzida = Get<CursoCategoriaTraducao>();

            // Each category comes once, with its name in Idioma.
            var CategoriaSimplificada = queryCategoria.Join(queryCategoriaTraduzida, categoria => categoria.IdCursoCategoria, traducao => traducao.IdCursoCategoria,
                (categoria, traducao) => new { categoria, traducao })
                .Where(resultado => resultado.categoria.IdCursoExtracurricular == Id && resultado.traducao.IdIdioma == Idioma.Id).Select(resultado => new NomeId
                    {
                        Id = resultado.traducao.IdCursoCategoria,
                        Nome = resultado.traducao.Nome
                    });

            var queryUsuario = Get<Usuario>();
            var queryCurriculos = Get<Curriculo>();

            // Users are matched to curricula where usuario.IdPessoa equals curriculo.IdUsuario,
            // and the projection keeps the curriculum Id so portfolio rows can be joined on it
            // next.
            var queryJoinUsuario = queryUsuario.Join(queryCurriculos, usuario => usuario.IdPessoa, curriculo => curriculo.IdUsuario,
                (usuario, curriculo) => new { usuario, curriculo }).Select(resultado => new
                {
                    IdUsuario = resultado.usuario.IdPessoa,
                    resultado.usuario.Nome,
                    resultado.usuario.DocumentoTipo,
                    resultado.usuario.Documento,
                    IdCurriculo = resultado.curriculo.Id
                });

            // Yields one VMAluno per portfolio row of this course whose curriculum has a matching
            // user; the inner join drops portfolio rows without one, and a user with two portfolio
            // rows appears twice.
            var AlunoSimplificado = queryPortifolio.Join(queryJoinUsuario, portifolio => portifolio.IdCurriculo, usuario => usuario.IdCurriculo,
                (portifolio, usuario) => new { portifolio, usuario }).Select(resultado => new VMAluno
                {
                    IdCursoExtracurricularEspecifico = resultado.portifolio.IdCursoExtracurricularEspecifico,
                    DataConclusao = resultado.portifolio.DataConclusao,
                    Status = resultado.portifolio.Status,
                    IdUsuario = resultado.usuario.IdUsuario,
                    Nome = resultado.usuario.Nome,
                    TipoDocumento = resultado.usuario.DocumentoTipo,
                    Documento = resultado.usuario.Documento
                });

            // The nested lists filter by the stored Id rather than by curso, so they belong to
            // this course only because query is filtered by the same Id.
            var obj = query.Select(curso => new VMCursoExtracurricularCompleto
            {
                Id = curso.Id,
                Nome = curso.Nome,
                Instrutores = InstrutorSimplificado,
                Categorias = CategoriaSimplificada,
                Alunos = AlunoSimplificado
            });

            return obj;
        }

        public override IOrderedQueryable<VMCursoExtracurricularCompleto> Order(IQueryable<VMCursoExtracurricularCompleto> query)
        {
            return query.OrderBy(x => x.Nome);
        }
        
    }
}
