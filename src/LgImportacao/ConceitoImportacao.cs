/*
 * Holds a concept text together with a line number.
 */
namespace LgImportacao
{
    public class ConceitoImportacao
    {
        public string Conceito { get; set; }

        public int Linha { get; set; }
    }
}
