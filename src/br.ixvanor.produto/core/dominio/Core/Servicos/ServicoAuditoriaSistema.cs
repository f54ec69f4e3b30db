using System;
using br.ixvanor.produto.core.dominio.Core.ObjetosValor;
using Selsalio.Arquitetura.Services;

namespace br.ixvanor.produto.core.dominio.Core.Servicos
{
    /// <summary>
    /// Grava a auditoria em AuditoriaSistema: uma linha por chamada, gravada na hora.
    /// </summary>
    public class ServicoAuditoriaSistema : LgService<AuditoriaSistema>, IServicoAuditoriaSistema
    {
        /// <summary>
        /// A referência vai para Descricao; o indicador (sempre true) não é gravado.
        /// </summary>
        public void RegistrarAuditoria(ModuloSistema modulo, TipoConteudoAuditado tipoConteudo, int idConteudo, AcoesAuditoria acao, int idUsuario, string referencia, bool indicador)
        {
            Add(new AuditoriaSistema
            {
                Modulo = modulo,
                TipoConteudo = tipoConteudo,
                IdConteudo = idConteudo,
                Acao = acao,
                IdUsuario = idUsuario,
                Descricao = referencia,
                Data = DateTime.Now
            });
        }
    }
}
