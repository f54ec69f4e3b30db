// Stand-in for the client of Fluent.ProcessCommunication, the channel through which the program
// reaches the "Rotinas" service (a separate program of the system); not served by any registry.
// Only what OperacoesService calls:
// new ProcessCommunicationPost(canal).Post<T>(parametros, timeoutMs).
// Transport: a Unix-domain socket at Path.Combine(Path.GetTempPath(), canal + ".sock"), served by
// stubs/Rotinas/rotinas.py. One JSON line out (Newtonsoft.Json), one JSON line back.
// No answer within timeoutMs -- including nobody listening -- throws TimeoutException.
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Newtonsoft.Json;

namespace Fluent.ProcessCommunication
{
    public class ProcessCommunicationPost
    {
        private readonly string canal;

        public ProcessCommunicationPost(string canal)
        {
            this.canal = canal;
        }

        public T Post<T>(object parametros, int timeoutMs)
        {
            var caminho = Path.Combine(Path.GetTempPath(), canal + ".sock");
            var relogio = Stopwatch.StartNew();
            var json = JsonConvert.SerializeObject(parametros, Formatting.None,
                new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore });

            using (var socket = new Socket(AddressFamily.Unix, SocketType.Stream, ProtocolType.Unspecified))
            {
                try
                {
                    socket.Connect(new UnixSocketEndPoint(caminho));
                    socket.SendTimeout = Math.Max(1, timeoutMs);
                    socket.Send(Encoding.UTF8.GetBytes(json + "\n"));

                    var resposta = new MemoryStream();
                    var buffer = new byte[4096];
                    while (true)
                    {
                        var restanteMs = timeoutMs - relogio.ElapsedMilliseconds;
                        if (restanteMs <= 0) throw Esgotado(caminho, timeoutMs, null);
                        if (!socket.Poll((int)Math.Min(restanteMs, 1000) * 1000, SelectMode.SelectRead)) continue;
                        var lidos = socket.Receive(buffer);
                        if (lidos == 0) break;
                        var fim = Array.IndexOf(buffer, (byte)'\n', 0, lidos);
                        resposta.Write(buffer, 0, fim < 0 ? lidos : fim);
                        if (fim >= 0) break;
                    }

                    var linha = Encoding.UTF8.GetString(resposta.ToArray()).Trim();
                    if (linha.Length == 0) throw Esgotado(caminho, timeoutMs, null);
                    return JsonConvert.DeserializeObject<T>(linha);
                }
                catch (SocketException e)
                {
                    throw Esgotado(caminho, timeoutMs, e);
                }
            }
        }

        private TimeoutException Esgotado(string caminho, int timeoutMs, Exception causa)
        {
            return new TimeoutException(
                $"No answer from the Rotinas channel '{canal}' ({caminho}) within {timeoutMs} ms.", causa);
        }
    }

    // .NET Framework 4.8 has no UnixDomainSocketEndPoint (the tests' Rotinas listens on one too):
    // sockaddr_un = 2 bytes of family, then the NUL-terminated path.
    public sealed class UnixSocketEndPoint : EndPoint
    {
        private readonly string caminho;

        public UnixSocketEndPoint(string caminho)
        {
            this.caminho = caminho;
        }

        public override AddressFamily AddressFamily => AddressFamily.Unix;

        public override SocketAddress Serialize()
        {
            var bytes = Encoding.UTF8.GetBytes(caminho);
            var endereco = new SocketAddress(AddressFamily.Unix, 2 + bytes.Length + 1);
            for (var i = 0; i < bytes.Length; i++) endereco[2 + i] = bytes[i];
            endereco[2 + bytes.Length] = 0;
            return endereco;
        }

        public override EndPoint Create(SocketAddress endereco)
        {
            var bytes = new byte[Math.Max(0, endereco.Size - 2)];
            var n = 0;
            for (; n < bytes.Length && endereco[2 + n] != 0; n++) bytes[n] = endereco[2 + n];
            return new UnixSocketEndPoint(Encoding.UTF8.GetString(bytes, 0, n));
        }

        public override string ToString() => caminho;
    }
}
