/*
 * Defines the target-audience entity PublicoAlvo and the company and location records around it,
 * using data-annotation table and key mappings alongside Json.NET key names. UsuarioPublicoAlvo
 * links users to a PublicoAlvo and RegraDePublicoAlvo holds its rule lines; both point at the
 * audience through a foreign key named after a PublicoAlvo navigation property. PremioRestritoPara
 * pairs prize ids with audience ids. Cargo, Departamento, NivelDeCargo, Cidade, Estado and Pais
 * refer to each other only by plain id properties such as Cidade.IdEstado and Estado.IdPais. The
 * T_ classes store per-idioma names under composite keys. Apart from constructors that set
 * defaults or copy a rule, the classes hold no logic.
 */
namespace LgModel
{
    using Selsalio.Arquitetura.Model;

    using LgEnumeradores;

    using Newtonsoft.Json;
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    public class PublicoAlvo : LgIdEntity
    {
        /// <summary>
        /// A new audience starts active, visible and not deleted. PossuiRegras and the ids keep
        /// their type defaults.
        /// </summary>
        public PublicoAlvo()
        {
            this.Ativo = true;
            this.Visivel = true;
            this.Excluido = false;
        }

        /// <summary>
        /// Sets the same defaults as the parameterless constructor, except that visibility comes
        /// from the caller. For example, new PublicoAlvo(false) gives Ativo true, Visivel false and
        /// Excluido false.
        /// </summary>
        public PublicoAlvo(bool visivel)
        {
            this.Ativo = true;
            this.Excluido = false;
            this.Visivel = visivel;
        }

        /// <summary>
        /// The JSON key is "Id", capitalized, unlike the snake_case keys of the other properties.
        /// </summary>
        [JsonProperty("Id")]
        public int Id { get; set; }

        /// <summary>
        /// Exchanged in JSON as titulo. It is required and limited to 100 characters by data
        /// annotations, which validators and Entity Framework read.
        /// </summary>
        [JsonProperty("titulo")]
        [MaxLength(100)]
        [Required]
        public string IdentificadorCliente { get; set; }

        [JsonProperty("hierarquia")]
        public string Hierarquia { get; set; }
        
        /// <summary>
        /// Left out of JSON entirely, so it is neither written to nor read from payloads.
        /// </summary>
        [JsonIgnore]
        public int? IdIdentidadeVisual { get; set; }

        /// <summary>
        /// Nullable parent audience id. Hierarquia is a separate string and is not computed from
        /// IdPai in this class.
        /// </summary>
        [JsonProperty("pai")]
        public int? IdPai { get; set; }

        [JsonProperty("possui_regra")]
        public bool PossuiRegras { get; set; }

        [JsonProperty("ativo")]
        public bool Ativo { get; set; }

        [JsonProperty("visivel")]
        public bool Visivel { get; set; }

        [JsonProperty("excluido")]
        public bool Excluido { get; set; }

        /// <summary>
        /// StringEnumConverter reads and writes the enum by member name rather than by number, so
        /// renaming an EnumTipoDePublicoAlvo member changes the JSON.
        /// </summary>
        [JsonProperty("tipo")]
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public EnumTipoDePublicoAlvo Tipo { get; set; }

        /// <summary>
        /// Esse tipo é utilizado para saber se o público alvo é para conteúdo do tipo curso ou trilha
        /// Esse tipo deve ser definido no momento da criação e não deve ser editado
        /// </summary>
        [JsonProperty("tipo_de_conteudo")]
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public EnumTipoConteudoParaOperacao TipoDeConteudo { get; set; }

        [JsonProperty("conteudo_id")]
        public int ConteudoId { get; set; }
    }

    /// <summary>
    /// A cargo belongs to one company through IdEmpresa. Its optional level id has the same name as
    /// the EmpresaCargoNivel table that NivelDeCargo maps.
    /// </summary>
    public class Cargo : LgIdEntity
    {
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        [JsonProperty("identificador_cliente")]
        public string IdentificadorCliente { get; set; }

        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        [JsonProperty("nivel_salarial")]
        public decimal? NivelSalarial { get; set; }

        [JsonProperty("empresa")]
        public int IdEmpresa { get; set; }

        [JsonProperty("nivel_cargo")]
        public int? IdEmpresaCargoNivel { get; set; }

        [JsonProperty("ativo")]
        public bool Ativo { get; set; }
    }

