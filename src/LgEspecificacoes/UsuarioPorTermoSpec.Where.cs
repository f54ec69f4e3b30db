/*
 * Builds the query behind a user search. It turns a filtered set of users into VMUsuarioBasico
 * rows holding position, country and unit data in one language. The single override first narrows
 * the Usuario query with the optional criteria held by the partial class. It then splits the users
 * into eight branches by which of IdPosicao, IdPais and IdEmpresaUnidade are null, and joins only
 * the data each branch has. The branches are concatenated, filtered again on the projected ids,
 * de-duplicated and returned as an unexecuted query.
 */
using Selsalio.Arquitetura.Specifications;
using LgModel;
using LgVModel;
using System.Linq;

namespace LgEspecificacoes
{
    public partial class UsuarioPorTermoSpec : LgSelectSpecification<Usuario, VMUsuarioBasico>
    {
        /// <summary>
        /// Each block below runs only when its criterion is set, and successive Where calls combine
        /// with AND. An empty collection or a blank string adds no condition. Nothing is executed
        /// here; the caller receives a composed IQueryable.
        /// </summary>
        public override IQueryable<VMUsuarioBasico> Where(IQueryable<Usuario> query)
        {
            //TODOS OS PADRÕES
            if (idEsperado.Any())
            {
                // Keeps only users whose IdPessoa appears in idEsperado; this restricts the result
                // to an explicit id list.
                query = query.Where(usuario => idEsperado.Any(id => id == usuario.IdPessoa));
            }

            //PARA DESCONSIDERAR ALGUNS USUARIOS
            if (usuarioADesconsiderar.Any())
            {
                // Runs after the idEsperado filter, so an id found in both lists is still
                // excluded.
                query = query.Where(usuario => !usuarioADesconsiderar.Contains(usuario.IdPessoa));
            }

            //VERIFICAR PERFIL DO USUARIO A VISUALIZAR
            if (perfilDoUsuario.Any())
            {
                // Matches Perfil by membership in perfilDoUsuario, so any one of several profiles
                // is accepted.
                query = query.Where(usuario => perfilDoUsuario.Contains(usuario.Perfil));
            }

            // The sexo filter works the same way: a user passes if its Sexo value is in the
            // collection.
            if (sexo.Any())
            {
                query = query.Where(usuario => sexo.Contains(usuario.Sexo));
            }

            //PADRÕES PARA O TERMO
            if (!string.IsNullOrWhiteSpace(termo))
            {
                // Nome and Login are lowered and searched for termo as a substring, while
                // Matricula must equal termo exactly once lowered. termo itself is not lowered
                // here, so a match ignores case only when termo already arrives in lower case. For
                // example, termo "ana" matches the name "Mariana" but matches Matricula only when
                // it is "ana".
                query = query.Where(usuario =>
                    usuario.Nome.ToLower().Contains(termo) ||
                    usuario.Login.ToLower().Contains(termo) ||
                    usuario.Matricula.ToLower().Equals(termo));
            }

            if (somenteAtivos)
            {
                // Status is stored as text and compared with enum member names through ToString().
                // Users whose status is Ativo or TrocaDeSenha both count as active.
                query = query.Where(usuario => usuario.Status == LgEnumeradores.EnumTipoStatus.Ativo.ToString()
                                            || usuario.Status == LgEnumeradores.EnumTipoStatus.TrocaDeSenha.ToString());
            }

            // This applies in addition to somenteAtivos. If both are set and status names some
            // other value, no user can pass.
            if (!string.IsNullOrWhiteSpace(status))
            {
                query = query.Where(usuario => usuario.Status == status);
            }

            if (paises.Any())
            {
                // Keeps users whose IdPais is one of the listed country ids.
                query = query.Where(usuario => paises.Any(id => usuario.IdPais == id));
            }
            if (unidades.Any())
            {
                // Keeps users whose IdEmpresaUnidade is one of the listed unit ids.
                query = query.Where(usuario => unidades.Any(id => usuario.IdEmpresaUnidade == id));
            }

            // Users have no direct state or city, so location is reached through the chain user,
            // unit (IdEmpresaUnidade), city (IdCidade) and then state (IdEstado).
            if (estados.Any() || cidades.Any())
            {
                // Get<T>() supplies the query source for each entity joined below.
                var unidadeQuery = Get<Unidade>();
                var cidadeQuery = Get<Cidade>();

                // These inner joins keep only users whose unit id matches a Unidade row and whose
                // unit's city matches a Cidade row. A user without a matching unit therefore drops
                // out whenever a state or city filter is set.
                var filtrosQuery = query
                    .Join(unidadeQuery, usuarios => usuarios.IdEmpresaUnidade, unidade => unidade.Id, (usuarios, unidade) =>
                    new { usuarios, unidade })
                    .Join(cidadeQuery, filtros => filtros.unidade.IdCidade, cidade => cidade.Id, (filtros, cidade) =>
                    new { filtros.usuarios, cidade })
                    ;

                // With states requested, the city filter, if any, is applied first. The state join
                // then narrows the rows further, so both conditions must hold.
                if (estados.Any())
                {
                    var estadoQuery = Get<Estado>();

                    if (cidades.Any())
                    {
                        filtrosQuery = filtrosQuery.Where(join => cidades.Any(id => id == join.cidade.Id));
                    }

                    // The chain is reduced back to the Usuario element so that query keeps its
                    // type for the branches below.
                    query = filtrosQuery.Join(estadoQuery, filtros => filtros.cidade.IdEstado, estado => estado.Id,
                        (filtros, estado) =>
                            new { filtros.usuarios, estado })
                        .Where(join => estados.Any(id => id == join.estado.Id))
                        .Select(resultado => resultado.usuarios);
                }
                else
                {
                    // Only cities were requested, so the state join is skipped and each user's
                    // unit city must be in cidades.
                    query = filtrosQuery.Where(join => cidades.Any(id => id == join.cidade.Id)).Select(x => x.usuarios);
                }
            }

            //POSIÇÃO
            var queryPosicao = Get<VPosicao>();

            //PAIS
            var queryPais = Get<PaisTraducao>();

            //UNIDADE
            var queryUnidade = Get<T_UnidadeTraducao>();

            // Branch for users with position, country and unit all set. Each of the three sources
            // is inner-joined and must have a row in idioma. A position, country or unit with no
            // translation in that language removes the user from this branch. The eight branches
            // use disjoint null patterns of IdPosicao, IdPais and IdEmpresaUnidade, so a user can
            // appear in only one branch.
            var todosOsCamposPreenchidos = query
                .Join(queryPosicao, usuarios => usuarios.IdPosicao, posicao => posicao.IdPosicao,
                    (usuarios, posicao) => new { usuarios, posicao })
                .Join(queryPais, entidade => entidade.usuarios.IdPais, pais => pais.IdPais, (entidade, pais) => new
                {
                    entidade.usuarios,
                    entidade.posicao,
                    pais
                })
                .Join(queryUnidade, temp => temp.usuarios.IdEmpresaUnidade, unidade => unidade.IdEmpresaUnidade,
                    (entidade, unidade) => new
                    {
                        entidade.usuarios,
                        entidade.posicao,
                        entidade.pais,
                        unidade
                    })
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
                    CentroCusto = resultado.posicao.CentroCusto,
                    IdCentroCusto = (int)resultado.posicao.IdCentroCusto,
                })
                ;

