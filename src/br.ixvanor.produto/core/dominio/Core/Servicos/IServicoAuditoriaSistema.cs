using br.ixvanor.produto.core.dominio.Core.ObjetosValor;

namespace br.ixvanor.produto.core.dominio.Core.Servicos
{
    /// <summary>
    /// Records audit entries (resolved through FabricaDeServicosPorInterface).
    /// </summary>
    public interface IServicoAuditoriaSistema
    {
        /// <summary>
        /// indicador: LgStatic.Auditoria always passes true; the call sites give it no other meaning.
        /// </summary>
        void RegistrarAuditoria(ModuloSistema modulo, TipoConteudoAuditado tipoConteudo, int idConteudo, AcoesAuditoria acao, int idUsuario, string referencia, bool indicador);
    }
}
