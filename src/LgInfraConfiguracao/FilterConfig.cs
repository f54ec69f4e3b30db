using LgAtributos;
using selsalio.infraestrutura.Escopos.jwt;
using LgEnumeradores;
using System.Web.Mvc;

namespace LgInfraConfiguracao
{
    [BelongsToArea(AreaName = "INFRA", AreaType = AreaSistemaTipo.Dados)]
    public class FilterConfig
    {
        public static void RegisterGlobalFilters(GlobalFilterCollection filters)
        {
            filters.Add(new LgFullExceptionHandlerAttribute());
            // Uses the local AuthorizeAttribute, not the MVC one.
            filters.Add(new JWTAuthorizeAttribute(), -1); //JWT deve vir antes da authorize do MVC. Isto pq o LgService precisa de informações do HttpContext
            filters.Add(new AuthorizeAttribute(), 0);
        }
    }
}
