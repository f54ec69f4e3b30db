/*
 * Maps a user's place in a hierarchy: a nullable direct-leader id, a hierarchy string, and Nome,
 * which is read from the NomeUsuario column.
 */
namespace LgModel
{
    using System.ComponentModel.DataAnnotations.Schema;
    using Selsalio.Arquitetura.Model;

    public class UsuarioHierarquiaLMS : LgIdEntity
    {
        public int IdUsuario { get; set; }

        public int? IdLiderImediato { get; set; }

        [Column("NomeUsuario")]
        public string Nome { get; set; }

        public string Hierarquia { get; set; }
    }
}
