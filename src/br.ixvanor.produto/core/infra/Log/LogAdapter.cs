using System;
using System.Diagnostics;

namespace br.ixvanor.produto.core.infra.Log
{
    /// <summary>
    /// Writes to the program's log (System.Diagnostics.Trace and standard error), each entry
    /// tagged with the type it was created for.
    /// </summary>
    public class LogAdapter : ILogger
    {
        private readonly string origem;

        public LogAdapter(Type type)
        {
            origem = type?.FullName ?? string.Empty;
        }

        public void Error(Exception exception)
        {
            var registro = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} ERRO {origem}: {exception}";
            Trace.TraceError(registro);
            Console.Error.WriteLine(registro);
        }
    }
}
