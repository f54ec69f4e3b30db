/*
 * Deletes, in one range removal, the target-audience rules whose ids appear in the given
 * collection.
 */
using System.Collections.Generic;
using System.Linq;
using LgModel;
using LgEspecificacoes;
using LgEnumeradores;
using Selsalio.Arquitetura.Specifications;

namespace LgService
{
    public class RegraDePublicoAlvoService : LgFullService<RegraDePublicoAlvo>
    {
        public void RemoverRegrasUsuarioEspecificoDesnecessaria(IEnumerable<RegraDePublicoAlvo> regrasAExcluir)
        {
            RegraPublicoAlvoPorIdsSpec specRemoverModelos = base.CreateSpec<RegraPublicoAlvoPorIdsSpec>();
            // Only the ids of the passed rules are used, copied into a list.
            specRemoverModelos.DefinaParametros(regrasAExcluir.Select(regra => regra.Id).ToList());
            this.RemoveRange(specRemoverModelos);
        }
    }
}
