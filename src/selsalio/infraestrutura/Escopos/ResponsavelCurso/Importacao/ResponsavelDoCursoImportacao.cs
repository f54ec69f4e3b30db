/*
 * Holds one spreadsheet row's matricula and course id; the row number (Linha) comes from
 * ConceitoImportacao.
 */
using LgImportacao;

namespace selsalio.infraestrutura.Escopos.ResponsavelCurso.Importacao
{
    public class ResponsavelDoCursoImportacao : ConceitoImportacao
    {
        public int IdCurso { get; set; }
        public string MatriculaUsuario { get; set; }
    }
}
