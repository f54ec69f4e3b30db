namespace br.ixvanor.produto.core.dominio.Core.ObjetosValor
{
    /// <summary>
    /// Module of the system an audit entry belongs to (first argument of
    /// LgStatic.Auditoria.RegistrarAuditoria).
    /// </summary>
    public enum ModuloSistema
    {
        Desenvolvimento = 1,
        CargoExtracurricular = 2,
        MeuDesenvolvimento = 3,
        PESSOA_CONTA = 4,
        PublicoAlvo = 5,
        Publicos = 6
    }
}
