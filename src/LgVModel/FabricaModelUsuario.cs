/*
 * Defines two view models. VMUsuarioBasico is a flat user summary where each related entity (unit,
 * country, company, cargo, cost centre, department) appears as both an id and a display string.
 * NomeId is a minimal id and name pair with a fixed JSON property order.
 */
using LgVModel;
using LgFabricas;
using Newtonsoft.Json;
using br.ixvanor.produto.core.dominio.Core.Servicos;

namespace LgVModel
{
    public class VMUsuarioBasico
    {
        /// <summary>
        /// The JSON key is Id, but the value is the person id, not a user id.
        /// </summary>
        [JsonProperty("Id")]
        public int IdPessoa { get; set; } // Id pessoa

        [JsonProperty("nome")]
        public string Nome { get; set; }

        /// <summary>
        /// Holds the registration number, which the source comment also calls chapa.
        /// </summary>
        [JsonProperty("matricula")]
        public string Matricula { get; set; } // Ou chapa

        [JsonProperty("login")]
        public string Login { get; set; }

        [JsonProperty("tipo_documento")]
        public string TipoDocumento { get; set; }

        [JsonProperty("documento")]
        public string Documento { get; set; }

        /// <summary>
        /// Non-nullable, so a user without a posicao is serialized as 0, not null.
        /// </summary>
        [JsonProperty("posicao_id")]
        public int IdPosicao { get; set; }

        [JsonProperty("unidade_id")]
        public int IdUnidade { get; set; }

        [JsonProperty("unidade")]
        public string Unidade { get; set; }

        [JsonProperty("pais_id")]
        public int IdPais { get; set; }

        [JsonProperty("pais")]
        public string Pais { get; set; }

        [JsonProperty("empresa_id")]
        public int IdEmpresa { get; set; }

        [JsonProperty("empresa")]
        public string Empresa { get; set; }

        [JsonProperty("cargo_id")]
        public int IdCargo { get; set; }

        [JsonProperty("cargo")]
        public string Cargo { get; set; }

        /// <summary>
        /// The only nullable id here, so a user without a cost centre gives null instead of 0.
        /// </summary>
        [JsonProperty("centroCusto_id")]
        public int? IdCentroCusto { get; set; }

        [JsonProperty("centroCusto")]
        public string CentroCusto { get; set; }

        [JsonProperty("departamento_id")]
        public int IdDepartamento { get; set; }

        [JsonProperty("departamento")]
        public string Departamento { get; set; }
    }

    /// <summary>
    /// Minimal pair of an integer id and a name, serialized under the keys Id and nome.
    /// </summary>
    public class NomeId
    {
        /// <summary>
        /// Json.NET treats properties without an Order as -1, so the Order of -4 and -3 makes Id
        /// come first and nome second in the JSON output.
        /// </summary>
        [JsonProperty("Id", Order = -4)]
        public int Id { get; set; }

        [JsonProperty("nome", Order = -3)]
        public string Nome { get; set; }
    }
}
