/*
 * Maps the CargoCompetencia table, where each row joins a cargo id to a competency and a level.
 * Only the cargo id is required.
 */
using System.ComponentModel.DataAnnotations.Schema;
using Selsalio.Arquitetura.Model;
using Newtonsoft.Json;


namespace LgModel
{
    [Table("CargoCompetencia")]
    public class CargoCompetencia : LgIdEntity
    {
        [JsonProperty("competencia")]
        public int? IdCompetencia { get; set; }

        [JsonProperty("cargo")]
        public int IdCargo { get; set; }

        [JsonProperty("nivel")]
        public int? IdNivel { get; set; }

        /// <summary>
        /// Nullable decimal, so a row can exist without an expected score; JSON gives null in that
        /// case.
        /// </summary>
        [JsonProperty("pontuacao_esperada")]
        public decimal? PontuacaoEsperada { get; set; }
    }
}
