/*
 * Adds an integer "empresa_id" and a string "empresa_nome" to NomeIdentificador; several models in
 * this folder derive from it.
 */
using LgModel;
using Newtonsoft.Json;

namespace LgVModel
{
    public class NomeIdEmpresa : NomeIdentificador
    {
        [JsonProperty("empresa_id")]
        public int EmpresaId { get; set; }

        [JsonProperty("empresa_nome")]
        public string EmpresaNome { get; set; }
    }
}
