using Selsalio.Arquitetura.Specifications;
using Selsalio.Arquitetura.Validation;
using Selsalio.Arquitetura.Model;
using Selsalio.Arquitetura.Extensions;
using br.ixvanor.produto.core.dominio.Core.ObjetosValor;
using LgEspecificacoes;

namespace LgService
{
    /// <summary>
    /// Read-only lookup of companies.
    /// </summary>
    public class EmpresaService : LgFullService<LgModel.Empresa>
    {
        public LgValidation.EmpresaValidation Validation => base.Validation as LgValidation.EmpresaValidation;

        /// <summary>
        /// The id must be greater than zero. A null language is passed through to the spec, and a
        /// missing company is reported through the not-found validation.
        /// </summary>
        public LgVModel.StatusEmpresa ConsultarEmpresa(int id, int? idIdioma = null)
        {
            Validation.ValideIdMaiorQueZero(id);

            var retornoEmpresa = this.CreateSpec<EmpresaNomeIdPorIdSpec>();
            retornoEmpresa.DefineParameters(id, idIdioma);
            var empresa = this.FirstOrDefaultSelect<LgVModel.StatusEmpresa>(retornoEmpresa);

            Validation.ValideEntidadeNaoEncontrada(empresa, id);

            return empresa;
        }
    }
}
