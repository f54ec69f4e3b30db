/*
 * Models a course responsible as a role row (IdPapel) tied to a user, and the service that writes
 * responsibles and their course links with hand-built SQL through Dapper.
 * AcrescentarNovosResponsaveis creates the PapelUsuario and ResponsavelCurso rows for users who
 * have none yet. Cadastrar then finds each user's stored responsible through ResponsavelCursoSpec
 * and replaces the listed course links with that responsible's IdPapel. So Cadastrar needs every
 * user to be stored as a responsible already, and AcrescentarNovosResponsaveis has to run first
 * for new users.
 */
using Selsalio.Arquitetura.Model;
using System.Collections.Generic;
using Newtonsoft.Json;
using ClosedXML.Excel;
using LgService;
using System;
using System.Configuration;
using System.Data.SqlClient;
using Dapper;
using System.Linq;
using selsalio.infraestrutura.especificacoes;
using System.ComponentModel.DataAnnotations;
using System.Web.Http;
using System.Web;
using io = System.IO;
using System.ComponentModel.DataAnnotations.Schema;
using br.ixvanor.produto.core.infra.Linq;
using selsalio.infraestrutura.Escopos.ResponsavelCurso.Validacoes;
using LgImportacao;
using selsalio.infraestrutura.Escopos.ResponsavelCurso.Importacao;
using LgEntidades;

namespace selsalio.infraestrutura.Escopos.ResponsavelCurso
{
    /// <summary>
    /// A responsible keyed by IdPapel. Cadastrar reads Cursos from the incoming objects, but Cursos
    /// is not part of the JSON.
    /// </summary>
    [Table("ResponsavelCurso")]
    public class ResponsavelCurso : LgEntity
    {
        [JsonProperty("IdPapel")]
        [Key]
        public virtual int IdPapel { get; set; }
        [JsonProperty("IdUsuario")]
        public int IdUsuario { get; set; }
        [JsonIgnore]
        public List<CursoResponsavelCurso> Cursos { get; set; }

        public ResponsavelCurso()
        {
            // Starts empty, so Cadastrar can read Cursos on a responsible that came with no
            // courses and simply adds no links for it.
            Cursos = new List<CursoResponsavelCurso>();
        }
    }

    public class ResponsavelCursoService : LgFullService<ResponsavelCurso>
    {
        /// <summary>
        /// Adds a role and a responsible for each distinct user id that has no ResponsavelCurso
        /// yet. Example: input users 5, 7, 5 with 7 already stored leads to one new row for user 5.
        /// An input with no new users runs no SQL.
        /// </summary>
        public void AcrescentarNovosResponsaveis(List<ResponsavelCurso> entidade)
        {
            try
            {
                var idResponsaveisNovos = new List<int>();

                foreach (var responsavel in entidade)
                {
                    var resp = CreateSpec<ResponsavelCursoSpec>();
                    resp.DefineParameters(responsavel.IdUsuario);
                    // One lookup query runs for each input item.
                    var responsavelPersistido = resp.FirstOrDefault() as ResponsavelCurso;
                    if (responsavelPersistido == null)
                    {
                        // Keeps one entry per user when the input repeats a user.
                        if (!idResponsaveisNovos.Contains(responsavel.IdUsuario))
                        {
                            idResponsaveisNovos.Add(responsavel.IdUsuario);
                        }
                    }
                }

                if (idResponsaveisNovos.Any())
                {
                    var connString = ConfigurationManager.ConnectionStrings["SQLServerConn"].ConnectionString;
                    using (var conn = new SqlConnection(connString))
                    {
                        conn.Open();

                        // Both statements go to the server as one batch. The second selects the
                        // PapelUsuario rows that the first has just inserted.
                        var sql = MontarSqlInserirPapelUsuario(idResponsaveisNovos) + "    " + MontarSqlInserirResponsavelCurso(idResponsaveisNovos);
                        conn.Execute(sql);
                    }
                }
            }
            catch (Exception ex)
            {
                // Raises a new Exception whose message is this prefix followed by the original
                // message.
                var msg = "Falha durante a inserção do Papel responsável. " + ex.Message;
                throw new Exception(msg);
            }
        }

        /// <summary>
        /// Replaces course links for each input responsible. If a user has no stored responsible,
        /// responsavelPersistido is null and reading IdPapel throws, which comes out as the wrapped
        /// exception below.
        /// </summary>
        public void Cadastrar(List<ResponsavelCurso> entidade)
        {
            try
            {
                var cursosResponsavel = new List<CursoResponsavelCurso>();

                foreach (var responsavel in entidade)
                {
                    var especificacao = CreateSpec<ResponsavelCursoSpec>();
                    especificacao.DefineParameters(responsavel.IdUsuario);
                    var responsavelPersistido = especificacao.FirstOrDefault() as ResponsavelCurso;

                    // Duplicates are removed on the incoming (IdCurso, IdResponsavelCurso) pair,
                    // before the next line overwrites IdResponsavelCurso.
                    var cursos = responsavel.Cursos.DistinctBy(responsavelCurso => new { responsavelCurso.IdCurso, responsavelCurso.IdResponsavelCurso }).ToList();
                    // Changes the caller's objects, setting each link to the stored responsible's
                    // IdPapel.
                    cursos.ForEach(itemCurso => itemCurso.IdResponsavelCurso = responsavelPersistido.IdPapel);

                    foreach (var i in cursos)
                    {
                        cursosResponsavel.Add(i);
                    }
                }

                if (cursosResponsavel.Any())
                {
                    var connString = ConfigurationManager.ConnectionStrings["SQLServerConn"].ConnectionString;
                    using (var conn = new SqlConnection(connString))
                    {
                        conn.Open();

                        // The same pairs are deleted first, so importing the same links again
                        // leaves one row per pair. Links that are not in the list stay as they
                        // are.
                        var sqlExcluir = MontarSqlExcluirCursoResponsavelCurso(cursosResponsavel);
                        conn.Execute(sqlExcluir);

                        var sql = MontarSqlInserirCursoResponsavelCurso(cursosResponsavel);
                        conn.Execute(sql);
                    }
                }
            }
            catch (Exception ex)
            {
                var msg = "Falha durante a inserção do responsável. " + ex.Message;
                throw new Exception(msg);
            }
        }

