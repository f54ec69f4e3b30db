/*
 * A history entry of points recorded for a user on a piece of content, with the user id and an
 * optional registrant id. The tipo_conteudo JSON value is derived from Acao, and Acao itself stays
 * out of JSON.
 */
using Selsalio.Arquitetura.Model;
using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace LgModel
{
    public class HistoricoLancamentos : LgIdEntity
    {
        /// <summary>
        /// Column maps this property to the Identificador database column, while JSON names it
        /// conteudo_id.
        /// </summary>
        [JsonProperty("conteudo_id")]
        [Column("Identificador")]
        public int IdConteudo { get; set; }

        /// <summary>
        /// Get-only, so its value comes solely from Acao; for example, Acao "AssistirVideo" yields
        /// "Video" and "LerArtigo" yields "Artigo".
        /// </summary>
        [JsonProperty("tipo_conteudo")]
        public string TipoConteudo
        {
            get
            {
                // Default returned when Acao is null or unlisted, since such a value matches no
                // case.
                string c = string.Empty;
                switch (Acao)
                {
                    case "InscreverCursoOnline":
                        c = "CursoOnline";
                        break;
                    case "LerArtigo":
                        c = "Artigo";
                        break;
                    case "AcessarArquivo":
                        c = "Arquivo";
                        break;
                    case "AcessarAudio":
                        c = "Audio";
                        break;
                    case "AcessarGaleriaDeFotos":
                        c = "GaleriaDeFotos";
                        break;
                    case "AcessarLink":
                        c = "Link";
                        break;
                    case "AssistirVideo":
                        c = "Video";
                        break;
                }
                return c;
            }

        }

        /// <summary>
        /// Ignored by JSON, so clients see the action only through the derived content type.
        /// </summary>
        [JsonIgnore]
        public string Acao { get; set; }

        [JsonProperty("data_cadastro")]
        public DateTime Data { get; set; }

        [JsonProperty("data_turma")]
        public DateTime DataTurma { get; set; }

        [JsonProperty("pontos")]
        public decimal Pontos { get; set; }

        [JsonProperty("usuario_id")]
        public int IdUsuario { get; set; }

        [JsonProperty("registrante_id")]
        public int? IdUsuarioLogado { get; set; }
    }
}