    /// <summary>
    /// A department record with a company id, an optional parent id, a centro de custo id and a
    /// hierarchy string. Several of its members are excluded from coverage measurement.
    /// </summary>
    public class Departamento : LgIdEntity
    {
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        [JsonProperty("identificador_cliente")]
        public string IdentificadorCliente { get; set; }

        [JsonProperty("empresa")]
        public int IdEmpresa { get; set; }

        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        [JsonProperty("pai")]
        public int? IdPai { get; set; }

        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        [JsonProperty("centro_custo")]
        public int? IdCentroCusto { get; set; }

        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        [JsonProperty("hierarquia")]
        public string Hierarquia { get; set; }
    }

    /// <summary>
    /// Pairs a Premio id with a PublicoAlvo id. It has no navigation properties, so it carries ids
    /// only.
    /// </summary>
    public class PremioRestritoPara : LgIdEntity
    {
        [JsonProperty("premio_id")]
        public int IdPremio { get; set; }

        [JsonProperty("publico_alvo_id")]
        public int IdPublicoAlvo { get; set; }
    }
    
    /// <summary>
    /// Maps to the EmpresaCargoNivel table, whose ids appear as IdEmpresaCargoNivel in Cargo and
    /// T_NivelDeCargoTraducao. IdEmpresa is nullable here.
    /// </summary>
    [Table("EmpresaCargoNivel")]
    public class NivelDeCargo : LgIdEntity
    {
        [JsonProperty("empresa")]
        public int? IdEmpresa { get; set; }
        
        [JsonProperty("prioridade")]
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        public int? Prioridade { get; set; }

        [JsonProperty("identificador_cliente")]
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        public string IdentificadorCliente { get; set; }
    }

    [Table("T_EmpresaCargoNivelTraducao")]
    public class T_NivelDeCargoTraducao : LgEntity
    {
        /// <summary>
        /// This is the first part of the composite key. Through ForeignKey it is also the key
        /// behind the NivelDeCargo navigation below, and JSON carries it as nivel_cargo.
        /// </summary>
        [Key, Column(Order = 0)]
        [JsonProperty("nivel_cargo")]
        [ForeignKey("NivelDeCargo")]
        public int IdEmpresaCargoNivel { get; set; }

        /// <summary>
        /// JsonIgnore keeps the loaded level out of serialized output. Because it is virtual,
        /// Entity Framework can override it for lazy loading when proxies are enabled.
        /// </summary>
        [JsonIgnore]
        public virtual NivelDeCargo NivelDeCargo { get; set; }

        [Key, Column(Order = 1)]
        [JsonProperty("idioma")]
        public int IdIdioma { get; set; }

        [JsonProperty("nome")]
        public string Nome { get; set; }
    }
    public class Cidade : LgIdEntity
    {
        [JsonProperty("nome")]
        public string Nome { get; set; }

        [JsonProperty("estado")]
        public int IdEstado { get; set; }
    }

    public class Estado : LgIdEntity
    {
        [JsonProperty("nome")]
        public string Nome { get; set; }

        [JsonProperty("sigla")]
        public string Sigla { get; set; }

        [JsonProperty("pais_id")]
        public int IdPais { get; set; }
    }

    /// <summary>
    /// Declares only an ISO code. Translated country names are kept in PaisTraducao, keyed by
    /// IdPais.
    /// </summary>
    public class Pais : LgIdEntity
    {
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        [JsonProperty("codigo_iso")]
        public string CodigoIso { get; set; }
    }

    /// <summary>
    /// Links a user to a PublicoAlvo with a start date, an optional end date, visibility settings
    /// and processing flags. DataInicial is non-nullable, while DataFinal may be null.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public class UsuarioPublicoAlvo : LgIdEntity
    {
        [Selsalio.Arquitetura.Attributes.LgConditionProperty]
        public int IdUsuario { get; set; }

        [Selsalio.Arquitetura.Attributes.LgConditionProperty]
        [ForeignKey("PublicoAlvo")]
        public int IdPublicoAlvo { get; set; }

        [Selsalio.Arquitetura.Attributes.LgSkipProperty]
        public PublicoAlvo PublicoAlvo { get; set; }

        [Selsalio.Arquitetura.Attributes.LgUpdateProperty]
        public DateTime? DataFinal { get; set; }

        public DateTime DataInicial { get; set; }

        public bool VinculadoAConteudo { get; set; }

        public bool InseridoPorEspecifico { get; set; }

        [Selsalio.Arquitetura.Attributes.LgUpdateProperty]
        public bool SeguirVisibilidade { get; set; }

        public bool FoiTratado { get; set; }
        public int? PrazoVisibilidadeEmDias { get; set; }
    }
    /// <summary>
    /// One rule line of a PublicoAlvo. It holds a typed Valor string along with the mandatory,
    /// automatic-enrollment, hierarchy and visibility flags.
    /// </summary>
    public class RegraDePublicoAlvo : LgIdEntity
    {
        public RegraDePublicoAlvo() { }

