/*
 * Builds a query of basic user view models from a query of Usuario rows. Optional filters held in
 * the class's fields narrow the users first. Eight branches then cover every null/non-null
 * combination of IdPosicao, IdPais and IdEmpresaUnidade, so each user falls into exactly one
 * branch. Each branch joins only the keys that are present, keeps the joined rows whose IdIdioma
 * equals idioma.Id, and fills the missing parts with 0 and "". The branches are concatenated,
 * filtered again on position-derived fields, and de-duplicated; nothing runs until the caller
 * enumerates the returned query.
 */
using System;
using System.Linq;
using Selsalio.Arquitetura.Specifications;
using LgEnumeradores;
using LgModel;
using LgVModel;

namespace LgEspecificacoes
{
    public partial class UsuarioPorTermoSpec : LgSelectSpecification<Usuario, VMUsuarioBasico>
    {
        /// <summary>
        /// Composes and returns a deferred query; each filter below is added only when its field
        /// holds a value, and each added filter narrows the result further. For example, empty
        /// lists and a blank termo leave every user in the input query eligible.
        /// </summary>
        public IQueryable<VMUsuarioBasico> WhereOld1(IQueryable<Usuario> query)
        {
            // Keeps only users whose IdPessoa is in idEsperado; when the list is empty, no
            // restriction on IdPessoa is added.
            if (idEsperado.Any()) {
                query = query.Where(usuario => idEsperado.Any(id => id == usuario.IdPessoa));
            }

            // Excludes listed users; this step runs after the previous one, so a user listed in
            // both idEsperado and usuarioADesconsiderar is dropped.
            if (usuarioADesconsiderar.Any()) {
                query = query.Where(usuario => !usuarioADesconsiderar.Contains(usuario.IdPessoa));
            }

            if (perfilDoUsuario.Any()) {
                query = query.Where(usuario => perfilDoUsuario.Contains(usuario.Perfil));
            }

            if (sexo.Any()) {
                query = query.Where(usuario => sexo.Contains(usuario.Sexo));
            }

            // The Nome and Login columns are lowercased but termo is used as it stands, so termo
            // has to be lowercase already to match. Nome and Login match on a substring, while
            // Matricula must equal termo in full.
            if (!string.IsNullOrWhiteSpace(termo)) {
                query = query.Where(usuario => usuario.Nome.ToLower().Contains(termo) || usuario.Login.ToLower().Contains(termo) || usuario.Matricula.ToLower().Equals(termo));
            }

            // Accepts the Ativo and TrocaDeSenha statuses, compared by their enum names as
            // strings.
            if (somenteAtivos) {
                query = query.Where(usuario => usuario.Status == (LgEnumeradores.EnumTipoStatus.Ativo.ToString()) || usuario.Status == (LgEnumeradores.EnumTipoStatus.TrocaDeSenha.ToString()));
            }

            // Adds to the previous condition rather than replacing it. With somenteAtivos true and
            // a status other than those two names, no user can pass both, and the result is empty.
            if (!String.IsNullOrWhiteSpace(status)) {
                query = query.Where(usuario => usuario.Status == status);
            }

            if (paises.Any()) {
                query = query.Where(usuario => paises.Any(id => usuario.IdPais == id));
            }

            if (unidades.Any()) {
                query = query.Where(usuario => unidades.Any(id => usuario.IdEmpresaUnidade == id));
            }

            // Reaches cities and states through the user's unit. Because these are inner joins,
            // users with a null IdEmpresaUnidade, or whose unit or city has no row, are dropped
            // from query. As a result, only branches that require a unit can still produce rows.
            if (estados.Any() || cidades.Any()) {
                var unidadeQuery = Get<Unidade>();
                var cidadeQuery = Get<Cidade>();
                var filtrosQuery = query
                    .Join(unidadeQuery, usuarios => usuarios.IdEmpresaUnidade, unidade => unidade.Id, (usuarios, unidade) => new { usuarios, unidade })
                    .Join(cidadeQuery, filtros => filtros.unidade.IdCidade, cidade => cidade.Id, (filtros, cidade) => new { filtros.usuarios, cidade });
                // With both lists set, the city filter is applied first and then the state join,
                // so a user must match both.
                if (estados.Any()) {
                    var estadoQuery = Get<Estado>();
                    if (cidades.Any()) {
                        filtrosQuery = filtrosQuery.Where(join => cidades.Any(id => id == join.cidade.Id));
                    }

                    query = filtrosQuery
                        .Join(estadoQuery, filtros => filtros.cidade.IdEstado, estado => estado.Id, (filtros, estado) => new { filtros.usuarios, estado })
                        .Where(join => estados.Any(id => id == join.estado.Id))
                        .Select(resultado => resultado.usuarios);
                } else {
                    // Only cities are set here, so the user rows are taken back out of the joined
                    // pairs after filtering on the city id.
                    query = filtrosQuery.Where(join => cidades.Any(id => id == join.cidade.Id)).Select(x => x.usuarios);
                }
            }

            // These three sets are reused by every branch below; each branch keeps only rows whose
            // IdIdioma equals idioma.Id.
            var viewPosicaoQuery = Get<VPosicao>();
            var paisTraducaoQuery = Get<PaisTraducao>();
            var unidadeTraducaoQuery = Get<T_UnidadeTraducao>();

            // Covers users with position, country and unit all set. The inner joins drop a user
            // whose position, country or unit has no row in the current language. No other branch
            // takes that user, because the branches are chosen only by which keys are null.
            var posicAoQuery = query
                .Join(viewPosicaoQuery, usuarios => usuarios.IdPosicao, posicao => posicao.IdPosicao, (usuarios, posicao) => new { usuarios, posicao })
                .Join(paisTraducaoQuery, entidade => entidade.usuarios.IdPais, pais => pais.IdPais, (entidade, pais) => new { entidade.usuarios, entidade.posicao, pais })
                .Join(unidadeTraducaoQuery, entidade => entidade.usuarios.IdEmpresaUnidade, unidade => unidade.IdEmpresaUnidade, (entidade, unidade) => new { entidade.usuarios, entidade.posicao, entidade.pais, unidade })
                .Where(x => x.usuarios.IdPosicao != null && x.usuarios.IdPais != null && x.usuarios.IdEmpresaUnidade != null && x.posicao.IdIdioma == idioma.Id && x.pais.IdIdioma == idioma.Id && x.unidade.IdIdioma == idioma.Id)
                .Select(resultado => new VMUsuarioBasico
                {
                    IdPessoa = resultado.usuarios.IdPessoa,
                    Matricula = resultado.usuarios.Matricula,
                    Nome = resultado.usuarios.Nome,
                    Login = resultado.usuarios.Login,
                    TipoDocumento = resultado.usuarios.DocumentoTipo,
                    Documento = resultado.usuarios.Documento,
                    IdEmpresa = resultado.posicao.IdEmpresa,
                    Empresa = resultado.posicao.Empresa,
                    IdDepartamento = (int)resultado.posicao.IdDepartamento,
                    Departamento = resultado.posicao.Departamento,
                    IdCargo = (int)resultado.posicao.IdCargo,
                    Cargo = resultado.posicao.Cargo,
                    IdPais = resultado.pais.IdPais,
                    Pais = resultado.pais.Nome,
                    IdUnidade = resultado.unidade.IdEmpresaUnidade,
                    Unidade = resultado.unidade.Nome,
                    IdCentroCusto = resultado.posicao.IdCentroCusto,
                });

            // Covers users with position and unit but no country. The grouped join keeps each user
            // even when nothing matches, and DefaultIfEmpty supplies a null element in that case.
            // This is why the country fields are filled with 0 and "" instead of being read from
            // it.
            var semPosic = query
                .Join(viewPosicaoQuery, usuarios => usuarios.IdPosicao, posicao => posicao.IdPosicao, (usuarios, posicao) => new { usuarios, posicao })
                .Join(unidadeTraducaoQuery, entidade => entidade.usuarios.IdEmpresaUnidade, unidade => unidade.IdEmpresaUnidade, (entidade, unidade) => new { entidade.usuarios, entidade.posicao, unidade })
                .GroupJoin(paisTraducaoQuery, entidade => entidade.usuarios.IdPais, pais => pais.IdPais, (entidade, pais) => new { entidade.usuarios, entidade.posicao, entidade.unidade, pais })
                .Where(x => x.usuarios.IdPais == null && x.usuarios.IdPosicao != null && x.usuarios.IdEmpresaUnidade != null && x.posicao.IdIdioma == idioma.Id && x.unidade.IdIdioma == idioma.Id)
                .SelectMany(x => x.pais.DefaultIfEmpty(), (resultado, pais) => new VMUsuarioBasico
                {
                    IdPessoa = resultado.usuarios.IdPessoa,
                    Matricula = resultado.usuarios.Matricula,
                    Nome = resultado.usuarios.Nome,
                    Login = resultado.usuarios.Login,
                    TipoDocumento = resultado.usuarios.DocumentoTipo,
                    Documento = resultado.usuarios.Documento,
                    IdEmpresa = resultado.posicao.IdEmpresa,
                    Empresa = resultado.posicao.Empresa,
                    IdDepartamento = (int)resultado.posicao.IdDepartamento,
                    Departamento = resultado.posicao.Departamento,
                    IdCargo = (int)resultado.posicao.IdCargo,
                    Cargo = resultado.posicao.Cargo,
                    IdPais = 0,
                    Pais = "",
                    IdUnidade = resultado.unidade.IdEmpresaUnidade,
                    Unidade = resultado.unidade.Nome,
                    IdCentroCusto = resultado.posicao.IdCentroCusto,
                });

            // Covers users with position and country but no unit. The unit side is a grouped join
            // followed by DefaultIfEmpty, so the user is kept and the unit fields are set to 0 and
            // "".
            var semEmpresa = query
                .Join(viewPosicaoQuery, usuarios => usuarios.IdPosicao, posicao => posicao.IdPosicao, (usuarios, posicao) => new { usuarios, posicao })
                .Join(paisTraducaoQuery, entidade => entidade.usuarios.IdPais, pais => pais.IdPais, (entidade, pais) => new { entidade.usuarios, entidade.posicao, pais })
                .GroupJoin(unidadeTraducaoQuery, entidade => entidade.usuarios.IdEmpresaUnidade, unidade => unidade.IdEmpresaUnidade, (entidade, unidade) => new { entidade.usuarios, entidade.posicao, entidade.pais, unidade })
                .Where(x => x.usuarios.IdEmpresaUnidade == null && x.usuarios.IdPosicao != null && x.usuarios.IdPais != null && x.posicao.IdIdioma == idioma.Id && x.pais.IdIdioma == idioma.Id)
                .SelectMany(x => x.unidade.DefaultIfEmpty(), (resultado, unidade) => new VMUsuarioBasico
                {
                    IdPessoa = resultado.usuarios.IdPessoa,
                    Matricula = resultado.usuarios.Matricula,
                    Nome = resultado.usuarios.Nome,
                    Login = resultado.usuarios.Login,
                    TipoDocumento = resultado.usuarios.DocumentoTipo,
                    Documento = resultado.usuarios.Documento,
                    IdEmpresa = resultado.posicao.IdEmpresa,
                    Empresa = resultado.posicao.Empresa,
                    IdDepartamento = (int)resultado.posicao.IdDepartamento,
                    Departamento = resultado.posicao.Departamento,
                    IdCargo = (int)resultado.posicao.IdCargo,
                    Cargo = resultado.posicao.Cargo,
                    IdPais = resultado.pais.IdPais,
                    Pais = resultado.pais.Nome,
                    IdUnidade = 0,
                    Unidade = "",
                    IdCentroCusto = resultado.posicao.IdCentroCusto,
                });

            // Covers users with a position but neither country nor unit, so only the position view
            // is joined.
            var semEmpresaEPais = query
                .Join(viewPosicaoQuery, usuarios => usuarios.IdPosicao, posicao => posicao.IdPosicao, (usuarios, posicao) => new { usuarios, posicao })
                .Where(x => x.usuarios.IdEmpresaUnidade == null && x.usuarios.IdPais == null && x.usuarios.IdPosicao != null && x.posicao.IdIdioma == idioma.Id)
                .Select(x => new VMUsuarioBasico
                {
                    IdPessoa = x.usuarios.IdPessoa,
                    Matricula = x.usuarios.Matricula,
                    Nome = x.usuarios.Nome,
                    Login = x.usuarios.Login,
                    TipoDocumento = x.usuarios.DocumentoTipo,
                    Documento = x.usuarios.Documento,
                    IdEmpresa = x.posicao.IdEmpresa,
                    Empresa = x.posicao.Empresa,
                    IdDepartamento = (int)x.posicao.IdDepartamento,
                    Departamento = x.posicao.Departamento,
                    IdCargo = (int)x.posicao.IdCargo,
                    Cargo = x.posicao.Cargo,
                    IdPais = 0,
                    Pais = "",
                    IdUnidade = 0,
                    Unidade = "",
                    IdCentroCusto = x.posicao.IdCentroCusto,
                });

            // Covers users with country and unit but no position. All position-derived fields,
            // including IdCentroCusto, become 0 or "". The later filters on empresas, cargos,
            // centroCustos and departamentos therefore exclude these users unless their list
            // contains 0.
            var semPosicaoEPais = query
                .Join(paisTraducaoQuery, usuarios => usuarios.IdPais, pais => pais.IdPais, (usuarios, pais) => new { usuarios, pais })
                .Join(unidadeTraducaoQuery, entidade => entidade.usuarios.IdEmpresaUnidade, unidade => unidade.IdEmpresaUnidade, (entidade, unidade) => new { entidade.usuarios, entidade.pais, unidade })
                .GroupJoin(viewPosicaoQuery, entidade => entidade.usuarios.IdPosicao, posicao => posicao.IdPosicao, (entidade, posicao) => new { entidade.usuarios, entidade.pais, entidade.unidade, posicao })
                .Where(resultado => resultado.usuarios.IdPosicao == null && resultado.usuarios.IdPais != null && resultado.usuarios.IdEmpresaUnidade != null && resultado.pais.IdIdioma == idioma.Id && resultado.unidade.IdIdioma == idioma.Id)
                .SelectMany(x => x.posicao.DefaultIfEmpty(), (resultado, posicao) => new VMUsuarioBasico
                {
                    IdPessoa = resultado.usuarios.IdPessoa,
                    Matricula = resultado.usuarios.Matricula,
                    Nome = resultado.usuarios.Nome,
                    Login = resultado.usuarios.Login,
                    TipoDocumento = resultado.usuarios.DocumentoTipo,
                    Documento = resultado.usuarios.Documento,
                    IdEmpresa = 0,
                    Empresa = "",
                    IdDepartamento = 0,
                    Departamento = "",
                    IdCargo = 0,
                    Cargo = "",
                    IdPais = resultado.pais.IdPais,
                    Pais = resultado.pais.Nome,
                    IdUnidade = resultado.unidade.IdEmpresaUnidade,
                    Unidade = resultado.unidade.Nome,
                    IdCentroCusto = 0,
                });

            // Branch with only a unit.
            var semEmpresaEPosicao = query
                .Join(unidadeTraducaoQuery, usuarios => usuarios.IdEmpresaUnidade, unidade => unidade.IdEmpresaUnidade, (usuarios, unidade) => new { usuarios, unidade })
                .GroupJoin(paisTraducaoQuery, entidade => entidade.usuarios.IdPais, pais => pais.IdPais, (entidade, pais) => new { entidade.usuarios, entidade.unidade, pais })
                .Where(resultado => resultado.usuarios.IdPosicao == null && resultado.usuarios.IdPais == null && resultado.usuarios.IdEmpresaUnidade != null && resultado.unidade.IdIdioma == idioma.Id)
                .SelectMany(x => x.pais.DefaultIfEmpty(), (resultado, pais) => new VMUsuarioBasico
                {
                    IdPessoa = resultado.usuarios.IdPessoa,
                    Matricula = resultado.usuarios.Matricula,
                    Nome = resultado.usuarios.Nome,
                    Login = resultado.usuarios.Login,
                    TipoDocumento = resultado.usuarios.DocumentoTipo,
                    Documento = resultado.usuarios.Documento,
                    IdEmpresa = 0,
                    Empresa = "",
                    IdDepartamento = 0,
                    Departamento = "",
                    IdCargo = 0,
                    Cargo = "",
                    IdPais = 0,
                    Pais = "",
                    IdUnidade = resultado.unidade.IdEmpresaUnidade,
                    Unidade = resultado.unidade.Nome,
                    IdCentroCusto = 0,
                });

            // Covers users with a country but neither position nor unit.
            var semPosicaoNemUnidade = query
                .Join(paisTraducaoQuery, usuarios => usuarios.IdPais, pais => pais.IdPais, (usuarios, pais) => new { usuarios, pais })
                .GroupJoin(unidadeTraducaoQuery, entidade => entidade.usuarios.IdEmpresaUnidade, unidade => unidade.IdEmpresaUnidade, (entidade, unidade) => new { entidade.usuarios, entidade.pais, unidade })
                .Where(resultado => resultado.usuarios.IdPosicao == null && resultado.usuarios.IdPais != null && resultado.usuarios.IdEmpresaUnidade == null && resultado.pais.IdIdioma == idioma.Id)
                .SelectMany(x => x.unidade.DefaultIfEmpty(), (resultado, unidade) => new VMUsuarioBasico
                {
                    IdPessoa = resultado.usuarios.IdPessoa,
                    Matricula = resultado.usuarios.Matricula,
                    Nome = resultado.usuarios.Nome,
                    Login = resultado.usuarios.Login,
                    TipoDocumento = resultado.usuarios.DocumentoTipo,
                    Documento = resultado.usuarios.Documento,
                    IdEmpresa = 0,
                    Empresa = "",
                    IdDepartamento = 0,
                    Departamento = "",
                    IdCargo = 0,
                    Cargo = "",
                    IdPais = resultado.pais.IdPais,
                    Pais = resultado.pais.Nome,
                    IdUnidade = 0,
                    Unidade = "",
                    IdCentroCusto = 0,
                });

            // Covers users with none of the three keys. No join is needed, and every related field
            // takes its placeholder value.
            var semEmpresaPaisNemPosicao = query
                .Where(usuario => usuario.IdPosicao == null && usuario.IdEmpresaUnidade == null && usuario.IdPais == null)
                .Select(resultado => new VMUsuarioBasico
                {
                    IdPessoa = resultado.IdPessoa,
                    Matricula = resultado.Matricula,
                    Nome = resultado.Nome,
                    Login = resultado.Login,
                    TipoDocumento = resultado.DocumentoTipo,
                    Documento = resultado.Documento,
                    IdEmpresa = 0,
                    Empresa = "",
                    IdDepartamento = 0,
                    Departamento = "",
                    IdCargo = 0,
                    Cargo = "",
                    IdPais = 0,
                    Pais = "",
                    IdUnidade = 0,
                    Unidade = "",
                    IdCentroCusto = 0,
                });

            // Concatenates all eight branches. Since each user meets the null conditions of one
            // branch only, Concat does not itself repeat a user; repeats can only come from joins
            // that match several rows.
            var todosOsJoins = posicAoQuery.Concat(semPosic);
            todosOsJoins = todosOsJoins.Concat(semEmpresa);
            todosOsJoins = todosOsJoins.Concat(semEmpresaEPais);
            todosOsJoins = todosOsJoins.Concat(semPosicaoEPais);
            todosOsJoins = todosOsJoins.Concat(semEmpresaEPosicao);
            todosOsJoins = todosOsJoins.Concat(semPosicaoNemUnidade);
            todosOsJoins = todosOsJoins.Concat(semEmpresaPaisNemPosicao);
            // IdEmpresa, IdCargo and IdDepartamento exist only on the view model, so these filters
            // have to run after the concatenation. For example, with empresas = {3}, a user
            // without a position carries IdEmpresa 0 and is removed.
            if (empresas.Any()) {
                todosOsJoins = todosOsJoins.Where(vmUsuario => empresas.Any(id => vmUsuario.IdEmpresa == id));
            }

            // Same pattern for cargos: with cargos = {5}, a row with IdCargo 0 or 7 is dropped,
            // and one with IdCargo 5 is kept.
            if (cargos.Any()) {
                todosOsJoins = todosOsJoins.Where(vmUsuario => cargos.Any(id => vmUsuario.IdCargo == id));
            }

            // Unlike the user filters at the top, this one and its neighbours can only test values
            // the branches produced, so placeholder zeros take part in the comparison.
            if (centroCustos.Any()) {
                // Users without a position have IdCentroCusto 0.
                todosOsJoins = todosOsJoins.Where(vmUsuario => centroCustos.Any(id => vmUsuario.IdCentroCusto == id));
            }

            // When several of these lists are set, a row must match every one of them. For
            // example, empresas = {3} together with departamentos = {8} keeps only rows where
            // IdEmpresa is 3 and IdDepartamento is 8.
            if (departamentos.Any()) {
                todosOsJoins = todosOsJoins.Where(vmUsuario => departamentos.Any(id => vmUsuario.IdDepartamento == id));
            }

            // Runs last, over the concatenation of all branches and after every filter, so it
            // covers rows from every branch together.
            todosOsJoins = todosOsJoins.Distinct();
            return todosOsJoins;
        }
    }
}
