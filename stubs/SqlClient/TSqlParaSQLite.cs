// Stand-in for SQL Server's T-SQL dialect, part of the System.Data.SqlClient stand-in over SQLite:
// rewrites the T-SQL forms the program's own SQL uses into SQLite's dialect, and nothing more:
//   TOP n / TOP (n)                      -> LIMIT n at the end of that SELECT
//   (NOLOCK), WITH (NOLOCK)              -> removed
//   a + 'text', 'text' + a               -> a || 'text'
//   dbo.Split(text, sep)                 -> (SELECT value AS Item FROM json_each(SPLIT_JSON(text, sep)))
//   INSERT INTO t (cols) (SELECT ...)    -> INSERT INTO t (cols) SELECT ...
//   DELETE t WHERE ...                   -> DELETE FROM t WHERE ...
//   UPDATE a SET ... FROM t a JOIN ...   -> UPDATE t AS a SET ... WHERE a.rowid IN (SELECT a.rowid FROM t a JOIN ...)
//   statements not separated by ';'      -> separated
//   EXEC PROC_x arg, ...                 -> a call of the body in db/procs (run by SqlCommand)
//   GETDATE()                            -> the statement's local time, read once per statement
// CHARINDEX is a SQL function registered by BancoDeDados; int = nvarchar comparisons
// work through SQLite's column affinity.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using selsalio.infraestrutura.Persistencia.EF;

namespace System.Data.SqlClient
{
    internal static class TSqlParaSQLite
    {
        internal sealed class Parte
        {
            /// <summary>SQLite text, when this is not a procedure call.</summary>
            public string Sql;
            /// <summary>Name of the procedure an EXEC calls.</summary>
            public string Procedimento;
            /// <summary>The EXEC's arguments, as written.</summary>
            public List<string> Argumentos = new List<string>();
        }

        private enum Tipo { Espaco, Palavra, Texto, Numero, Parametro, Identificador, Simbolo }

        private sealed class Token
        {
            public Tipo Tipo;
            public string Texto;
            public Token(Tipo tipo, string texto) { Tipo = tipo; Texto = texto; }
            public bool Eh(string palavra) => Tipo == Tipo.Palavra && string.Equals(Texto, palavra, StringComparison.OrdinalIgnoreCase);
            public bool EhSimbolo(string simbolo) => Tipo == Tipo.Simbolo && Texto == simbolo;
            public override string ToString() => Texto;
        }

        private static readonly HashSet<string> InicioDeComando =
            new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "INSERT", "UPDATE", "DELETE", "EXEC", "EXECUTE" };

