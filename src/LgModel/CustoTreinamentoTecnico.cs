/*
 * Stores the cost of one specific extracurricular course in one official currency, in the
 * CustoCursoExtraCurricular table. VMCustoTreinamento.Preencher reads it to build the cost view
 * model.
 */
using Selsalio.Arquitetura.Model;
using System.ComponentModel.DataAnnotations.Schema;
using Newtonsoft.Json;

namespace LgModel
{
    [Table("CustoCursoExtraCurricular")]
    public class CustoTreinamentoTecnico : LgIdEntity
    {
        [JsonProperty("IdMoedaOficial")]
        [ForeignKey("Moeda")]
        public int IdMoedaOficial { get; set; }

        /// <summary>
        /// JsonIgnore keeps the currency entity out of JSON, so only IdMoedaOficial is serialized.
        /// </summary>
        [JsonIgnore]
        public virtual MoedaOficial Moeda { get; set; }

        [JsonProperty("IdExtracurricularEspecifico")]
        [ForeignKey("CursoEspecifico")]
        public int IdExtracurricularEspecifico { get; set; }

        /// <summary>
        /// Carries no JsonIgnore, unlike Moeda, so a loaded course is serialized with the entity.
        /// </summary>
        public CursoExtracurricularEspecifico CursoEspecifico { get; set; }

        public decimal Custo { get; set; }
    }
}
