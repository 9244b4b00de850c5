// Part of the SQL Server stand-in: turns the T-SQL forms that the project sends into PostgreSQL.
// Only those forms: [bracket] names, N'..' literals, 'a'+b concatenation, TOP (n), and a procedure
// called by name (alone, "[dbo].[X] @a, @b" or "exec [X] @P=@v"), which becomes SELECT * FROM x(...).
// Names are case-insensitive, as on SQL Server: the schema's objects are unquoted (lower case).
using System.Text;
using System.Text.RegularExpressions;

namespace SqlServerStandIn
{
    public static class SqlTranslator
    {
        static readonly HashSet<string> Keywords = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "select", "insert", "update", "delete", "with", "begin", "commit", "rollback", "set", "declare",
            "create", "drop", "alter", "values", "if", "truncate", "merge"
        };

        public static string Translate(string sql)
        {
            var text = Rewrite(sql).Trim().TrimEnd(';');
            var call = Regex.Match(text, @"^(?:exec(?:ute)?\s+)?(""?[A-Za-z_]\w*""?(?:\.""?[A-Za-z_]\w*""?)?)(\s+.*)?$",
                RegexOptions.Singleline | RegexOptions.IgnoreCase);
            if (call.Success && !Keywords.Contains(call.Groups[1].Value.Trim('"')))
            {
                var args = call.Groups[2].Value.Trim();
                var list = args.Length == 0 ? new List<string>() : args.Split(',').Select(a =>
                {
                    var named = Regex.Match(a.Trim(), @"^@(\w+)\s*=\s*(.+)$", RegexOptions.Singleline);
                    return named.Success ? named.Groups[1].Value.ToLowerInvariant() + " => " + named.Groups[2].Value.Trim() : a.Trim();
                }).ToList();
                return "SELECT * FROM " + call.Groups[1].Value.ToLowerInvariant() + "(" + string.Join(", ", list) + ")";
            }
            return Top(text);
        }

        // A procedure called by RPC: its parameters by name; a NULL goes as a literal, which fits any type.
        public static string ProcedureCall(string name, List<Parameter> parameters)
        {
            var args = parameters.Select(p => p.Name.TrimStart('@').ToLowerInvariant() + " => " + (p.Value == null ? "NULL" : "@" + p.Name.TrimStart('@')));
            return "SELECT * FROM " + Rewrite(name).ToLowerInvariant() + "(" + string.Join(", ", args) + ")";
        }

        // Brackets, N'' and + between literals, outside string literals.
        static string Rewrite(string sql)
        {
            var sb = new StringBuilder();
            int i = 0;
            while (i < sql.Length)
            {
                char c = sql[i];
                if (c == '\'')
                {
                    int end = i + 1;
                    while (end < sql.Length && !(sql[end] == '\'' && (end + 1 >= sql.Length || sql[end + 1] != '\'')))
                        end += sql[end] == '\'' ? 2 : 1;
                    var literal = sql.Substring(i, Math.Min(end + 1, sql.Length) - i);
                    var before = sb.ToString().TrimEnd();
                    if (before.EndsWith("+")) { sb.Length = before.Length - 1; sb.Append("||"); }
                    sb.Append(literal);
                    i = end + 1;
                    var rest = sql.Substring(Math.Min(i, sql.Length)).TrimStart();
                    if (rest.StartsWith("+")) { sb.Append("||"); i = sql.IndexOf('+', i) + 1; }
                }
                else if (c == '[')
                {
                    int end = sql.IndexOf(']', i);
                    sb.Append('"').Append(sql.Substring(i + 1, end - i - 1).ToLowerInvariant()).Append('"');
                    i = end + 1;
                }
                else if ((c == 'N' || c == 'n') && i + 1 < sql.Length && sql[i + 1] == '\'' && (i == 0 || !char.IsLetterOrDigit(sql[i - 1]) && sql[i - 1] != '_'))
                    i++;
                else
                {
                    sb.Append(c);
                    i++;
                }
            }
            return sb.ToString();
        }

        // SELECT TOP (n) ... becomes SELECT ... LIMIT n, at the end of the enclosing parentheses.
        static string Top(string sql)
        {
            var matches = Regex.Matches(sql, @"\bTOP\s*\(\s*(\d+)\s*\)", RegexOptions.IgnoreCase).Cast<Match>().Reverse();
            foreach (var m in matches)
            {
                int depth = 0, end = sql.Length;
                for (int j = m.Index + m.Length; j < sql.Length; j++)
                {
                    if (sql[j] == '(') depth++;
                    else if (sql[j] == ')' && depth-- == 0) { end = j; break; }
                }
                sql = sql.Substring(0, end) + " LIMIT " + m.Groups[1].Value + sql.Substring(end);
                sql = sql.Remove(m.Index, m.Length);
            }
            return sql;
        }
    }
}