        private static readonly HashSet<string> PalavrasDoFrom = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "JOIN", "INNER", "LEFT", "RIGHT", "FULL", "OUTER", "CROSS", "ON", "WHERE", "GROUP", "ORDER",
            "HAVING", "UNION", "EXCEPT", "INTERSECT", "WITH", "AS", "SET"
        };

        public static List<Parte> Traduzir(string tsql)
        {
            var partes = new List<Parte>();
            foreach (var comando in SepararComandos(Tokenizar(tsql ?? string.Empty)))
            {
                var tokens = RemoverNoLock(comando);
                tokens = ConcatenarTextos(tokens);
                tokens = TraduzirSplit(tokens);
                tokens = FixarGetDate(tokens);

                var primeiro = tokens.FirstOrDefault(t => t.Tipo != Tipo.Espaco);
                if (primeiro == null) continue;

                if (primeiro.Eh("EXEC") || primeiro.Eh("EXECUTE"))
                {
                    partes.Add(ChamadaDeProcedimento(tokens));
                    continue;
                }
                if (primeiro.Eh("DELETE")) tokens = CompletarDelete(tokens);
                if (primeiro.Eh("INSERT")) tokens = DesembrulharInsertSelect(tokens);
                if (primeiro.Eh("UPDATE")) tokens = TraduzirUpdateFrom(tokens);
                tokens = TraduzirTop(tokens);

                partes.Add(new Parte { Sql = Texto(tokens).Trim() });
            }
            return partes;
        }

        // ---- tokens ------------------------------------------------------------------------------

        private static List<Token> Tokenizar(string sql)
        {
            var tokens = new List<Token>();
            var i = 0;
            while (i < sql.Length)
            {
                var c = sql[i];
                var inicio = i;
                if (char.IsWhiteSpace(c))
                {
                    while (i < sql.Length && char.IsWhiteSpace(sql[i])) i++;
                    tokens.Add(new Token(Tipo.Espaco, sql.Substring(inicio, i - inicio)));
                }
                else if (c == '-' && Proximo(sql, i) == '-')
                {
                    while (i < sql.Length && sql[i] != '\n') i++;
                    tokens.Add(new Token(Tipo.Espaco, sql.Substring(inicio, i - inicio)));
                }
                else if (c == '/' && Proximo(sql, i) == '*')
                {
                    var fim = sql.IndexOf("*/", i + 2, StringComparison.Ordinal);
                    i = fim < 0 ? sql.Length : fim + 2;
                    tokens.Add(new Token(Tipo.Espaco, sql.Substring(inicio, i - inicio)));
                }
                else if (c == '\'' || ((c == 'N' || c == 'n') && Proximo(sql, i) == '\''))
                {
                    if (c != '\'') i++;
                    i++;
                    while (i < sql.Length)
                    {
                        if (sql[i] == '\'' && Proximo(sql, i) == '\'') i += 2;
                        else if (sql[i] == '\'') { i++; break; }
                        else i++;
                    }
                    var literal = sql.Substring(inicio, i - inicio);
                    tokens.Add(new Token(Tipo.Texto, c == '\'' ? literal : literal.Substring(1)));
                }
                else if (c == '[' || c == '"')
                {
                    var fecha = c == '[' ? ']' : '"';
                    // A bracketed name ends at the first ']', so T-SQL's ']]' escape inside
                    // brackets does not stay within one identifier token.
                    var fim = sql.IndexOf(fecha, i + 1);
                    i = fim < 0 ? sql.Length : fim + 1;
                    tokens.Add(new Token(Tipo.Identificador, sql.Substring(inicio, i - inicio)));
                }
                else if (c == '@')
                {
                    i++;
                    while (i < sql.Length && (char.IsLetterOrDigit(sql[i]) || sql[i] == '_' || sql[i] == '@' || sql[i] == '#' || sql[i] == '$')) i++;
                    tokens.Add(new Token(Tipo.Parametro, sql.Substring(inicio, i - inicio)));
                }
                else if (char.IsDigit(c) || (c == '.' && char.IsDigit(Proximo(sql, i))))
                {
                    while (i < sql.Length && (char.IsDigit(sql[i]) || sql[i] == '.')) i++;
                    tokens.Add(new Token(Tipo.Numero, sql.Substring(inicio, i - inicio)));
                }
                else if (char.IsLetter(c) || c == '_' || c == '#')
                {
                    while (i < sql.Length && (char.IsLetterOrDigit(sql[i]) || sql[i] == '_' || sql[i] == '#' || sql[i] == '$')) i++;
                    tokens.Add(new Token(Tipo.Palavra, sql.Substring(inicio, i - inicio)));
                }
                else
                {
                    var dois = i + 1 < sql.Length ? sql.Substring(i, 2) : null;
                    if (dois == "<>" || dois == "<=" || dois == ">=" || dois == "!=" || dois == "||")
                        i += 2;
                    else
                        i++;
                    tokens.Add(new Token(Tipo.Simbolo, sql.Substring(inicio, i - inicio)));
                }
            }
            return tokens;
        }

        private static char Proximo(string sql, int i) => i + 1 < sql.Length ? sql[i + 1] : '\0';

        private static string Texto(IEnumerable<Token> tokens)
        {
            var texto = new StringBuilder();
            foreach (var t in tokens) texto.Append(t.Texto);
            return texto.ToString();
        }

        private static int ProximoSignificativo(List<Token> tokens, int depois)
        {
            for (var i = depois + 1; i < tokens.Count; i++)
                if (tokens[i].Tipo != Tipo.Espaco) return i;
            return -1;
        }

        private static int AnteriorSignificativo(List<Token> tokens, int antes)
        {
            for (var i = antes - 1; i >= 0; i--)
                if (tokens[i].Tipo != Tipo.Espaco) return i;
            return -1;
        }

        /// <summary>Index of the ')' closing the '(' at <paramref name="abre"/>.</summary>
        private static int Fechamento(List<Token> tokens, int abre)
        {
            var nivel = 0;
            for (var i = abre; i < tokens.Count; i++)
            {
                if (tokens[i].EhSimbolo("(")) nivel++;
                else if (tokens[i].EhSimbolo(")") && --nivel == 0) return i;
            }
            return -1;
        }

        private static Token Espaco() => new Token(Tipo.Espaco, " ");

        // ---- statements --------------------------------------------------------------------------

        /// <summary>T-SQL needs no ';' between statements: a new one starts at INSERT/UPDATE/DELETE/EXEC.</summary>
        private static IEnumerable<List<Token>> SepararComandos(List<Token> tokens)
        {
            var atual = new List<Token>();
            var nivel = 0;
            foreach (var t in tokens)
            {
                if (t.EhSimbolo("(")) nivel++;
                else if (t.EhSimbolo(")")) nivel--;

                if (nivel == 0 && t.EhSimbolo(";"))
                {
                    yield return atual;
                    atual = new List<Token>();
                    continue;
                }
                // SELECT does not start a new statement here, so UPDATE t SET x = 1 SELECT x FROM
                // t stays one statement, while T-SQL runs it as two.
                if (nivel == 0 && t.Tipo == Tipo.Palavra && InicioDeComando.Contains(t.Texto)
                    && atual.Any(x => x.Tipo != Tipo.Espaco))
                {
                    yield return atual;
                    atual = new List<Token>();
                }
                atual.Add(t);
            }
            yield return atual;
        }

        private static List<Token> RemoverNoLock(List<Token> tokens)
        {
            var resultado = new List<Token>(tokens);
            for (var i = 0; i < resultado.Count; i++)
            {
                if (!resultado[i].EhSimbolo("(")) continue;
                var nolock = ProximoSignificativo(resultado, i);
                if (nolock < 0 || !resultado[nolock].Eh("NOLOCK")) continue;
                var fecha = ProximoSignificativo(resultado, nolock);
                if (fecha < 0 || !resultado[fecha].EhSimbolo(")")) continue;

                var inicio = i;
                var with = AnteriorSignificativo(resultado, i);
                if (with >= 0 && resultado[with].Eh("WITH")) inicio = with;
                resultado.RemoveRange(inicio, fecha - inicio + 1);
                resultado.Insert(inicio, Espaco());
                i = inicio;
            }
            return resultado;
        }

        /// <summary>'+' next to a string literal is concatenation.</summary>
        private static List<Token> ConcatenarTextos(List<Token> tokens)
        {
            var resultado = new List<Token>(tokens);
            for (var i = 0; i < resultado.Count; i++)
            {
                if (!resultado[i].EhSimbolo("+")) continue;
                var antes = AnteriorSignificativo(resultado, i);
                var depois = ProximoSignificativo(resultado, i);
                // Only a '+' beside a string literal becomes '||'; a '+' between two text columns
                // or parameters stays '+', which SQLite reads as numeric addition, while SQL
                // Server concatenates strings there.
                if ((antes >= 0 && resultado[antes].Tipo == Tipo.Texto) || (depois >= 0 && resultado[depois].Tipo == Tipo.Texto))
                    resultado[i] = new Token(Tipo.Simbolo, "||");
            }
            return resultado;
        }

        /// <summary>SQL Server reads GETDATE() once per statement: every row gets the same time.</summary>
        private static List<Token> FixarGetDate(List<Token> tokens)
        {
            // The time goes in as a quoted text literal in BancoDeDados.Data's form, where SQL
            // Server's GETDATE() yields a datetime value; each statement of a batch reads the
            // clock anew.
            var agora = new Token(Tipo.Texto, "'" + BancoDeDados.Data(DateTime.Now) + "'");
            var resultado = new List<Token>(tokens);
            for (var i = 0; i < resultado.Count; i++)
            {
                if (!resultado[i].Eh("GETDATE")) continue;
                var abre = ProximoSignificativo(resultado, i);
                var fecha = abre < 0 ? -1 : ProximoSignificativo(resultado, abre);
                if (fecha < 0 || !resultado[abre].EhSimbolo("(") || !resultado[fecha].EhSimbolo(")")) continue;
                resultado.RemoveRange(i, fecha - i + 1);
                resultado.Insert(i, agora);
            }
            return resultado;
        }

        /// <summary>dbo.Split(text, sep), a table-valued function with column Item.</summary>
        private static List<Token> TraduzirSplit(List<Token> tokens)
        {
            var resultado = new List<Token>(tokens);
            for (var i = 0; i < resultado.Count; i++)
            {
                if (!resultado[i].Eh("dbo")) continue;
                var ponto = ProximoSignificativo(resultado, i);
                if (ponto < 0 || !resultado[ponto].EhSimbolo(".")) continue;
                var nome = ProximoSignificativo(resultado, ponto);
                if (nome < 0 || !resultado[nome].Eh("Split")) continue;
                var abre = ProximoSignificativo(resultado, nome);
                if (abre < 0 || !resultado[abre].EhSimbolo("(")) continue;
                var fecha = Fechamento(resultado, abre);
                if (fecha < 0) continue;

                var argumentos = resultado.GetRange(abre + 1, fecha - abre - 1);
                var novo = Tokenizar("(SELECT value AS Item FROM json_each(SPLIT_JSON(");
                novo.AddRange(argumentos);
                novo.AddRange(Tokenizar(")))"));
                resultado.RemoveRange(i, fecha - i + 1);
                resultado.InsertRange(i, novo);
                i += novo.Count - 1;
            }
            return resultado;
        }

        private static Parte ChamadaDeProcedimento(List<Token> tokens)
        {
            var exec = ProximoSignificativo(tokens, -1);
            var nome = ProximoSignificativo(tokens, exec);
            if (nome < 0) throw new NotSupportedException("EXEC without a procedure name.");

            // dbo.PROC_x or [PROC_x]
            var fimDoNome = nome;
            var seguinte = ProximoSignificativo(tokens, fimDoNome);
            while (seguinte >= 0 && tokens[seguinte].EhSimbolo("."))
            {
                fimDoNome = ProximoSignificativo(tokens, seguinte);
                seguinte = ProximoSignificativo(tokens, fimDoNome);
            }
            // Only the last dotted part names the body file, so the schema in dbo.PROC_x is
            // dropped rather than resolved as SQL Server does.
            var procedimento = tokens[fimDoNome].Texto.Trim('[', ']', '"');

            var parte = new Parte { Procedimento = procedimento };
            var argumento = new List<Token>();
            var nivel = 0;
            // Arguments are split by top-level commas and kept as raw text, so EXEC PROC_x 1, N'a'
            // gives 1 and 'a'; named forms such as @id = 5 and OUTPUT, which T-SQL's EXEC accepts,
            // reach ValorDoArgumento unchanged, where @id = 5 is looked up as a parameter named
            // "id = 5".
            for (var i = fimDoNome + 1; i < tokens.Count; i++)
            {
                var t = tokens[i];
                if (t.EhSimbolo("(")) nivel++;
                else if (t.EhSimbolo(")")) nivel--;
                if (nivel == 0 && t.EhSimbolo(","))
                {
                    parte.Argumentos.Add(Texto(argumento).Trim());
                    argumento.Clear();
                    continue;
                }
                argumento.Add(t);
            }
            var ultimo = Texto(argumento).Trim();
            if (ultimo.Length > 0 || parte.Argumentos.Count > 0) parte.Argumentos.Add(ultimo);
            return parte;
        }

        private static List<Token> CompletarDelete(List<Token> tokens)
        {
            var delete = ProximoSignificativo(tokens, -1);
            var seguinte = ProximoSignificativo(tokens, delete);
            if (seguinte < 0 || tokens[seguinte].Eh("FROM")) return tokens;
            var resultado = new List<Token>(tokens);
            resultado.InsertRange(seguinte, new[] { new Token(Tipo.Palavra, "FROM"), Espaco() });
            return resultado;
        }

        /// <summary>INSERT INTO t (cols) (SELECT ...): SQLite takes the SELECT without parentheses.</summary>
        private static List<Token> DesembrulharInsertSelect(List<Token> tokens)
        {
            var i = ProximoSignificativo(tokens, -1);
            i = ProximoSignificativo(tokens, i);
            if (i >= 0 && tokens[i].Eh("INTO")) i = ProximoSignificativo(tokens, i);
            // the table name, possibly dotted
            i = ProximoSignificativo(tokens, i);
            while (i >= 0 && tokens[i].EhSimbolo("."))
                i = ProximoSignificativo(tokens, ProximoSignificativo(tokens, i));
            if (i < 0 || !tokens[i].EhSimbolo("(")) return tokens;

            var primeiroDentro = ProximoSignificativo(tokens, i);
            if (primeiroDentro >= 0 && !tokens[primeiroDentro].Eh("SELECT"))
            {
                // the column list
                i = ProximoSignificativo(tokens, Fechamento(tokens, i));
                if (i < 0 || !tokens[i].EhSimbolo("(")) return tokens;
                primeiroDentro = ProximoSignificativo(tokens, i);
                if (primeiroDentro < 0 || !tokens[primeiroDentro].Eh("SELECT")) return tokens;
            }

            var fecha = Fechamento(tokens, i);
            if (fecha < 0) return tokens;
            var resultado = new List<Token>(tokens);
            resultado[fecha] = Espaco();
            resultado[i] = Espaco();
            return resultado;
        }

        /// <summary>
        /// UPDATE alias SET ... FROM table alias JOIN ... WHERE ...: SQLite updates the table by
        /// name, so the FROM becomes a subquery choosing the rows.
        /// </summary>
        private static List<Token> TraduzirUpdateFrom(List<Token> tokens)
        {
            var update = ProximoSignificativo(tokens, -1);
            var alvo = ProximoSignificativo(tokens, update);
            var set = ProximoSignificativo(tokens, alvo);
            if (alvo < 0 || set < 0 || !tokens[set].Eh("SET")) return tokens;

            var from = -1;
            var nivel = 0;
            for (var i = set + 1; i < tokens.Count && from < 0; i++)
            {
                if (tokens[i].EhSimbolo("(")) nivel++;
                else if (tokens[i].EhSimbolo(")")) nivel--;
                else if (nivel == 0 && tokens[i].Eh("FROM")) from = i;
            }
            if (from < 0) return tokens;

            var nomeDoAlvo = tokens[alvo].Texto.Trim('[', ']', '"');
            var tabela = TabelaDoAlias(tokens, from, nomeDoAlvo);
            if (tabela == null) return tokens;

            // After the rewrite the SET list can read only the target table's columns, since the
            // joined tables move into the rowid subquery; T-SQL's UPDATE ... FROM lets it read
            // every table of the FROM, as in SET a.X = b.Y.
            var atribuicoes = RemoverQualificadores(tokens.GetRange(set + 1, from - set - 1));
            var sql = new StringBuilder()
                .Append("UPDATE ").Append(tabela).Append(" AS ").Append(tokens[alvo].Texto)
                .Append(" SET").Append(Texto(atribuicoes))
                .Append(" WHERE ").Append(tokens[alvo].Texto).Append(".rowid IN (SELECT ")
                .Append(tokens[alvo].Texto).Append(".rowid ")
                .Append(Texto(tokens.GetRange(from, tokens.Count - from)))
                .Append(")");
            return Tokenizar(sql.ToString());
        }

        /// <summary>The table named in the FROM whose alias (or name) is <paramref name="alias"/>.</summary>
        private static string TabelaDoAlias(List<Token> tokens, int from, string alias)
        {
            var nivel = 0;
            for (var i = from; i < tokens.Count; i++)
            {
                var t = tokens[i];
                if (t.EhSimbolo("(")) { nivel++; continue; }
                if (t.EhSimbolo(")")) { nivel--; continue; }
                if (nivel != 0 || !(t.Eh("FROM") || t.Eh("JOIN") || t.EhSimbolo(","))) continue;

                var nome = ProximoSignificativo(tokens, i);
                if (nome < 0 || !(tokens[nome].Tipo == Tipo.Palavra || tokens[nome].Tipo == Tipo.Identificador)) continue;
                var textoDoNome = tokens[nome].Texto;
                var fim = nome;
                var seguinte = ProximoSignificativo(tokens, fim);
                while (seguinte >= 0 && tokens[seguinte].EhSimbolo("."))
                {
                    fim = ProximoSignificativo(tokens, seguinte);
                    textoDoNome = tokens[fim].Texto;
                    seguinte = ProximoSignificativo(tokens, fim);
                }
                if (seguinte >= 0 && tokens[seguinte].Eh("AS")) seguinte = ProximoSignificativo(tokens, seguinte);
                var aliasDaTabela = seguinte >= 0
                    && (tokens[seguinte].Tipo == Tipo.Palavra || tokens[seguinte].Tipo == Tipo.Identificador)
                    && !PalavrasDoFrom.Contains(tokens[seguinte].Texto)
                    ? tokens[seguinte].Texto.Trim('[', ']', '"')
                    : textoDoNome.Trim('[', ']', '"');
                if (string.Equals(aliasDaTabela, alias, StringComparison.OrdinalIgnoreCase))
                    return textoDoNome;
            }
            return null;
        }

        /// <summary>SET a.Col = ... : SQLite names the column alone.</summary>
        private static List<Token> RemoverQualificadores(List<Token> atribuicoes)
        {
            var resultado = new List<Token>(atribuicoes);
            var inicioDoItem = true;
            var nivel = 0;
            for (var i = 0; i < resultado.Count; i++)
            {
                var t = resultado[i];
                if (t.EhSimbolo("(")) nivel++;
                else if (t.EhSimbolo(")")) nivel--;
                else if (nivel == 0 && t.EhSimbolo(",")) { inicioDoItem = true; continue; }
                if (t.Tipo == Tipo.Espaco) continue;
                if (inicioDoItem)
                {
                    var ponto = ProximoSignificativo(resultado, i);
                    if (ponto >= 0 && resultado[ponto].EhSimbolo("."))
                    {
                        resultado.RemoveRange(i, ponto - i + 1);
                        i--;
                        continue;
                    }
                    inicioDoItem = false;
                }
            }
            return resultado;
        }

        /// <summary>SELECT [DISTINCT] TOP n ... becomes SELECT [DISTINCT] ... LIMIT n.</summary>
        private static List<Token> TraduzirTop(List<Token> tokens)
        {
            var resultado = new List<Token>(tokens);
            for (var i = resultado.Count - 1; i >= 0; i--)
            {
                if (!resultado[i].Eh("SELECT")) continue;
                var top = ProximoSignificativo(resultado, i);
                if (top >= 0 && (resultado[top].Eh("DISTINCT") || resultado[top].Eh("ALL"))) top = ProximoSignificativo(resultado, top);
                // TOP n PERCENT and WITH TIES are not rewritten: only the count moves to LIMIT,
                // and the words after it stay in the select list.
                if (top < 0 || !resultado[top].Eh("TOP")) continue;

                var valor = ProximoSignificativo(resultado, top);
                if (valor < 0) continue;
                int fimDoValor;
                string limite;
                if (resultado[valor].EhSimbolo("("))
                {
                    fimDoValor = Fechamento(resultado, valor);
                    if (fimDoValor < 0) continue;
                    limite = Texto(resultado.GetRange(valor, fimDoValor - valor + 1));
                }
                else
                {
                    fimDoValor = valor;
                    limite = resultado[valor].Texto;
                }

                resultado.RemoveRange(top, fimDoValor - top + 1);
                resultado.Insert(top, Espaco());

                // The SELECT ends at the ')' that closes its parentheses, or with the statement.
                var fim = resultado.Count;
                var nivel = 0;
                for (var j = i + 1; j < resultado.Count; j++)
                {
                    if (resultado[j].EhSimbolo("(")) nivel++;
                    else if (resultado[j].EhSimbolo(")") && --nivel < 0) { fim = j; break; }
                }
                // LIMIT goes at the end of the enclosing statement or parentheses, so in SELECT
                // TOP 5 a FROM t UNION SELECT b FROM u it limits the whole union, where T-SQL's
                // TOP limits only the first SELECT.
                resultado.InsertRange(fim, new[] { Espaco(), new Token(Tipo.Palavra, "LIMIT"), Espaco(), new Token(Tipo.Numero, limite), Espaco() });
            }
            return resultado;
        }
    }
}
