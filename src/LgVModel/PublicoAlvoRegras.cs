/*
 * Models PublicoAlvoDaTela and its rule tree for JSON exchange. PublicoAlvoDaTela holds a Regras
 * object, which holds one Principais line and a list of Secundaria lines. Each line is a Linha
 * with two flags and a list of Iten entries. Every constructor fills the nested objects and lists,
 * so a freshly built PublicoAlvoDaTela has a non-null Regras, Principais, Secundarias and Itens
 * all the way down. Enum properties marked with StringEnumConverter are written as member names.
 * Iten.Linha is excluded from JSON, so it only ever holds a value set in code.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using LgEnumeradores;

namespace LgVModel
{
    public class PublicoAlvoDaTela
    {
        [JsonProperty("Id")]
        public int Id { get; set; }
        /// <summary>
        /// The JSON key "titulo" fills IdentificadorCliente, so the key and the property name
        /// differ.
        /// </summary>
        [JsonProperty("titulo")]
        public string IdentificadorCliente { get; set; }
        /// <summary>
        /// A list of strings here, whereas PublicoAlvoSimplificado builds its hierarchy array by
        /// splitting a caret-separated string.
        /// </summary>
        [JsonProperty("hierarquia")]
        public List<string> Hierarquia { get; set; }
        [JsonProperty("pai")]
        public int? IdPai { get; set; }

        [JsonProperty("possui_regra")]
        public bool PossuiRegras { get; set; }
        [JsonProperty("ativo")]
        public bool Ativo { get; set; }
        /// <summary>
        /// StringEnumConverter writes the enum member's name instead of its number.
        /// </summary>
        [JsonProperty("tipo")]
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public EnumTipoDePublicoAlvo Tipo { get; set; }
        [JsonProperty("tipo_de_conteudo")]
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public EnumTipoConteudoParaOperacao TipoDeConteudo { get; set; }
        [JsonProperty("conteudo_id")]
        public int ConteudoId { get; set; }

        [JsonProperty("visibilidade")]
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public EnumVisibilidade Visibilidade { get; set; }

        [JsonProperty("regras")]
        public Regras Regras { get; set; }

        [JsonProperty("atualizar_regras")]
        public bool AtualizarRegras { get; set; }

        [JsonProperty("usuario_confirmou_manter_visibilidade")]
        public bool UsuarioConfirmouManterVisibilidade { get; set; }

        /// <summary>
        /// Json.NET calls this constructor before it applies the payload, so these values are the
        /// defaults for omitted keys. A payload without "atualizar_regras" keeps true, one without
        /// "possui_regra" keeps false, and one without "regras" keeps an empty Regras.
        /// </summary>
        public PublicoAlvoDaTela()
        {
            PossuiRegras = false;

            TipoDeConteudo = EnumTipoConteudoParaOperacao.Nenhum;

            ConteudoId = 0;

            Visibilidade = EnumVisibilidade.Nenhum;

            // Starts with an empty Principais line and no Secundaria lines.
            Regras = new Regras();

            // This is the only flag that defaults to true, so a payload must send false to turn it
            // off.
            AtualizarRegras = true;

            UsuarioConfirmouManterVisibilidade = false;
        }
    }

    public class Regras
    {

        [JsonProperty("principais")]
        public Principais Principais { get; set; }

        [JsonProperty("secundarias")]
        public List<Secundaria> Secundarias { get; set; }

        public Regras()
        {
            Principais = new Principais();

            Secundarias = new List<Secundaria>();
        }

        /// <summary>
        /// The parameterless overload is chosen for new Regras(). With both arguments null, this
        /// overload ends in the same state, because each null is replaced by a new empty object.
        /// </summary>
        public Regras(
            Principais principal = null,
            List<Secundaria> secundarias = null)
        {
            Principais = principal ?? new Principais();

            Secundarias = secundarias ?? new List<Secundaria>();
        }
    }

    /// <summary>
    /// Principais and Secundaria add only constructors to Linha, so both serialize to the same
    /// three keys.
    /// </summary>
    public class Principais : Linha
    {
        public Principais()
        {
            Mandatorio = false;
            InscricaoAutomatica = false;
            Itens = new List<Iten>();
        }

        /// <summary>
        /// The regras argument becomes Itens, and a null list is replaced with an empty one. The
        /// base Linha() constructor runs first and sets the same defaults before this body.
        /// </summary>
        public Principais(
            bool mandatorio = false,
            bool inscricaoAutomatica = false,
            List<Iten> regras = null)
        {
            Mandatorio = mandatorio;
            InscricaoAutomatica = inscricaoAutomatica;
            Itens = regras ?? new List<Iten>();
        }
    }

    public class Secundaria : Linha
    {
        public Secundaria()
        {
            Mandatorio = false;
            InscricaoAutomatica = false;
            Itens = new List<Iten>();
        }

        public Secundaria(
            bool mandatorio = false,
            bool inscricaoAutomatica = false,
            List<Iten> regras = null)
        {
            Mandatorio = mandatorio;
            InscricaoAutomatica = inscricaoAutomatica;
            Itens = regras ?? new List<Iten>();
        }
    }

    /// <summary>
    /// Base shape of a rule line. It serializes as "mandatorio", "inscricao_automatica" and
    /// "itens", and both constructors leave Itens non-null, so callers can add items without
    /// checking.
    /// </summary>
    public class Linha
    {
        [JsonProperty("mandatorio")]
        public bool Mandatorio { get; set; }

        [JsonProperty("inscricao_automatica")]
        public bool InscricaoAutomatica { get; set; }

        [JsonProperty("itens")]
        public List<Iten> Itens { get; set; }

        public Linha()
        {
            Mandatorio = false;
            InscricaoAutomatica = false;
            Itens = new List<Iten>();
        }

        public Linha(
            bool mandatorio = false,
            bool inscricaoAutomatica = false,
            List<Iten> regras = null)
        {
            Mandatorio = mandatorio;
            InscricaoAutomatica = inscricaoAutomatica;
            Itens = regras ?? new List<Iten>();
        }
    }

    /// <summary>
    /// Classe que representa o valor de um item do campo "Itens" de uma regra de publico alvo
    /// </summary>

    public class Iten
    {
        [JsonProperty("Id")]
        public int Id { get; set; }

        [JsonProperty("publico_alvo")]
        public int PublicoAlvoId { get; set; }

        /// <summary>
        /// Because this is ignored by JSON, a deserialized item keeps 0 here until code assigns it.
        /// </summary>
        [JsonIgnore]
        public int Linha { get; set; }

        [JsonProperty("ordem")]
        public int Ordem { get; set; }

        [JsonProperty("considerar_hierarquia")]
        public bool ConsiderarHierarquia { get; set; }

        [JsonProperty("manter_visibilidade")]
        public bool ManterVisibilidade { get; set; }

        /// <summary>
        /// Campo que representa o tipo de item que será informado no item de uma regra
        /// </summary>
        [JsonProperty("tipo")]
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public EnumTipoDeEntidade Tipo { get; set; }

        /// <summary>
        /// Campo que representa o tipo de valor do item
        /// </summary>
        [JsonProperty("tipo_valor")]
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public EnumTipoDeValorDePublicoAlvo TipoDeValor { get; set; }

        /// <summary>
        /// Campo que representa o nome do tipo de valor
        /// </summary>
        [JsonProperty("tipo_valor_nome")]
        public string TipoDeValorNome { get; set; }

        /// <summary>
        /// Campo que representa o valor do item
        /// </summary>
        [JsonProperty("valor")]
        public string Valor { get; set; }

        /// <summary>
        /// Campo que representa o nome do valor de um item
        /// </summary>
        [JsonProperty("nome_valor")]
        public string NomeValor { get; set; }
    }
}
