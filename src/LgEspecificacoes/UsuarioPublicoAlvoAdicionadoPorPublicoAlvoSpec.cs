/*
 * Selects open user-to-audience links (no DataFinal) for one target audience, ordered by Id. With
 * SomenteUltimosInseridos set, it keeps only the links carrying the latest DataInicial. Even then,
 * they are kept only when that date falls inside a look-back window read from ConfiguracaoBanco.
 */
using selsalio.infraestrutura.especificacoes;
using LgModel;
using System.Linq;
using System;

namespace LgEspecificacoes
{
    public class UsuarioPublicoAlvoAdicionadoPorPublicoAlvoSpec : LgFullSpecification<UsuarioPublicoAlvo>
    {
        public int IdPublicoAlvo { get; set; }

        public bool SomenteUltimosInseridos { get; set; }

        public UsuarioPublicoAlvoAdicionadoPorPublicoAlvoSpec DefinaParametros(int idPublicoAlvo, bool somenteUltimosInseridos = false)
        {
            IdPublicoAlvo = idPublicoAlvo;
            SomenteUltimosInseridos = somenteUltimosInseridos;
            return this;
        }

        public override IQueryable<UsuarioPublicoAlvo> Where(IQueryable<UsuarioPublicoAlvo> query)
        {
            var results = query.Where(publico => publico.IdPublicoAlvo == IdPublicoAlvo && publico.DataFinal == null);

            if (SomenteUltimosInseridos && results.Any())
            {
                // The window is in minutes and defaults to 1440. A missing key or a non-numeric
                // Valor keeps the default, because TryParse fails on null or on bad text.
                var intervaloExecucaoRotina = 1440;
                var query2 = Get<ConfiguracaoBanco>();
                var intervaloExecucaoRotinaEnvioEmailComunicadosTrilha = query2.Where(configuracao => configuracao.Chave.Equals("IntervaloExecucaoRotinaEnvioEmailComunicadosTrilha"))
                                                                          .FirstOrDefault()?.Valor;

                int intervaloConfigurado;
                if (int.TryParse(intervaloExecucaoRotinaEnvioEmailComunicadosTrilha, out intervaloConfigurado))
                    intervaloExecucaoRotina = intervaloConfigurado;

                // The third TimeSpan argument is minutes, so 1440 puts the cutoff 24 hours before
                // the local time.
                var dataAtual = DateTime.Now.Subtract(new TimeSpan(0, 0, intervaloExecucaoRotina, 0));

                var maxDataInicializacao = results.Max(publico => publico.DataInicial);
                // Both conditions must hold. If the newest batch started before the cutoff, the
                // result is empty; it does not fall back to older links.
                var retorno = results.Where(x=>x.DataInicial >= maxDataInicializacao && x.DataInicial >= dataAtual);
                return retorno;
            }
            return results;
        }

        public override IOrderedQueryable<UsuarioPublicoAlvo> Order(IQueryable<UsuarioPublicoAlvo> query)
        {
            return query.OrderBy(x => x.Id);
        }
    }
}
