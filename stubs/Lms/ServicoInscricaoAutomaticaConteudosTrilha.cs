// Stand-in for the automatic-enrolment service of the LMS module, which this area does not hold:
// RealizarInscricaoEmCursoComVagaNaTurmaNovaGeracaoEvento (enrolling a trail's audience in the
// courses of its contents that have a free place) only writes to the program's log what it was
// asked.
using br.ixvanor.produto.lms.dominio.Servicos;
using Selsalio.Arquitetura.Services;

namespace br.ixvanor.produto.lms.contrato.InterfacesDeServicos.InscricaoAutomatica
{
    public class ServicoInscricaoAutomaticaConteudosTrilha : TransactionalService, IServicoInscricaoAutomaticaConteudosTrilha
    {
        public void RealizarInscricaoEmCursoComVagaNaTurmaNovaGeracaoEvento(string origem)
        {
            LogDoLms.Escreva(typeof(ServicoInscricaoAutomaticaConteudosTrilha), $"RealizarInscricaoEmCursoComVagaNaTurmaNovaGeracaoEvento(origem \"{origem}\")");
        }
    }
}
