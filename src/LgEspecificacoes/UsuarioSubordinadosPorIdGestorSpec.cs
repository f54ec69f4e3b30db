/*
 * Builds the query for a report of the users who sit under a given manager in the hierarchy,
 * projected to VMUsuarioBasico and sorted by name. DefinaPatametros stores every filter in fields
 * and returns the same instance, and Where reads those fields, so it must be called first. Where
 * narrows the Usuario query by hierarchy and by the user's own columns, then splits it into eight
 * projections by which of position, country and unit the user has. It concatenates them and
 * applies the filters that need projected values. Order sorts the result by Nome.
 */
using Selsalio.Arquitetura.Specifications;
using LgEntidades;
using LgEnumeradores;
using LgModel;
using LgVModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LgEspecificacoes
{
    /// <summary>
    /// Especificação que retorna os usuarios subordinados do gestor de uma determinada empresa
    /// </summary>
    public class UsuarioSubordinadosPorIdGestorSpec : LgSelectSpecification<Usuario, VMUsuarioBasico>
    {
        /// <summary>
        /// Id of the manager whose hierarchy entry, read from UsuarioHierarquiaLMS, bounds the
        /// result.
        /// </summary>
        private int idDoGestor;
        /// <summary>
        /// Search text, kept in lower case so that comparing it with lowered columns in Where
        /// ignores case.
        /// </summary>
        private string termo;
        /// <summary>
        /// When not empty, only users whose IdPessoa is in this list are kept.
        /// </summary>
        private List<int> idEsperado;
        /// <summary>
        /// Users whose IdPessoa is in this list are removed from the result.
        /// </summary>
        private List<int> usuarioADesconsiderar;
        /// <summary>
        /// Company, role and department ids are matched against the projected VMUsuarioBasico after
        /// the eight branches are joined, because those values come from the position.
        /// </summary>
        private List<int> empresas;
        private List<int> cargos;
        private List<int> departamentos;
        private List<int> unidades;
        /// <summary>
        /// Country and unit ids are matched on the Usuario columns before projection, while state
        /// and city ids are reached through the user's unit and its city.
        /// </summary>
        private List<int> paises;
        private List<int> estados;
        private List<int> cidades;
        /// <summary>
        /// Profile and sex values, matched with Contains against Usuario.Perfil and Usuario.Sexo
        /// when the list is not empty.
        /// </summary>
        private List<string> perfilDoUsuario;
        private List<string> sexo;
        /// <summary>
        /// Language whose Id selects the translation rows of position, country and unit in every
        /// branch of Where.
        /// </summary>
        private Idioma idioma;
        /// <summary>
        /// When true, only users with status Ativo or TrocaDeSenha are kept.
        /// </summary>
        private bool somenteAtivos;
        /// <summary>
        /// Chooses where the search text is applied: false searches Nome, Login and Matricula
        /// before projection, true searches those plus Documento and Cargo after it.
        /// </summary>
        private bool termoFiltraDocumentoECargo;
        /// <summary>
        /// Status name to match exactly, or an empty string when no status filter applies.
        /// </summary>
        private string status;

        /// <summary>
        /// Defina os parametros para a busca, do id do gestor até o idioma
        /// </summary>
        public UsuarioSubordinadosPorIdGestorSpec DefinaPatametros(int idDoGestor, string termo = "", bool termoFiltraDocumentoECargo = false, List<int> idEsperado = null, List<int> usuarioADesconsiderar = null,
            bool somenteAtivos = true, EnumTipoStatus status = EnumTipoStatus.Nenhum, List<string> perfilDoUsuario = null, List<string> sexo = null, List<int> pais = null,
            List<int> estado = null, List<int> cidade = null,
             List<int> empresa = null, List<int> cargo = null, List<int> departamento = null, List<int> unidade = null, Idioma idioma = null)
        {
            this.idDoGestor = idDoGestor;
            // Lowered once here so the text is not lowered per row, and the empty default leaves
            // the search off.
            this.termo = termo.ToLower();
            // Null lists become empty lists, so Where can test each one with Any and treat an
            // empty list as no filter.
            this.idEsperado = idEsperado ?? new List<int>();
            this.usuarioADesconsiderar = usuarioADesconsiderar ?? new List<int>();
            this.perfilDoUsuario = perfilDoUsuario ?? new List<string>();
            this.sexo = sexo ?? new List<string>();
            paises = pais ?? new List<int>();
            estados = estado ?? new List<int>();
            cidades = cidade ?? new List<int>();
            empresas = empresa ?? new List<int>();
            cargos = cargo ?? new List<int>();
            departamentos = departamento ?? new List<int>();
            unidades = unidade ?? new List<int>();
            this.somenteAtivos = somenteAtivos;
            this.termoFiltraDocumentoECargo = termoFiltraDocumentoECargo;
            // Nenhum maps to an empty string, which Where reads as no status filter; any other
            // value is compared with Usuario.Status by its enum name.
            this.status = status != EnumTipoStatus.Nenhum ? status.ToString() : String.Empty;
            this.idioma = idioma;

            // Ativo is folded into somenteAtivos so that users in TrocaDeSenha are returned too.
            // For example, status Ativo with somenteAtivos false ends as somenteAtivos true with
            // an empty status, so the filter keeps Ativo or TrocaDeSenha instead of only Ativo.
            if (status == EnumTipoStatus.Ativo)
            {
                this.somenteAtivos = true;
                this.status = String.Empty;
            }
            // Returns the same instance so the call can be chained where the spec is built.
            return this;
        }

        /// <summary>
        /// Where do relatório
        /// </summary>
        public override IQueryable<VMUsuarioBasico> Where(IQueryable<Usuario> query)
        {
            // Hierarchy string of the manager. FirstOrDefault runs this lookup at once, before the
            // rest of the query is composed, and takes a single row if several exist.
            var hieraquiaGestor = Get<UsuarioHierarquiaLMS>().Where(usuario => usuario.IdUsuario == idDoGestor).Select(usuario => usuario.Hierarquia).FirstOrDefault();
            // Every hierarchy row whose Hierarquia contains the manager's string counts as a
            // subordinate. The manager's own row contains that string as well, so the manager is
            // included unless listed in usuarioADesconsiderar.
            var verificarSubordinadosPorHierarquia = Get<UsuarioHierarquiaLMS>().Where(subordinado => subordinado.Hierarquia.Contains(hieraquiaGestor));

            // Inner join on IdPessoa equal to IdUsuario keeps only users found among those rows; a
            // user matched by more than one hierarchy row appears once per matching row.
            query = query.Join(verificarSubordinadosPorHierarquia, usuario => usuario.IdPessoa, subordinados => subordinados.IdUsuario, (usuario, subordinados) => usuario);
            // Each of the following filters is skipped when its list is empty, so an empty list
            // means no restriction.
            if (idEsperado.Any())
            {
                query = query.Where(usuario => idEsperado.Any(id => id == usuario.IdPessoa));
            }

            if (usuarioADesconsiderar.Any())
            {
                query = query.Where(usuario => !usuarioADesconsiderar.Contains(usuario.IdPessoa));
            }

            if (perfilDoUsuario.Any())
            {
                query = query.Where(usuario => perfilDoUsuario.Contains(usuario.Perfil));
            }

            if (sexo.Any())
            {
                query = query.Where(usuario => sexo.Contains(usuario.Sexo));
            }

            // When termoFiltraDocumentoECargo is set, this search waits until after projection so
            // that Documento and Cargo can be searched too; here it covers only Nome, Login and
            // Matricula.
            if (!String.IsNullOrWhiteSpace(termo) && !termoFiltraDocumentoECargo)
            {
                query = query.Where(usuario => usuario.Nome.ToLower().Contains(termo) || usuario.Login.ToLower().Contains(termo) || usuario.Matricula.ToLower().Contains(termo));
            }

            // Ativo and TrocaDeSenha both count as active.
            if (somenteAtivos)
            {
                query = query.Where(usuario => usuario.Status == EnumTipoStatus.Ativo.ToString() || usuario.Status == EnumTipoStatus.TrocaDeSenha.ToString());
            }

            // Applied on top of somenteAtivos, so while somenteAtivos is true only a status of
            // Ativo or TrocaDeSenha can still match here.
            if (!String.IsNullOrWhiteSpace(status))
            {
                query = query.Where(usuario => usuario.Status == status);
            }

            // Matched on the user's own IdPais; when the list is not empty, users with a null
            // country drop out.
            if (paises.Any())
            {
                query = query.Where(usuario => paises.Any(id => usuario.IdPais == id));
            }

            // Matched on the user's own IdEmpresaUnidade; when the list is not empty, users with
            // no unit drop out.
            if (unidades.Any())
            {
                query = query.Where(usuario => unidades.Any(id => usuario.IdEmpresaUnidade == id));
            }

            #region Regras de negócio do relatorio
            // State and city are reached through the user's unit, going from Usuario to Unidade to
            // Cidade and, for states, on to Estado. These inner joins drop users with no unit or
            // whose unit has no matching city.
            if (estados.Any() || cidades.Any())
            {
                var unidadesEmpresa = Get<Unidade>();
                var cidadesUnidade = Get<Cidade>();

                // The anonymous pair carries the user along with its city, so the later filters
                // can test the city and still return the user.
                var usuariosPorCidade = query.Join(unidadesEmpresa, usuarios => usuarios.IdEmpresaUnidade, unidade => unidade.Id, (usuarios, unidade) => new { usuarios, unidade })
                            .Join(cidadesUnidade, filtros => filtros.unidade.IdCidade, cidade => cidade.Id, (filtros, cidade) => new { filtros.usuarios, cidade });

                // With states given, the city list narrows first when present, and the state join
                // narrows again, so both must match. For example, estados [1] and cidades [7] keep
                // users whose unit is in city 7 when that city's IdEstado is 1.
                if (estados.Any())
                {
                    var estadosCidade = Get<Estado>();

                    if (cidades.Any())
                    {
                        usuariosPorCidade = usuariosPorCidade.Where(join => cidades.Any(id => id == join.cidade.Id));
                    }

                    // Projects back to Usuario so the rest of Where keeps working on the same
                    // element type.
                    query = usuariosPorCidade.Join(estadosCidade, filtros => filtros.cidade.IdEstado, estado => estado.Id, (filtros, estado) => new { filtros.usuarios, estado })
                        .Where(join => estados.Any(id => id == join.estado.Id))
                        .Select(resultado => resultado.usuarios);
                }
                else
                {
                    // Only cities were given, so no join to Estado is needed.
                    query = usuariosPorCidade.Where(join => cidades.Any(id => id == join.cidade.Id)).Select(x => x.usuarios);
                }
            }
            #endregion

            #region  Definição de consultas para cada situação de organogramas existentes

            // Translation sources for the branches below. Every branch keeps only rows whose
            // IdIdioma equals idioma.Id on each side it inner-joins, so a user whose position,
            // country or unit has no row in that language is left out.
            var vposicao = Get<VPosicao>();
            var paisesTraducao = Get<PaisTraducao>();
            var unidadeTraducao = Get<T_UnidadeTraducao>();

            //Expressão para o efetivo, quando tiver posição, país e unidade
            var consultaQueryDefinidaParaPosicao = query.Join(vposicao, usuarios => usuarios.IdPosicao, posicao => posicao.IdPosicao, (usuarios, posicao) => new
            { usuarios, posicao }).Join(paisesTraducao, entidade => entidade.usuarios.IdPais, pais => pais.IdPais, (entidade, pais) => new
            { entidade.usuarios, entidade.posicao, pais }).Join(unidadeTraducao, entidade => entidade.usuarios.IdEmpresaUnidade, unidade => unidade.IdEmpresaUnidade, (entidade, unidade) => new
            { entidade.usuarios, entidade.posicao, entidade.pais, unidade }).Where(x => x.usuarios.IdPosicao != null && x.usuarios.IdPais != null && x.usuarios.IdEmpresaUnidade != null && x.posicao.IdIdioma == idioma.Id && x.pais.IdIdioma == idioma.Id && x.unidade.IdIdioma == idioma.Id).Select(resultado => new VMUsuarioBasico
            {
                IdPessoa = resultado.usuarios.IdPessoa,
                Matricula = resultado.usuarios.Matricula,
                Nome = resultado.usuarios.Nome,
                Login = resultado.usuarios.Login,
                TipoDocumento = resultado.usuarios.DocumentoTipo,
                Documento = resultado.usuarios.Documento,
                IdEmpresa = resultado.posicao.IdEmpresa,
                Empresa = resultado.posicao.Empresa,
                IdDepartamento = (int)resultado.posicao.IdDepartamento,
                Departamento = resultado.posicao.Departamento,
                IdCargo = (int)resultado.posicao.IdCargo,
                Cargo = resultado.posicao.Cargo,
                IdPais = resultado.pais.IdPais,
                Pais = resultado.pais.Nome,
                IdUnidade = resultado.unidade.IdEmpresaUnidade,
                Unidade = resultado.unidade.Nome,
            });

            //Expressão para o efetivo, quando tiver posição e unidade e NÃO tiver país
            var consultaQueryDefinidaParaPosicaoUnidade = query.Join(vposicao,
                usuarios => usuarios.IdPosicao,
                posicao => posicao.IdPosicao,
                (usuarios, posicao) => new { usuarios, posicao })
                .Join(unidadeTraducao,
                entidade => entidade.usuarios.IdEmpresaUnidade,
                unidade => unidade.IdEmpresaUnidade,
                (entidade, unidade) => new { entidade.usuarios, entidade.posicao, unidade })
                .GroupJoin(paisesTraducao,
                entidade => entidade.usuarios.IdPais,
                pais => pais.IdPais,
                (entidade, pais) => new { entidade.usuarios, entidade.posicao, entidade.unidade, pais })
                .Where(x => x.usuarios.IdPais == null && x.usuarios.IdPosicao != null && x.usuarios.IdEmpresaUnidade != null && x.posicao.IdIdioma == idioma.Id && x.unidade.IdIdioma == idioma.Id)
                .SelectMany(resultado => resultado.pais.DefaultIfEmpty(), (resultado, pais) => new VMUsuarioBasico
                {
                    IdPessoa = resultado.usuarios.IdPessoa,
                    Matricula = resultado.usuarios.Matricula,
                    Nome = resultado.usuarios.Nome,
                    Login = resultado.usuarios.Login,
                    TipoDocumento = resultado.usuarios.DocumentoTipo,
                    Documento = resultado.usuarios.Documento,
                    IdEmpresa = resultado.posicao.IdEmpresa,
                    Empresa = resultado.posicao.Empresa,
                    IdDepartamento = (int)resultado.posicao.IdDepartamento,
                    Departamento = resultado.posicao.Departamento,
                    IdCargo = (int)resultado.posicao.IdCargo,
                    Cargo = resultado.posicao.Cargo,
                    IdPais = 0,
                    Pais = "",
                    IdUnidade = resultado.unidade.IdEmpresaUnidade,
                    Unidade = resultado.unidade.Nome,
                });

            //Expressão para o efetivo, quando tiver posição e país e NÃO tiver unidade
            var consultaQueryDefinidaParaPosicaoPais = query.Join(vposicao,
                usuarios => usuarios.IdPosicao,
                posicao => posicao.IdPosicao,
                (usuarios, posicao) => new { usuarios, posicao })
                .Join(paisesTraducao,
                entidade => entidade.usuarios.IdPais,
                pais => pais.IdPais, (entidade, pais) => new
                { entidade.usuarios, entidade.posicao, pais })
                .GroupJoin(unidadeTraducao,
                entidade => entidade.usuarios.IdEmpresaUnidade,
                unidade => unidade.IdEmpresaUnidade,
                (entidade, unidade) => new { entidade.usuarios, entidade.posicao, entidade.pais, unidade })
                .Where(x => x.usuarios.IdEmpresaUnidade == null && x.usuarios.IdPosicao != null && x.usuarios.IdPais != null && x.posicao.IdIdioma == idioma.Id && x.pais.IdIdioma == idioma.Id)
                .SelectMany(resultado => resultado.unidade.DefaultIfEmpty(), (resultado, unidade) => new VMUsuarioBasico
                {
                    IdPessoa = resultado.usuarios.IdPessoa,
                    Matricula = resultado.usuarios.Matricula,
                    Nome = resultado.usuarios.Nome,
                    Login = resultado.usuarios.Login,
                    TipoDocumento = resultado.usuarios.DocumentoTipo,
                    Documento = resultado.usuarios.Documento,
                    IdEmpresa = resultado.posicao.IdEmpresa,
                    Empresa = resultado.posicao.Empresa,
                    IdDepartamento = (int)resultado.posicao.IdDepartamento,
                    Departamento = resultado.posicao.Departamento,
                    IdCargo = (int)resultado.posicao.IdCargo,
                    Cargo = resultado.posicao.Cargo,
                    IdPais = resultado.pais.IdPais,
                    Pais = resultado.pais.Nome,
                    IdUnidade = 0,
                    Unidade = "",
                });

            //Expressão para o efetivo, quando tiver somente posição
            var consultaQueryDefinidaParaSomentePosicao = query.Join(vposicao, usuarios => usuarios.IdPosicao, posicao => posicao.IdPosicao, (usuarios, posicao) => new
            { usuarios, posicao })
                .Where(x => x.usuarios.IdEmpresaUnidade == null && x.usuarios.IdPais == null && x.usuarios.IdPosicao != null && x.posicao.IdIdioma == idioma.Id)
                .Select(resultado => new VMUsuarioBasico
                {
                    IdPessoa = resultado.usuarios.IdPessoa,
                    Matricula = resultado.usuarios.Matricula,
                    Nome = resultado.usuarios.Nome,
                    Login = resultado.usuarios.Login,
                    TipoDocumento = resultado.usuarios.DocumentoTipo,
                    Documento = resultado.usuarios.Documento,
                    IdEmpresa = resultado.posicao.IdEmpresa,
                    Empresa = resultado.posicao.Empresa,
                    IdDepartamento = (int)resultado.posicao.IdDepartamento,
                    Departamento = resultado.posicao.Departamento,
                    IdCargo = (int)resultado.posicao.IdCargo,
                    Cargo = resultado.posicao.Cargo,
                    IdPais = 0,
                    Pais = "",
                    IdUnidade = 0,
                    Unidade = "",
                });

            //Expressão para o efetivo, quando tiver país e unidade e NÃO tiver posição
            var consultaQueryDefinidaParaPaisUnidade =
                query.Join(paisesTraducao, entidade => entidade.IdPais, pais => pais.IdPais, (usuarios, pais) => new { usuarios, pais })
                .Join(unidadeTraducao, entidade => entidade.usuarios.IdEmpresaUnidade, unidade => unidade.IdEmpresaUnidade, (entidade, unidade) => new { entidade.usuarios, entidade.pais, unidade })
                .GroupJoin(vposicao, entidade => entidade.usuarios.IdPosicao, posicao => posicao.IdPosicao, (entidade, posicao) => new { entidade.usuarios, entidade.pais, entidade.unidade, posicao })
                .Where(resultado => resultado.usuarios.IdPosicao == null && resultado.usuarios.IdPais != null && resultado.usuarios.IdEmpresaUnidade != null && resultado.pais.IdIdioma == idioma.Id && resultado.unidade.IdIdioma == idioma.Id)
                .SelectMany(resultado => resultado.posicao.DefaultIfEmpty(), (resultado, posicao) => new VMUsuarioBasico
                {
                    IdPessoa = resultado.usuarios.IdPessoa,
                    Matricula = resultado.usuarios.Matricula,
                    Nome = resultado.usuarios.Nome,
                    Login = resultado.usuarios.Login,
                    TipoDocumento = resultado.usuarios.DocumentoTipo,
                    Documento = resultado.usuarios.Documento,
                    IdEmpresa = 0,
                    Empresa = "",
                    IdDepartamento = 0,
                    Departamento = "",
                    IdCargo = 0,
                    Cargo = "",
                    IdPais = resultado.pais.IdPais,
                    Pais = resultado.pais.Nome,
                    IdUnidade = resultado.unidade.IdEmpresaUnidade,
                    Unidade = resultado.unidade.Nome,
                });

            //Expressão para o efetivo, quando tiver somente unidade
            var consultaQueryDefinidaParaSomenteUnidade = query.Join(unidadeTraducao, usuarios => usuarios.IdEmpresaUnidade, unidade => unidade.IdEmpresaUnidade, (usuarios, unidade) => new
            { usuarios, unidade })
                .GroupJoin(paisesTraducao, entidade => entidade.usuarios.IdPais, pais => pais.IdPais, (entidade, pais) => new
                { entidade.usuarios, entidade.unidade, pais })
                .Where(resultado => resultado.usuarios.IdPosicao == null && resultado.usuarios.IdPais == null && resultado.usuarios.IdEmpresaUnidade != null && resultado.unidade.IdIdioma == idioma.Id)
                .SelectMany(resultado => resultado.pais.DefaultIfEmpty(), (resultado, pais) => new VMUsuarioBasico
                {
                    IdPessoa = resultado.usuarios.IdPessoa,
                    Matricula = resultado.usuarios.Matricula,
                    Nome = resultado.usuarios.Nome,
                    Login = resultado.usuarios.Login,
                    TipoDocumento = resultado.usuarios.DocumentoTipo,
                    Documento = resultado.usuarios.Documento,
                    IdEmpresa = 0,
                    Empresa = "",
                    IdDepartamento = 0,
                    Departamento = "",
                    IdCargo = 0,
                    Cargo = "",
                    IdPais = 0,
                    Pais = "",
                    IdUnidade = resultado.unidade.IdEmpresaUnidade,
                    Unidade = resultado.unidade.Nome,
                });

            //Expressão para o efetivo, quando tiver somente país
            var consultaQueryDefinidaParaSomentePais = query.Join(paisesTraducao, usuarios => usuarios.IdPais, pais => pais.IdPais, (usuarios, pais) => new { usuarios, pais })
                .GroupJoin(unidadeTraducao, entidade => entidade.usuarios.IdEmpresaUnidade, unidade => unidade.IdEmpresaUnidade, (entidade, unidade) => new { entidade.usuarios, entidade.pais, unidade })
                .Where(resultado => resultado.usuarios.IdPosicao == null && resultado.usuarios.IdEmpresaUnidade == null && resultado.usuarios.IdPais != null && resultado.pais.IdIdioma == idioma.Id)
                .SelectMany(resultado => resultado.unidade.DefaultIfEmpty(), (resultado, unidade) => new VMUsuarioBasico
                {
                    IdPessoa = resultado.usuarios.IdPessoa,
                    Matricula = resultado.usuarios.Matricula,
                    Nome = resultado.usuarios.Nome,
                    Login = resultado.usuarios.Login,
                    TipoDocumento = resultado.usuarios.DocumentoTipo,
                    Documento = resultado.usuarios.Documento,
                    IdEmpresa = 0,
                    Empresa = "",
                    IdDepartamento = 0,
                    Departamento = "",
                    IdCargo = 0,
                    Cargo = "",
                    IdPais = resultado.pais.IdPais,
                    Pais = resultado.pais.Nome,
                    IdUnidade = 0,
                    Unidade = "",
                });

            //Expressão para o efetivo, quando não tiver posição, país nem unidade
            var consultaQueryDefinidaParaPosicaoCargoUnidadePais = query
                .Where(usuario => usuario.IdPosicao == null && usuario.IdEmpresaUnidade == null && usuario.IdPais == null)
                .Select(resultado => new VMUsuarioBasico
                {
                    IdPessoa = resultado.IdPessoa,
                    Matricula = resultado.Matricula,
                    Nome = resultado.Nome,
                    Login = resultado.Login,
                    TipoDocumento = resultado.DocumentoTipo,
                    Documento = resultado.Documento,
                    IdEmpresa = 0,
                    Empresa = "",
                    IdDepartamento = 0,
                    Departamento = "",
                    IdCargo = 0,
                    Cargo = "",
                    IdPais = 0,
                    Pais = "",
                    IdUnidade = 0,
                    Unidade = "",
                });

            // The eight branches split users by which of IdPosicao, IdPais and IdEmpresaUnidade
            // are null, so each user's null pattern matches exactly one branch. For example, a
            // user with a position and a unit but no country goes through the second branch, which
            // sets IdPais to 0 and Pais to an empty string. In the branches that GroupJoin on a
            // null key, DefaultIfEmpty keeps the user when the group is empty, and nothing from
            // the group is read. Concat keeps duplicates, and ordering comes only from Order.
            IQueryable<VMUsuarioBasico> queryFinal = consultaQueryDefinidaParaPosicao
                .Concat(consultaQueryDefinidaParaPosicaoUnidade)
                .Concat(consultaQueryDefinidaParaPosicaoPais)
                .Concat(consultaQueryDefinidaParaSomentePosicao)
                .Concat(consultaQueryDefinidaParaPaisUnidade)
                .Concat(consultaQueryDefinidaParaSomenteUnidade)
                .Concat(consultaQueryDefinidaParaSomentePais)
                .Concat(consultaQueryDefinidaParaPosicaoCargoUnidadePais);

            #endregion

            // These filters run on the projection because company, role and department come from
            // the position. Users without a position carry 0 in these fields, so they drop out
            // whenever a list is not empty, unless it contains 0.
            if (empresas.Any())
            {
                queryFinal = queryFinal.Where(vmUsuario => empresas.Any(id => vmUsuario.IdEmpresa == id));
            }
            if (cargos.Any())
            {
                queryFinal = queryFinal.Where(vmUsuario => cargos.Any(id => vmUsuario.IdCargo == id));
            }

            if (departamentos.Any())
            {
                queryFinal = queryFinal.Where(vmUsuario => departamentos.Any(id => vmUsuario.IdDepartamento == id));
            }
            //Se precisa filtrar documento ou cargo, chama depois
            if (!String.IsNullOrWhiteSpace(termo) && termoFiltraDocumentoECargo)
            {
                // Searches the projected fields, including Documento and the translated Cargo.
                // Users without a position have an empty Cargo, so only their other fields can
                // match.
                queryFinal = queryFinal.Where(vmUsuario => vmUsuario.Nome.ToLower().Contains(termo) ||
                vmUsuario.Login.ToLower().Contains(termo) || vmUsuario.Matricula.ToLower().Contains(termo) ||
                vmUsuario.Documento.ToLower().Contains(termo) || vmUsuario.Cargo.ToLower().Contains(termo));
            }

            return queryFinal;
        }

        /// <summary>
        /// Order do relatório
        /// </summary>
        public override IOrderedQueryable<VMUsuarioBasico> Order(IQueryable<VMUsuarioBasico> query)
        {
            // Sorts by the projected Nome; no second key is given, so rows with the same name have
            // no defined order among themselves.
            return query.OrderBy(usuario => usuario.Nome);
        }
    }
}
