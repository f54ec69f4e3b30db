namespace br.ixvanor.produto.core.dominio.Core.ObjetosValor
{
    /// <summary>
    /// Action recorded by an audit entry. The services name the same kind of action in several
    /// ways (Cadastro/Cadastrar/INSERIR/Insercao…); each name is its own member.
    /// </summary>
    public enum AcoesAuditoria
    {
        Cadastro = 1,
        Cadastrar = 2,
        INSERIR = 3,
        Insercao = 4,
        OinserirRegistro = 5,
        Edicao = 6,
        Atualizar = 7,
        Atualizacao = 8,
        Alterar = 9,
        ALTERAR = 10,
        Alteracao = 11,
        AlteracaoRegras = 12,
        Exclusao = 13,
        Deletar = 14,
        EXCLUIR = 15,
        Visibilidade = 16,
        ManterVisibilidade = 17
    }
}
