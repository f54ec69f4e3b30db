/*
 * Lists students as VMAluno rows for one page. Listagem replaces each null argument with a default
 * (current language, PaginacaoPadrao, empty id list), configures an AlunoPorTermoSpec with name,
 * user ids and language, and runs it through ListSelect.
 */
using Selsalio.Arquitetura.Model;
using LgEntidades;
using LgEspecificacoes;
using LgModel;
using LgVModel;
using System.Collections.Generic;

namespace LgService
{
    public class AlunoService : LgFullService<Aluno>
    {   
        public  List<VMAluno> Listagem(string nome = "", List<int> idUsuario = null,
        Idioma idioma = null, LgPagination paginacao = null)
        {
            var idiomaCorrente = idioma ?? ObtenhaIdiomaCorrente();
            paginacao = paginacao ?? PaginacaoPadrao;
            idUsuario = idUsuario ?? new List<int>();

            var spec = base.CreateSpec<AlunoPorTermoSpec>();
            spec.DefineParameters(nome, idUsuario, idiomaCorrente);
            var listaAlunoIdioma = this.ListSelect<VMAluno>(spec, paginacao);
           
            return listaAlunoIdioma;
        } 

    }
}
