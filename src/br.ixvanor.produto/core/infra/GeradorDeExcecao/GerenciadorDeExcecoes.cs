using System;
using System.Diagnostics;

namespace br.ixvanor.produto.core.infra.GeradorDeExcecao
{
    /// <summary>
    /// Single place where unexpected exceptions are recorded.
    /// </summary>
    public sealed class GerenciadorDeExcecoes
    {
        private static readonly GerenciadorDeExcecoes Instancia = new GerenciadorDeExcecoes();

        private GerenciadorDeExcecoes() { }

        public static GerenciadorDeExcecoes ObtenhaInstancia()
        {
            return Instancia;
        }

        /// <summary>
        /// Writes the whole exception (stack and inner exceptions) to the program's log under a
        /// time-stamped id, and returns a short text for the user: the innermost exception's message
        /// and that id, by which the log entry is found.
        /// </summary>
        public string Publique(Exception excecao)
        {
            if (excecao == null)
                return string.Empty;

            var raiz = excecao;
            while (raiz.InnerException != null)
                raiz = raiz.InnerException;

            var agora = DateTime.Now;
            var ocorrencia = agora.ToString("yyyyMMddHHmmssfff");
            var registro = $"{agora:yyyy-MM-dd HH:mm:ss.fff} ERRO [{ocorrencia}] {excecao}";
            Trace.TraceError(registro);
            Console.Error.WriteLine(registro);

            return $"{raiz.Message} (ocorrência {ocorrencia})";
        }
    }
}
