// Stand-in for SQL Server under EF6: the framework's EF6 context, run on the SQLite file that
// BancoDeDados opens (see ConfiguracaoDoEF). Maps every non-abstract class deriving from
// Selsalio.Arquitetura.Model.BaseEntity in this assembly: table = [Table] or the class name
// (no pluralisation), key = [Key] properties, else Id, else (views) the columns that identify a row.
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.ModelConfiguration.Conventions;
using System.Linq;
using System.Reflection;
using Selsalio.Arquitetura.Model;

namespace selsalio.infraestrutura.Persistencia.EF
{
    [DbConfigurationType(typeof(ConfiguracaoDoEF))]
    public class Contexto : DbContext
    {
        static Contexto()
        {
            Database.SetInitializer<Contexto>(null);
        }

        /// <summary>Context over the database named by "SQLServerConn"; owns its connection.</summary>
        public Contexto() : this(BancoDeDados.AbrirConexao(), true)
        {
        }

        /// <param name="conexao">Normally one from <see cref="BancoDeDados.AbrirConexao"/>.</param>
        /// <param name="donoDaConexao">True: disposing the context disposes the connection.</param>
        public Contexto(DbConnection conexao, bool donoDaConexao) : base(conexao, donoDaConexao)
        {
        }

        /// <summary>The entity classes the model maps.</summary>
        private static List<Type> TiposMapeados()
        {
            Type[] todos;
            try { todos = typeof(Contexto).Assembly.GetTypes(); }
            catch (ReflectionTypeLoadException e) { todos = e.Types.Where(t => t != null).ToArray(); }
            return todos
                .Where(t => t.IsClass && !t.IsAbstract && !t.IsGenericTypeDefinition && typeof(BaseEntity).IsAssignableFrom(t))
                .OrderBy(t => t.FullName, StringComparer.Ordinal)
                .ToList();
        }

        /// <summary>
        /// EF's checks of the entities' annotations ([Required], [MaxLength]) answer as the
        /// framework's validation: one inconsistency per failed property, with EF's message.
        /// </summary>
        public override int SaveChanges()
        {
            try { return base.SaveChanges(); }
            catch (System.Data.Entity.Validation.DbEntityValidationException e)
            {
                throw new Selsalio.Arquitetura.Validation.ContextLgValidationException(e.EntityValidationErrors
                    .SelectMany(r => r.ValidationErrors)
                    .Select(v => new Selsalio.Arquitetura.Exceptions.ValidationException.LgValidationException(v.ErrorMessage)).ToList());
            }
        }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            modelBuilder.Conventions.Remove<PluralizingTableNameConvention>();
            modelBuilder.Conventions.Remove<PluralizingEntitySetNameConvention>();
            modelBuilder.Conventions.Remove<OneToManyCascadeDeleteConvention>();
            modelBuilder.Conventions.Remove<ManyToManyCascadeDeleteConvention>();
            modelBuilder.Conventions.Add(new FuncoesDoBanco());

            var mapeados = new HashSet<Type>(TiposMapeados());
            foreach (var tipo in mapeados)
                modelBuilder.RegisterEntityType(tipo);

            modelBuilder.Types().Where(mapeados.Contains).Configure(configuracao =>
            {
                var tipo = configuracao.ClrType;
                configuracao.HasKey(Chave(tipo));
                foreach (var propriedade in PropriedadesIgnoradas(tipo, mapeados))
                    configuracao.Ignore(propriedade);
            });
        }

        // ---- keys ------------------------------------------------------------------------------

