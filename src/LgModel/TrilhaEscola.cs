/*
 * Maps the TrilhaEscola table, which holds a registration date and an image. The translated title
 * and description are kept in TrilhaEscolaTraducao.
 */
namespace LgModel
{
    using Selsalio.Arquitetura.Model;

    using Newtonsoft.Json;

    using System;
    using System.ComponentModel.DataAnnotations.Schema;

    [Table("TrilhaEscola")]
    public class TrilhaEscola : LgIdEntity
    {
        [JsonProperty("data_cadastro")]
        public DateTime DataCadastro { get; set; }

        [JsonProperty("imagem")]
        public string Imagem { get; set; }
    }
}
