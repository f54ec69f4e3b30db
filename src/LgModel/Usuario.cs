/*
 * Maps the Usuario table to an entity keyed by IdPessoa that implements IUsuario, plus a small
 * PerfilDeUsuario class carrying JSON-named id, name and identifier. Several NotMapped properties
 * are computed from stored columns: Id mirrors IdPessoa, and the DocumentoTipo string is parsed
 * into an enum that in turn builds a Documento value.
 */
using Selsalio.Arquitetura.Model;
using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Web;
using br.ixvanor.produto.core.dominio.Core.ObjetosValor;

namespace LgModel
{
    [Table("Usuario")]
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public class Usuario : LgEntity, br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces.IUsuario
    {
        public Usuario() { }
        /// <summary>
        /// Id is computed from IdPessoa and not stored, so setting IdPessoa is the only way to
        /// change it.
        /// </summary>
        [NotMapped] public int Id => IdPessoa;

        [Key]
        public int IdPessoa { get; set; }

        public int? IdPosicao { get; set; }
        public string Nome { get; set; }
        
        public string Login { get; set; }

        public string Email { get; set; }

        public string Sexo { get; set; }

        public DateTime? DataAdmissao { get; set; }

        public DateTime? DataDemissao { get; set; }

        public string Perfil { get; set; }

        public string Matricula { get; set; }

        public int? IdPais { get; set; }

        public int? IdEmpresaUnidade { get; set; }

        public string Documento { get; set; }

        public string DocumentoTipo { get; set; }

        [NotMapped]
        public DocumentoTipo? EnumDocumentoTipo {
            get {
                // Enum.TryParse here is case-sensitive and also accepts numeric strings; an
                // unknown or null DocumentoTipo yields null instead of throwing.
                return (Enum.TryParse<DocumentoTipo>(DocumentoTipo, out var documentoTipo)) ? documentoTipo : (DocumentoTipo?)null;
            }
        }
        /// <summary>
        /// Null when EnumDocumentoTipo is null.
        /// </summary>
        [NotMapped]
        public Documento DocumentoCompleto
        {
            get
            {
                return EnumDocumentoTipo.HasValue ? new Documento(Documento, EnumDocumentoTipo.Value) : null;
            }
        }
        

        /// <summary>
        /// JsonIgnore keeps the password out of Json.NET serialisation in both directions.
        /// </summary>
        [JsonIgnore]
        public string Senha { get; set; }

        public string Status { get; set; } 

        public int? IdOrgaoResponsavel { get; set; }
    }

    public class PerfilDeUsuario
    {
        [JsonProperty("Id")]
        public int Id { get; set; }
        [JsonProperty("nome")]
        public string Nome { get; set; }
        [JsonProperty("identificador")]
        public string Identificador { get; set; }
    }
}
