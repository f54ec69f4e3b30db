/*
 * Manages the translations of a target audience, each found by its audience id and language id
 * rather than by its own Id. Removal and update both fetch the stored record through Find and pass
 * it with the caller's Id to the not-found check before acting on it. Update first copies the
 * incoming fields onto it. Creation builds a first translation from a PublicoAlvo in the default
 * language.
 */
using Selsalio.Arquitetura.Interfaces;
using LgEspecificacoes;
using LgModel;
using LgValidation;

namespace LgService {
    public class PublicoAlvoTraducaoService : LgFullService<PublicoAlvoTraducao> {
        public new PublicoAlvoTraducaoValidation Validation => base.Validation as PublicoAlvoTraducaoValidation;

        /// <summary>
        /// The lookup matches IdPublicoAlvo and IdIdioma only. Neither considereId nor entity.Id
        /// affects it.
        /// </summary>
        public override PublicoAlvoTraducao Find(PublicoAlvoTraducao entity, bool considereId = true) {
            var publicoAlvo = FirstOrDefault(base.CreateSpec<PublicoAlvoTraducaoPorIdPublicoAlvoSpec>().DefineParameters(entity.IdPublicoAlvo, entity.IdIdioma));

            return publicoAlvo;
        }

        internal object Remocao(PublicoAlvoTraducao entidade) {
            var publicoAlvo = Find(entidade, true);

            Validation.ValideEntidadeNaoEncontrada(publicoAlvo, entidade.Id);

            var result = base.Remove(publicoAlvo);

            return result;
        }

        internal object Atualizacao(PublicoAlvoTraducao entidade) {
            var publicoAlvo = Find(entidade, true);

            Validation.ValideEntidadeNaoEncontrada(publicoAlvo, entidade.Id);

            // Converta runs with its default, so the stored Id is kept while Nome, IdIdioma and
            // IdPublicoAlvo come from the incoming entity.
            Converta(entidade, publicoAlvo);
            
            Validation.Update(publicoAlvo);

            base.Update(publicoAlvo);

            return true;
        }

        internal object Cadastro(PublicoAlvo entidade) {
            // The name starts as the audience's IdentificadorCliente.
            var publicoAlvo = new PublicoAlvoTraducao { IdPublicoAlvo = entidade.Id, Nome = entidade.IdentificadorCliente, IdIdioma = IdiomaService.ObterIdiomaPadrao().Id };
            
            Validation.Add(publicoAlvo);

            return base.Add(publicoAlvo);
        }

        private static void Converta(PublicoAlvoTraducao entidade, PublicoAlvoTraducao publicoAlvo, bool considerarIdDaEntidade = false) {
            publicoAlvo.Id = considerarIdDaEntidade ? entidade.Id : publicoAlvo.Id;
            publicoAlvo.Nome = entidade.Nome;
            publicoAlvo.IdIdioma = entidade.IdIdioma;
            publicoAlvo.IdPublicoAlvo = entidade.IdPublicoAlvo;
        }
    }
}
