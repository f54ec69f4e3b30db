using Selsalio.Arquitetura.Controllers;
using Selsalio.Arquitetura.Model;
using LgEntidades;
using LgFabricas;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System.Collections;
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;
using br.ixvanor.produto.core.dominio.Core.Servicos;
using System.Web.Mvc;
using System.Linq;
using System.Diagnostics.CodeAnalysis;
using LgEspecificacoes;
using Selsalio.Arquitetura.Extensions;
using br.ixvanor.produto.core.contrato;
using System.Collections.Generic;

namespace LgController
{
    [ExcludeFromCodeCoverage]
    public abstract class LgFullController<T> : LgController<T> where T : LgEntity
    {
        #region Campos

        public const int CurrentPagePadrao = 0;
        public const int ItemsPerPagePadrao = 10;
        public const int ItemsPerPagePadraoTesteMockado = 5;
        public const int ItemsPerPagePadraoAutoComplete = 20;
        public const bool StartAtZeroPadrao = false;
        public const string CaracterDeSeparacaoDeParametrosPadrao = "(&)";
        public const string CaracterSeparadorDeIdsPadrao = ",";
        protected const int ID_USUARIO_LOGADO_PADRAO = 2;

        #endregion

        #region Propriedades

        /// <summary>
        /// Retorna a última paginação calculada. Nulo caso não tenha ocorrido uma Query
        /// </summary>
        /// <remarks>Esse valor NÃO é afetado pela paginação de Combos (Selects)</remarks>
        public new LgPaginacao LastRequestPagination
        {
            get
            {
                return new LgPaginacao(base.LastRequestPagination);
            }
        }

        protected ILgUserPrincipal User
        {
            get { return HttpContext.User as ILgUserPrincipal; }
        }

        /// <summary>
        /// Recupera usuário logado em sessão.
        /// </summary>
        /// <returns>Usuário Logado</returns>
        protected IUsuario UsuarioLogado
        {
            get
            {
                if (User == null)
                {
                    var identity = (System.Security.Claims.ClaimsPrincipal)HttpContext.User;
                    var loginUsuario = (from claim in identity.Claims where claim.Type.Equals("Login") select claim.Value).FirstOrDefault();

                    var correspondencia = CreateSpec<UsuarioPorLoginSpec>();
                    correspondencia.DefineParameters(loginUsuario);
                    
                    var usuario = correspondencia.FirstOrDefault() as LgModel.Usuario;
                    return FabricaDeServicosPorInterface.Crie<IServicoUsuario>().ObterPorId(usuario.IdPessoa);
                }
                else
                {
                    return FabricaDeServicosPorInterface.Crie<IServicoUsuario>().ObterPorId(User.Id);
                }
            }
        }

        /// <summary>
        /// Recupera empresas por visibilidade para pesquisas seguras.
        /// </summary>
        /// <returns></returns>
        protected IEnumerable<IEmpresa> EmpresaPorVisibilidade
        {
            get
            {
                int numeroTotalDeRegistrosEncontrados = 0;
                LgPaginacao paginacao = new LgPaginacao(0, true, int.MaxValue);

                IServicoEmpresa servicoEmpresa = FabricaDeServicosPorInterface.Crie<IServicoEmpresa>();
                var listagemEmpresas = servicoEmpresa.ObterPorNomeComPaginacao(
                    string.Empty,
                    paginacao.CurrentPage,
                    paginacao.ItemsPerPage,
                    ref numeroTotalDeRegistrosEncontrados,
                    UsuarioLogado,
                    br.ixvanor.produto.core.dominio.Core.ObjetosValor.EmpresaStatus.Ativa);

                return listagemEmpresas;
            }
        }

        protected IEnumerable<IUsuario> UsuariosSubordinados
        {
            get
            {
                IServicoUsuario servicoUsuario = FabricaDeServicosPorInterface.Crie<IServicoUsuario>();

                //Recupera todos os subordinados do usuario logado
                var usuariosSubordinados = servicoUsuario.ObterSubordinados(UsuarioLogado.Id);

                return usuariosSubordinados;
            }
        }

        #endregion

        #region Métodos Públicos

        /// <summary>
        /// Retorna uma lista qualquer não caracterizada, para qualquer propósito
        /// </summary>
        /// <param name="list">A lista a ser serializada</param>
        /// <param name="paginacao">Informações de paginação da consulta</param>
        /// <returns>Retorno no padrão de API de EGuru 2.0</returns>
        /// <remarks>Caso não seja fornecido um objeto de paginação, usa o da última consulta (se ela ocorreu)</remarks>
        public JsonResult ReturnList(IList list, LgPaginacao paginacao = null)
        {
            if (paginacao == null)
                paginacao = LastRequestPagination;

            // Cria um objeto padrão de retorno de API com a lista e a paginação
            RetornoDeAPI retornoDaAPI = new RetornoDeAPI(list, paginacao);

            // Retorna o Json desse objeto
            return Json(retornoDaAPI, JsonRequestBehavior.AllowGet);
        }

        public JsonResult ReturnObject(object obj)
        {
            var returnJson = Json(
                JsonConvert.SerializeObject(
                    obj, 
                    new JsonSerializerSettings
                    {
                        ContractResolver = new DefaultContractResolver
                        {
                            NamingStrategy =
                                new CamelCaseNamingStrategy()
                        },
                        Formatting = Formatting.Indented,
                    
                    }),
                JsonRequestBehavior.AllowGet);

            returnJson.MaxJsonLength = int.MaxValue;

            return returnJson;
        }
        #endregion
    }
}
