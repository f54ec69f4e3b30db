/*
 * Declares validation exceptions that each pass a fixed Portuguese message, a boolean flag and any
 * caller values to the LgValidationException base, and most override GlobalizationKey with the key
 * used to look up translated text. The deletion-blocking ones are raised when a record is still
 * referenced elsewhere; UnidadeReferenciadaEmOutraTabelaException and RecursoMenorOuIgualAZero are
 * thrown from UnidadeExtracurricularValidation.
 */
using Selsalio.Arquitetura.Exceptions.ValidationException;

namespace LgException
{
    public class DepartamentoEmOutraTabelaException : LgValidationException
    {
        /// <summary>
        /// Any values given are forwarded unchanged as the base's params argument; none are
        /// required, so calling with no arguments is valid.
        /// </summary>
        public DepartamentoEmOutraTabelaException(params string[] values) : base("Este departamento já está sendo usado e não pode ser excluído", true, values)
        {
        }

        public override string GlobalizationKey => "erroExcluirDepartamentoEmUso";

    }
    public class NivelDeCargoEmOutraTabelaException : LgValidationException
    {
        public NivelDeCargoEmOutraTabelaException(params string[] values) : base("Este nivel de cargo já está sendo usado e não pode ser excluído", true, values)
        {
        }

        public override string GlobalizationKey => "erroExcluirNivelDeCargoEmUso";

    }

    public class RecursoInvalidoException : LgValidationException
    {
        public RecursoInvalidoException(params string[] values) : base("Recurso inválido", true, values)
        {
        }

        public override string GlobalizationKey => "recursoInvalido";

    }

    public class RecursoNaoEncontradoException : LgValidationException
    {
        public RecursoNaoEncontradoException(params string[] values) : base("Recurso não encontrado", true, values)
        {
        }

        public override string GlobalizationKey => "recursoNaoEncontrado";

    }

    public class UnidadeReferenciadaEmOutraTabelaException : LgValidationException
    {
        public UnidadeReferenciadaEmOutraTabelaException(params string[] values) : base("Esta unidade já está sendo utilizada e não pode ser excluída.", true, values)
        {
        }

        public override string GlobalizationKey => "erroExcluirUnidadeSendoUtilizada";

    }

    /// <summary>
    /// Shares both its message and its GlobalizationKey with IdMaiorQueZeroException, so the two
    /// render identically and differ only by type.
    /// </summary>
    public class RecursoMenorOuIgualAZero : LgValidationException
    {
        public RecursoMenorOuIgualAZero(params string[] values) : base("O valor deve ser maior que zero", true, values)
        {
        }

        public override string GlobalizationKey => "oValorDeveSerMaiorQueZero";
    }

    public class UsuarioOuSenhaIncorretoValidationException : LgValidationException
    {
        /// <summary>
        /// Unlike the others here, it takes no values, passes false as the flag and does not
        /// override GlobalizationKey, so it keeps the base class's key.
        /// </summary>
        public UsuarioOuSenhaIncorretoValidationException() : base("Falha na autenticação. As credenciais não estão corretas.", false)
        {
        }
    }

    public class IdMaiorQueZeroException : LgValidationException
    {
        public IdMaiorQueZeroException(params string[] values) : base("O valor deve ser maior que zero", true, values)
        {
        }

        public override string GlobalizationKey => "oValorDeveSerMaiorQueZero";
    }

    public class CargoReferenciadoEmOutraTabelaException : LgValidationException
    {
        public CargoReferenciadoEmOutraTabelaException(params string[] values) : base("Este cargo já está sendo utilizado e não pode ser excluído.", true, values)
        {
        }

        public override string GlobalizationKey => "erroExcluirCargoSendoUtilizado";

    }
}
