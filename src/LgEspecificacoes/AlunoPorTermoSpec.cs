/*
 * Builds VMAluno rows by joining each Aluno to its Usuario, optionally narrowed by person ids and
 * a case-insensitive name fragment, then attaching the position for one language. DefineParameters
 * must run before Where, which reads Nome, IdUsuarios and Idioma. Results are ordered by Nome.
 */
using selsalio.infraestrutura.especificacoes;
using LgModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LgEspecificacoes
{
    public class AlunoPorTermoSpec : LgFullSelectSpecification<Aluno, VMAluno>
    {
        private string Nome { get; set; }
        private List<int> IdUsuarios { get; set; }
        private LgEntidades.Idioma Idioma { get; set; }

        public AlunoPorTermoSpec DefineParameters(
            string nome = "",
            List<int> idUsuarios = null,
            LgEntidades.Idioma idioma = null)
        {
            // nome must not be null, because it is lowercased directly; the empty-string default
            // means no name filter.
            Nome = nome.ToLower();
            // Without an idioma, language Id 1 with Sigla pt-BR is used, and only positions with
            // that language id are attached.
            Idioma = idioma ?? new LgEntidades.Idioma() { Id = 1, Sigla = "pt-BR" }; ;
            IdUsuarios = idUsuarios ?? new List<int>();
            return this;
        }

        public override IQueryable<VMAluno> Where(IQueryable<Aluno> query)
        {
            var usuarioQuery = Get<Usuario>();

            // An empty id list means no id filter, not an empty result.
            if (IdUsuarios.Any())
            {
                usuarioQuery = usuarioQuery.Where(usuario => IdUsuarios.Contains(usuario.IdPessoa));
            }
            if (!String.IsNullOrWhiteSpace(Nome))
            {
                // Nome was lowercased once in DefineParameters, so only the column side is lowered
                // here; for example, searching "Ana" matches "MARIANA".
                usuarioQuery = usuarioQuery.Where(usuario => usuario.Nome.ToLower().Contains(Nome));
            }

            // This is an inner join, so an Aluno whose IdUsuario has no match in the filtered
            // users is dropped.
            var alunoUsuario = query
                .Join(usuarioQuery, aluno => aluno.IdUsuario, usuario => usuario.IdPessoa, (aluno, usuario) => new { aluno = aluno, usuario = usuario });

            var posicaoQuery = Get<VPosicao>();
            posicaoQuery = posicaoQuery.Where(posicao => posicao.IdIdioma == Idioma.Id);

            // GroupJoin followed by DefaultIfEmpty acts as a left join: a user with no IdPosicao,
            // or no position in the chosen language, still appears with Posicao null, and several
            // matching positions give several rows.
            var alunoUsuarioPosicao = alunoUsuario
                .GroupJoin(posicaoQuery, entidade => entidade.usuario.IdPosicao, posicao => posicao.IdPosicao, (entidade, posicao) => new { aluno = entidade.aluno, usuario = entidade.usuario, posicao = posicao })
                .SelectMany(
                    entidade => entidade.posicao.DefaultIfEmpty(),
                    (entidade, posicao) => new VMAluno()
                    {
                        IdUsuario = entidade.usuario.IdPessoa,
                        Nome = entidade.usuario.Nome,
                        Documento = entidade.usuario.Documento,
                        TipoDocumento = entidade.usuario.DocumentoTipo,
                        Posicao = posicao
                    });

            return alunoUsuarioPosicao;
        }

        public override IOrderedQueryable<VMAluno> Order(IQueryable<VMAluno> query)
        {
            return query.OrderBy(x => x.Nome);
        }
    }
}
