// Stand-in for Castle.Windsor's `LifestylePerWebRequest()` (Windsor <= 4, later the package
// Castle.Facilities.AspNet.SystemWeb), which Castle.Windsor 6.0.0 lacks and no served package
// holds. Setup.Inicializar calls it on BasedOnDescriptor only.
// A scoped lifestyle whose scope is kept in HttpContext.Current.Items; the start class ends it
// with `WebRequestScope.Encerrar()` in Application_EndRequest, which releases (disposes) the
// request's instances. With no HttpContext (tests, background threads) each resolution gets a
// fresh, untracked scope: transient-like behaviour, nothing is cached or released.
using System.Web;
using Castle.MicroKernel.Context;
using Castle.MicroKernel.Lifestyle;
using Castle.MicroKernel.Lifestyle.Scoped;

namespace Castle.MicroKernel.Registration
{
    public static class WebLifestyleExtensions
    {
        public static BasedOnDescriptor LifestylePerWebRequest(this BasedOnDescriptor descriptor)
        {
            return descriptor.LifestyleScoped<WebRequestScopeAccessor>();
        }
    }
}

namespace Castle.MicroKernel.Lifestyle
{
    public sealed class WebRequestScopeAccessor : IScopeAccessor
    {
        public ILifetimeScope GetScope(CreationContext context)
        {
            var http = HttpContext.Current;
            if (http == null) return new DefaultLifetimeScope();

            var scope = http.Items[WebRequestScope.Key] as ILifetimeScope;
            if (scope == null)
            {
                scope = new DefaultLifetimeScope();
                http.Items[WebRequestScope.Key] = scope;
            }
            return scope;
        }

        public void Dispose()
        {
        }
    }

    public static class WebRequestScope
    {
        internal static readonly object Key = typeof(WebRequestScope);

        /// <summary>Ends the current request's scope, releasing its instances. Call from Application_EndRequest.</summary>
        public static void Encerrar()
        {
            var http = HttpContext.Current;
            if (http == null) return;
            var scope = http.Items[Key] as ILifetimeScope;
            if (scope == null) return;
            http.Items.Remove(Key);
            scope.Dispose();
        }
    }
}