        /// <summary>
        /// For ids [5, 9] this builds "Insert into PapelUsuario (IdUsuario) VALUES (5),(9)". It is
        /// called only with a non-empty list.
        /// </summary>
        private string MontarSqlInserirPapelUsuario(List<int> idsResponsaveis)
        {
            var sql = @"Insert into PapelUsuario (IdUsuario)
                         VALUES ";

            // The flag stays true until the first value is written, so only values after the first
            // get a leading comma.
            bool controle = true;
            foreach (var item in idsResponsaveis)
            {
                if (!controle)
                {
                    var strTemp = ",(" + item + ")";
                    sql += strTemp;
                }
                else
                {
                    var strTemp = "(" + item + ")";
                    sql += strTemp;
                    controle = false;
                }
            }
            return sql;
        }

        /// <summary>
        /// For ids [5, 9], idsTemp becomes "(5,9" and total becomes 2. The closing parenthesis
        /// comes from the template.
        /// </summary>
        private string MontarSqlInserirResponsavelCurso(List<int> idsResponsaveis)
        {
            var controle = true;

            var idsTemp = string.Empty;
            var total = 0;
            foreach (var item in idsResponsaveis)
            {
                if (!controle)
                {
                    idsTemp = idsTemp + ',' + item;
                    total++;
                }
                else
                {
                    idsTemp = idsTemp + "(" + item;
                    total++;
                    controle = false;
                }
            }

            // The result for [5, 9] selects TOP 2 Id, IdUsuario from PapelUsuario where idUsuario
            // is in (5,9), ordered by Id descending. Those newest rows are inserted into
            // ResponsavelCurso by column position.
            var sql = $@"INSERT INTO ResponsavelCurso
                                     SELECT TOP {total} Id, IdUsuario From PapelUsuario where idUsuario in {idsTemp})
                                     ORDER BY Id Desc";
            return sql;
        }

        /// <summary>
        /// For links [(3,10), (3,11)] this builds "VALUES (3,10),(3,11)", with IdResponsavelCurso
        /// first.
        /// </summary>
        private string MontarSqlInserirCursoResponsavelCurso(List<CursoResponsavelCurso> cursoResponsavel)
        {
            var sql = @"INSERT INTO CursoResponsavelCurso (IdResponsavelCurso, IdCurso)
                        VALUES   ";

            bool controle = true;
            foreach (var item in cursoResponsavel)
            {
                if (!controle)
                {
                    var strTemp = ",(" + item.IdResponsavelCurso + "," + item.IdCurso + ")";
                    sql += strTemp;
                }
                else
                {
                    var strTemp = "(" + item.IdResponsavelCurso + "," + item.IdCurso + ")";
                    sql += strTemp;
                    controle = false;
                }
            }
            return sql;
        }

        /// <summary>
        /// For links [(3,10), (3,11)] the WHERE becomes "(idResponsavelCurso = 3 AND IdCurso =
        /// 10)OR (idResponsavelCurso = 3 AND IdCurso = 11)".
        /// </summary>
        private string MontarSqlExcluirCursoResponsavelCurso(List<CursoResponsavelCurso> cursoResponsavel)
        {
            var sql = @"DELETE FROM CursoResponsavelCurso 
                        WHERE   ";

            bool controle = true;
            foreach (var item in cursoResponsavel)
            {
                if (!controle)
                {
                    var strTemp = "OR (idResponsavelCurso = " + item.IdResponsavelCurso + " AND IdCurso = " + item.IdCurso + ")";
                    sql += strTemp;
                }
                else
                {
                    var strTemp = "(idResponsavelCurso = " + item.IdResponsavelCurso + " AND IdCurso = " + item.IdCurso + ")";
                    sql += strTemp;
                    controle = false;
                }
            }
            return sql;
        }
    }

    /// <summary>
    /// Filters responsibles by user id, so FirstOrDefault gives that user's responsible, or null if
    /// there is none.
    /// </summary>
    public class ResponsavelCursoSpec : LgFullSpecification<ResponsavelCurso>
    {
        private int IdUsuarioResponsavel { get; set; }

        /// <summary>
        /// Where reads this value when the query runs, so call this first. It returns the spec so
        /// calls can be chained.
        /// </summary>
        public ResponsavelCursoSpec DefineParameters(int idUsuarioResponsavel)
        {
            IdUsuarioResponsavel = idUsuarioResponsavel;
            return this;
        }

        public override IQueryable<ResponsavelCurso> Where(IQueryable<ResponsavelCurso> query)
        {
            return query.Where(responsavel => responsavel.IdUsuario == IdUsuarioResponsavel);
        }

        public override IOrderedQueryable<ResponsavelCurso> Order(IQueryable<ResponsavelCurso> query)
        {
            return query.OrderBy(responsavel => responsavel.IdUsuario);
        }
    }

    /// <summary>
    /// Carries the uploaded spreadsheet of responsibles from a posted form field named
    /// SpreadsheetResponsaveis.
    /// </summary>
    public class ResponsavelCursoArquivo
    {
        public HttpPostedFileBase SpreadsheetResponsaveis { get; set; }
    }
}
