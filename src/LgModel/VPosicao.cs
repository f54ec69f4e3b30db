/*
 * Maps rows of DadosDaPosicao_VW, each a flattened position record. It covers the person, company,
 * department, cargo, centro de custo, level, diretoria, city, state, country, unit, profile, login
 * and document, with ids alongside display names. Most related ids are nullable, so a missing
 * association reads as null rather than 0. Column attributes fix the database names, and
 * JsonProperty fixes the payload keys.
 */
namespace LgModel
{
    using System;
    using System.ComponentModel.DataAnnotations.Schema;
    using Selsalio.Arquitetura.Model;

    [Table("DadosDaPosicao_VW")]
    public class VPosicao : LgIdEntity
    {
        [Newtonsoft.Json.JsonPropertyAttribute("posicao_id")]
        public int IdPosicao { get; set; }

        /// <summary>
        /// A Column attribute that matches the property name changes nothing now, but it keeps the
        /// mapping fixed if the property is renamed.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("pessoa_id")]
        [Column("IdPessoa")]
        public int IdPessoa { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("nome")]
        [Column("Nome")]
        public string Nome { get; set; }

        /// <summary>
        /// Properties without a Column attribute use their property name as the column name by
        /// convention; for example, IdIdioma reads the column IdIdioma.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("idioma_id")]
        public int IdIdioma { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("empresa_id")]
        public int IdEmpresa { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("empresa")]
        public string Empresa { get; set; }

        /// <summary>
        /// A nullable id like this one deserializes to null when its JSON key is absent or null,
        /// whereas IdEmpresa falls back to 0.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("departamento_id")]
        public int? IdDepartamento { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("departamento")]
        public string Departamento { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("cargo_id")]
        public int? IdCargo { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("cargo")]
        public string Cargo { get; set; }

        /// <summary>
        /// These keys use a hyphen, centro-custo_id and centro-custo, unlike the snake_case keys
        /// elsewhere, so clients must send them exactly.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("centro-custo_id")]
        [Column("IdCentroCusto")]
        public int? IdCentroCusto { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("centro-custo")]
        [Column("CentroCusto")]
        public string CentroCusto { get; set; }

        /// <summary>
        /// The property and column names differ: IdNivelDeCargo reads the column
        /// IdEmpresaCargoNivel, the same name Cargo uses for level ids.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("nivel_de_cargo_id")]
        [Column("IdEmpresaCargoNivel")]
        public int? IdNivelDeCargo { get; set; }

        /// <summary>
        /// The mapped column is NiveDeCargo, not the property name, so renaming either side without
        /// the other breaks the mapping.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("nivel_de_cargo")]
        [Column("NiveDeCargo")]
        public string NivelDeCargo { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("diretoria_id")]
        public int? IdDiretoria { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("diretoria")]
        public string Diretoria { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("hierarquia_departamento")]
        public string HierarquiaDepartamento { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("status")]
        [Column("Status")]
        public string Status { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("cidade_id")]
        [Column("IdCidade")]
        public int? IdCidade { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("cidade_nome")]
        [Column("CidadeNome")]
        public string CidadeNome { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("estado_id")]
        [Column("IdEstado")]
        public int? IdEstado { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("estado_nome")]
        [Column("NomeEstado")]
        public string NomeEstado { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("sexo")]
        [Column("Sexo")]
        public string Sexo { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("perfil")]
        [Column("Perfil")]
        public string Perfil { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("pais_id")]
        [Column("IdPais")]
        public int? IdPais { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("pais_nome")]
        [Column("PaisNome")]
        public string PaisNome { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("data_admissao")]
        [Column("DataAdmissao")]
        public DateTime? DataAdmissao { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("login")]
        [Column("Login")]
        public string Login { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("matricula")]
        [Column("Matricula")]
        public string Matricula { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("empresa_unidade_id")]
        [Column("IdEmpresaUnidade")]
        public int? IdEmpresaUnidade { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("empresa_unidade")]
        [Column("EmpresaUnidade")]
        public string EmpresaUnidade { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("documento")]
        [Column("Documento")]
        public string Documento { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("documento_tipo")]
        [Column("DocumentoTipo")]
        public string DocumentoTipo { get; set; }
    }
}
