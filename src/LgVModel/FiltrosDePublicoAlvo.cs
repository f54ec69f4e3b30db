/*
 * Defines the JSON shape of RetornoDeListaDeFiltrosDePublicoAlvo, a response made of a list of
 * groups and a list of filters. Each filter's "grupo" holds a long, the same type as a group's
 * "Id". Groups and filters each carry a long "ordem" value. The classes hold no logic: Json.NET
 * maps each property to the snake_case key in its attribute.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace LgVModel
{
    public class RetornoDeListaDeFiltrosDePublicoAlvo
    {
        [JsonProperty("grupos")]
        public List<GrupoDeFiltroDePublicoAlvo> Grupos { get; set; }

        [JsonProperty("filtros")]
        public List<FiltroDeFiltroDePublicoAlvo> Filtros { get; set; }

    }

    public class GrupoDeFiltroDePublicoAlvo
    {
        [JsonProperty("Id")]
        public long Id { get; set; }

        [JsonProperty("nome")]
        public string Nome { get; set; }

        [JsonProperty("ordem")]
        public long Ordem { get; set; }

    }

    public class FiltroDeFiltroDePublicoAlvo
    {
        [JsonProperty("identificador")]
        public string Identificador { get; set; }

        [JsonProperty("titulo")]
        public string Titulo { get; set; }

        [JsonProperty("chave")]
        public string Chave { get; set; }

        /// <summary>
        /// Held as a Uri, so Json.NET converts it from and to a JSON string.
        /// </summary>
        [JsonProperty("url")]
        public Uri Url { get; set; }

        [JsonProperty("permite_uso_de_termo")]
        public bool PermiteUsoDeTermo { get; set; }

        [JsonProperty("usar_treeview")]
        public bool UsarTreeView { get; set; }

        [JsonProperty("consultavel")]
        public bool Consultavel { get; set; }

        [JsonProperty("ordem")]
        public long Ordem { get; set; }

        [JsonProperty("grupo")]
        public long Grupo { get; set; }

        /// <summary>
        /// Stays null, not an empty array, when the JSON omits the key, because no constructor
        /// initializes it.
        /// </summary>
        [JsonProperty("parametros")]
        public string[] Parametros { get; set; }

    }
}
