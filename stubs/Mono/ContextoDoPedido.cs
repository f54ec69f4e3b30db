// Stand-in for the one member of ASP.NET's HttpResponseBase that Mono's System.Web (the host here)
// leaves unimplemented: HeadersWritten, which the exception filter reads. Mono's HttpResponse keeps
// the same fact in its non-public HeadersSent; this wrapper answers HeadersWritten from it and
// hands everything else on to Mono's own wrapper.
using System.Reflection;

namespace System.Web
{
    public class HttpContextDoMono : HttpContextWrapper
    {
        private readonly HttpResponseBase resposta;

        public HttpContextDoMono(HttpContext contexto) : base(contexto)
        {
            resposta = new HttpResponseDoMono(contexto.Response);
        }

        public override HttpResponseBase Response => resposta;
    }

    public class HttpResponseDoMono : HttpResponseWrapper
    {
        private static readonly PropertyInfo CabecalhosEnviados = typeof(HttpResponse).GetProperty("HeadersSent", BindingFlags.Instance | BindingFlags.NonPublic);
        private readonly HttpResponse resposta;

        public HttpResponseDoMono(HttpResponse resposta) : base(resposta)
        {
            this.resposta = resposta;
        }

        public override bool HeadersWritten => (bool?)CabecalhosEnviados?.GetValue(resposta) ?? false;
    }
}
