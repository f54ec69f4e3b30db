using System;
using System.Collections;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using System.Web;
using Selsalio.Arquitetura.Factory;
using Selsalio.Arquitetura.Model;
using Selsalio.Arquitetura.Validation;

namespace Selsalio.Arquitetura.Services
{
    /// <summary>
    /// Serviço sem entidade: cria especificações, conhece o pedido do usuário e a sua validação.
    /// </summary>
    public class TransactionalService
    {
        private UnidadeDeTrabalho unidadeDeTrabalho;
        private UserSessionRequest sessionRequest;
        private TransactionalValidation validation;

        internal UnidadeDeTrabalho UnidadeDeTrabalho
        {
            get => unidadeDeTrabalho ?? (unidadeDeTrabalho = new UnidadeDeTrabalho());
            set => unidadeDeTrabalho = value;
        }

        protected internal UserSessionRequest SessionRequest
        {
            get => sessionRequest ?? (sessionRequest = new UserSessionRequest(HttpContext.Current != null ? new HttpContextWrapper(HttpContext.Current) : null));
            internal set => sessionRequest = value;
        }

        protected HttpContextBase LocalHttpContext => SessionRequest.LocalHttpContext;

        protected IPrincipal User => LocalHttpContext?.User ?? Thread.CurrentPrincipal;

        /// <summary>
        /// Tipo da validação do serviço; nulo quando ele não tem validação.
        /// </summary>
        protected virtual Type ValidationType => null;

        protected TransactionalValidation Validation
        {
            get
            {
                if (validation == null && ValidationType != null)
                    validation = ServiceFactory.CrieValidacao(ValidationType, this);
                return validation;
            }
        }

        protected TSpec CreateSpec<TSpec>() where TSpec : class, new() => SpecFactory.Create<TSpec>(this);

        internal IQueryable<TX> Consulta<TX>() where TX : class => UnidadeDeTrabalho.Consulta<TX>();

        /// <summary>
        /// Paginação da última consulta paginada deste serviço.
        /// </summary>
        internal LgPagination LastRequestPagination { get; private set; }

        /// <summary>
        /// Executa a consulta ordenada: sem paginação traz tudo; com ela, conta o total e traz a página.
        /// </summary>
        internal System.Collections.Generic.List<TX> Pagine<TX>(IQueryable<TX> consulta, LgPagination paginacao)
        {
            if (paginacao == null)
                return consulta.ToList();
            paginacao.TotalQuantityOfItems = consulta.Count();
            LastRequestPagination = paginacao;
            return consulta.Skip(paginacao.Skip).Take(paginacao.ItemsPerPage).ToList();
        }
    }
}
