/*
 * Builds a deferred query of basic user view models from Get<VPosicao>() for a user search.
 * Optional criteria held in the spec's fields are applied first to the raw view rows. When states
 * or cities are requested, a unit, city and state join chain is added. The filtered rows are then
 * split into eight groups by whether they have a position and whether country and unit are set.
 * Each group is projected with its missing parts filled by zero or empty text, and the groups are
 * concatenated. Company, job, cost-center and department criteria are then tested on the projected
 * values, and duplicates are removed last.
 */
using Selsalio.Arquitetura.Specifications;
using LgEnumeradores;
using LgModel;
using LgVModel;
using System.Linq;

namespace LgEspecificacoes
{
    public partial class UsuarioPorTermoSpec : LgSelectSpecification<Usuario, VMUsuarioBasico>
    {
        /// <summary>
        /// Nothing executes here. Each step only composes the IQueryable, and the whole chain runs
        /// as one query when the caller enumerates the result. A list criterion applies only when
        /// it has elements, so an empty list means no restriction on that field.
        /// </summary>
        public IQueryable<VMUsuarioBasico> Wherenew(IQueryable<Usuario> _query)
        {
            var vPosicao = Get<VPosicao>();
            // Keeps only the listed person ids. Every Where in the chain must hold, so an id that
            // is also in usuarioADesconsiderar is still dropped by the next filter.
            if (idEsperado.Any())
                vPosicao = vPosicao.Where(usuario => idEsperado.Any(id => id == usuario.IdPessoa));
            if (usuarioADesconsiderar.Any())
                vPosicao = vPosicao.Where(usuario => !(usuarioADesconsiderar.Contains(usuario.IdPessoa)));
            if (perfilDoUsuario.Any())
                vPosicao = vPosicao.Where(usuario => perfilDoUsuario.Contains(usuario.Perfil));
            if (sexo.Any())
                vPosicao = vPosicao.Where(usuario => sexo.Contains(usuario.Sexo));
            // The columns are lower-cased but termo is used as it stands, so a match needs termo
            // already in lower case. Nome and Login only need to contain it, while Matricula must
            // equal it in full after lower-casing.
            if (!string.IsNullOrWhiteSpace(termo))
                vPosicao = vPosicao.Where(usuario => usuario.Nome.ToLower().Contains(termo) || usuario.Login.ToLower().Contains(termo) || usuario.Matricula.ToLower().Equals(termo));
            // Active means a Status text equal to the enum name of Ativo or TrocaDeSenha. The
            // status filter below is added on top of this one. For example, somenteAtivos together
            // with a status naming any other value yields no rows.
            if (somenteAtivos)
                vPosicao = vPosicao.Where(usuario => usuario.Status == EnumTipoStatus.Ativo.ToString() || usuario.Status == EnumTipoStatus.TrocaDeSenha.ToString());
            if (!string.IsNullOrWhiteSpace(status))
                vPosicao = vPosicao.Where(usuario => usuario.Status == status);
            // Country and unit ids are compared with the view's nullable columns, so rows whose
            // IdPais or IdEmpresaUnidade is null never pass these filters.
            if (paises.Any())
                vPosicao = vPosicao.Where(usuario => paises.Any(id => usuario.IdPais == id));
            if (unidades.Any())
                vPosicao = vPosicao.Where(usuario => unidades.Any(id => usuario.IdEmpresaUnidade == id));
            // The view row gives only the unit, so reaching a city or state needs joins. Unit
            // links to city through Unidade.IdCidade, and city links to state through
            // Cidade.IdEstado. These are inner joins, so once either list is non-empty, a user
            // whose unit or city has no matching row is dropped.
            if(estados.Any() || cidades.Any())
            {
                var unidade = Get<Unidade>();
                var cidade = Get<Cidade>();
                var usuarioUnidade = vPosicao.Join(unidade,
                    usuarios => usuarios.IdEmpresaUnidade,
                    unidade => unidade.Id,
                    (usuarios, unidade) => new { usuarios, unidade });
                var usuarioCidade = usuarioUnidade.Join(cidade,
                    filtros => filtros.unidade.IdCidade,
                    cidade => cidade.Id,
                    (filtros,cidade) => new {filtros.usuarios, cidade});
                if (estados.Any())
                {
                    var estado = Get<Estado>();
                    // With both lists set, a user must be in a listed city and that city must be
                    // in a listed state. For example, cidades {5} and estados {2} keep a user in
                    // city 5 only if that city's IdEstado is 2.
                    if (cidades.Any())
                    {
                        usuarioCidade = usuarioCidade.Where(join => cidades.Any(id => id == join.cidade.Id));
                    }
                    vPosicao = usuarioCidade
                        .Join(estado,
                        filtros => filtros.cidade.IdEstado,
                        estado => estado.Id,
                        (filtros, estado) => new { filtros.usuarios, estado })
                        .Where(join => estados.Any(id => id == join.estado.Id))
                        .Select(resultado => resultado.usuarios);
                }
                else
                {
                    // Only cities were requested, so the state table is not joined and the rows
                    // are reduced back to the view type.
                    vPosicao = usuarioCidade.Where(join => cidades.Any(id => id == join.cidade.Id)).Select(x => x.usuarios);
                }
            }
            var pais = Get<PaisTraducao>();
            var traducaoUnidade = Get<T_UnidadeTraducao>();
            
            // This is the first of eight groups, which split rows by IdPosicao > 0 versus
            // IdPosicao == 0 and by whether IdPais and IdEmpresaUnidade are null. Each group
            // except the last also requires IdIdioma to equal idioma.Id. Rows with a position
            // carry company, department, job and cost center from the view, with department and
            // job ids cast to int.
            var usuariosPosicaoEmpUnidadePais = vPosicao
                .Where(x => x.IdPosicao > 0 && x.IdPais != null && x.IdEmpresaUnidade != null && x.IdIdioma == idioma.Id)
                .Select(resultado => new VMUsuarioBasico
                {
                    IdPessoa = resultado.IdPessoa,
                    Matricula = resultado.Matricula,
                    Nome = resultado.Nome,
                    Login = resultado.Login,
                    TipoDocumento = resultado.DocumentoTipo,
                    Documento = resultado.Documento,
                    IdEmpresa = resultado.IdEmpresa,
                    Empresa = resultado.Empresa,
                    IdDepartamento = (int)resultado.IdDepartamento,
                    Departamento = resultado.Departamento,
                    IdCargo = (int)resultado.IdCargo,
                    Cargo = resultado.Cargo,
                    IdPais = resultado.IdPais ?? 0,
                    Pais = resultado.PaisNome,
                    IdUnidade = resultado.IdEmpresaUnidade ?? 0,
                    Unidade = resultado.EmpresaUnidade,
                    IdCentroCusto = resultado.IdCentroCusto
                });
            
            // Position and unit but no country: the country id becomes 0 and the name becomes
            // empty text, while the unit data is kept.
            var usuariosPosicaoEmpUnidadeSemPais = vPosicao
                .Where(x => x.IdPais == null && x.IdPosicao > 0 && x.IdEmpresaUnidade != null && x.IdIdioma == idioma.Id)
                .Select(resultado => new VMUsuarioBasico
                {
                    IdPessoa = resultado.IdPessoa,
                    Matricula = resultado.Matricula,
                    Nome = resultado.Nome,
                    Login = resultado.Login,
                    TipoDocumento = resultado.DocumentoTipo,
                    Documento = resultado.Documento,
                    IdEmpresa = resultado.IdEmpresa,
                    Empresa = resultado.Empresa,
                    IdDepartamento = (int)resultado.IdDepartamento,
                    Departamento = resultado.Departamento,
                    IdCargo = (int)resultado.IdCargo,
                    Cargo = resultado.Cargo,
                    IdPais = 0,
                    Pais = "",
                    IdUnidade = resultado.IdEmpresaUnidade ?? 0,
                    Unidade = resultado.EmpresaUnidade,
                    IdCentroCusto = resultado.IdCentroCusto
                });

            // Position and country but no unit: the unit id becomes 0 and its name becomes empty
            // text, while the country id and name come from the view.
            var usuariosPosicaoEmpPaisSemUnidade = vPosicao
                .Where(x => x.IdEmpresaUnidade == null && x.IdPosicao > 0 && x.IdPais != null && x.IdIdioma == idioma.Id)
                .Select(resultado => new VMUsuarioBasico 
                {
                    IdPessoa = resultado.IdPessoa,
                    Matricula = resultado.Matricula,
                    Nome = resultado.Nome,
                    Login = resultado.Login,
                    TipoDocumento = resultado.DocumentoTipo,
                    Documento = resultado.Documento,
                    IdEmpresa = resultado.IdEmpresa,
                    Empresa = resultado.Empresa,
                    IdDepartamento = (int)resultado.IdDepartamento,
                    Departamento = resultado.Departamento,
                    IdCargo = (int)resultado.IdCargo,
                    Cargo = resultado.Cargo, 
                    IdPais = resultado.IdPais ?? 0,
                    Pais = resultado.PaisNome,
                    IdUnidade = 0,
                    Unidade = "",
                    IdCentroCusto = resultado.IdCentroCusto
                });

            // Position with neither country nor unit: both are reset to 0 and empty text, and the
            // position data is still copied.
            var usuariosPosicaoEmpPaisUnidade = vPosicao
                .Where(x => x.IdEmpresaUnidade == null && x.IdPais == null && x.IdPosicao > 0 && x.IdIdioma == idioma.Id)
                .Select(resultado => new VMUsuarioBasico
                {
                    IdPessoa = resultado.IdPessoa,
                    Matricula = resultado.Matricula,
                    Nome = resultado.Nome,
                    Login = resultado.Login,
                    TipoDocumento = resultado.DocumentoTipo,
                    Documento = resultado.Documento,
                    IdEmpresa = resultado.IdEmpresa,
                    Empresa = resultado.Empresa,
                    IdDepartamento = (int)resultado.IdDepartamento,
                    Departamento = resultado.Departamento,
                    IdCargo = (int)resultado.IdCargo,
                    Cargo = resultado.Cargo,
                    IdPais = 0,
                    Pais = "",
                    IdUnidade = 0,
                    Unidade = "",
                    IdCentroCusto = resultado.IdCentroCusto
                });
            
            // From here on, rows have IdPosicao 0. Company, department, job and cost center become
            // 0 or empty text, leaving only personal, country and unit data.
            var usuariosSemPosicaoEmpUnidadePais = vPosicao
                .Where(resultado => resultado.IdPosicao == 0 && resultado.IdPais != null && resultado.IdEmpresaUnidade != null && resultado.IdIdioma == idioma.Id)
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
                    IdPais = resultado.IdPais ?? 0,
                    Pais = resultado.PaisNome,
                    IdUnidade = resultado.IdEmpresaUnidade ?? 0,
                    Unidade = resultado.EmpresaUnidade,
                    IdCentroCusto = 0
                });
            
