/*
 * Nineteen entity kinds numbered 0 to 18 without gaps, with Nenhum as 0; UsuarioIncluir and
 * UsuarioExcluir are separate codes, 11 and 12.
 */
namespace LgEnumeradores
{
    public enum EnumTipoDeEntidade
    {
        Nenhum = 0,
        PublicoAlvo = 1,
        Empresa = 2,
        Unidade = 3,
        Departamento = 4,
        NivelDeCargo = 5,
        Cargo = 6,
        Pais = 7,
        Estado = 8,
        Cidade = 9,
        PerfilDeUsuario = 10,
        UsuarioIncluir = 11,
        UsuarioExcluir = 12,
        Sexo = 13,
        DepartamentosInferiores = 14,
        PublicosAlvoInferiores = 15,
        OrgaoResponsavel = 16,
        DataAdmissao = 17,
        CentroCusto = 18
    }
}
