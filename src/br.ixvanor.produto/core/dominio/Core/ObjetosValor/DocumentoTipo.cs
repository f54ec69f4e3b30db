namespace br.ixvanor.produto.core.dominio.Core.ObjetosValor
{
    /// <summary>
    /// Kind of a person's identity document. Usuario.DocumentoTipo (text) and the "DocumentoTipo"
    /// token claim are parsed into it by name, so the stored text is one of these names
    /// (the same names as the spreadsheet imports' document types).
    /// </summary>
    public enum DocumentoTipo
    {
        Nenhum = 0,
        Cpf = 1,
        Rg = 2,
        Passaporte = 3,
        Outro = 4
    }
}