        private static IEnumerable<PropertyInfo> Escalares(Type tipo)
        {
            // Most derived declaration first, so "new int Id" hides the base one.
            return tipo.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.GetIndexParameters().Length == 0 && p.CanRead && p.CanWrite && p.GetSetMethod(true) != null)
                .Where(p => !p.IsDefined(typeof(NotMappedAttribute), true) && EhEscalar(p.PropertyType))
                .GroupBy(p => p.Name)
                .Select(g => g.OrderByDescending(p => Profundidade(p.DeclaringType)).First())
                .OrderBy(p => Profundidade(p.DeclaringType))
                .ThenBy(p => p.MetadataToken);
        }

        private static int Profundidade(Type tipo)
        {
            var n = 0;
            for (var t = tipo; t != null; t = t.BaseType) n++;
            return n;
        }

        private static IEnumerable<string> Chave(Type tipo)
        {
            var escalares = Escalares(tipo).ToList();

            var marcadas = escalares.Where(p => p.IsDefined(typeof(KeyAttribute), true)
                    || BaseComKey(tipo, p.Name))
                .OrderBy(p => p.GetCustomAttribute<ColumnAttribute>(true)?.Order ?? int.MaxValue)
                .ThenBy(p => escalares.IndexOf(p))
                .Select(p => p.Name)
                .ToList();
            if (marcadas.Count > 0) return marcadas;

            var id = escalares.FirstOrDefault(p => string.Equals(p.Name, "Id", StringComparison.OrdinalIgnoreCase));
            if (id != null) return new[] { id.Name };

            // Views (VW_*) and other keyless rows: every non-nullable column, so that two rows are
            // never taken for the same entity; EF accepts no nullable key part.
            var obrigatorias = escalares.Where(p => !PodeSerNulo(p.PropertyType)).Select(p => p.Name).ToList();
            if (obrigatorias.Count > 0) return obrigatorias;
            return escalares.Take(1).Select(p => p.Name).ToList();
        }

        private static bool BaseComKey(Type tipo, string nome)
        {
            for (var t = tipo.BaseType; t != null && t != typeof(object); t = t.BaseType)
            {
                var p = t.GetProperty(nome, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (p != null && p.IsDefined(typeof(KeyAttribute), true)) return true;
            }
            return false;
        }

        private static bool PodeSerNulo(Type tipo) => !tipo.IsValueType || Nullable.GetUnderlyingType(tipo) != null;

        private static bool EhEscalar(Type tipo)
        {
            tipo = Nullable.GetUnderlyingType(tipo) ?? tipo;
            return tipo.IsPrimitive || tipo.IsEnum || tipo == typeof(string) || tipo == typeof(decimal)
                || tipo == typeof(DateTime) || tipo == typeof(DateTimeOffset) || tipo == typeof(TimeSpan)
                || tipo == typeof(Guid) || tipo == typeof(byte[]);
        }

        // ---- navigation properties -------------------------------------------------------------

        /// <summary>
        /// Navigation properties EF could map only by inventing a foreign key column the tables do
        /// not have: a reference kept only when a [ForeignKey] pairs it with a column, a collection
        /// only with [InverseProperty]; anything else that is not a scalar is left out.
        /// </summary>
        private static IEnumerable<string> PropriedadesIgnoradas(Type tipo, HashSet<Type> mapeados)
        {
            var propriedades = tipo.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.GetIndexParameters().Length == 0 && p.CanRead && p.CanWrite)
                .GroupBy(p => p.Name).Select(g => g.OrderByDescending(p => Profundidade(p.DeclaringType)).First())
                .ToList();

            foreach (var p in propriedades)
            {
                if (EhEscalar(p.PropertyType) || p.IsDefined(typeof(NotMappedAttribute), true)) continue;

                var elemento = TipoDoElemento(p.PropertyType);
                if (elemento != null)
                {
                    if (!(mapeados.Contains(elemento) && p.IsDefined(typeof(InversePropertyAttribute), true)))
                        yield return p.Name;
                    continue;
                }

                var pareada = p.IsDefined(typeof(ForeignKeyAttribute), true)
                    || propriedades.Any(q => string.Equals(q.GetCustomAttribute<ForeignKeyAttribute>(true)?.Name, p.Name, StringComparison.Ordinal));
                if (!(mapeados.Contains(p.PropertyType) && pareada))
                    yield return p.Name;
            }
        }

        private static Type TipoDoElemento(Type tipo)
        {
            if (tipo == typeof(string) || tipo == typeof(byte[])) return null;
            if (tipo.IsArray) return tipo.GetElementType();
            var enumeravel = tipo.IsGenericType && tipo.GetGenericTypeDefinition() == typeof(IEnumerable<>)
                ? tipo
                : tipo.GetInterfaces().FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>));
            return enumeravel?.GetGenericArguments()[0];
        }

        // ---- store functions -----------------------------------------------------------------------

        /// <summary>
        /// Declares PATINDEX(pattern, text) in the store model, so FuncoesDoBanco.PatIndex (a
        /// [DbFunction]) is translated to the SQL function BancoDeDados registers.
        /// </summary>
        private sealed class FuncoesDoBanco : IStoreModelConvention<EntityContainer>
        {
            public void Apply(EntityContainer item, DbModel model)
            {
                if (model.StoreModel.Functions.Any(f => f.Name == "PATINDEX")) return;

                EdmType Armazenado(PrimitiveTypeKind tipo) => model.ProviderManifest
                    .GetStoreType(TypeUsage.CreateDefaultTypeUsage(PrimitiveType.GetEdmPrimitiveType(tipo))).EdmType;

                var patIndex = EdmFunction.Create("PATINDEX", "CodeFirstDatabaseSchema", DataSpace.SSpace,
                    new EdmFunctionPayload
                    {
                        IsComposable = true,
                        IsBuiltIn = true,
                        IsNiladic = false,
                        StoreFunctionName = "PATINDEX",
                        ParameterTypeSemantics = ParameterTypeSemantics.AllowImplicitConversion,
                        Parameters = new[]
                        {
                            FunctionParameter.Create("pattern", Armazenado(PrimitiveTypeKind.String), ParameterMode.In),
                            FunctionParameter.Create("text", Armazenado(PrimitiveTypeKind.String), ParameterMode.In)
                        },
                        ReturnParameters = new[]
                        {
                            FunctionParameter.Create("ReturnValue", Armazenado(PrimitiveTypeKind.Int32), ParameterMode.ReturnValue)
                        }
                    }, null);
                model.StoreModel.AddItem(patIndex);
            }
        }
    }
}
