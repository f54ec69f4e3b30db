/*
 * Each row ties one LevantamentoNecessidade id to one PublicoAlvo id.
 */
using Selsalio.Arquitetura.Model;

namespace LgModel
{
    public class LevantamentoNecessidadeRestritoPara : LgIdEntity
    {
        public int IdLevantamentoNecessidade { get; set; }
        public int IdPublicoAlvo { get; set; }
    }
}
