using System;
using br.ixvanor.produto.core.dominio.Core.ObjetosValor;
using Selsalio.Arquitetura.Model;

namespace br.ixvanor.produto.core.dominio.Core.Servicos
{
    /// <summary>
    /// Um registro de auditoria (tabela AuditoriaSistema): quem fez o quê em qual conteúdo e quando.
    /// </summary>
    public class AuditoriaSistema : LgIdEntity
    {
        public ModuloSistema Modulo { get; set; }

        public TipoConteudoAuditado TipoConteudo { get; set; }

        public int IdConteudo { get; set; }

        public AcoesAuditoria Acao { get; set; }

        public int IdUsuario { get; set; }

        public string Descricao { get; set; }

        public DateTime Data { get; set; }
    }
}
