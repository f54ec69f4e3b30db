/*
 * Builds a filtered, name-ordered list of specific extracurricular courses as view models.
 * DefineParameters stores the filter values, turning nulls into empty lists, zero or the current
 * language, and must run before Where, which reads them. Where narrows the portfolio and course
 * queries it gets from Get and joins them to the incoming query by course and specific-course id.
 * It then keeps rows whose portfolio has no curriculum id, projects and de-duplicates them, and
 * Order sorts the result by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LgEntidades;
using LgModel;
using selsalio.infraestrutura.especificacoes;

namespace LgEspecificacoes
{
    public class CursoExtracurricularEspecificoListagemPorTermo : LgFullSelectSpecification<CursoExtracurricularEspecifico, VMCursoExtracurricular>
    {
        
        private string Termo { get; set; }

        private int IdCadastrante { get; set; }

        private IEnumerable<int> Fornecedores { get; set; }

        private IEnumerable<int> IdsEsperado { get; set; }

        private DateTime? DataRealizacaoDe { get; set; }

        private DateTime? DataRealizacaoAte { get; set; }

        private Idioma Idioma { get; set; }
        
        public CursoExtracurricularEspecificoListagemPorTermo DefineParameters(
            string termo = "", 
            int? idCadastrante = null,                     
            IEnumerable<int> fornecedores = null,
            IEnumerable<int> idsEsperado = null,
            DateTime? dataRealizacaoDe = null,
            DateTime? dataRealizacaoAte = null, 
            Idioma idioma = null)
        {
            // The term is lowercased once here so Where can match it against lowercased course
            // names without regard to case. A null or empty term turns the name filter off.
            this.Termo = termo?.ToLower();
            // Zero means no registrant filter, because Where filters only on a positive id.
            this.IdCadastrante = idCadastrante ?? 0;
            this.Fornecedores = fornecedores ?? new List<int>();            
            this.IdsEsperado = idsEsperado ?? new List<int>();
            this.Idioma = idioma ?? IdiomaCorrente;
            this.DataRealizacaoDe = dataRealizacaoDe;
            this.DataRealizacaoAte = dataRealizacaoAte;
            return this;
        }

        public override IQueryable<VMCursoExtracurricular> Where(IQueryable<CursoExtracurricularEspecifico> query)
        {
            var portifolios = Get<PortifolioCursoExtracurricular>();
            var cursos = Get<CursoExtracurricular>();
            
            // DateTime.MinValue here, like MaxValue for the upper bound, is treated as null and
            // adds no filter. When a bound does apply, portfolios without a DataConclusao are
            // dropped.
            if(this.DataRealizacaoDe != null && this.DataRealizacaoDe != DateTime.MinValue)
                portifolios = portifolios.Where(portifolio => portifolio.DataConclusao != null && portifolio.DataConclusao >= DataRealizacaoDe);
            
            if(this.DataRealizacaoAte != null && this.DataRealizacaoAte != DateTime.MaxValue)
                portifolios = portifolios.Where(portifolio => portifolio.DataConclusao != null && portifolio.DataConclusao <= DataRealizacaoAte);            
            
            // An empty list, which is the default from DefineParameters, means no filter on ids or
            // suppliers.
            if(IdsEsperado.Any())
                portifolios = portifolios.Where(portifolio => IdsEsperado.Any(id => id == portifolio.IdCursoExtracurricularEspecifico));
            
            if(this.IdCadastrante > 0)
                portifolios = portifolios.Where(portifolio => portifolio.IdCadastrante == this.IdCadastrante);            
            
            if(!String.IsNullOrEmpty(this.Termo))
                cursos = cursos.Where(curso => curso.Nome.ToLower().Contains(this.Termo));
            
            if(Fornecedores.Any())
                portifolios = portifolios.Where(portifolio => Fornecedores.Any(id => id == portifolio.IdInstituicaoExtracurricular));
            
            // Both joins are inner joins. A specific course is left out if its course fails the
            // name filter or if no portfolio passes the filters, and it yields one row for each
            // matching portfolio.
            var result = query.Join(
                    cursos, 
                    especifico => especifico.IdCursoExtracurricular, 
                    curso => curso.Id, 
                    (especifico, curso) => new { especifico, curso })
                .Join(
                    portifolios, 
                    entidade => entidade.especifico.Id,
                    portifolio => portifolio.IdCursoExtracurricularEspecifico, 
                    (entidade, portifolio) => new {curso = entidade.curso, especifico = entidade.especifico, portifolio})
                .Where( x => 
                    x.portifolio.IdCurriculo == null)
                .Select(resultado => new VMCursoExtracurricular()
                {
                    Id = resultado.especifico.Id,
                    Nome = resultado.curso.Nome,
                    Status = resultado.portifolio.Status,
                    CargaHoraria = resultado.portifolio.CargaHoraria.ToString(),
                    DataRealizacao = resultado.portifolio.DataConclusao,
                });

            // Only rows with identical projected values are merged. For example, two portfolios of
            // one course with the same status, hours and date become one row, while differing
            // portfolios stay separate rows.
            return result.Distinct();
        }

        /// <summary>
        /// Rows are sorted by name only, so the order of rows with the same name is not set.
        /// </summary>
        public override IOrderedQueryable<VMCursoExtracurricular> Order(IQueryable<VMCursoExtracurricular> query) =>
            query.OrderBy(x => x.Nome);
    }
}
