/*
 * Base for transactional services with no entity that exposes the current user as
 * ILgUserPrincipal. User is null when the underlying principal is of another type.
 */
using System.Diagnostics.CodeAnalysis;
using br.ixvanor.produto.core.contrato;
using Selsalio.Arquitetura.Services;

namespace LgInfraServico{
	[ExcludeFromCodeCoverage]
	public abstract class LgBaseServicoSemEntidade : TransactionalService
	{
		protected ILgUserPrincipal User { get { return base.User as ILgUserPrincipal; } }
	}
}
