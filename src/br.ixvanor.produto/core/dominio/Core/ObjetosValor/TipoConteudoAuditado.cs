namespace br.ixvanor.produto.core.dominio.Core.ObjetosValor
{
    /// <summary>
    /// Kind of content an audit entry is about. PublicoAlvoService also maps content types to this
    /// enum by member name (Enum.TryParse over the names of EnumTipoConteudoParaOperacao), so the
    /// content kinds it audits that way (Artigo … GaleriaDeFotos, CursoOnline, CursoPresencial) are
    /// declared under the same names; a name that matches nothing yields 0.
    /// </summary>
    public enum TipoConteudoAuditado
    {
        NivelDeCargo = 1,
        Cargo = 2,
        Departamento = 3,
        EMPRESA_UNIDADE = 4,
        PublicoAlvo = 5,
        RegraPublicoAlvo = 6,
        Trilha = 7,
        UsuarioTrilha = 8,
        Faq = 9,
        Premio = 10,
        CursoOnline = 11,
        CursoPresencial = 12,
        Artigo = 13,
        Video = 14,
        Link = 15,
        Arquivo = 16,
        Audio = 17,
        GaleriaDeFotos = 18
    }
}
