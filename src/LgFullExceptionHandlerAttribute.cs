/*
 * An MVC exception filter that acts only when custom errors are disabled: it replaces the result
 * with a JSON body, sets status 500 if headers are not yet sent, publishes the exception to the
 * exception manager and ends the request. A ContextLgValidationException becomes a
 * ValidationExceptionReturn; any other exception becomes a pair of true and the innermost
 * exception's message. With custom errors enabled the method does nothing.
 */
using System;
using System.Net;
using System.Web.Mvc;
using br.ixvanor.produto.core.infra.GeradorDeExcecao;
using Castle.Core.Logging;
using Selsalio.Arquitetura.Filters;
using Selsalio.Arquitetura.Model;
using Selsalio.Arquitetura.Util;
using Selsalio.Arquitetura.Validation;
using Castle.Core.Internal;

public class LgFullExceptionHandlerAttribute : LgExceptionHandlerAttribute
{
    /// <summary>
    /// Follows InnerException recursively to the innermost one; a wrapper around an inner timeout
    /// yields the timeout's message.
    /// </summary>
    private Exception InnerException(Exception ex)
    {
        if (ex.InnerException == null)
            return ex;
        else
            return InnerException(ex.InnerException);
    }

    public override void OnException(ExceptionContext filterContext)
    {
        if (!filterContext.HttpContext.IsCustomErrorEnabled)
        {
            var context = filterContext.Exception as ContextLgValidationException;
            if (context != null)
                filterContext.Result = new CustomJsonResult { JsonRequestBehavior = JsonRequestBehavior.AllowGet, Data = new ValidationExceptionReturn(context) };
            else
                filterContext.Result = new CustomJsonResult { JsonRequestBehavior = JsonRequestBehavior.AllowGet, Data = new Tuple<bool, string>(true, InnerException(filterContext.Exception).Message) };

            // Once headers are sent, the status cannot change; the exception is then left unmarked
            // as handled.
            if (!filterContext.HttpContext.Response.HeadersWritten)
            {
                filterContext.ExceptionHandled = true;
                filterContext.HttpContext.Response.Clear();
                filterContext.HttpContext.Response.StatusCode = (int)HttpStatusCode.InternalServerError;
                filterContext.HttpContext.Response.TrySkipIisCustomErrors = true;
            }
            GerenciadorDeExcecoes.ObtenhaInstancia().Publique(filterContext.Exception);
            // Ends the request, skipping the remaining pipeline events.
            filterContext.HttpContext.ApplicationInstance.CompleteRequest();
        }
    }
}
