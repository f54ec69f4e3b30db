/*
 * Builds a query that returns extracurricular course records as view models, keeping only records
 * that have a matching course row and at least one portfolio row passing the optional filters.
 * DefineParameters stores the filter values on the instance, so it must run before Where. Each
 * filter is skipped while its value is left at its default. Where narrows the portfolio and course
 * sets first, joins them to the incoming query, optionally joins suppliers by name, then projects
 * the rows and removes duplicates.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using LgEnumeradores;
using LgModel;
using selsalio.infraestrutura.especificacoes;
using LgEntidades;

namespace LgEspecificacoes
{
    public class CursoExtracurricularEspecificoPorTermoSpec : LgFullSelectSpecification<CursoExtracurricularEspecifico, VMCursoExtracurricular>
    {
        private string Termo { get; set; }
        private int IdCadastrante { get; set; }
        private string Origem { get; set; }
        private string Segmentacao { get; set; }
        private string Fornecedor { get; set; }
        private decimal CargaHoraria { get; set; }
        private DateTime? DataRealizacaoDe { get; set; }
        private DateTime? DataRealizacaoAte { get; set; }
        private Idioma Idioma { get; set; }

        public CursoExtracurricularEspecificoPorTermoSpec DefineParameters(string termo = "", int? idCadastrante = null,
            EnumTipoDeIniciativa origem = EnumTipoDeIniciativa.Nenhum, string fornecedor = "",
            EnumTipoDeSegmentacao segmentacao = EnumTipoDeSegmentacao.Nenhum, decimal cargaHoraria = 0,
            DateTime? dataRealizacaoDe = null, DateTime? dataRealizacaoAte = null, Idioma idioma = null)
        {
            // Lowercasing here makes the name comparisons in Where case-insensitive; a null term
            // stays null and is treated as no filter by IsNullOrEmpty.
            Termo = termo?.ToLower();
            // A missing id becomes 0, and Where filters only on positive ids, so 0 means no
            // filter.
            IdCadastrante = idCadastrante ?? 0;
            // The enum is stored as its name and compared against the portfolio's string column;
            // the name of Nenhum means no filter.
            Origem = origem.ToString();
            Fornecedor = fornecedor?.ToLower();
            Segmentacao = segmentacao.ToString();
            CargaHoraria = cargaHoraria;
            DataRealizacaoDe = dataRealizacaoDe;
            DataRealizacaoAte = dataRealizacaoAte;
            // Idioma falls back to IdiomaCorrente, but neither Where nor Order reads it.
            Idioma = idioma ?? IdiomaCorrente;
            return this;
        }

        public override IQueryable<VMCursoExtracurricular> Where(IQueryable<CursoExtracurricularEspecifico> query)
        {
            var portifolios = Get<PortifolioCursoExtracurricular>();
            var cursos = Get<CursoExtracurricular>();

            // DateTime.MinValue counts as no lower bound, just like null. Both date bounds are
            // inclusive, and portfolios with a null DataConclusao are dropped whenever either
            // bound applies.
            if ((DataRealizacaoDe != null) && (DataRealizacaoDe != DateTime.MinValue))
            {
                portifolios = portifolios.Where(portifolio =>
                    portifolio.DataConclusao != null && portifolio.DataConclusao >= DataRealizacaoDe);
            }

            if ((DataRealizacaoAte != null) && (DataRealizacaoAte != DateTime.MaxValue))
            {
                portifolios = portifolios.Where(portifolio =>
                    portifolio.DataConclusao != null && portifolio.DataConclusao <= DataRealizacaoAte);
            }

            if (IdCadastrante > 0)
            {
                portifolios = portifolios.Where(portifolio => portifolio.IdCadastrante == IdCadastrante);
            }


            if (!string.IsNullOrEmpty(Termo))
            {
                // This is an exact match on the whole name, not a substring search.
                cursos = cursos.Where(curso => curso.Nome.ToLower() == Termo.ToLower());
            }

            if (!Origem.Equals(EnumTipoDeIniciativa.Nenhum.ToString()))
            {
                portifolios = portifolios.Where(portifolio => Origem.Equals(portifolio.Origem));
            }

            if (!Segmentacao.Equals(EnumTipoDeSegmentacao.Nenhum.ToString()))
            {
                portifolios = portifolios.Where(portifolio => Segmentacao.Equals(portifolio.Segmentacao));
            }

            // Zero or a negative value means no filter; otherwise the hours must match exactly.
            if (CargaHoraria > 0)
            {
                portifolios = portifolios.Where(portifolio => portifolio.CargaHoraria == CargaHoraria);
            }

            // These are inner joins: a record with no course row or no surviving portfolio drops
            // out, and a record with several portfolios yields one row per portfolio.
            var consulta =
                query.Join(cursos, especifico => especifico.IdCursoExtracurricular, curso => curso.Id,
                    (especifico, curso) => new {especifico, curso})
                    .Join(portifolios, entidade => entidade.especifico.Id, portifolio => portifolio.IdCursoExtracurricularEspecifico,
                        (entidade, portifolio) => new
                        {
                            entidade.curso, entidade.especifico, portifolio
                        });

            if (!string.IsNullOrEmpty(Fornecedor))
            {
                var fornecedores = Get<InstituicaoExtracurricular>();
                // Fornecedor was already lowercased, so this is an exact, case-insensitive name
                // match.
                fornecedores = fornecedores.Where(fornecedor => fornecedor.Nome.ToLower().Equals(Fornecedor));
                
                // A portfolio whose supplier does not match is dropped by the inner join. The
                // projection is the same as the one below.
                return consulta.Join(fornecedores, entidade => entidade.portifolio.IdInstituicaoExtracurricular,
                        fornecedor => fornecedor.Id,
                        (entidade, fornecedor) => new
                        {
                            entidade.especifico, entidade.curso, entidade.portifolio, fornecedor
                        })
                    .Select(resultado => new VMCursoExtracurricular
                    {
                        Id = resultado.especifico.Id,
                        Nome = resultado.curso.Nome,
                        Status = resultado.portifolio.Status,
                        CargaHoraria = resultado.portifolio.CargaHoraria.ToString(),
                        DataRealizacao = resultado.portifolio.DataConclusao
                    }).Distinct();
            }

            // Distinct merges only rows equal in all five values. For example, two portfolios with
            // the same status, hours and date collapse into one row, but if they differ in date
            // the same Id appears twice.
            return consulta.Select(resultado => new VMCursoExtracurricular
            {
                Id = resultado.especifico.Id,
                Nome = resultado.curso.Nome,
                Status = resultado.portifolio.Status,
                CargaHoraria = resultado.portifolio.CargaHoraria.ToString(),
                DataRealizacao = resultado.portifolio.DataConclusao
            }).Distinct();
        }

        /// <summary>
        /// Rows are sorted by course name only, so rows with equal names have no defined order
        /// among themselves.
        /// </summary>
        public override IOrderedQueryable<VMCursoExtracurricular> Order(IQueryable<VMCursoExtracurricular> query)
        {
            return query.OrderBy(x => x.Nome);
        }
    }
}
