using System;
using br.ixvanor.produto.core.enumerador.Enumeradores;
using LgModel;
using Selsalio.Arquitetura.Services;

namespace br.ixvanor.produto.core.dominio.Core.Servicos.TrilhaMandatoria
{
    /// <summary>
    /// Enfileira em RegistroComunicadoTrilhaMandatoria os comunicados de trilhas mandatórias.
    /// </summary>
    public class ServicoRegistroComunicadoTrilhaMandatoria : LgService<ComunicadosTrilhaMandatoria>, IServicoRegistroComunicadoTrilhaMandatoria
    {
        /// <summary>
        /// Um comunicado pendente (EnviadoEm nulo) do usuário, com o nome do tipo; gravado na hora.
        /// </summary>
        public void InserirRegistroComunicado(int idUsuario, eTipoComunicadoTrilha tipo)
        {
            Add(new ComunicadosTrilhaMandatoria
            {
                IdUsuarioLogado = idUsuario,
                TipoComunicado = tipo.ToString(),
                DataCadastro = DateTime.Now
            });
        }
    }
}