            // No position and no country, but a unit is present: only the unit id and name are
            // kept from the view.
            var usuariosSemPosicaoEmpPais = vPosicao
                .Where(resultado => resultado.IdPosicao == 0 && resultado.IdPais == null && resultado.IdEmpresaUnidade != null && resultado.IdIdioma == idioma.Id)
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
                    IdUnidade = resultado.IdEmpresaUnidade ?? 0,
                    Unidade = resultado.EmpresaUnidade,
                    IdCentroCusto = 0
                });

            // No position and a country present. In this group, a unit id of 0 is treated the same
            // as a null unit.
            var usuariosSemPosicaoEmpUnidade = vPosicao
                .Where(resultado => resultado.IdPosicao == 0 && (resultado.IdEmpresaUnidade == 0 || resultado.IdEmpresaUnidade == null) && resultado.IdPais != null && resultado.IdIdioma == idioma.Id)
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
                    IdPais = resultado.IdPais ?? 0,
                    Pais = resultado.PaisNome,
                    IdUnidade = 0,
                    Unidade = "",
                    IdCentroCusto = 0
                });

            // No position, no unit and no country. This group has no IdIdioma condition, so such
            // rows are kept whatever their language.
            var usuariosTodosSemNada = vPosicao
                .Where(usuario => usuario.IdPosicao == 0 && usuario.IdEmpresaUnidade == null && usuario.IdPais == null)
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
                    IdCentroCusto = 0
                });

            // Concat keeps every row of each group in this order. A row that matches two groups
            // appears twice until Distinct runs at the end.
            var selecionaTudo = usuariosPosicaoEmpUnidadePais.Concat(usuariosPosicaoEmpUnidadeSemPais);
            selecionaTudo = selecionaTudo.Concat(usuariosPosicaoEmpPaisSemUnidade);
            selecionaTudo = selecionaTudo.Concat(usuariosPosicaoEmpPaisUnidade);
            selecionaTudo = selecionaTudo.Concat(usuariosSemPosicaoEmpUnidadePais);
            selecionaTudo = selecionaTudo.Concat(usuariosSemPosicaoEmpPais);
            selecionaTudo = selecionaTudo.Concat(usuariosSemPosicaoEmpUnidade);
            selecionaTudo = selecionaTudo.Concat(usuariosTodosSemNada);

            // These filters test the projected values, not the view columns. Users without a
            // position have IdEmpresa, IdCargo and IdDepartamento set to 0, so they pass only if 0
            // is in the list. For example, empresas {7} removes all of them.
            if (empresas.Any())
                selecionaTudo = selecionaTudo.Where(vmUsuario => empresas.Any(id => vmUsuario.IdEmpresa == id));
            if (cargos.Any())
                selecionaTudo = selecionaTudo.Where(vmUsuario => cargos.Any(id => vmUsuario.IdCargo == id));
            // Rows without a position have IdCentroCusto 0.
            if (centroCustos.Any())
                selecionaTudo = selecionaTudo.Where(vmUsuario => centroCustos.Any(id => vmUsuario.IdCentroCusto == id));
            if (departamentos.Any())
                selecionaTudo = selecionaTudo.Where(vmUsuario => departamentos.Any(id => vmUsuario.IdDepartamento == id));

            // Distinct runs after every filter, over the whole combined sequence, so repeated rows
            // from the concatenated groups are collapsed.
            selecionaTudo = selecionaTudo.Distinct(); 
            
            return selecionaTudo;
        }
    }
}
