/*
 * Lists users for screens and serves the IServicoUsuario lookups. Listagem and
 * ListagemSubordinados both call TratarPerfilSexo first, which turns profile and sex ids into name
 * lists and supplies a default pagination. They then pass all filters and the current language
 * into a spec that ListSelect runs. ObterPorId and ObterSubordinados return IUsuario entities. The
 * subordinate lookup uses a nested spec that matches hierarchy strings containing the manager's
 * own.
 */
using System.Linq;
using LgVModel;
using LgModel;
using Selsalio.Arquitetura.Specifications;
using System.Collections.Generic;
using Selsalio.Arquitetura.Interfaces;
using Selsalio.Arquitetura.Model;
using Selsalio.Arquitetura.Extensions;
using LgEspecificacoes;
using LgValidation;
using LgEnumeradores;
using Selsalio.Arquitetura.Util;
using LgUtil;
using LgConstantes;
using br.ixvanor.produto.core.dominio.Core.ObjetosValor;
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;
using br.ixvanor.produto.core.dominio.Core.Servicos;
using static LgEnumeradores.Enumeradores;
using LgInfraServico;
using static LgConstantes.ConstMensagems;
using System.Web;
using ClosedXML.Excel;

namespace LgService
{
    public class UsuarioService : LgFullService<Usuario>, IServicoUsuario
    {
        /// <summary>
        /// Every filter is optional. Only profile and sex are translated into names, and the
        /// remaining id lists go to UsuarioPorTermoSpec unchanged.
        /// </summary>
        public List<VMUsuarioBasico> Listagem(string _termo = "", List<int> idEsperado = null, List<int> usuarioADesconsiderar = null, bool somenteAtivos = true,
                    LgEnumeradores.EnumTipoStatus status = LgEnumeradores.EnumTipoStatus.Nenhum, List<int> perfilDeUsuario = null, List<int> sexo = null,
                    List<int> pais = null, List<int> estado = null, List<int> cidade = null, List<int> empresa = null, List<int> cargo = null, 
                    List<int> departamento = null, List<int> unidade = null, LgPagination pagination = null)
        {
            List<string> perfisDeUsuario;
            List<string> sexos;
            // This must run before the spec is set up, because it produces the string filters. It
            // also replaces a null pagination with PaginacaoPadrao.
            TratarPerfilSexo(perfilDeUsuario, ref sexo, ref pagination, out perfisDeUsuario, out sexos);
            var ctxIdioma = ObtenhaIdiomaCorrente();
            var spec = CreateSpec<UsuarioPorTermoSpec>();
            spec.DefinaPatametros(_termo, idEsperado, usuarioADesconsiderar, somenteAtivos, status, perfisDeUsuario, sexos, pais, estado, cidade, empresa, cargo, departamento, unidade, ctxIdioma);
            var lstUsuarios = this.ListSelect(spec, pagination);
            return lstUsuarios;
        }
        public List<VMUsuarioBasico> ListagemSubordinados(int idDoGestor, string _termo = "", bool termoFiltraDocumentoECargo = false, List<int> idEsperado = null,
                    List<int> usuarioADesconsiderar = null, bool somenteAtivos = true,
                    LgEnumeradores.EnumTipoStatus status = LgEnumeradores.EnumTipoStatus.Nenhum, List<int> perfilDeUsuario = null, List<int> sexo = null,
                    List<int> pais = null, List<int> estado = null, List<int> cidade = null, List<int> empresa = null, 
                    List<int> cargo = null, List<int> departamento = null, List<int> unidade = null, LgPagination pagination = null)
        {
            // A zero or negative manager id returns an empty list without querying anything.
            if (idDoGestor > 0) //Sempre abaixo de um gerente.
            {
                List<string> perfisDeUsuario;
                List<string> sexos;
                TratarPerfilSexo(perfilDeUsuario, ref sexo, ref pagination, out perfisDeUsuario, out sexos);
                var ctxIdioma = ObtenhaIdiomaCorrente();
                var spec = CreateSpec<UsuarioSubordinadosPorIdGestorSpec>();
                spec.DefinaPatametros(idDoGestor, _termo, termoFiltraDocumentoECargo, idEsperado, usuarioADesconsiderar, somenteAtivos, status, perfisDeUsuario, sexos, pais, estado, cidade, 
                    empresa, cargo, departamento, unidade, ctxIdioma);
                var lstUsuarios = this.ListSelect(spec, pagination);
                return lstUsuarios;
            }
            else
            {
                return new List<VMUsuarioBasico>();
            }
        }


