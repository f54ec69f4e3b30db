/*
 * Lists system menu items with their label translated into one language, as
 * VMMenuSistemaItemSimplificado records ordered by item id. Translations are narrowed by language
 * and by the optional term before the join. The join is an inner join, so it keeps only items that
 * have a matching translation.
 */
using selsalio.infraestrutura.especificacoes;
using LgModel;
using LgVModel;
using System;
using System.Linq;
                   
namespace LgEspecificacoes
{
    public class MenuSistemaItemSimplificadoSpec : LgFullSelectSpecification<MenuSistemaItem, VMMenuSistemaItemSimplificado>
    {
        string Termo;
        int IdIdioma;
        
        /// <summary>
        /// The language falls back to the current one. A null or empty term means no label filter.
        /// </summary>
        public MenuSistemaItemSimplificadoSpec DefinaPatametros(string _termo = "",int? idIdioma = null)
        {
            Termo = _termo?.ToLower();
            this.IdIdioma = idIdioma ?? IdiomaCorrenteId;
            return this;
        }
        public override IQueryable<VMMenuSistemaItemSimplificado> Where(IQueryable<MenuSistemaItem> query)
        {
            var _traducoes = Get<MenuSistemaItemTraducao>();
            _traducoes = _traducoes.Where(traducao => traducao.IdIdioma == IdIdioma);
            // This uses IsNullOrEmpty, so a term made only of spaces still filters, keeping labels
            // that contain a space.
            if (!string.IsNullOrEmpty(Termo))
            {
                _traducoes = _traducoes.Where(traducao => traducao.Label.ToLower().Contains(Termo));
            }
            var join = query.Join(_traducoes, menu => menu.Id, traducao => traducao.IdMenuSistemaItem, (menu, traducao) => new VMMenuSistemaItemSimplificado() { Id = menu.Id, IdPai = menu.IdMenuPai, ModuloSistema = menu.ModuloSistema, Status = menu.Status, Titulo = traducao.Label } );

            return join;
        }

        public override IOrderedQueryable<VMMenuSistemaItemSimplificado> Order(IQueryable<VMMenuSistemaItemSimplificado> query)
        {
            return query.OrderBy(menu => menu.Id);
        }
    }
}
