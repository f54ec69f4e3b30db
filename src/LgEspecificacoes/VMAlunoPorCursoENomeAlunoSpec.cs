/*
 * Lists the students of one specific extracurricular course by joining its non-removed portfolio
 * entries to curricula and then to users, optionally narrowing by part of the user's name, and
 * left-joining the position description in a chosen language. Each resulting row becomes a VMAluno
 * combining the user's id, name and document with the entry's status, completion date, workload,
 * origin, segmentation and grade. Order sorts the projected rows by name.
 */
using System;
using System.Linq;

using selsalio.infraestrutura.especificacoes;

using LgEntidades;

using LgModel;

namespace LgEspecificacoes
{
    public class VMAlunoPorCursoENomeAlunoSpec : LgFullSelectSpecification<PortifolioCursoExtracurricular, VMAluno>
    {
        private int IdCursoExtracurricularEspecifico { get; set; }
        private String Termo { get; set; }
        private Idioma Idioma { get; set; }

        public VMAlunoPorCursoENomeAlunoSpec DefineParameters(int idCursoExtracurricularEspecifico, string termo = "", Idioma idioma = null)
        {
            IdCursoExtracurricularEspecifico = idCursoExtracurricularEspecifico;
            // A null term is stored as empty, which Where treats like whitespace: no name filter.
            Termo = termo ?? String.Empty;
            // With no language given, IdiomaCorrente supplies it; Where filters positions by its
            // Id.
            Idioma = idioma ?? IdiomaCorrente;

            return this;
        }

        public override IQueryable<VMAluno> Where(IQueryable<PortifolioCursoExtracurricular> query)
        {
            // Only students of this course not flagged Removido are included; the other filters run
            // after the joins to curriculum and user.
            query = query.Where(aluno => aluno.IdCursoExtracurricularEspecifico == IdCursoExtracurricularEspecifico && !aluno.Removido);

            var usuarios = Get<Usuario>();
            var curriculos = Get<Curriculo>();
            // These are inner joins: an entry whose curriculum is missing, or whose curriculum's
            // IdUsuario matches no user's IdPessoa, drops out.
            var entidades = query.Join
                                 (curriculos, portifolio => portifolio.IdCurriculo, curriculo => curriculo.Id,
                                 (portifolio, curriculo) => new { portifolio, curriculo })
                                 .Join(usuarios, entidade => entidade.curriculo.IdUsuario, usuario => usuario.IdPessoa,
                                 (entidade, usuario) => new { entidade.portifolio, usuario });

            if (!String.IsNullOrWhiteSpace(Termo))
            {
                // Substring match on the user's Nome.
                entidades = entidades.Where(entidade => entidade.usuario.Nome.Contains(Termo));
            }

            var posicoes = Get<VPosicao>();
            // Restricting positions to the chosen language before the join keeps descriptions in
            // other languages from multiplying student rows.
            posicoes = posicoes.Where(posicao => posicao.IdIdioma == Idioma.Id);

            // GroupJoin followed by SelectMany over DefaultIfEmpty forms a left outer join: a user
            // with no position in this language still appears with Posicao null, while a user
            // matching two positions appears twice.
            return entidades.GroupJoin(posicoes, entidade => entidade.usuario.IdPosicao, posicao => posicao.IdPosicao,
                                    (entidade, posicao) => new { entidade.portifolio, entidade.usuario, posicao })
                            .SelectMany(
                                    entidade => entidade.posicao.DefaultIfEmpty(),
                                    (entidade, posicao) => new VMAluno
                                    {
                                        IdUsuario = entidade.usuario.IdPessoa,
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
                                        Nota = entidade.portifolio.Nota
                                    });
        }

        public override IOrderedQueryable<VMAluno> Order(IQueryable<VMAluno> query)
        {
            return query.OrderBy(x => x.Nome);
        }
    }
}
