namespace LgEnumeradores
{
    /// <summary>
    /// Kinds of learning-path notice. Cast to
    /// br.ixvanor.produto.core.enumerador.Enumeradores.eTipoComunicadoTrilha, so each member keeps
    /// the number of the member of the same name there.
    /// </summary>
    public enum EnumDefinicoesDeComunicado
    {
        ComunicadoEnrolamentoTrilhaIncluido = 1,
        ComunicadoEnrolamentoTrilhaRemovido = 2
    }
}
