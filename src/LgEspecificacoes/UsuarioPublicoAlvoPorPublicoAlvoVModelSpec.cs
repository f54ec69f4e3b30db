/*
 * Projects the open user links (no DataFinal) of one target audience into VModelUsuarioPublicoAlvo
 * rows, copying the entity fields one to one. DefinaParametros sets the audience id that Where
 * reads.
 */
using selsalio.infraestrutura.especificacoes;
using LgModel;
using LgVModel;
using System.Linq;

namespace LgEspecificacoes
{
    public class UsuarioPublicoAlvoPorPublicoAlvoVModelSpec : LgFullSelectSpecification<UsuarioPublicoAlvo, VModelUsuarioPublicoAlvo>
    {
        public int IdPublicoAlvo { get; set; }

        public UsuarioPublicoAlvoPorPublicoAlvoVModelSpec DefinaParametros(int idPublicoAlvo)
        {
            IdPublicoAlvo = idPublicoAlvo;
            return this;
        }

        public override IQueryable<VModelUsuarioPublicoAlvo> Where(IQueryable<UsuarioPublicoAlvo> query)
        {
            // Because the filter requires a null DataFinal, the copied DataFinal is null in every
            // returned row.
            return query.Where(upa => upa.IdPublicoAlvo == IdPublicoAlvo && upa.DataFinal == null).Select(upa => new VModelUsuarioPublicoAlvo
            {
                Id = upa.Id,
                IdPublicoAlvo = upa.IdPublicoAlvo,
                DataFinal = upa.DataFinal,
                DataInicial = upa.DataInicial,
                IdUsuario = upa.IdUsuario,
                PrazoVisibilidadeEmDias = upa.PrazoVisibilidadeEmDias,
                SeguirVisibilidade = upa.SeguirVisibilidade
            });
        }

        public override IOrderedQueryable<VModelUsuarioPublicoAlvo> Order(IQueryable<VModelUsuarioPublicoAlvo> query)
        {
            // Every row carries the same IdPublicoAlvo, so this sort does not settle the order of
            // the rows among themselves.
            return query.OrderBy(x => x.IdPublicoAlvo);
        }
    }
}
