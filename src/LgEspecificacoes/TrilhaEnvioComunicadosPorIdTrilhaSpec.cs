/*
 * Reads one Trilha's four communication flags into a TrilhaEnvioComunicado, keyed by the id stored
 * in DefineParameters and projecting only Id and the EnviarComunicado values.
 */
using selsalio.infraestrutura.especificacoes;
using LgModel;
using LgVModel;
using System.Linq;

namespace LgEspecificacoes
{
    public class TrilhaEnvioComunicadosPorIdTrilhaSpec : LgFullSelectSpecification<Trilha, TrilhaEnvioComunicado>
    {
        int IdTrilha { get; set; }

        public TrilhaEnvioComunicadosPorIdTrilhaSpec DefineParameters(int idDaTrilha)
        {
            IdTrilha = idDaTrilha;
            return this;
        }

        /// <summary>
        /// The Id filter is applied before the projection, so the condition runs against Trilha
        /// itself; an id with no matching Trilha gives an empty result, not an error.
        /// </summary>
        public override IQueryable<TrilhaEnvioComunicado> Where(IQueryable<Trilha> query)
        {
            return query.Where(trilha => trilha.Id == IdTrilha)
                        .Select(trilha => new TrilhaEnvioComunicado
                        {
                            Id = trilha.Id,
                            EnviarComunicadoAtualizacao = trilha.EnviarComunicadoAtualizacao,
                            EnviarComunicadoInativacao = trilha.EnviarComunicadoInativacao,
                            EnviarComunicadoInscricao = trilha.EnviarComunicadoInscricao,
                            EnviarComunicadoVisibilidade = trilha.EnviarComunicadoVisibilidade
                        });
        }

        public override IOrderedQueryable<TrilhaEnvioComunicado> Order(IQueryable<TrilhaEnvioComunicado> query)
        {
            // The projection carries Trilha's Id, so sorting by it orders results by the source
            // row's key.
            return query.OrderBy(x => x.Id);
        }
    }
}
