/*
 * Turns imported rows for extracurricular courses into course view models, one for each group of
 * rows that share title, provider and workload, with title and provider compared ignoring case.
 * The first row of each group supplies the course fields, and every row of the group adds one
 * enrolled student. Instructor, category and student lookups go through specs built from the given
 * service. Each problem found is appended to the caller's error list with its row number. A course
 * is returned only when none of its rows produced an error, and CargaHorariaEhValida checks the
 * workload text along the way.
 */
using Selsalio.Arquitetura.Factory;
using LgEspecificacoes;
using LgImportacao;
using LgModel;
using LgService;
using LgVModel;
using System;
using System.Collections.Generic;
using System.Linq;
using Selsalio.Arquitetura.Model;
using Selsalio.Arquitetura.Extensions;

namespace LgConversor
{
    public static class ConversorCursoExtracurricular
    {
        /// <summary>
        /// Returns only the courses that passed every check, while rejected courses leave their
        /// entries in listaErros. The caller must pass a non-null list, which is appended to and
        /// never cleared. servico is handed to every spec and also supplies the resource texts.
        /// </summary>
        public static List<VMCursoExtracurricularCompleto> ConverterImportacaoDeCursoExtracurricular<T>(List<CursoExtracurricularImportacao> listaItensImportacao, LgFullService<T> servico, List<ConceitoValidacaoImportacao> listaErros) where T : BaseEntity
        {
            var listaCursoExtracurricular = new List<VMCursoExtracurricularCompleto>();
            // Title and provider are lower-cased, so a null in either would throw, while
            // CargaHoraria is compared as raw text. Example: rows ("Excel","ACME","08:00") and
            // ("excel","Acme","08:00") form one course, but ("Excel","ACME","8:00") forms another.
            var cursosExtracurriculares = listaItensImportacao.GroupBy(item => new { Titulo = item.Titulo.ToLower(), Fornecedor = item.Fornecedor.ToLower(), item.CargaHoraria }).ToList();
            foreach (var cursoExtracurricular in cursosExtracurriculares)
            {
                var possuiErro = false;
                var novoCurso = new VMCursoExtracurricularCompleto();
                // Course-level fields come from the group's first row only. Differing values in
                // later rows are ignored here and kept only on each student.
                novoCurso.Origem = cursoExtracurricular.First().Tipo;
                novoCurso.Status = cursoExtracurricular.First().Status;
                novoCurso.Nome = cursoExtracurricular.First().Titulo;
                novoCurso.CargaHoraria = cursoExtracurricular.First().CargaHoraria;
                novoCurso.Segmentacao = cursoExtracurricular.First().Segmentacao;
                novoCurso.Nivel = cursoExtracurricular.First().Nivel;
                novoCurso.Tipo = cursoExtracurricular.First().TipoDoCurso;
                // Dates are parsed with the current culture; an empty or unparseable date is
                // reported through listaErros.
                DateTime dataConclusao, dataInicio;
                if (DateTime.TryParse(cursoExtracurricular.First().DataConclusao, out dataConclusao))
                    novoCurso.DataConclusao = dataConclusao;
                else
                {
                    listaErros.Add(new ConceitoValidacaoImportacao() { Linha = cursoExtracurricular.First().Linha, Conceito = "Data de Conclusão", Mensagem = "Data inválida" });
                    possuiErro = true;
                }
                novoCurso.TipoDoCurso = cursoExtracurricular.First().TipoDoCurso;
                if (DateTime.TryParse(cursoExtracurricular.First().DataInicio, out dataInicio))
                    novoCurso.DataInicio = dataInicio;
                else
                {
                    listaErros.Add(new ConceitoValidacaoImportacao() { Linha = cursoExtracurricular.First().Linha, Conceito = "Data de Início", Mensagem = "Data inválida" });
                    possuiErro = true;
                }
                // DataReteste is optional, so null or empty gives no date. A non-empty value goes
                // through DateTime.Parse, which throws on text it cannot read instead of adding to
                // listaErros.
                novoCurso.DataReteste = String.IsNullOrEmpty(cursoExtracurricular.First().DataReteste) ? (DateTime?)null : DateTime.Parse(cursoExtracurricular.First().DataReteste);
                // The provider is carried by name only, with no Id lookup.
                novoCurso.Fornecedores = new List<NomeId>() { new NomeId() { Nome = cursoExtracurricular.First().Fornecedor } };
                novoCurso.NaoPermitirUsuarioAlterar = cursoExtracurricular.First().NaoPermitirUsuarioAlterar;

                var especInstrutor = SpecFactory.Create<InstrutorExtracurricularNomeIdPorTermoSpec>(servico);
                especInstrutor.DefineParameters(cursoExtracurricular.First().Instrutor, null, null, null);
                // When the instructor search finds nothing, a NomeId holding only the imported
                // name is used, so an unknown instructor is not an error.
                var instrutor = especInstrutor.FirstOrDefault() as NomeId;
                var novoInstrutor = new NomeId() { Nome = cursoExtracurricular.First().Instrutor };
                novoCurso.Instrutores = new List<NomeId>()
                {
                    instrutor ?? novoInstrutor
                };

                var mensagemErroCargaHoraria = "";
                // A workload error is reported once per course, on the first row's line.
                if (!CargaHorariaEhValida(novoCurso.CargaHoraria, out mensagemErroCargaHoraria))
                {
                    var erroCargaHoraria = new ConceitoValidacaoImportacao() { Linha = cursoExtracurricular.First().Linha, Conceito = string.Format("Carga Horária", servico.ObtenhaResource("cargaHoraria")), Mensagem = mensagemErroCargaHoraria };
                    listaErros.Add(erroCargaHoraria);
                    possuiErro = true;
                }

                // A blank category gives an empty list, but a named category that the search
                // cannot find marks the course as failed.
                if (!string.IsNullOrWhiteSpace(cursoExtracurricular.First().Categoria))
                {
                    var especCategoria = SpecFactory.Create<CategoriaUnicaPorTermoSpec>(servico);
                    especCategoria.DefineParameters(cursoExtracurricular.First().Categoria, default(int?));
                    var categoria = especCategoria.FirstOrDefault() as TextId;
                    if (categoria != null)
                    {
                        var cat = new NomeId() { Id = categoria.Id, Nome = categoria.Text };
                        novoCurso.Categorias = new List<NomeId>() { cat };
                    }
                    else
                    {
                        var erroCategoria = new ConceitoValidacaoImportacao() { Linha = cursoExtracurricular.First().Linha, Conceito = $"Categoria {cursoExtracurricular.First().Categoria}", Mensagem = servico.ObtenhaResource("NaoEncontrado") };
                        listaErros.Add(erroCategoria);
                        possuiErro = true;
                    }
                }
                else
                {
                    novoCurso.Categorias = new List<NomeId>();
                }

                var alunos = new List<VMAluno>();
                // Every row of the group, the first included, becomes one student looked up by
                // document type and number. A row whose user is not found adds an error and blocks
                // the whole course.
                foreach (var curso in cursoExtracurricular)
                {
                    // The first row's dates were reported with the course above.
                    DateTime dataConclusaoAluno = default(DateTime), dataInicioAluno = default(DateTime);
                    // A null date skips parsing and leaves the student's date at
                    // default(DateTime), while an unparseable one fails the course.
                    if (curso.DataConclusao != null && !DateTime.TryParse(curso.DataConclusao, out dataConclusaoAluno))
                    {
                        possuiErro = true;
                        if (!ReferenceEquals(curso, cursoExtracurricular.First()))
                            listaErros.Add(new ConceitoValidacaoImportacao() { Linha = curso.Linha, Conceito = "Data de Conclusão", Mensagem = "Data inválida" });
                    }
                    if (curso.DataInicio != null && !DateTime.TryParse(curso.DataInicio, out dataInicioAluno))
                    {
                        possuiErro = true;
                        if (!ReferenceEquals(curso, cursoExtracurricular.First()))
                            listaErros.Add(new ConceitoValidacaoImportacao() { Linha = curso.Linha, Conceito = "Data de Início", Mensagem = "Data inválida" });
                    }
                    var especUsuario = SpecFactory.Create<UsuarioPorDocumentoSpec>(servico);
                    especUsuario.DefineParameters(curso.TipoDocumento, curso.Documento);
                    var usuario = especUsuario.FirstOrDefault() as Usuario;
                    if (usuario != null)
                    {
                        var aluno = new VMAluno()
                        {
                            IdUsuario = usuario.IdPessoa,
                            Documento = usuario.Documento,
                            TipoDocumento = usuario.DocumentoTipo,
                            Nome = usuario.Nome,
                            Status = curso.Status,
                            DataConclusao = dataConclusaoAluno,
                            DataInicio = dataInicioAluno,
                            Origem = curso.Tipo,
                            Segmentacao = curso.Segmentacao,
                            CargaHoraria = curso.CargaHoraria,
                            Nota = curso.Nota
                        };
                        alunos.Add(aluno);
                    }
                    else
                    {
                        var erroAluno = new ConceitoValidacaoImportacao() { Linha = curso.Linha, Conceito = $"{servico.ObtenhaResource("Documento")} {curso.TipoDocumento} - {curso.Documento}", Mensagem = servico.ObtenhaResource("AlunoNaoEncontradoException") };
                        listaErros.Add(erroAluno);
                        possuiErro = true;
                    }
                }

                // An error from any row discards the course together with all its students,
                // including rows that resolved correctly.
                if (!possuiErro)
                {
                    novoCurso.Alunos = alunos;
                    listaCursoExtracurricular.Add(novoCurso);
                }
            }
            return listaCursoExtracurricular;
        }

