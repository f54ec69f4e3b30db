// Stand-in for the alert service of the LMS module, which this area does not hold:
// PreparaReprovacaoPorPrazo (failing enrolments whose deadline passed) only writes to the
// program's log that it was asked.
using Selsalio.Arquitetura.Services;

namespace br.ixvanor.produto.lms.dominio.Servicos
{
    public class ServicoAlerta : TransactionalService, IServicoAlerta
    {
        public void PreparaReprovacaoPorPrazo()
        {
            LogDoLms.Escreva(typeof(ServicoAlerta), "PreparaReprovacaoPorPrazo()");
        }
    }
}
