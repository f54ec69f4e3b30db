/*
 * Writes the result's Data to the response as JSON through Newtonsoft, after setting the content
 * type and encoding, and does not check the request method.
 */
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
        /// <summary>
        /// Reference loops are skipped instead of making serialization throw.
        /// </summary>
        private static readonly JsonSerializerSettings Configuracao = new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore };

        public override void ExecuteResult(ControllerContext context)
        {
            if (context == null)
                throw new ArgumentNullException(nameof(context));
            var response = context.HttpContext.Response;
            response.ContentType = string.IsNullOrEmpty(ContentType) ? "application/json" : ContentType;
            if (ContentEncoding != null)
                response.ContentEncoding = ContentEncoding;
            // With null Data the body stays empty, though the content type is still set.
            if (Data != null)
                response.Write(JsonConvert.SerializeObject(Data, Configuracao));
        }
    }
}
