/*
 * Runs the application's controllers inside the test process through the in-memory context.
 * Container builds the Windsor container once per process, after deleting the database file, and
 * every later call reuses it. Chame fills a fake request and area INFRA route data, resolves the
 * named controller and executes it. It turns either the captured output or an HttpException into a
 * Resposta. Execute and Valor read Container before opening a connection, so the container is
 * built before raw SQL runs. The assembly attribute turns off parallel tests, since the database,
 * the static temp data and the thread culture are shared.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using Castle.Windsor;
using LgInfraConfiguracao;
using Newtonsoft.Json.Linq;
using selsalio.infraestrutura.Filtros;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Infra.Tests.Apoio
{
    /// <summary>
    /// O programa como o início o monta (container, filtros, fábrica de controladores), chamado em
    /// memória, sobre um banco criado do zero para a execução dos testes.
    /// </summary>
    public static class Programa
    {
        /// <summary>
        /// Guards the lazy creation, so concurrent first accesses cannot build two containers or
        /// delete the file twice.
        /// </summary>
        private static readonly object Trava = new object();
        private static IWindsorContainer container;

        public static IWindsorContainer Container
        {
            get
            {
                lock (Trava)
                {
                    if (container == null)
                    {
                        // The file is removed only before the first build; rows inserted by
                        // earlier tests stay for the rest of the run.
                        var banco = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "infra-tests.db");
                        if (File.Exists(banco))
                            File.Delete(banco);
                        container = Aplicacao.CrieContainer();
                    }
                    return container;
                }
            }
        }

        /// <summary>
        /// Only an HttpException becomes a Resposta; any other exception propagates to the test
        /// after the finally block.
        /// </summary>
        public static Resposta Chame(string controlador, string acao, string token = null, NameValueCollection form = null, string json = null, string metodo = "POST", string id = null, (string campo, HttpPostedFileBase arquivo)[] arquivos = null)
        {
            // A cultura que o Web.config dá aos pedidos do site.
            System.Threading.Thread.CurrentThread.CurrentCulture = System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("pt-BR");
            var consulta = new NameValueCollection();
            if (token != null)
                consulta["token"] = token;
            var requisicao = new RequisicaoDeTeste(metodo, $"http://127.0.0.1:8080/INFRA/{controlador}/{acao}", consulta, form ?? new NameValueCollection(), json);
            foreach (var (campo, arquivo) in arquivos ?? new (string, HttpPostedFileBase)[0])
                ((ArquivosDeTeste)requisicao.Files).Adicione(campo, arquivo);
            var contexto = new ContextoDeTeste(requisicao);
            var rota = new RouteData();
            rota.DataTokens["area"] = "INFRA";
            rota.Values["controller"] = controlador;
            rota.Values["action"] = acao;
            if (id != null)
                rota.Values["id"] = id;

            // With throwOnError set to true, an unknown name such as "Xyz" throws when
            // "LgController.XyzController" cannot be found, instead of yielding null.
            var tipo = typeof(Aplicacao).Assembly.GetType("LgController." + controlador + "Controller", true);
            var controle = (Controller)Container.Resolve(tipo);
            controle.ActionInvoker = new LgNewtonsoftDeserializationActionInvoker();
            controle.TempDataProvider = new TempDataDeTeste();
            try
            {
                ((IController)controle).Execute(new RequestContext(contexto, rota));
            }
            catch (HttpException excecao)
            {
                // The exception message becomes the response text, and the status comes from the
                // exception's HTTP code.
                return new Resposta(excecao.GetHttpCode(), excecao.Message, contexto);
            }
            finally
            {
                // Runs on success and on failure, so the controller is released and the request is
                // ended even when a test's call throws.
                Container.Release(controle);
                Selsalio.Arquitetura.Factory.ServiceFactory.EncerrePedido(contexto);
            }
            var resposta = (RespostaDeTeste)contexto.Response;
            return new Resposta(resposta.StatusCode, resposta.Texto, contexto);
        }

        /// <summary>
        /// Executa SQL no banco do programa (para linhas que a API não cria).
        /// </summary>
        public static int Execute(string sql, object parametros = null)
        {
            // Reading Container here only triggers its lazy creation before the connection opens.
            Container.GetHashCode();
            using (var conexao = selsalio.infraestrutura.Persistencia.EF.BancoDeDados.AbrirConexao())
                return Dapper.SqlMapper.Execute(conexao, sql, parametros);
        }

        /// <summary>
        /// Executa SQL no banco do programa e devolve o primeiro valor.
        /// </summary>
        public static T Valor<T>(string sql, object parametros = null)
        {
            Container.GetHashCode();
            using (var conexao = selsalio.infraestrutura.Persistencia.EF.BancoDeDados.AbrirConexao())
                return Dapper.SqlMapper.ExecuteScalar<T>(conexao, sql, parametros);
        }

        public static string Token(string usuario = "admin", string senha = "admin")
        {
            // Sends usuario and senha as form fields and returns the "token" member of the JSON
            // reply.
            return (string)Chame("Autenticacao", "GereToken", form: Formulario("usuario", usuario, "senha", senha)).Json["token"];
        }

        public static NameValueCollection Formulario(params string[] pares)
        {
            var formulario = new NameValueCollection();
            // Even positions are keys and odd positions are values, so
            // ("usuario","admin","senha","x") gives usuario=admin and senha=x. An odd count throws
            // on the last key, and a repeated key keeps its last value.
            for (var i = 0; i < pares.Length; i += 2)
                formulario[pares[i]] = pares[i + 1];
            return formulario;
        }
    }

    public class Resposta
    {
        public Resposta(int status, string texto, HttpContextBase contexto)
        {
            Status = status;
            Texto = texto;
            Contexto = contexto;
        }

        public int Status { get; }
        public string Texto { get; }
        public HttpContextBase Contexto { get; }

        /// <summary>
        /// O JSON da resposta; o que ReturnObject devolve vem codificado duas vezes e é lido de novo.
        /// </summary>
        public JToken Json
        {
            get
            {
                var token = JToken.Parse(Texto);
                // Only a top-level string is parsed a second time, so that string's content must
                // itself be valid JSON; objects and arrays are returned as parsed.
                return token.Type == JTokenType.String ? JToken.Parse((string)token) : token;
            }
        }
    }
}
