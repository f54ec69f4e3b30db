using System;
using System.Collections.Generic;
using System.Linq;
using br.ixvanor.produto.core.enumerador.Enumeradores;
using LgModel;
using Selsalio.Arquitetura.Services;

namespace br.ixvanor.produto.lms.dominio.Servicos
{
    /// <summary>
    /// Enfileira em RegistroComunicadoTrilha os comunicados de trilha, que Email/ComunicadosTrilha
    /// lista enquanto não enviados.
    /// </summary>
    public class ServicoRegistroComunicadoTrilha : LgService<Comunicados>, IServicoRegistroComunicadoTrilha
    {
        /// <summary>
        /// Um comunicado pendente (EnviadoEm nulo) por usuário distinto, com o nome do tipo.
        /// </summary>
        public void InserirRegistroComunicadoTrilhaUsuario(IEnumerable<int> idsUsuarios, int idTrilha, eTipoComunicadoTrilha tipo)
        {
            var agora = DateTime.Now;
            AddRange((idsUsuarios ?? Enumerable.Empty<int>()).Distinct().Select(idUsuario => new Comunicados
            {
                IdUsuario = idUsuario,
                IdTrilha = idTrilha,
                TipoComunicado = tipo.ToString(),
                DataCadastro = agora
            }).ToArray());
            SaveChanges();
        }
    }
}
