/*
 * Builds a query that returns a basic view of one user, found by person id, and sorts it by name.
 * Users who have a position are inner-joined to their position and to the company, job title and
 * department translation tables, keeping only language 1. Users with no position are added with
 * zero ids and empty names. Callers set the id with DefineParameters before Where runs the query.
 */
using System.Linq;
using Selsalio.Arquitetura.Model;
using selsalio.infraestrutura.especificacoes;
using LgModel;
using LgVModel;

namespace LgEspecificacoes
{
    public class UsuarioPorIdSpec : LgFullSelectSpecification<Usuario, VMUsuarioBasico>
    {
        /// <summary>
        /// Holds the person id that Where filters on; it stays 0 until DefineParameters sets it.
        /// </summary>
        int IdPessoa { get; set; }

        /// <summary>
        /// Returns this so the id can be set and the spec passed on in one expression.
        /// </summary>
        public UsuarioPorIdSpec DefineParameters(int id)
        {
            IdPessoa = id;
            return this;
        }

        public override IQueryable<VMUsuarioBasico> Where(IQueryable<Usuario> query)
        {
            var posicoes = Get<Posicao>();
            var cargos = Get<T_CargoTraducao>();
            var departamentos = Get<T_DepartamentoTraducao>();
            var empresas = Get<EmpresaTraducao>();

            // These are inner joins, so a user whose position lacks a language-1 row in any of the
            // three translation tables is dropped. For example, a company with rows for languages
            // 1 and 2 gives one row, from language 1.
            var result = from usuarios in query
                         join posicao in posicoes on usuarios.IdPosicao equals posicao.Id
                         join cargo in cargos on posicao.IdCargo equals cargo.IdCargo
                         join departamento in departamentos on posicao.IdDepartamento equals departamento.IdDepartamento
                         join empresa in empresas on posicao.IdEmpresa equals empresa.IdEmpresa
                         where usuarios.IdPosicao != null && empresa.IdIdioma == 1 && cargo.IdIdioma == 1 && departamento.IdIdioma == 1
                         select new { usuarios, posicao, cargo, departamento, empresa };

                var users = result.Select(resultado =>
                     new VMUsuarioBasico
                     {
                         IdPessoa = resultado.usuarios.IdPessoa,
                         Nome = resultado.usuarios.Nome,
                         IdPosicao = resultado.posicao.Id,
                         IdEmpresa = resultado.empresa.IdEmpresa,
                         Empresa = resultado.empresa.Nome,
                         IdDepartamento = resultado.departamento.IdDepartamento,
                         Departamento = resultado.departamento.Nome,
                         IdCargo = resultado.cargo.IdCargo,
                         Cargo = resultado.cargo.Nome,
                         IdUnidade = (int)resultado.usuarios.IdEmpresaUnidade,
                         IdPais = (int)resultado.usuarios.IdPais
                     });

                // Users with a null IdPosicao cannot appear in the joined set above, so this
                // branch keeps them in the result.
                var usuariosSemPosicao = from usuario in query
                                         join posicao in posicoes on usuario.IdPosicao equals posicao.Id into usuarioPosicao
                                         where usuario.IdPosicao == null
                                         from posicao in usuarioPosicao.DefaultIfEmpty()
                                         select new VMUsuarioBasico
                                         {
                                             IdPessoa = usuario.IdPessoa,
                                             Nome = usuario.Nome,
                                             IdPosicao = posicao.Id,
                                             IdEmpresa = posicao.IdEmpresa ?? 0,
                                             Empresa = "",
                                             IdDepartamento = posicao.IdDepartamento ?? 0,
                                             Departamento = "",
                                             IdCargo = posicao.IdCargo ?? 0,
                                             Cargo = "",
                                             IdUnidade = (int)usuario.IdEmpresaUnidade,
                                             IdPais = (int)usuario.IdPais
                                         };

                // Union drops duplicate rows. The person-id filter is applied after both branches
                // are combined.
                var resultadoFinal = usuariosSemPosicao.Union(users);
                return resultadoFinal.Where(usuario => usuario.IdPessoa == IdPessoa);
            }

            public override IOrderedQueryable<VMUsuarioBasico> Order(IQueryable<VMUsuarioBasico> query)
            {
                // Sorts by name only. A single person id may still match rows from both branches,
                // so more than one row can come back.
                return query.OrderBy(x => x.Nome);
            }
        }
    }
