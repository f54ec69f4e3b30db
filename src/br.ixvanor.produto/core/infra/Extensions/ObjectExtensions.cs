using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace br.ixvanor.produto.core.infra.Extensions
{
    public static class ObjectExtensions
    {
        /// <summary>
        /// Name/value pairs of an object's public readable instance properties (as for an anonymous
        /// parameter object). A dictionary is copied as it is; null gives an empty dictionary.
        /// </summary>
        public static IDictionary<string, object> ToDictionary(this object source)
        {
            var resultado = new Dictionary<string, object>();
            if (source == null)
                return resultado;

            if (source is IDictionary<string, object> dicionario)
                return new Dictionary<string, object>(dicionario);

            if (source is IDictionary dicionarioSemTipo)
            {
                foreach (DictionaryEntry entrada in dicionarioSemTipo)
                    resultado[entrada.Key.ToString()] = entrada.Value;
                return resultado;
            }

            foreach (var propriedade in source.GetType()
                         .GetProperties(BindingFlags.Public | BindingFlags.Instance)
                         .Where(p => p.CanRead && p.GetIndexParameters().Length == 0))
            {
                resultado[propriedade.Name] = propriedade.GetValue(source, null);
            }

            return resultado;
        }
    }
}
