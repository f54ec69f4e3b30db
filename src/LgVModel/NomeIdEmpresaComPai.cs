/*
 * Adds a nullable integer "pai" to NomeIdEmpresa, using the same key as NomeIdComPai.
 */
using LgModel;
using Newtonsoft.Json;

namespace LgVModel
{

    public class NomeIdEmpresaComPai : NomeIdEmpresa
    {

        [JsonProperty("pai")]
        public int? IdPai { get; set; }

    }
}
