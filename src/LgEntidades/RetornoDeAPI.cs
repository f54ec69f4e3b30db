/*
 * Response envelope that serializes a payload as "dados" and its pagination as "paginacao".
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace LgEntidades
{
    public class RetornoDeAPI
    {
        [JsonProperty("dados")]
        public object Dados { get; }

        [JsonProperty("paginacao")]
        public LgPaginacao Paginacao { get; set; }

        public RetornoDeAPI(object obj, LgPaginacao paginacao = null)
        {
            Dados = obj;
            // Without pagination, a page-0 object with the default size of 20 is supplied, so this
            // overload never leaves "paginacao" null.
            Paginacao = paginacao ?? new LgPaginacao(0);
        }
        public RetornoDeAPI(object obj, LgPaginacao paginacao, string mensagem)
        {
            Dados = obj;
            // This overload keeps paginacao exactly as passed, null included.
            Paginacao = paginacao;
        }
    }
}
