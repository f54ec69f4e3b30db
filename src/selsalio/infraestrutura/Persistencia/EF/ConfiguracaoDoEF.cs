// Stand-in for SQL Server under EF6: code-based EF configuration that runs the context on SQLite
// (System.Data.SQLite 2.0.4 as the ADO.NET provider, System.Data.SQLite.EF6 1.0.115.5 as the EF
// provider, patched at build time by build/SQLite.targets). Nothing has to be registered in
// machine.config or Web.config for it to work.
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Infrastructure;
using System.Data.SQLite;
using System.Data.SQLite.EF6;

namespace selsalio.infraestrutura.Persistencia.EF
{
    public class ConfiguracaoDoEF : DbConfiguration
    {
        /// <summary>Invariant name of the ADO.NET provider the context's connections come from.</summary>
        public const string NomeDoProvedor = "System.Data.SQLite";

        public ConfiguracaoDoEF()
        {
            var servicos = (DbProviderServices)SQLiteProviderFactory.Instance.GetService(typeof(DbProviderServices));

            SetProviderFactory(NomeDoProvedor, SQLiteFactory.Instance);
            SetProviderServices(NomeDoProvedor, servicos);
            SetProviderFactory("System.Data.SQLite.EF6", SQLiteProviderFactory.Instance);
            SetProviderServices("System.Data.SQLite.EF6", servicos);

            // SQLiteConnection -> "System.Data.SQLite", without DbProviderFactories' registry.
            SetProviderFactoryResolver(new ResolvedorDeFabrica());
            SetDatabaseInitializer<Contexto>(null);
        }

        private sealed class ResolvedorDeFabrica : IDbProviderFactoryResolver
        {
            public DbProviderFactory ResolveProviderFactory(DbConnection connection)
            {
                if (connection is SQLiteConnection) return SQLiteFactory.Instance;
                return DbProviderFactories.GetFactory(connection);
            }
        }
    }
}