        /// <summary>
        /// Accepts hours:minutes text of at least five characters, with non-negative hours of any
        /// size and minutes from 0 to 59, and rejects exactly "00:00". mensagemErro is empty on
        /// success. Example: "08:30" gives h=8 and m=30 and passes, and "120:00" passes. "8:00"
        /// fails the length check and "07:75" fails the minute range.
        /// </summary>
        private static bool CargaHorariaEhValida(string horas, out string mensagemErro)
        {
            mensagemErro = string.Empty;
            if (string.IsNullOrEmpty(horas) || horas.Length < 5)
            {
                mensagemErro = "Carga horária inválida: O campo carga horária deve ser no formato 00:00";
                return false;
            }
            // Splitting on ':' must give exactly two parts, so "08:30:00" fails here.
            var spliter = horas.Split(':');
            if (spliter.Length != 2)
            {
                mensagemErro = "Carga horária inválida: O campo carga horária deve ser no formato 00:00";
                return false;
            }
            int h, m;
            if (!int.TryParse(spliter[0], out h) || !int.TryParse(spliter[1], out m))
            {
                mensagemErro = "Carga horária inválida: O campo carga horária deve ser no formato 00:00";
                return false;
            }
            if (h < 0 ||  m < 0 || m > 59)
            {
                mensagemErro = "Carga horária inválida: O campo carga horária deve ser no formato 00:00";
                return false;
            }
            // The zero check compares the text itself, so it runs only after the format checks
            // pass and gives its own message.
            if (horas.Equals("00:00"))
            {
                mensagemErro = "Carga horária inválida: o campo carga horária deve ser maior que 00:00";
                return false;
            }
            return true;
        }
    }
}
