/*
 * Holds a line number, a concept text and a message.
 */
namespace LgImportacao
{
    public class ConceitoValidacaoImportacao
    {
        public int Linha { get; set; }

        public string Conceito { get; set; }

        public string Mensagem { get; set; }
    }
}
