using System;
using System.IO;
using System.Linq;
using System.Web.Mvc;
using LgAtributos;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Selsalio.Arquitetura.Filters
{
    /// <summary>
    /// Filtro de exceções do MVC; as subclasses decidem a resposta.
    /// </summary>
    public class LgExceptionHandlerAttribute : FilterAttribute, IExceptionFilter
    {
        public virtual void OnException(ExceptionContext filterContext)
        {
        }
    }

    /// <summary>
    /// Nas ações marcadas com [NewtonsoftDeserialization], preenche os parâmetros a partir do corpo
    /// JSON do pedido com o Newtonsoft (nomes de [JsonProperty]); nas demais, usa o binder do MVC.
    /// </summary>
    public class NewtonsoftDeserializationActionInvoker : ControllerActionInvoker
    {
        private const string ChaveDoCorpo = "Selsalio.Arquitetura.CorpoJson";

        protected override object GetParameterValue(ControllerContext controllerContext, ParameterDescriptor parameterDescriptor)
        {
            if (!parameterDescriptor.ActionDescriptor.IsDefined(typeof(NewtonsoftDeserializationAttribute), true))
                return base.GetParameterValue(controllerContext, parameterDescriptor);

            var corpo = LeiaCorpo(controllerContext);
            if (corpo == null)
                return base.GetParameterValue(controllerContext, parameterDescriptor);

            var tipo = parameterDescriptor.ParameterType;
            var simples = tipo.IsPrimitive || tipo.IsEnum || tipo == typeof(string) || tipo == typeof(decimal) || tipo == typeof(DateTime) || Nullable.GetUnderlyingType(tipo) != null;
            var propriedade = (corpo as JObject)?.Properties().FirstOrDefault(p => string.Equals(p.Name, parameterDescriptor.ParameterName, StringComparison.OrdinalIgnoreCase));

            if (propriedade != null && (simples || propriedade.Value.Type == JTokenType.Object || propriedade.Value.Type == JTokenType.Array))
                return propriedade.Value.ToObject(tipo);
            if (!simples || corpo.Type != JTokenType.Object)
                return corpo.ToObject(tipo);
            return base.GetParameterValue(controllerContext, parameterDescriptor);
        }

        private static JToken LeiaCorpo(ControllerContext controllerContext)
        {
            var itens = controllerContext.HttpContext.Items;
            if (itens.Contains(ChaveDoCorpo))
                return itens[ChaveDoCorpo] as JToken;

            var request = controllerContext.HttpContext.Request;
            JToken corpo = null;
            if (request.ContentType != null && request.ContentType.StartsWith("application/json", StringComparison.OrdinalIgnoreCase))
            {
                request.InputStream.Position = 0;
                var texto = new StreamReader(request.InputStream).ReadToEnd();
                if (!string.IsNullOrWhiteSpace(texto))
                    corpo = JToken.Parse(texto);
            }
            itens[ChaveDoCorpo] = corpo;
            return corpo;
        }
    }
}
