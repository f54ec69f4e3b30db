/*
 * Builds a query of the non-dismissed users who hold an open membership in one target audience,
 * shaped as VMUsuarioPublicoAlvoBasico rows. DefinaParametros must set the audience id and
 * optional name keyword before Where runs, because Where reads both properties. Where joins the
 * open UsuarioPublicoAlvo records to users, then builds two branches. Users with a position get
 * company, department and role names in the current language, and users without a position get
 * zero ids and empty names. The two branches are merged, and Order lists the most recent start
 * dates first.
 */
using selsalio.infraestrutura.especificacoes;
using LgModel;
using LgVModel;
using System;
using System.Linq;

namespace LgEspecificacoes
{
    public class UsuarioModelPorPublicoAlvoSpec : LgFullSelectSpecification<UsuarioPublicoAlvo, VMUsuarioPublicoAlvoBasico>
    {
        public int IdPublicoAlvo { get; set; }
        public string PalavraChave { get; set; }

        /// <summary>
        /// Returns the same instance so the parameters can be set and the spec passed on in one
        /// expression.
        /// </summary>
        public UsuarioModelPorPublicoAlvoSpec DefinaParametros(int idPublicoAlvo, string palavraChaveUsuario)
        {
            IdPublicoAlvo = idPublicoAlvo;
            PalavraChave = palavraChaveUsuario;
            return this;
        }

        /// <summary>
        /// Entity sets come from Get, and the incoming query supplies the UsuarioPublicoAlvo rows.
        /// Only records whose DataFinal is null and whose audience matches IdPublicoAlvo are kept.
        /// </summary>
        public override IQueryable<VMUsuarioPublicoAlvoBasico> Where(IQueryable<UsuarioPublicoAlvo> query)
        {
            IQueryable<Usuario> queryUsuario = Get<Usuario>();
            IQueryable<Posicao> queryPosicao = Get<Posicao>();
            IQueryable<T_CargoTraducao> queryCargoTraducao = Get<T_CargoTraducao>();
            IQueryable<T_DepartamentoTraducao> queryDepartamentoTraducao = Get<T_DepartamentoTraducao>();
            IQueryable<EmpresaTraducao> queryEmpresaTraducao = Get<EmpresaTraducao>();

            // Both branches derive from this filtered set, so a user whose Status is "Demitido"
            // never appears in the result.
            queryUsuario = queryUsuario
                .Where(usuario => !usuario.Status.Equals("Demitido"));
            // Busca de usuários com registro em UsuarioPublicoAlvo
            var queryUsuariosComRegistroUsuarioPublicoAlvo = query.Where(upa => upa.IdPublicoAlvo == IdPublicoAlvo && upa.DataFinal == null).Join(queryUsuario, upa => upa.IdUsuario, usuario => usuario.IdPessoa, (upa, usuario) => new { upa, usuario }).Select(resultado => new { resultado.upa.DataInicial, resultado.usuario.IdPessoa, resultado.usuario.Nome, resultado.usuario.Matricula, resultado.usuario.IdPosicao });
            // A null, empty or whitespace keyword skips the filter. Otherwise both sides are
            // lowercased for a case-insensitive substring match, so "ana" matches "Mariana".
            if (!string.IsNullOrWhiteSpace(PalavraChave))
                queryUsuariosComRegistroUsuarioPublicoAlvo = queryUsuariosComRegistroUsuarioPublicoAlvo.Where(usuario => usuario.Nome.ToLower().Contains(PalavraChave.ToLower()));
            // The current language id is read once into a local and used by all three translation
            // filters below.
            int idIdioma = IdiomaCorrenteId;
            // These are inner joins, so a user whose position, role, department or company has no
            // translation in the current language is dropped from this branch entirely.
            var queryComRegistroUsuarioPublicoAlvo = queryUsuariosComRegistroUsuarioPublicoAlvo
                .Join(queryPosicao, usuario => usuario.IdPosicao, posicao => posicao.Id, (usuario, posicao) => new { usuario, posicao})
                .Join(queryCargoTraducao, entidade => entidade.posicao.IdCargo, cargo => cargo.IdCargo, (entidade, cargo) => new { usuario = entidade.usuario, posicao = entidade.posicao, cargo })
                .Join(queryDepartamentoTraducao, entidade => entidade.posicao.IdDepartamento, departamento => departamento.IdDepartamento, (entidade, departamento) => new { usuario = entidade.usuario, posicao = entidade.posicao, cargo = entidade.cargo, departamento })
                .Join(queryEmpresaTraducao, entidade => entidade.posicao.IdEmpresa, empresa => empresa.IdEmpresa, (entidade, empresa) => new { usuario = entidade.usuario, posicao = entidade.posicao, cargo = entidade.cargo, departamento = entidade.departamento, empresa })
                .Where(x => x.usuario.IdPosicao != null && x.empresa.IdIdioma == idIdioma && x.cargo.IdIdioma == idIdioma && x.departamento.IdIdioma == idIdioma)
                .Select(resultado => new VMUsuarioPublicoAlvoBasico {
                    IdPessoa = resultado.usuario.IdPessoa,
                    Nome = resultado.usuario.Nome,
                    Matricula = resultado.usuario.Matricula,
                    IdEmpresa = resultado.empresa.IdEmpresa,
                    Empresa = resultado.empresa.Nome,
                    IdDepartamento = resultado.departamento.IdDepartamento,
                    Departamento = resultado.departamento.Nome,
                    IdCargo = resultado.cargo.IdCargo,
                    Cargo = resultado.cargo.Nome,
                    DataInicial = resultado.usuario.DataInicial
                });

            // Usuário sem posição cadastrada
            var queryUsuarioSemPosicao = queryUsuariosComRegistroUsuarioPublicoAlvo
                .GroupJoin(queryPosicao, usuario => usuario.IdPosicao, posicao => posicao.Id, (usuario, posicao) => new { usuario, posicao })
                .Where(resultado => resultado.usuario.IdPosicao == null)
                .SelectMany(resultado => resultado.posicao.DefaultIfEmpty(), (resultado, posicao) => new VMUsuarioPublicoAlvoBasico
                {
                    IdPessoa = resultado.usuario.IdPessoa,
                    Nome = resultado.usuario.Nome,
                    Matricula = resultado.usuario.Matricula,
                    IdEmpresa = 0,
                    Empresa = "",
                    IdDepartamento = 0,
                    Departamento = "",
                    IdCargo = 0,
                    Cargo = "",
                    DataInicial = resultado.usuario.DataInicial
                });
            // The other branch covers only users whose IdPosicao is null. Since this branch
            // requires a non-null IdPosicao, the two do not overlap, and Union also collapses
            // identical rows.
            var queryFinal = queryUsuarioSemPosicao.Union(queryComRegistroUsuarioPublicoAlvo);
            return queryFinal;
        }
        public override IOrderedQueryable<VMUsuarioPublicoAlvoBasico> Order(IQueryable<VMUsuarioPublicoAlvoBasico> query)
        {
            // Newest audience entry comes first. For example, start dates of 2 March and 10
            // January come out in that order.
            return query.OrderByDescending(x => x.DataInicial);
        }
    }

}
