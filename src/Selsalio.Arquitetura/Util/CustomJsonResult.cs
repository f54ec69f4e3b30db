using System;
using System.Web.Mvc;
using Newtonsoft.Json;

namespace Selsalio.Arquitetura.Util
{
    /// <summary>
    /// JSON serializado pelo Newtonsoft, com os nomes dados por [JsonProperty]; responde também a GET.
    /// </summary>
    public class CustomJsonResult : JsonResult
    {
        private static readonly JsonSerializerSettings Configuracao = new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore };

        public override void ExecuteResult(ControllerContext context)
        {
            if (context == null)
                throw new ArgumentNullException(nameof(context));
            var response = context.HttpContext.Response;
            response.ContentType = string.IsNullOrEmpty(ContentType) ? "application/json" : ContentType;
            if (ContentEncoding != null)
                response.ContentEncoding = ContentEncoding;
            if (Data != null)
                response.Write(JsonConvert.SerializeObject(Data, Configuracao));
        }
    }

    /// <summary>
    /// Um par de valores.
    /// </summary>
    public class dg<T1, T2>
    {
        public dg(T1 item1, T2 item2)
        {
            Item1 = item1;
            Item2 = item2;
        }

        public T1 Item1 { get; }

        public T2 Item2 { get; }
    }
}
