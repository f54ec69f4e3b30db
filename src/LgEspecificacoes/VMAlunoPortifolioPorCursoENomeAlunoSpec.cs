/*
 * Projects the portfolios of one specific extracurricular course into VMAlunoPortifolio rows
 * carrying the student's identity and position. Where narrows portfolios to the course and
 * inner-joins them to Curriculo and then to Usuario. It can filter by a name term, then left-joins
 * each user's position in the chosen language. Order sorts by portfolio id, highest first.
 * DefineParameters must run first because Where reads the values it sets.
 */
using LgEntidades;
using LgModel;
using selsalio.infraestrutura.especificacoes;
using System;
using System.Linq;
using System.Linq.Expressions;

namespace LgEspecificacoes
{
    public class VMAlunoPortifolioPorCursoENomeAlunoSpec : LgFullSelectSpecification<PortifolioCursoExtracurricular, VMAlunoPortifolio>
    {
        int IdCursoExtracurricularEspecifico { get; set; }
        string Termo { get; set; }
        Idioma Idioma { get; set; }

        public VMAlunoPortifolioPorCursoENomeAlunoSpec DefineParameters(int idCursoExtracurricularEspecifico, string termo = "", Idioma idioma = null)
        {
            this.IdCursoExtracurricularEspecifico = idCursoExtracurricularEspecifico;
            // A null term becomes empty, which later skips the name filter. A null language falls
            // back to IdiomaCorrente.
            this.Termo = termo ?? string.Empty;
            Idioma = idioma ?? IdiomaCorrente;
            return this;
        }

        public override IQueryable<VMAlunoPortifolio> Where(IQueryable<PortifolioCursoExtracurricular> query)
        {
            // The course filter is applied first, so every later join works only on this course's
            // records not flagged Removido.
            query = query.Where(aluno => aluno.IdCursoExtracurricularEspecifico == IdCursoExtracurricularEspecifico && !aluno.Removido);

            var usuarios = Get<Usuario>();
            var curriculos = Get<Curriculo>();

            // This is an inner join, so a portfolio whose IdCurriculo has no matching Curriculo
            // row is dropped.
            var portifoliosCurriculos = query
                .Join(
                    curriculos,
                    portifolio => portifolio.IdCurriculo,
                    curriculo => curriculo.Id,
                    (portifolio, curriculo) => new { portifolio, curriculo }
                );

            // The curriculum's IdUsuario is matched to the user's IdPessoa, which pairs each
            // remaining portfolio with its user. Portfolios without such a user drop out.
            var usuariosPortifolio = usuarios
                .Join(
                    portifoliosCurriculos,
                    usuario => usuario.IdPessoa,
                    entidade => entidade.curriculo.IdUsuario,
                    (usuario, entidade) => new { portifolio = entidade.portifolio, usuario }
                );

            // A whitespace-only term such as "  " adds no filter. Any other term keeps only users
            // whose Nome contains it.
            if (!string.IsNullOrWhiteSpace(Termo))
            {
                usuariosPortifolio = usuariosPortifolio
                    .Where(entidade => entidade.usuario.Nome.Contains(Termo));
            }

            var posicoes = Get<VPosicao>();
            // Positions are limited to the chosen language before the join. A position that exists
            // only in other languages therefore leaves Posicao null instead of adding rows.
            posicoes = posicoes.Where(posicao => posicao.IdIdioma == Idioma.Id);

            // GroupJoin followed by SelectMany over DefaultIfEmpty acts as a left join. A user
            // with no matching position still yields one row with Posicao null. Two matching
            // positions would yield two rows for the same portfolio.
            var usuarioPosicaoPortifolio = usuariosPortifolio
                   .GroupJoin(posicoes
                   , entidade => entidade.usuario.IdPosicao
                   , posicao => posicao.IdPosicao
                   , (entidade, posicao) => new { entidade.portifolio
                                                , entidade.usuario
                                                , posicao })
                   .SelectMany(entidade => entidade.posicao.DefaultIfEmpty()
                          , (entidade, posicao) =>
                           (new VMAlunoPortifolio
                           {
                               IdUsuario = entidade.usuario.IdPessoa,
                               IdPortifolio = entidade.portifolio.Id,
                               Nome = entidade.usuario.Nome,
                               Documento = entidade.usuario.Documento,
                               TipoDocumento = entidade.usuario.DocumentoTipo,
                               Posicao = posicao,
                               IdCursoExtracurricularEspecifico = entidade.portifolio.IdCursoExtracurricularEspecifico,
                               Status = entidade.portifolio.Status,
                               DataConclusao = entidade.portifolio.DataConclusao,
                               CargaHoraria = entidade.portifolio.CargaHoraria.ToString(),
                               Origem = entidade.portifolio.Origem,
                               Segmentacao = entidade.portifolio.Segmentacao,
                               DataInicio = entidade.portifolio.DataInicio,
                               DataReteste = entidade.portifolio.DataReteste,
                               Nota = entidade.portifolio.Nota
                           }));

            return usuarioPosicaoPortifolio;
        }

        public override IOrderedQueryable<VMAlunoPortifolio> Order(IQueryable<VMAlunoPortifolio> query)
        {
            return query
                .OrderByDescending(x => x.IdPortifolio);
        }
    }
}
