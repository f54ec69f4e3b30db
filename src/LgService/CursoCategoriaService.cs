/*
 * Reads course categories in the current language. Find returns one VMCursoCategoria by id and
 * passes a missing one to validation. ListagemAutoComplete returns TextId pairs matching a term.
 */
using LgEntidades;
using Selsalio.Arquitetura.Model;
using LgModel;
using LgValidation;
using System.Collections.Generic;
using LgEspecificacoes;
using LgVModel;

namespace LgService
{
    public class CursoCategoriaService : LgFullService<CursoCategoria>
    {
        public new CursoCategoriaValidation Validation => base.Validation as CursoCategoriaValidation;
        public VMCursoCategoria Find(int id)
        {
            var idioma = ObtenhaIdiomaCorrente();
            var spec = CreateSpec<CursoCategoriaPorIdCursoCategoriaSpec>();
            spec.DefineParameters(id, idioma);
            VMCursoCategoria resultado = FirstOrDefaultSelect<VMCursoCategoria>(spec);
            Validation.ValideEntidadeNaoEncontrada(resultado, id);
            return resultado;
        }

        public List<TextId> ListagemAutoComplete(string termo = "", Idioma idioma = null, LgPagination paginacao = null)
        {
            // A null language or pagination falls back to the current language or PaginacaoPadrao.
            // The default empty term reaches the spec unchanged, and the query runs on
            // CursoCategoriaTraducaoService.
            idioma = idioma ?? ObtenhaIdiomaCorrente();
            paginacao = paginacao ?? PaginacaoPadrao;
            var spec = CreateSpec<CursoCategoriaTraducaoTextIdPorTermoSpec>();
            spec.DefineParameters(termo, idioma);

            var cursosCategorias = CursoCategoriaTraducaoService.ListSelect<TextId>(spec, paginacao);

            return cursosCategorias;
        }
    }
}
