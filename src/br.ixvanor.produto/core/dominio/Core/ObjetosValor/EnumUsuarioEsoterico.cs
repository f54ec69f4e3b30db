namespace br.ixvanor.produto.core.dominio.Core.ObjetosValor
{
    /// <summary>
    /// Users of the system itself, not people. Their values are person ids (cast to int).
    /// </summary>
    public enum EnumUsuarioEsoterico
    {
        /// <summary>The system user, credited with actions no signed-in person made.</summary>
        LgCore = 1
    }
}
