using System;
using System.Collections.Generic;
using System.Linq;
using Selsalio.Arquitetura.Exceptions.ValidationException;
using Selsalio.Arquitetura.Model;
using Selsalio.Arquitetura.Services;

namespace Selsalio.Arquitetura.Validation
{
    /// <summary>
    /// Junta as inconsistências encontradas e, ao rodar a validação do contexto, lança todas juntas.
    /// </summary>
    public class TransactionalValidation
    {
        private readonly List<LgValidationException> inconsistencias = new List<LgValidationException>();

        protected internal TransactionalService Service { get; internal set; }

        protected UserSessionRequest SessionRequest => Service?.SessionRequest;

        protected void AddInconsistency(LgValidationException inconsistencia)
        {
            inconsistencias.Add(inconsistencia);
        }

        protected void RunTheContextValidation()
        {
            if (inconsistencias.Count == 0)
                return;
            var excecao = new ContextLgValidationException(inconsistencias.ToList());
            inconsistencias.Clear();
            throw excecao;
        }
    }

    /// <summary>
    /// Validação das gravações de uma entidade.
    /// </summary>
    public class LgValidation<T> : TransactionalValidation where T : BaseEntity
    {
        public virtual void Add(T entity) => RunTheContextValidation();

        public virtual void Update(T entity) => RunTheContextValidation();
    }

    /// <summary>
    /// As inconsistências de uma validação.
    /// </summary>
    public class ContextLgValidationException : Exception
    {
        public ContextLgValidationException(IEnumerable<LgValidationException> inconsistencies)
            : base(string.Join(Environment.NewLine, inconsistencies.Select(i => i.GlobalizedMessage)))
        {
            Inconsistencies = inconsistencies;
        }

        public IEnumerable<LgValidationException> Inconsistencies { get; }
    }

    /// <summary>
    /// O que o cliente recebe de uma validação que falhou.
    /// </summary>
    public class ValidationExceptionReturn
    {
        public ValidationExceptionReturn(ContextLgValidationException excecao)
        {
            Mensagens = excecao.Inconsistencies.Select(i => i.GlobalizedMessage).ToList();
        }

        public bool Erro => true;

        public List<string> Mensagens { get; }
    }
}
