using System;
using Selsalio.Arquitetura.Factory;

namespace Selsalio.Arquitetura.Exceptions.ValidationException
{
    /// <summary>
    /// Uma inconsistência de validação. Quando globalizada, o texto vem do recurso da sua chave,
    /// com a mensagem dada como padrão; os valores preenchem os marcadores do texto.
    /// </summary>
    public class LgValidationException : Exception
    {
        private readonly bool globalize;
        private readonly string[] values;

        public LgValidationException(string message, bool globalize = false, params string[] values) : base(message)
        {
            this.globalize = globalize;
            this.values = values ?? new string[0];
        }

        public virtual string GlobalizationKey => null;

        public string GlobalizedMessage
        {
            get
            {
                if (globalize && GlobalizationKey != null)
                {
                    var globalizacao = ServiceFactory.CrieGlobalizacao();
                    if (globalizacao != null)
                        using (globalizacao.UnidadeDeTrabalho)
                            return globalizacao.GetResource(GlobalizationKey, Message, values);
                }
                return values.Length > 0 ? string.Format(Message, values) : Message;
            }
        }
    }

    /// <summary>
    /// Inconsistência cuja mensagem é a chave do recurso traduzido.
    /// </summary>
    public class LgGlobalizeValidationException : LgValidationException
    {
        public LgGlobalizeValidationException(string message, bool globalize = true, params string[] values) : base(message, true, values)
        {
        }

        public override string GlobalizationKey => Message;
    }

    public class JsonIncorrectFieldValueLgValidationException : LgValidationException
    {
        public JsonIncorrectFieldValueLgValidationException(string campo, string valor) : base("Valor incorreto para o campo {0}: {1}", true, campo, valor)
        {
        }

        public override string GlobalizationKey => "valorIncorretoParaOCampo";
    }

    public class EntityNotFoundLgValidationException : LgValidationException
    {
        public EntityNotFoundLgValidationException(string id) : base("Registro {0} não encontrado", true, id)
        {
        }

        public override string GlobalizationKey => "registroNaoEncontrado";
    }
}
