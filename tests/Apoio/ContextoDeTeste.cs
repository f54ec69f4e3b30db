/*
 * Builds an HTTP request and response entirely in memory, so an MVC controller can run without a
 * web server. RequisicaoDeTeste is built first from a method, absolute URL, query, form and
 * optional JSON body, and then wrapped by ContextoDeTeste. ContextoDeTeste also gives each request
 * a new RespostaDeTeste, a path-mapping server and an anonymous principal. The controller writes
 * text into RespostaDeTeste, and the caller reads it back through Texto after execution.
 * TempDataDeTeste keeps temp data in one static dictionary, so whatever one request saves is what
 * the next request of the process loads.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.IO;
using System.Security.Principal;
using System.Text;
using System.Web;
using System.Web.Mvc;

namespace Infra.Tests.Apoio
{
    /// <summary>
    /// Um pedido HTTP em memória, com o que o MVC e os filtros do programa leem dele.
    /// </summary>
    public class ContextoDeTeste : HttpContextBase
    {
        /// <summary>
        /// Created per context, so anything stored in Items lasts only for this one request.
        /// </summary>
        private readonly Hashtable itens = new Hashtable();

        public ContextoDeTeste(RequisicaoDeTeste requisicao)
        {
            Request = requisicao;
        }

        public override HttpRequestBase Request { get; }
        public override HttpResponseBase Response { get; } = new RespostaDeTeste();
        public override IDictionary Items => itens;
        /// <summary>
        /// GenericIdentity with an empty name reports IsAuthenticated as false, so the user is
        /// anonymous with no roles unless code replaces User.
        /// </summary>
        public override IPrincipal User { get; set; } = new GenericPrincipal(new GenericIdentity(""), new string[0]);
        public override bool IsCustomErrorEnabled => false;
        public override HttpApplication ApplicationInstance { get; set; } = new HttpApplication();
        public override HttpServerUtilityBase Server { get; } = new ServidorDeTeste();
        /// <summary>
        /// Anything that reads the session receives null.
        /// </summary>
        public override HttpSessionStateBase Session => null;
    }

    public class RequisicaoDeTeste : HttpRequestBase
    {
        private readonly NameValueCollection parametros = new NameValueCollection();

        /// <summary>
        /// consulta and formulario must not be null, because NameValueCollection.Add throws on a
        /// null collection, and url must be absolute or the Uri constructor throws.
        /// </summary>
        public RequisicaoDeTeste(string metodo, string url, NameValueCollection consulta, NameValueCollection formulario, string json)
        {
            HttpMethod = metodo;
            Url = new Uri(url);
            ServerVariables["HTTP_HOST"] = Url.Authority;
            QueryString = consulta;
            Form = formulario;
            // Query values go in first and form values are appended, so a key present in both
            // reads as a comma-joined value, for example "1,2".
            parametros.Add(consulta);
            parametros.Add(formulario);
            // Without JSON the content type stays form-urlencoded and the input stream stays
            // empty.
            if (json != null)
            {
                ContentType = "application/json";
                InputStream = new MemoryStream(Encoding.UTF8.GetBytes(json));
            }
        }

        public override string HttpMethod { get; }
        public override Uri Url { get; }
        public override string ApplicationPath => "/";
        /// <summary>
        /// Derived from the URL path, for example "~/INFRA/Cargo/Listagem", so routing sees the
        /// same path the URL carries.
        /// </summary>
        public override string AppRelativeCurrentExecutionFilePath => "~" + Url.AbsolutePath;
        public override string PathInfo => "";
        public override NameValueCollection QueryString { get; }
        public override NameValueCollection Form { get; }
        public override NameValueCollection Params => parametros;
        public override NameValueCollection Headers { get; } = new NameValueCollection();
        public override NameValueCollection ServerVariables { get; } = new NameValueCollection();
        public override string this[string key] => parametros[key];
        public override string ContentType { get; set; } = "application/x-www-form-urlencoded";
        public override Stream InputStream { get; } = new MemoryStream();
        public override HttpCookieCollection Cookies { get; } = new HttpCookieCollection();
        public override HttpFileCollectionBase Files { get; } = new ArquivosDeTeste();
        /// <summary>
        /// Each access creates a new wrapper, which reads the live collections of this request.
        /// </summary>
        public override UnvalidatedRequestValuesBase Unvalidated => new ValoresDeTeste(this);
        public override bool IsLocal => true;
        public override bool IsAuthenticated => false;
        public override void ValidateInput() { }
    }

    public class ValoresDeTeste : UnvalidatedRequestValuesBase
    {
        private readonly RequisicaoDeTeste requisicao;

        public ValoresDeTeste(RequisicaoDeTeste requisicao)
        {
            this.requisicao = requisicao;
        }

        public override NameValueCollection Form => requisicao.Form;
        public override NameValueCollection QueryString => requisicao.QueryString;
        public override NameValueCollection Headers => requisicao.Headers;
        public override HttpCookieCollection Cookies => requisicao.Cookies;
        public override HttpFileCollectionBase Files => requisicao.Files;
        public override string this[string field] => requisicao[field];
    }

    /// <summary>
    /// A list of pairs rather than a dictionary keeps insertion order and allows one field name to
    /// carry several files.
    /// </summary>
    public class ArquivosDeTeste : HttpFileCollectionBase
    {
        private readonly System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, HttpPostedFileBase>> arquivos = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, HttpPostedFileBase>>();

        public void Adicione(string campo, HttpPostedFileBase arquivo) => arquivos.Add(new System.Collections.Generic.KeyValuePair<string, HttpPostedFileBase>(campo, arquivo));

        public override int Count => arquivos.Count;
        /// <summary>
        /// Duplicate field names appear once per file, in the order the files were added.
        /// </summary>
        public override string[] AllKeys => arquivos.ConvertAll(a => a.Key).ToArray();
        public override HttpPostedFileBase this[int index] => arquivos[index].Value;
        /// <summary>
        /// Returns the first file with that name; an unknown name gives null, because Find returns
        /// a default pair.
        /// </summary>
        public override HttpPostedFileBase this[string name] => arquivos.Find(a => a.Key == name).Value;
        public override HttpPostedFileBase Get(int index) => this[index];
        public override HttpPostedFileBase Get(string name) => this[name];
        /// <summary>
        /// An unknown name yields an empty list, not null.
        /// </summary>
        public override System.Collections.Generic.IList<HttpPostedFileBase> GetMultiple(string name) => arquivos.FindAll(a => a.Key == name).ConvertAll(a => a.Value);
    }

    /// <summary>
    /// Um arquivo enviado (multipart), com o nome e os bytes dados.
    /// </summary>
    public class ArquivoDeTeste : HttpPostedFileBase
    {
        private readonly byte[] conteudo;

        public ArquivoDeTeste(string nome, byte[] conteudo)
        {
            FileName = nome;
            this.conteudo = conteudo;
        }

        public override string FileName { get; }
        public override int ContentLength => conteudo.Length;
        public override string ContentType => "application/octet-stream";
        /// <summary>
        /// A new stream on each read means every reader starts at position zero.
        /// </summary>
        public override Stream InputStream => new MemoryStream(conteudo);
        public override void SaveAs(string filename) => File.WriteAllBytes(filename, conteudo);
    }

    /// <summary>
    /// Text goes to a StringWriter and binary data goes to OutputStream, so Texto shows only what
    /// was written as text.
    /// </summary>
    public class RespostaDeTeste : HttpResponseBase
    {
        private readonly StringWriter saida = new StringWriter();

        /// <summary>
        /// The setter ignores its value, so the captured writer cannot be replaced.
        /// </summary>
        public override TextWriter Output { get => saida; set { } }
        public override Stream OutputStream { get; } = new MemoryStream();
        public override int StatusCode { get; set; } = 200;
        public override string ContentType { get; set; }
        public override Encoding ContentEncoding { get; set; } = Encoding.UTF8;
        public override bool HeadersWritten => false;
        public override bool TrySkipIisCustomErrors { get; set; }
        public override HttpCachePolicyBase Cache { get; } = new CacheDeTeste();
        public override HttpCookieCollection Cookies { get; } = new HttpCookieCollection();
        public override NameValueCollection Headers { get; } = new NameValueCollection();
        public override void Write(string s) => saida.Write(s);
        /// <summary>
        /// Empties only the captured text; status, headers and binary output are kept.
        /// </summary>
        public override void Clear() => saida.GetStringBuilder().Clear();
        /// <summary>
        /// AddHeader and AppendHeader both overwrite an earlier value under the same name, so a
        /// header never holds more than one value.
        /// </summary>
        public override void AddHeader(string name, string value) => Headers[name] = value;
        public override void AppendHeader(string name, string value) => Headers[name] = value;
        public override void BinaryWrite(byte[] buffer) => OutputStream.Write(buffer, 0, buffer.Length);
        /// <summary>
        /// TransmitFile and WriteFile both copy the whole file into OutputStream.
        /// </summary>
        public override void TransmitFile(string filename) => BinaryWrite(File.ReadAllBytes(filename));
        public override void WriteFile(string filename) => BinaryWrite(File.ReadAllBytes(filename));

        public string Texto => saida.ToString();
    }

    public class CacheDeTeste : HttpCachePolicyBase
    {
        public override void SetProxyMaxAge(TimeSpan delta) { }
        public override void AddValidationCallback(HttpCacheValidateHandler handler, object data) { }
    }

    public class ServidorDeTeste : HttpServerUtilityBase
    {
        /// <summary>
        /// TrimStart removes the whole leading run of '~' and '/', so "~/App_Data/x.json" maps to
        /// App_Data/x.json under the base directory.
        /// </summary>
        public override string MapPath(string path) => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path.TrimStart('~', '/').Replace('/', Path.DirectorySeparatorChar));
    }

    public class TempDataDeTeste : ITempDataProvider
    {
        /// <summary>
        /// Static, so every instance and every test in the process shares one store.
        /// </summary>
        private static System.Collections.Generic.IDictionary<string, object> guardado = new System.Collections.Generic.Dictionary<string, object>();

        /// <summary>
        /// Returns a copy, so changes to the loaded dictionary reach the store only through
        /// SaveTempData.
        /// </summary>
        public System.Collections.Generic.IDictionary<string, object> LoadTempData(ControllerContext controllerContext) => new System.Collections.Generic.Dictionary<string, object>(guardado);

        /// <summary>
        /// Replaces the store with a copy of the values, dropping any key that values does not
        /// contain.
        /// </summary>
        public void SaveTempData(ControllerContext controllerContext, System.Collections.Generic.IDictionary<string, object> values) => guardado = new System.Collections.Generic.Dictionary<string, object>(values);
    }
}
