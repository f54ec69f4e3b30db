/*
 * Translates keys to texts, and texts back to keys, for the current language. Each lookup picks
 * the current culture's Idioma, or else the default Idioma, then asks ResourceService, which
 * itself retries in the configured default culture. At least one Idioma row must exist, or reading
 * Sigla fails.
 */
using Selsalio.Arquitetura.Services;
using LgEntidades;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace LgInfraServico
{
    public class TraducaoService : TransactionalService
    {
        [ExcludeFromCodeCoverage]
        protected virtual ResourceService ResourceService { get; }

        [ExcludeFromCodeCoverage]
        protected virtual IdiomaService IdiomaService { get; }

        public string ObtenhaResource(string chave)
        {
            // A current culture with no Idioma row falls back to the default language.
            Idioma idioma = this.IdiomaService.ObterIdiomaCorrente() ?? this.IdiomaService.ObterIdiomaPadrao();
            return this.ResourceService.ObterValorPorNameECulture(chave, idioma.Sigla);
        }

        public List<LgResource> ObtenhaResource(List<string> chaves)
        {
            Idioma idioma = this.IdiomaService.ObterIdiomaCorrente() ?? this.IdiomaService.ObterIdiomaPadrao();
            return this.ResourceService.ObterValorPorNameECulture(chaves, idioma.Sigla);
        }

        public string ObtenhaName(string valor)
        {
            Idioma idioma = this.IdiomaService.ObterIdiomaCorrente() ?? this.IdiomaService.ObterIdiomaPadrao();
            return this.ResourceService.ObterNamePorValorECulture(valor, idioma.Sigla);
        }

        public List<LgResource> ObtenhaTodos()
        {
            // Skips language resolution, so the result is the configured default culture's rows.
            List<LgResource> tudo = this.ResourceService.ObterTodosPorCulture();
            return tudo;

        }
    }
}
