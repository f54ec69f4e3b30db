namespace br.ixvanor.produto.lms.contrato.InterfacesDeServicos.InscricaoAutomatica
{
    /// <summary>
    /// Automatic enrolment in the contents of learning paths (resolved through
    /// FabricaDeServicosPorInterface).
    /// </summary>
    public interface IServicoInscricaoAutomaticaConteudosTrilha
    {
        void RealizarInscricaoEmCursoComVagaNaTurmaNovaGeracaoEvento(string origem);
    }
}
