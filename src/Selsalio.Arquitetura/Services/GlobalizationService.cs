namespace Selsalio.Arquitetura.Services
{
    /// <summary>
    /// Textos traduzidos das mensagens de validação; o programa fornece a implementação.
    /// </summary>
    public abstract class GlobalizationService : TransactionalService
    {
        public abstract string GetResource(string key, string defaultMessage, params string[] parameters);
    }
}
