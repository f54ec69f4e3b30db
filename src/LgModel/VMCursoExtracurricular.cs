/*
 * A JSON summary of an extracurricular course with its categories, workload, status and completion
 * date, where the date is sent only as text.
 */
using LgVModel;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace LgModel
{
    public class VMCursoExtracurricular
    {
        [JsonProperty("Id")]
        public int Id { get; set; }

        [JsonProperty("nome")]
        public string Nome { get; set; }

        [JsonProperty("categoria")]
        public IEnumerable<NomeId> Categoria { get; set; }

        [JsonProperty("carga_horaria")]
        public string CargaHoraria { get; set; }

        [JsonIgnore]
        public DateTime? DataRealizacao { get; set; }

        /// <summary>
        /// Read-only text form of DataRealizacao made with ToShortDateString, so its format follows
        /// the current thread culture; a null date yields an empty string.
        /// </summary>
        [JsonProperty("data_realizacao")]
        public string StringDataRealizacao
        {
            get
            {
                if(DataRealizacao.HasValue) 
                {
                    return DataRealizacao.Value.ToShortDateString();
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        [JsonProperty("status")]
        public string Status { get; set; }
    }
}
