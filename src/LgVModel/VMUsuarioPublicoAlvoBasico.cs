/*
 * Flattens one person's row for JSON: the ids and names of the person and of their empresa, cargo
 * and departamento, plus a publico alvo start date. The date reaches JSON only as the string
 * DataInicialPublicoAlvo. DataInicial is ignored by JSON, and the class does not link the two, so
 * code that needs both must set each one itself.
 */
using LgModel;
using Newtonsoft.Json;
using System;

/// <summary>
/// classe que representa os dados básicos que compõe a view de Usuario, Publico Alvo.
/// </summary>
namespace LgVModel 
{
    public class VMUsuarioPublicoAlvoBasico 
    {
        /// <summary>
        /// Serialized as "Id", even though the property is IdPessoa.
        /// </summary>
        [JsonProperty("Id")]
        public int IdPessoa { get; set; }

        [JsonProperty("nome")]
        public string Nome { get; set; }

        [JsonProperty("matricula")]
        public string Matricula { get; set; }

        [JsonProperty("empresa_id")]
        public int IdEmpresa { get; set; }

        [JsonProperty("empresa")]
        public string Empresa { get; set; }

        [JsonProperty("cargo_id")]
        public int IdCargo { get; set; }

        [JsonProperty("cargo")]
        public string Cargo { get; set; }

        [JsonProperty("departamento_id")]
        public int IdDepartamento { get; set; }

        [JsonProperty("departamento")]
        public string Departamento { get; set; }

        /// <summary>
        /// The text passes through unchanged; nothing here derives it from DataInicial or checks
        /// its format.
        /// </summary>
        [JsonProperty("data_inicial_publico_alvo")]
        public string DataInicialPublicoAlvo { get; set; }

        [JsonIgnore]
        public DateTime DataInicial { get; set; }
    }
}
