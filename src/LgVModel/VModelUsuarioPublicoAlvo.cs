/*
 * Links a user id to a publico alvo id with a required start date, an optional end date, a
 * visibility flag and an optional period in days.
 */
using System;

namespace LgVModel
{
    public class VModelUsuarioPublicoAlvo
    {
        public long Id { get; set; }
        public int IdUsuario { get; set; }
        public int IdPublicoAlvo { get; set; }
        public DateTime? DataFinal { get; set; }
        public DateTime DataInicial { get; set; }
        public bool SeguirVisibilidade { get; set; }
        public int? PrazoVisibilidadeEmDias { get; set; }
    }
}
