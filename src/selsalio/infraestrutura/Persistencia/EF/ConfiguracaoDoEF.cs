// Stand-in for SQL Server under EF6: code-based EF configuration that runs the context on SQLite
// (System.Data.SQLite 2.0.4 as the ADO.NET provider, System.Data.SQLite.EF6 1.0.115.5 as the EF
// provider, patched at build time by build/SQLite.targets). Nothing has to be registered in
// machine.config or Web.config for it to work.
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Common.CommandTrees.ExpressionBuilder;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.Infrastructure.Interception;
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
            AddInterceptor(new CorrecoesDoSql());
        }

        /// <summary>
        /// Two corrections to the SQL System.Data.SQLite.EF6 writes: it writes a cast as its bare
        /// argument, so x.ToString() on a number comes back as a number EF cannot put in a string
        /// (casts to text become TO_TEXT(x)); and DateTime.Now as UTC (it becomes LOCAL_NOW()). Both
        /// are SQL functions BancoDeDados registers.
        /// </summary>
        private sealed class CorrecoesDoSql : IDbCommandTreeInterceptor
        {
            public void TreeCreated(DbCommandTreeInterceptionContext interceptionContext)
            {
                if (interceptionContext.OriginalResult.DataSpace != DataSpace.SSpace) return;
                if (!(interceptionContext.Result is DbQueryCommandTree arvore)) return;

                var reescritor = new Reescritor();
                var consulta = arvore.Query.Accept(reescritor);
                if (reescritor.Mudou)
                    interceptionContext.Result = new DbQueryCommandTree(arvore.MetadataWorkspace, arvore.DataSpace, consulta, false, arvore.UseDatabaseNullSemantics);
            }

            private sealed class Reescritor : DefaultExpressionVisitor
            {
                public bool Mudou { get; private set; }

                public override DbExpression Visit(DbCastExpression expression)
                {
                    var argumento = VisitExpression(expression.Argument);
                    if (!EhTexto(expression.ResultType) || EhTexto(argumento.ResultType))
                        return argumento == expression.Argument ? expression : argumento.CastTo(expression.ResultType);

                    Mudou = true;
                    var funcao = EdmFunction.Create("TO_TEXT", "CodeFirstDatabaseSchema", DataSpace.SSpace,
                        new EdmFunctionPayload
                        {
                            IsComposable = true,
                            IsBuiltIn = true,
                            StoreFunctionName = "TO_TEXT",
                            Parameters = new[] { FunctionParameter.Create("valor", argumento.ResultType.EdmType, ParameterMode.In) },
                            ReturnParameters = new[] { FunctionParameter.Create("ReturnValue", expression.ResultType.EdmType, ParameterMode.ReturnValue) }
                        }, null);
                    return funcao.Invoke(argumento);
                }

                public override DbExpression Visit(DbFunctionExpression expression)
                {
                    // DateTime.Now: the provider writes STRFTIME(..., 'now'), which is UTC (and so it
                    // writes a store GETDATE() too); LOCAL_NOW() is local time, as SQL Server's
                    // GETDATE() and as the values the program writes.
                    if (expression.Function.NamespaceName == "Edm" && expression.Function.Name == "CurrentDateTime"
                        && expression.Arguments.Count == 0)
                    {
                        Mudou = true;
                        return EdmFunction.Create("LOCAL_NOW", "CodeFirstDatabaseSchema", DataSpace.SSpace,
                            new EdmFunctionPayload
                            {
                                IsComposable = true,
                                IsBuiltIn = true,
                                IsNiladic = false,
                                StoreFunctionName = "LOCAL_NOW",
                                Parameters = new FunctionParameter[0],
                                ReturnParameters = new[] { FunctionParameter.Create("ReturnValue", expression.ResultType.EdmType, ParameterMode.ReturnValue) }
                            }, null).Invoke();
                    }
                    return base.Visit(expression);
                }

                private static bool EhTexto(TypeUsage tipo) =>
                    tipo.EdmType is PrimitiveType primitivo && primitivo.PrimitiveTypeKind == PrimitiveTypeKind.String;
            }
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
