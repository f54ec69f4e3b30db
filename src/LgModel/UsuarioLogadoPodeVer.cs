/*
 * Maps pairs of a logged user id and a user id. The properties map to the columns IdUsuarioLogado
 * and IdUsuario, which form the composite key in that order, so each pair appears only once.
 */
using Selsalio.Arquitetura.Model;

using System.ComponentModel.DataAnnotations.Schema;
using System.Diagnostics.CodeAnalysis;

namespace LgModel
{
    [ExcludeFromCodeCoverage]
    public class UsuarioLogadoPodeVer : LgEntity
    {
        [System.ComponentModel.DataAnnotations.Key, Column("IdUsuarioLogado", Order = 0)]
        public int UsuarioLogadoId { get; set; }

        [System.ComponentModel.DataAnnotations.Key, Column("IdUsuario", Order = 1)]
        public int UsuarioId { get; set; }
    }
}