            // Branch for IdPais null with position and unit set. The GroupJoin with DefaultIfEmpty
            // keeps the user even though no country row matches a null key. The lone default
            // element is never read, and the country fields are filled with 0 and "".
            var semPaisPreenchido = query
                .Join(queryPosicao, usuarios => usuarios.IdPosicao, posicao => posicao.IdPosicao,
                    (usuarios, posicao) => new { usuarios, posicao })
                .Join(queryUnidade, entidade => entidade.usuarios.IdEmpresaUnidade, unidade => unidade.IdEmpresaUnidade,
                    (entidade, unidade) => new
                    {
                        entidade.usuarios,
                        entidade.posicao,
                        unidade
                    })
                .GroupJoin(queryPais, entidade => entidade.usuarios.IdPais, pais => pais.IdPais, (entidade, pais) => new
                {
                    entidade.usuarios,
                    entidade.posicao,
                    entidade.unidade,
                    pais
                })
                .Where(resultado => resultado.usuarios.IdPais == null && resultado.usuarios.IdPosicao != null && resultado.usuarios.IdEmpresaUnidade != null && resultado.posicao.IdIdioma == idioma.Id && resultado.unidade.IdIdioma == idioma.Id)
                .SelectMany(resultado => resultado.pais.DefaultIfEmpty(), (resultado, pais) => new VMUsuarioBasico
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
                    CentroCusto = resultado.posicao.CentroCusto,
                    IdCentroCusto = (int)resultado.posicao.IdCentroCusto,
                })
                ;

            // Branch for IdEmpresaUnidade null with position and country set. The unit GroupJoin
            // with DefaultIfEmpty keeps one row per user, and IdUnidade and Unidade are set to 0
            // and "".
            var semUnidadePreenchido = query
                .Join(queryPosicao, usuarios => usuarios.IdPosicao, posicao => posicao.IdPosicao,
                    (usuarios, posicao) => new { usuarios, posicao })
                .Join(queryPais, entidade => entidade.usuarios.IdPais, pais => pais.IdPais, (entidade, pais) => new
                {
                    entidade.usuarios,
                    entidade.posicao,
                    pais
                })
                .GroupJoin(queryUnidade, temp => temp.usuarios.IdEmpresaUnidade, unidade => unidade.IdEmpresaUnidade,
                    (entidade, unidade) => new
                    {
                        entidade.usuarios,
                        entidade.posicao,
                        entidade.pais,
                        unidade
                    })
                .Where(resultado => resultado.usuarios.IdEmpresaUnidade == null && resultado.usuarios.IdPosicao != null && resultado.usuarios.IdPais != null && resultado.posicao.IdIdioma == idioma.Id && resultado.pais.IdIdioma == idioma.Id)
                .SelectMany(resultado => resultado.unidade.DefaultIfEmpty(), (resultado, unidade) => new VMUsuarioBasico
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
                    CentroCusto = resultado.posicao.CentroCusto,
                    IdCentroCusto = (int)resultado.posicao.IdCentroCusto,
                })
                ;

            // Branch for users with a position but neither country nor unit. Only the position is
            // joined, restricted to idioma, and the country and unit fields are zeroed.
            var semCamposPreenchidos = query
                .Join(queryPosicao, usuarios => usuarios.IdPosicao, posicao => posicao.IdPosicao,
                    (usuarios, posicao) => new { usuarios, posicao })
                .Where(x => x.usuarios.IdEmpresaUnidade == null && x.usuarios.IdPais == null && x.usuarios.IdPosicao != null && x.posicao.IdIdioma == idioma.Id)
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
                    IdPais = 0,
                    Pais = "",
                    IdUnidade = 0,
                    Unidade = "",
                    CentroCusto = resultado.posicao.CentroCusto,
                    IdCentroCusto = resultado.posicao.IdCentroCusto,
                })
                ;

            // Branch for IdPosicao null with country and unit set. The position GroupJoin only
            // keeps the user row, and every position-derived field (company, department, job, cost
            // centre) is filled with 0 or "".
            var semPosicaoPreenchida = query
                .Join(queryPais, usuarios => usuarios.IdPais, pais => pais.IdPais, (usuarios, pais) => new
                { usuarios, pais })
                .Join(queryUnidade, entidade => entidade.usuarios.IdEmpresaUnidade, unidade => unidade.IdEmpresaUnidade,
                    (entidade, unidade) => new
                    {
                        entidade.usuarios,
                        entidade.pais,
                        unidade
                    })
                .GroupJoin(queryPosicao, entidade => entidade.usuarios.IdPosicao, posicao => posicao.IdPosicao,
                    (entidade, posicao) => new
                    {
                        entidade.usuarios,
                        entidade.pais,
                        entidade.unidade,
                        posicao
                    })
                .Where(resultado => resultado.usuarios.IdPosicao == null && resultado.usuarios.IdPais != null && resultado.usuarios.IdEmpresaUnidade != null && resultado.pais.IdIdioma == idioma.Id && resultado.unidade.IdIdioma == idioma.Id)
                .SelectMany(resultado => resultado.posicao.DefaultIfEmpty(), (resultado, posicao) => new VMUsuarioBasico()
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
                    CentroCusto = "",
                    IdCentroCusto = 0,
                })
                ;

            // Branch for users with only a unit. The unit must have a translation in idioma. The
            // country GroupJoin keeps the row despite the null IdPais, and all other lookup fields
            // are zeroed.
            var somenteUnidadePreenchida = query
                .Join(queryUnidade, usuarios => usuarios.IdEmpresaUnidade, unidade => unidade.IdEmpresaUnidade, (usuarios, unidade) => new
                { usuarios, unidade })
                .GroupJoin(queryPais, entidade => entidade.usuarios.IdPais, pais => pais.IdPais,
                    (entidade, pais) => new
                    {
                        entidade.usuarios,
                        entidade.unidade,
                        pais
                    })
                .Where(resultado => resultado.usuarios.IdPosicao == null && resultado.usuarios.IdPais == null && resultado.usuarios.IdEmpresaUnidade != null && resultado.unidade.IdIdioma == idioma.Id)
                .SelectMany(resultado => resultado.pais.DefaultIfEmpty(), (resultado, pais) => new VMUsuarioBasico()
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
                    CentroCusto = "",
                    IdCentroCusto = 0,
                })
                ;

            // Branch for users with only a country. The country row must be in idioma, and the
            // unit GroupJoin keeps the row despite the null IdEmpresaUnidade.
            var somentePaisPreenchido = query
                .Join(queryPais, usuarios => usuarios.IdPais, pais => pais.IdPais, (usuarios, pais) => new
                { usuarios, pais })
                .GroupJoin(queryUnidade, temp => temp.usuarios.IdEmpresaUnidade, unidade => unidade.IdEmpresaUnidade,
                    (entidade, unidade) => new
                    {
                        entidade.usuarios,
                        entidade.pais,
                        unidade
                    })
                .Where(resultado => resultado.usuarios.IdPosicao == null && resultado.usuarios.IdEmpresaUnidade == null && resultado.usuarios.IdPais != null && resultado.pais.IdIdioma == idioma.Id)
                .SelectMany(resultado => resultado.unidade.DefaultIfEmpty(), (resultado, unidade) => new VMUsuarioBasico()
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
                    CentroCusto = "",
                    IdCentroCusto = 0,
                })
                ;

            // Branch for users with none of the three ids. No join is needed, so these users are
            // returned with every lookup field set to 0 or "", whatever the language.
            var usuariosSemCamposPreenchidos = query.Where(usuario => usuario.IdPosicao == null && usuario.IdEmpresaUnidade == null && usuario.IdPais == null).Select
                (resultado => new VMUsuarioBasico()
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
                    CentroCusto = "",
                    IdCentroCusto = 0,
                })
                ;

            // Concat keeps each branch's rows in sequence. Because all branches project the same
            // VMUsuarioBasico members, the combined query has one uniform shape.
            var resultadoQuery = todosOsCamposPreenchidos
                .Concat(semPaisPreenchido)
                .Concat(semUnidadePreenchido)
                .Concat(semCamposPreenchidos)
                .Concat(semPosicaoPreenchida)
                .Concat(somenteUnidadePreenchida)
                .Concat(somentePaisPreenchido)
                .Concat(usuariosSemCamposPreenchidos);

            // These filters run on projected values, so the placeholders from the branches take
            // part. For example, with empresas = {5}, a user from the country-only branch has
            // IdEmpresa 0 and is removed, unless 0 is in the list.
            if (empresas.Any())
            {
                resultadoQuery = resultadoQuery.Where(vmUsuario => empresas.Any(id => vmUsuario.IdEmpresa == id));
            }
            // cargos is checked against IdCargo, which is 0 for users without a position.
            if (cargos.Any())
            {
                resultadoQuery = resultadoQuery.Where(vmUsuario => cargos.Any(id => vmUsuario.IdCargo == id));
            }
            // centroCustos matches IdCentroCusto, which is also 0 when the user has no position.
            if (centroCustos.Any())
            {
                resultadoQuery = resultadoQuery.Where(vmUsuario => centroCustos.Any(id => vmUsuario.IdCentroCusto == id));
            }
            // departamentos matches IdDepartamento, following the same placeholder rule as the
            // three filters above.
            if (departamentos.Any())
            {
                resultadoQuery = resultadoQuery.Where(vmUsuario => departamentos.Any(id => vmUsuario.IdDepartamento == id));

            }
            // Removes repeated projected rows from the combined result, for example when a user's
            // joins produce the same values more than once.
            resultadoQuery = resultadoQuery.Distinct();

            // The query is still deferred. Filtering, joining and de-duplication happen only when
            // the caller enumerates it.
            return resultadoQuery;
        }
    }
}
