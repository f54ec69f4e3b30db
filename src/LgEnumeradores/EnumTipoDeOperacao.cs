namespace LgEnumeradores
{
    public enum EnumTipoDeOperacao
    {
        ProcessamentoDePublicoAlvoPosEdicaoDeConteudo = 0,
        AtualizeHierarquiaDePublicoAlvo = 1,
        ChamadaDeExecucaoGeral = 2,
        InscricaoAutomatica = 3,
        ChamadaDeExecucaoGeralRotina = 4,
        ChamadaDeExecucaoPublicoAlvo = 5,
        ComunicadosPosEdicao = 6,
        AlgoritmoSelecaoPublicosVinculados = 7,
        ReprovacaoPorPrazo = 8,
        AutorizadorInscricao = 9,
        Todos = 99
    }
}
