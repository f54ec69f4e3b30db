// Stand-in for the learning-trail service of the LMS module, which this area does not hold.
// ObterPorId reads the Trilha; cloning an edited trail (ClonarTrilhaEditadaEvento) and linking a
// trail's companies, positions and departments to its audiences
// (PreparaVinculoEmpresaCargoDepartamentoPublicoAlvo) belong to that module: here they only write
// to the program's log what they were asked.
using br.ixvanor.produto.core.dominio.Produtos.LMS.Entidades.Interfaces;
using LgModel;
using Selsalio.Arquitetura.Services;

namespace br.ixvanor.produto.lms.dominio.Servicos
{
    public class ServicoTrilha : LgService<Trilha>, IServicoTrilha
    {
        /// <summary>
        /// A trilha do id; nula quando não existe.
        /// </summary>
        public ITrilha ObterPorId(int id)
        {
            return Find(new Trilha { Id = id });
        }

        public void ClonarTrilhaEditadaEvento(ITrilha trilha, int idUsuario)
        {
            LogDoLms.Escreva(typeof(ServicoTrilha), $"ClonarTrilhaEditadaEvento(trilha {(trilha as Trilha)?.Id.ToString() ?? "nula"}, usuário {idUsuario})");
        }

        public void PreparaVinculoEmpresaCargoDepartamentoPublicoAlvo(int idTrilha)
        {
            LogDoLms.Escreva(typeof(ServicoTrilha), $"PreparaVinculoEmpresaCargoDepartamentoPublicoAlvo(trilha {idTrilha})");
        }
    }
}
