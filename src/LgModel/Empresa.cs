/*
 * Describes a company entity that also implements the IEmpresa interface, with JSON names set for
 * each property by JsonProperty. NomeTema is NotMapped, so it serialises as nome_tema but is not a
 * persisted column; IdEmpresaTipo is nullable and appears as tipo_empresa.
 */
using System;
using System.Web;

using Selsalio.Arquitetura.Model;
using System.ComponentModel.DataAnnotations.Schema;
using Newtonsoft.Json;

namespace LgModel
{
    public class Empresa : LgIdEntity, br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces.IEmpresa
    {
        [JsonProperty("identificador_cliente")]
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        public string IdentificadorCliente { get; set; }

        [JsonProperty("nome_tema")]
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        [NotMapped]
        public string NomeTema { get; set; }

        [JsonProperty("tipo_empresa")]
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        public int? IdEmpresaTipo { get; set; }

        [JsonProperty("status")]
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        public String Status { get; set; }
    }
}
