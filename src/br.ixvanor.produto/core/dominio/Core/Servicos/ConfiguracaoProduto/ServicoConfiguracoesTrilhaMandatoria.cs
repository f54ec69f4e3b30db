using Selsalio.Arquitetura.Services;

namespace br.ixvanor.produto.core.dominio.Core.Servicos.ConfiguracaoProduto
{
    /// <summary>
    /// Configurações de trilhas mandatórias, lidas de ConfiguracoesProduto.
    /// </summary>
    public class ServicoConfiguracoesTrilhaMandatoria : LgService<LgModel.ConfiguracaoProduto>, IServicoConfiguracoesTrilhaMandatoria
    {
        /// <summary>
        /// ConfiguracoesProduto não tem coluna para este comunicado (só PermitirManterVisibilidade…
        /// e PrazoVisibilidadeEmDias, que tratam de visibilidade): sem ela, não se insere (false).
        /// </summary>
        public bool PodeInserirComunicadoDeAlteracaoConteudos()
        {
            return false;
        }
    }
}
