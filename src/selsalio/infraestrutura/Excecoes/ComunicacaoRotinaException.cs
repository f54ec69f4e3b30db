/*
 * Plain exception carrying only a message, deriving directly from Exception instead of the
 * validation base.
 */
using System;

namespace selsalio.infraestrutura.Excecoes
{
    public class ComunicacaoRotinaException: Exception
    {
        public ComunicacaoRotinaException(string mensagem) : base(mensagem) { }
    }
}
