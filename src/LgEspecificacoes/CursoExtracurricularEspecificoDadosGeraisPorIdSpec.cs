/*
 * Builds a query that returns the general data of one specific extracurricular course, selected by
 * the Id given to DefineParameters. Where filters specific courses to that Id, joins each to its
 * parent course for the name, parent id and edit-lock flag, then joins that to one portfolio
 * record of the same specific course. The result is projected into VMCursoExtracurricularCompleto,
 * and Order sorts it by name. DefineParameters must be called before Where runs, since both
 * filters read the Id it sets.
 */
using selsalio.infraestrutura.especificacoes;
using LgEntidades;
using LgModel;
using System.Linq;

namespace LgEspecificacoes
{
    /// <summary>
    /// Obter os dados gerais de um curso extracurricular específico por ID.
    /// </summary>
    public class CursoExtracurricularEspecificoDadosGeraisPorIdSpec : LgFullSelectSpecification<CursoExtracurricularEspecifico, VMCursoExtracurricularCompleto>
    {
        /// <summary>
        /// Stays 0 if DefineParameters is never called, and both filters in Where would then use 0.
        /// </summary>
        private int Id { get; set; }

        private Idioma Idioma { get; set; }

        /// <summary>
        /// Returns this so the call can be chained; a null idioma falls back to IdiomaCorrente.
        /// </summary>
        public CursoExtracurricularEspecificoDadosGeraisPorIdSpec DefineParameters(int id = 0, Idioma idioma = null)
        {
            Id = id;
            Idioma = idioma ?? IdiomaCorrente;
            return this;
        }

        public override IQueryable<VMCursoExtracurricularCompleto> Where(IQueryable<CursoExtracurricularEspecifico> query)
        {
            var cursos = Get<CursoExtracurricular>();
            
            // Filtering before the joins keeps every later step limited to the one requested
            // course.
            query = query.Where(curso => curso.Id == Id);

            // Inner join, so a specific course with no matching parent yields no row; a null
            // NaoPermitirUsuarioAlterar becomes false.
            var cursoEspecifico = query
                .Join(cursos
                    ,especifico => especifico.IdCursoExtracurricular
                    , extracurricular => extracurricular.Id
                    , (especifico, extracurricular) => new
                    {
                    Id = especifico.Id,
                    Nome = extracurricular.Nome,
                    IdPai = extracurricular.Id,
                    NaoPermitirUsuarioAlterar = extracurricular.NaoPermitirUsuarioAlterar ?? false,
                    });

            // Take(1) keeps at most one portfolio row, so the next join cannot duplicate the
            // course.
            var portifolios = Get<PortifolioCursoExtracurricular>()
                .Where(portifolio => portifolio.IdCursoExtracurricularEspecifico == Id).Take(1);

            // Also an inner join, so a course with no portfolio row for Id produces an empty
            // result.
            var join = cursoEspecifico.Join(portifolios,
                curso => curso.Id,
                portifolio => portifolio.IdCursoExtracurricularEspecifico,
                (curso, portifolio) => new { curso, portifolio });

            // CargaHoraria is turned into text, and the other portfolio fields are copied
            // unchanged.
            var resultados = join.Select(resultado => new VMCursoExtracurricularCompleto()
            {
                Id = resultado.curso.Id,
                IdCursoExtracurricular = (int)resultado.curso.IdPai,
                Nome = resultado.curso.Nome,
                CargaHoraria = resultado.portifolio.CargaHoraria.ToString(),
                DataConclusao = resultado.portifolio.DataConclusao,
                Origem = resultado.portifolio.Origem,
                Segmentacao = resultado.portifolio.Segmentacao,
                Status = resultado.portifolio.Status,
                Nivel = resultado.portifolio.Nivel,
                Tipo = resultado.portifolio.Tipo,
                DataInicio = resultado.portifolio.DataInicio,
                DataReteste = resultado.portifolio.DataReteste,
                NaoPermitirUsuarioAlterar = resultado.curso.NaoPermitirUsuarioAlterar
            });

            return resultados;
        }

        public override IOrderedQueryable<VMCursoExtracurricularCompleto> Order(IQueryable<VMCursoExtracurricularCompleto> query)
        {
            return query.OrderBy(x => x.Nome);
        }
    }
}
