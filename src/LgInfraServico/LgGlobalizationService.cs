/*
 * Resolves localized messages by key through TraducaoService, keeping the caller's default text
 * when no translation is found.
 */
using System.Diagnostics.CodeAnalysis;
using Selsalio.Arquitetura.Model;
using Selsalio.Arquitetura.Services;
using LgEntidades;
using LgUtilitarios;

namespace LgInfraServico
{
    public class LgGlobalizationService : GlobalizationService
    {
		protected virtual TraducaoService TraducaoService { get; }

        public override string GetResource(string key, string defaultMessage, params string[] parameters)
        {
            defaultMessage = this.TraducaoService.ObtenhaResource(key) ?? defaultMessage;
            // Format runs even with no parameters, so literal braces must be doubled. "Olá {0}"
            // with ["Ana"] gives "Olá Ana".
            return parameters != null && parameters.Length > 0 ? string.Format(defaultMessage, parameters) : string.Format(defaultMessage);
        }
    }
}
