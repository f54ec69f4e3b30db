/*
 * Wraps an EF query so that every LINQ operator and execution passes through the rewriting visitor
 * first. FonteDeConsulta exposes ProvedorDeConsulta as its provider, and that provider rewrites
 * the expression, hands it to the EF provider and wraps the result again, so chained operators
 * keep going through the rewrite. ReescritorDeConsulta does the rewriting, BuscaDeParametros tells
 * it whether a subtree depends on lambda parameters, and FuncoesDoBanco supplies the PATINDEX
 * function that replaces SqlFunctions.PatIndex.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.SqlServer;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace Selsalio.Arquitetura.Specifications
{
    /// <summary>
    /// Fonte de consulta das especificações: repassa ao EF a LINQ escrita para o SQL Server,
    /// reescrevendo antes o que o EF não traduz (comparações de texto com StringComparison, que o
    /// banco já faz sem diferenciar maiúsculas, e SqlFunctions.PatIndex).
    /// </summary>
    internal class FonteDeConsulta<T> : IOrderedQueryable<T>
    {
        private readonly IQueryable<T> consulta;

        public FonteDeConsulta(IQueryable<T> consulta)
        {
            this.consulta = consulta;
            // Wrapping the inner provider is what keeps later Where, Select or OrderBy calls on
            // this source inside the rewrite.
            Provider = new ProvedorDeConsulta(consulta.Provider);
        }

        public Type ElementType => typeof(T);

        public Expression Expression => consulta.Expression;

        public IQueryProvider Provider { get; }

        /// <summary>
        /// Enumerates the inner query directly, because its expression was already rewritten when
        /// the provider built it.
        /// </summary>
        public IEnumerator<T> GetEnumerator() => consulta.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    internal class ProvedorDeConsulta : IQueryProvider
    {
        private readonly IQueryProvider provedor;

        public ProvedorDeConsulta(IQueryProvider provedor)
        {
            this.provedor = provedor;
        }

        public IQueryable CreateQuery(Expression expression)
        {
            // The expression type itself is added because GetInterfaces on the IQueryable<T>
            // interface type does not list that interface; First throws when no IQueryable<T> is
            // found.
            var tipo = expression.Type.GetInterfaces().Concat(new[] { expression.Type })
                .First(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IQueryable<>)).GetGenericArguments()[0];
            // Reflection dispatches to the generic overload so the non-generic path also rewrites
            // and rewraps.
            return (IQueryable)GetType().GetMethods().First(m => m.Name == nameof(CreateQuery) && m.IsGenericMethod)
                .MakeGenericMethod(tipo).Invoke(this, new object[] { expression });
        }

        public IQueryable<TElement> CreateQuery<TElement>(Expression expression)
        {
            return new FonteDeConsulta<TElement>(provedor.CreateQuery<TElement>(ReescritorDeConsulta.Reescreva(expression)));
        }

        /// <summary>
        /// Terminal operators such as Count, Any and FirstOrDefault arrive here, so they too run
        /// the rewritten tree.
        /// </summary>
        public object Execute(Expression expression) => provedor.Execute(ReescritorDeConsulta.Reescreva(expression));

        public TResult Execute<TResult>(Expression expression) => provedor.Execute<TResult>(ReescritorDeConsulta.Reescreva(expression));
    }

    internal class ReescritorDeConsulta : ExpressionVisitor
    {
        private static readonly MethodInfo PatIndexDoSqlServer = typeof(SqlFunctions).GetMethod(nameof(SqlFunctions.PatIndex));
        private static readonly MethodInfo PatIndexDoBanco = typeof(FuncoesDoBanco).GetMethod(nameof(FuncoesDoBanco.PatIndex));

        public static Expression Reescreva(Expression expression) => new ReescritorDeConsulta().Visit(expression);

        /// <summary>
        /// lista.Any(item => x.Campo == item), sobre uma lista da memória, vira lista.Contains(x.Campo):
        /// o EF a traduz por IN em vez de uma união de linhas que o SQLite não consegue aninhar.
        /// </summary>
        private static Expression ComoContains(Expression lista, LambdaExpression predicado)
        {
            // Gives up unless the predicate body is an equality and the list uses no lambda
            // parameter at all, which means it is a value from memory and not part of the query.
            if (predicado == null || !(predicado.Body is BinaryExpression igual) || igual.NodeType != ExpressionType.Equal || new BuscaDeParametros().Usa(lista))
                return null;
            var item = predicado.Parameters[0];
            // The item may be on either side: ids.Any(i => x.IdPessoa == i) and ids.Any(i => i ==
            // x.IdPessoa) both become ids.Contains(x.IdPessoa).
            var outro = igual.Left == item ? igual.Right : igual.Right == item ? igual.Left : null;
            // The other side must not mention the item, because the item's parameter no longer
            // exists after the rewrite.
            if (outro == null || new BuscaDeParametros(item).Usa(outro))
                return null;
            return Expression.Call(typeof(Enumerable), nameof(Enumerable.Contains), new[] { item.Type }, lista, outro);
        }

        protected override Expression VisitMethodCall(MethodCallExpression node)
        {
            var metodo = node.Method;
            if (metodo.DeclaringType == typeof(string) && metodo.Name == nameof(string.Equals))
            {
                var parametros = metodo.GetParameters();
                // The StringComparison argument is dropped, so x.Nome.Equals(n,
                // StringComparison.OrdinalIgnoreCase) becomes x.Nome == n; the operands are
                // visited first so rewrites nested inside them still apply.
                if (!metodo.IsStatic && parametros.Length == 2 && parametros[1].ParameterType == typeof(StringComparison))
                    return Expression.Equal(Visit(node.Object), Visit(node.Arguments[0]));
                if (metodo.IsStatic && parametros.Length == 3 && parametros[2].ParameterType == typeof(StringComparison))
                    return Expression.Equal(Visit(node.Arguments[0]), Visit(node.Arguments[1]));
            }
            if (metodo == PatIndexDoSqlServer)
                return Expression.Call(PatIndexDoBanco, Visit(node.Arguments[0]), Visit(node.Arguments[1]));
            // Only the two-argument Any, the one with a predicate, is a candidate; when
            // ComoContains returns null the call is visited normally.
            if (metodo.DeclaringType == typeof(Enumerable) && metodo.Name == nameof(Enumerable.Any) && node.Arguments.Count == 2)
            {
                var contem = ComoContains(node.Arguments[0], Visit(node.Arguments[1]) as LambdaExpression);
                if (contem != null)
                    return contem;
            }
            return base.VisitMethodCall(node);
        }
    }

    /// <summary>
    /// Diz se uma expressão usa algum parâmetro de lambda (ou o parâmetro dado).
    /// </summary>
    internal class BuscaDeParametros : ExpressionVisitor
    {
        private readonly ParameterExpression parametro;
        private bool usa;

        public BuscaDeParametros(ParameterExpression parametro = null)
        {
            this.parametro = parametro;
        }

        public bool Usa(Expression expressao)
        {
            // usa is never reset, so each check needs a fresh instance, and the callers create one
            // each time.
            Visit(expressao);
            return usa;
        }

        protected override Expression VisitParameter(ParameterExpression node)
        {
            // Without a given parameter, any parameter counts; once the flag is true, it stays
            // true.
            usa |= parametro == null || node == parametro;
            return node;
        }
    }

    /// <summary>
    /// Funções do banco que a LINQ das especificações usa; o contexto as declara no modelo do banco.
    /// </summary>
    public static class FuncoesDoBanco
    {
        /// <summary>
        /// EF maps calls to this method to the store function PATINDEX through this attribute, so
        /// the body runs only when the method is called outside a query.
        /// </summary>
        [DbFunction("CodeFirstDatabaseSchema", "PATINDEX")]
        public static int? PatIndex(string pattern, string target)
        {
            throw new NotSupportedException("Só pode ser usada em consultas do EF.");
        }
    }
}
