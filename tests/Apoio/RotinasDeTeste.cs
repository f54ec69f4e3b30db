using System;
using System.Collections.Concurrent;
using System.Configuration;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace Infra.Tests.Apoio
{
    /// <summary>
    /// O serviço Rotinas para os testes: escuta o canal que o App.config dá ao programa
    /// (Cliente + NomeCliente + "NG", o socket de stubs/Rotinas), responde true a cada chamada e
    /// guarda o que recebeu; não chama o site de volta.
    /// </summary>
    public static class RotinasDeTeste
    {
        private static readonly object Trava = new object();
        private static Socket ouvinte;

        public static ConcurrentQueue<JObject> Recebidos { get; } = new ConcurrentQueue<JObject>();

        public static void Inicie()
        {
            lock (Trava)
            {
                if (ouvinte != null) return;
                var canal = (ConfigurationManager.AppSettings["Cliente"] + ConfigurationManager.AppSettings["NomeCliente"]).ToLower() + "NG";
                var caminho = Path.Combine(Path.GetTempPath(), canal + ".sock");
                File.Delete(caminho);
                ouvinte = new Socket(AddressFamily.Unix, SocketType.Stream, ProtocolType.Unspecified);
                ouvinte.Bind(new Fluent.ProcessCommunication.UnixSocketEndPoint(caminho));
                ouvinte.Listen(16);
                new Thread(Atenda) { IsBackground = true }.Start();
            }
        }

        private static void Atenda()
        {
            while (true)
            {
                using (var conexao = ouvinte.Accept())
                using (var leitor = new StreamReader(new NetworkStream(conexao), Encoding.UTF8))
                {
                    Recebidos.Enqueue(JObject.Parse(leitor.ReadLine()));
                    conexao.Send(Encoding.UTF8.GetBytes("true\n"));
                }
            }
        }
    }
}
