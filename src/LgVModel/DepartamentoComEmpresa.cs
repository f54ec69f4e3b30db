/*
 * Extends NomeIdEmpresaComPai with two strings, "departamento_pai" and "hierarquia", on top of the
 * company and parent members it inherits.
 */
using LgModel;
using Newtonsoft.Json;

namespace LgVModel
{
    public class DepartamentoComEmpresa : NomeIdEmpresaComPai
    {
        [JsonProperty("departamento_pai")]
        public string DepartamentoPai { get; set; }

        [JsonProperty("hierarquia")]
        public string Hierarquia { get; set; }
    }
}
