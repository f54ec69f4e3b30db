/*
 * Defines a lighter publico alvo model for JSON output, plus a subclass that adds a sequence of
 * RegraDePublicoAlvo. The hierarchy is held as one caret-separated string in HierarquiaInterna,
 * which is hidden from JSON. It is exposed as the computed, read-only "hierarquia" array.
 */
using LgEnumeradores;
using LgModel;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace LgVModel
{
    public class PublicoAlvoSimplificadoComRegras : PublicoAlvoSimplificado
    {
        /// <summary>
        /// Declared as IEnumerable, so it may hold a deferred sequence that is enumerated when
        /// serialized.
        /// </summary>
        [JsonProperty("regras")]
        public IEnumerable<RegraDePublicoAlvo> Regras { get; set; }
    }

    public class PublicoAlvoSimplificado
    {
        [JsonProperty("Id")]
        public int Id { get; set; }
        [JsonProperty("titulo")]
        public string IdentificadorCliente { get; set; }
        [JsonProperty("possui_regra")]
        public bool PossuiRegras { get; set; }
        [JsonProperty("pai")]
        public int? IdPai { get; set; }
        [JsonProperty("ativo")]
        public bool Ativo { get; set; }
        [JsonProperty("tipo")]
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public EnumTipoDePublicoAlvo Tipo { get; set; }
        [JsonProperty("tipo_de_conteudo")]
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public EnumTipoConteudoParaOperacao TipoDeConteudo { get; set; }
        [JsonProperty("conteudo_id")]
        public int ConteudoId { get; set; }

        /// <summary>
        /// It has no StringEnumConverter attribute, unlike Tipo and TipoDeConteudo, so it follows
        /// the serializer's default enum handling.
        /// </summary>
        [JsonProperty("visibilidade")]
        public EnumVisibilidade Visibilidade { get; set; }

        [JsonIgnore]
        public string HierarquiaInterna { get; set; }

        /// <summary>
        /// Computed on every read: "a^b^c" gives ["a","b","c"], null gives an empty array and ""
        /// gives one empty element. With no setter, the JSON key cannot be read back into the
        /// object.
        /// </summary>
        [JsonProperty("hierarquia")]
        public string[] Hierarquia { get => HierarquiaInterna?.Split('^') ?? Array.Empty<string>(); }
    }
}