        /// <summary>
        /// When no profile ids are given, every profile's Identificador is added, so an empty
        /// filter means all profiles. An unknown id adds an empty string: with only profile 1
        /// existing, ids [1, 99] give [Identificador of 1, ""]. A null sex list is written back as
        /// empty, and sexos then stays empty.
        /// </summary>
        private void TratarPerfilSexo(List<int> perfilDeUsuario, ref List<int> sexo, ref LgPagination pagination, out List<string> perfisDeUsuario, out List<string> sexos)
        {
            perfisDeUsuario = new List<string>();
            if (perfilDeUsuario != null && perfilDeUsuario.Any())
            {
                foreach (var perfil in perfilDeUsuario)
                {
                    // The full profile list is fetched again for each requested id.
                    var perfilModel = this.PerfilDeUsuarioService.List().FirstOrDefault(x => x.Id == perfil);
                    var nome = perfilModel != null ? perfilModel.Identificador : string.Empty;
                    perfisDeUsuario.Add(nome);
                }
            }
            else
            {
                var perfilDeUsuarios = PerfilDeUsuarioService.List();
                foreach (var perfilDeUsuarioModel in perfilDeUsuarios)
                {
                    perfisDeUsuario.Add(perfilDeUsuarioModel.Identificador);
                }
            }

            sexo = sexo ?? new List<int>();
            sexos = new List<string>();
            foreach (var id in sexo)
            {
                // Sexes are matched by their title-cased translated name rather than by an
                // identifier. Id 3, which is not in the list, yields an empty string.
                var sexoModel = SexoService.List().FirstOrDefault(x => x.Id == id);
                var nome = sexoModel != null ? sexoModel.Nome : string.Empty;
                sexos.Add(nome);
            }

            pagination = pagination ?? PaginacaoPadrao;
        }

        /// <summary>
        /// A pessoa do id (IdPessoa); nula quando não existe.
        /// </summary>
        public IUsuario ObterPorId(int id)
        {
            // The entity passed to Find has only IdPessoa set.
            return Find(new Usuario { IdPessoa = id });
        }

        /// <summary>
        /// As pessoas abaixo do gestor na hierarquia (UsuarioHierarquiaLMS, a mesma regra de
        /// UsuarioSubordinadosPorIdGestorSpec), de qualquer situação, sem o próprio gestor; nenhuma
        /// quando o gestor não tem hierarquia.
        /// </summary>
        public IEnumerable<IUsuario> ObterSubordinados(int idGestor)
        {
            // DefinaParametros returns the spec itself, which allows it to be created,
            // parameterised and listed in one expression.
            return List(CreateSpec<UsuarioAbaixoDoGestorSpec>().DefinaParametros(idGestor));
        }

        /// <summary>
        /// Os usuários cuja hierarquia contém a do gestor, menos ele, por nome.
        /// </summary>
        private class UsuarioAbaixoDoGestorSpec : LgSpecification<Usuario>
        {
            /// <summary>
            /// Set by DefinaParametros before Where runs. It is 0 when that call is skipped.
            /// </summary>
            private int idGestor;

            public UsuarioAbaixoDoGestorSpec DefinaParametros(int idGestor)
            {
                this.idGestor = idGestor;
                return this;
            }

            public override IQueryable<Usuario> Where(IQueryable<Usuario> query)
            {
                var hierarquias = Get<UsuarioHierarquiaLMS>();
                // If the manager has several hierarchy rows, only the first string returned is
                // used.
                var hierarquiaGestor = hierarquias.Where(hierarquia => hierarquia.IdUsuario == idGestor).Select(hierarquia => hierarquia.Hierarquia).FirstOrDefault();
                if (string.IsNullOrEmpty(hierarquiaGestor))
                    return query.Where(usuario => false);
                // Matching is by substring: for a manager hierarchy "1.4", the rows "1.4" and
                // "1.4.7" both match. The next step then drops the manager.
                return query.Join(hierarquias.Where(hierarquia => hierarquia.Hierarquia.Contains(hierarquiaGestor)),
                        usuario => usuario.IdPessoa, hierarquia => hierarquia.IdUsuario, (usuario, hierarquia) => usuario)
                    .Where(usuario => usuario.IdPessoa != idGestor)
                    .Distinct();
            }

            public override IOrderedQueryable<Usuario> Order(IQueryable<Usuario> query)
            {
                return query.OrderBy(usuario => usuario.Nome);
            }
        }
    }
}
