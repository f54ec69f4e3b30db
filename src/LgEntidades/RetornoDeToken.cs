/*
 * Wraps an issued token so it serializes as a JSON object with a single "token" field.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace LgEntidades
{
    public class RetornoDeToken
    {
        [JsonProperty("token")]
        public object Token { get; }

        public RetornoDeToken(string token)
        {
            Token = token;
        }

    }
}
