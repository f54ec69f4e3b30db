/*
 * Selects closed user-to-audience links (DataFinal set) for one target audience, ordered by Id.
 * With SomenteUltimosEncerrados set, it keeps only the links sharing the latest DataFinal. Even
 * then, they are kept only when that end date lies inside the configured look-back window, which
 * is read the same way as in the insertion spec.
 */
using selsalio.infraestrutura.especificacoes;
using LgModel;
using System.Linq;
using System;

namespace LgEspecificacoes
{
    public class UsuarioPublicoAlvoFinalizadoPorPublicoAlvoSpec : LgFullSpecification<UsuarioPublicoAlvo>
    {
        public int IdPublicoAlvo { get; set; }

        public bool SomenteUltimosEncerrados { get; set; }

        public UsuarioPublicoAlvoFinalizadoPorPublicoAlvoSpec DefinaParametros(int idPublicoAlvo, bool somenteUltimosEncerrados = false)
        {
            IdPublicoAlvo = idPublicoAlvo;
            SomenteUltimosEncerrados = somenteUltimosEncerrados;
            return this;
        }

        public override IQueryable<UsuarioPublicoAlvo> Where(IQueryable<UsuarioPublicoAlvo> query)
        {
            var results = query.Where(publico => publico.IdPublicoAlvo == IdPublicoAlvo && publico.DataFinal != null);

            if (SomenteUltimosEncerrados)
            {
                var intervaloExecucaoRotina = 1440;
                var query2 = Get<ConfiguracaoBanco>();
                var intervaloExecucaoRotinaEnvioEmailComunicadosTrilha = query2.Where(configuracao => configuracao.Chave.Equals("IntervaloExecucaoRotinaEnvioEmailComunicadosTrilha"))
                                                                          .FirstOrDefault()?.Valor;

                int intervaloConfigurado;
                // The window is in minutes and defaults to 1440. A missing key or an unparsable
                // Valor keeps the default.
                if (int.TryParse(intervaloExecucaoRotinaEnvioEmailComunicadosTrilha, out intervaloConfigurado))
                    intervaloExecucaoRotina = intervaloConfigurado;

                var dataAtual = DateTime.Now.Subtract(new TimeSpan(0, 0, intervaloExecucaoRotina, 0));

                var maxDataFinalizacao = results.Max(publico => publico.DataFinal);

                // Example: with a window of 60 and links ending at 10:00, 10:00 and 09:30, a run
                // at 10:30 gives a cutoff of 09:30 and a maximum of 10:00. The two 10:00 links are
                // returned, and the 09:30 link fails the maximum test.
                return results.Where(x => x.DataFinal >= maxDataFinalizacao && x.DataFinal >= dataAtual);
            }

            return results;
        }

        public override IOrderedQueryable<UsuarioPublicoAlvo> Order(IQueryable<UsuarioPublicoAlvo> query)
        {
            return query.OrderBy(x => x.Id);
        }
    }
}