        /// <summary>
        /// Copies the rule's settings but not Id, PublicoAlvoId or the PublicoAlvo navigation, so
        /// the copy belongs to no audience until the caller sets PublicoAlvoId. The NotMapped
        /// fields Ordem, TipoDeValorNome and NomeValor are copied as well.
        /// </summary>
        public RegraDePublicoAlvo(RegraDePublicoAlvo regra)
        {
            this.InscricaoAutomatica = regra.InscricaoAutomatica;
            this.Linha = regra.Linha;
            this.Mandatorio = regra.Mandatorio;
            this.NomeValor = regra.NomeValor;
            this.Ordem = regra.Ordem;
            this.Tipo = regra.Tipo;
            this.TipoDeValor = regra.TipoDeValor;
            this.TipoDeValorNome = regra.TipoDeValorNome;
            this.Valor = regra.Valor;
            this.ConsiderarHierarquia = regra.ConsiderarHierarquia;
            this.SeguirVisibilidade = regra.SeguirVisibilidade;
        }
        
        [JsonProperty("publico_alvo")]
        [ForeignKey("PublicoAlvo")]
        public int PublicoAlvoId { get; set; }

        public virtual PublicoAlvo PublicoAlvo { get; set; }

        [Required]
        [JsonProperty("linha")]
        public int Linha { get; set; }

        /// <summary>
        /// NotMapped means it lives only in memory and in JSON and is never stored in a column,
        /// unlike Linha.
        /// </summary>
        [NotMapped]
        [JsonProperty("ordem")]
        public int Ordem { get; set; }

        [Required]
        [JsonProperty("tipo")]
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public EnumTipoDeEntidade Tipo { get; set; }

        [Required]
        [JsonProperty("tipo_valor")]
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public EnumTipoDeValorDePublicoAlvo TipoDeValor { get; set; }

        [NotMapped]
        [JsonProperty("tipo_valor_nome")]
        public string TipoDeValorNome { get; set; }

        /// <summary>
        /// Valor is stored as a string whatever TipoDeValor is, and Required rejects null.
        /// </summary>
        [Required]
        [JsonProperty("valor")]
        public string Valor { get; set; }

        [JsonProperty("mandatorio")]
        public bool Mandatorio { get; set; }

        [JsonProperty("inscricao_automatica")]
        public bool InscricaoAutomatica { get; set; }

        [JsonProperty("considerar_hierarquia")]
        public bool ConsiderarHierarquia { get; set; }

        [NotMapped]
        [JsonProperty("nome_valor")]
        public string NomeValor { get; set; }

        /// <summary>
        /// Persisted under the property name SeguirVisibilidade but exchanged in JSON as
        /// manter_visibilidade.
        /// </summary>
        [JsonProperty("manter_visibilidade")]
        public bool SeguirVisibilidade { get; set; }
    }

    /// <summary>
    /// Reads rows of VW_ArvorePublico, each pairing an id with a hierarchy string.
    /// </summary>
    [Table("VW_ArvorePublico")]
    public class PublicoAlvoHierarquia : LgIdEntity
    {
        [JsonProperty("hierarquia")]
        public string Hierarquia { get; set; }        
    }

    /// <summary>
    /// Unit name translation on T_EmpresaUnidadeTraducao with a composite key. UnidadeTraducao maps
    /// EmpresaUnidadeTraducao with the same JSON keys but declares no composite key.
    /// </summary>
    [Table("T_EmpresaUnidadeTraducao")]
    public class T_UnidadeTraducao : LgEntity
    {
        [Key, Column(Order = 0)]
        [JsonProperty("unidade")]
        public int IdEmpresaUnidade { get; set; }

        [Key, Column(Order = 1)]
        [JsonProperty("idioma")]
        public int IdIdioma { get; set; }

        [JsonProperty("nome")]
        public string Nome { get; set; }
    }
}
