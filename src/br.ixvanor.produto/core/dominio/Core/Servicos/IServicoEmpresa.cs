using System.Collections.Generic;
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;
using br.ixvanor.produto.core.dominio.Core.ObjetosValor;

namespace br.ixvanor.produto.core.dominio.Core.Servicos
{
    /// <summary>
    /// Companies of the client (resolved through FabricaDeServicosPorInterface).
    /// </summary>
    public interface IServicoEmpresa
    {
        /// <summary>
        /// One page of the companies the user may see whose name contains nome and whose status is
        /// status; totalDeRegistros receives the count over all pages.
        /// </summary>
        IEnumerable<IEmpresa> ObterPorNomeComPaginacao(string nome, int paginaAtual, int itensPorPagina, ref int totalDeRegistros, IUsuario usuario, EmpresaStatus status);
    }
}
