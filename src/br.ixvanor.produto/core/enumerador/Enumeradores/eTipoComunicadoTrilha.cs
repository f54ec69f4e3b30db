namespace br.ixvanor.produto.core.enumerador.Enumeradores
{
    /// <summary>
    /// Kind of a learning-path notice. LgEnumeradores.EnumDefinicoesDeComunicado values are cast
    /// to this enum, so the members both declare must keep the same numbers.
    /// </summary>
    public enum eTipoComunicadoTrilha
    {
        ComunicadoEnrolamentoTrilhaIncluido = 1,
        ComunicadoEnrolamentoTrilhaRemovido = 2,
        /// <summary>Content of a learning path changed (PublicoAlvoService casts 6).</summary>
        ComunicadoAlteracaoConteudos = 6
    }
}
