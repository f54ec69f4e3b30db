// Shared by the LMS stand-ins in this folder: writes one line to the program's log (Trace and
// standard error, which ./run keeps in fastcgi.log), like core/infra/Log/LogAdapter.
using System;
using System.Diagnostics;

namespace br.ixvanor.produto.lms.dominio.Servicos
{
    internal static class LogDoLms
    {
        public static void Escreva(Type origem, string pedido)
        {
            var registro = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} LMS (substituto) {origem.Name}: {pedido}";
            Trace.TraceInformation(registro);
            Console.Error.WriteLine(registro);
        }
    }
}
