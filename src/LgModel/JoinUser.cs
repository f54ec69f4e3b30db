/*
 * Carries a Usuario entity and a VModelUsuario together in one object.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace LgModel
{
    public class JoinUser
    {
        public Usuario User { get; set; }
        public VModelUsuario VMUser { get; set; }
    }
}
