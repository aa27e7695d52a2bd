// Stand-in for SQL Server: rewrites only the T-SQL forms that the NorriTo SQL uses into SQLite.
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace SqlServerStandIn
{
    internal static class TSqlRewriter
    {
        private static readonly Regex Identity = new Regex(@"\bint\s+IDENTITY\s*\(\s*\d+\s*,\s*\d+\s*\)\s*(NOT\s+NULL\s+)?PRIMARY\s+KEY", RegexOptions.IgnoreCase);
        private static readonly Regex SelectIdentity = new Regex(@"(?<!;)\s+select\s+@@identity", RegexOptions.IgnoreCase);
        private static readonly Regex AtAtIdentity = new Regex(@"@@identity", RegexOptions.IgnoreCase);
        private static readonly Regex SchemaPrefix = new Regex(@"(\[\w+\]\.)?\[dbo\]\.", RegexOptions.IgnoreCase);
        private static readonly Regex BitTrue = new Regex(@"=\s*'true'", RegexOptions.IgnoreCase);
        private static readonly Regex StringPlus = new Regex(@"(?<='\s*)\+|\+(?=\s*')");
        private static readonly Regex Top = new Regex(@"\btop\s*(?:\(\s*(@\w+|\d+)\s*\)|(\d+))\s*", RegexOptions.IgnoreCase);
        private static readonly Regex Parameter = new Regex(@"(?<!@)@\w+");
        // AVG keeps its argument's type, as in SQL Server: the average of ints is an int.
        private static readonly Regex Avg = new Regex(@"\bAVG\s*\(((?:[^()]|\([^()]*\))*)\)", RegexOptions.IgnoreCase);

        /// <summary>
        /// The schema script: IDENTITY primary keys become SQLite's autoincrement keys.
        /// </summary>
        public static string Schema(string script)
        {
            return Identity.Replace(script, "INTEGER PRIMARY KEY AUTOINCREMENT");
        }

        /// <summary>
        /// Rewrites a batch and splits it into statements; parameter names are lower-cased.
        /// </summary>
        public static List<string> Statements(string batch)
        {
            string sql = SelectIdentity.Replace(batch, "; select @@identity");
            sql = AtAtIdentity.Replace(sql, "last_insert_rowid()");
            sql = SchemaPrefix.Replace(sql, "");
            sql = BitTrue.Replace(sql, "= 1");
            sql = StringPlus.Replace(sql, "||");
            sql = Avg.Replace(sql, "(SUM($1) / COUNT($1))");
            List<string> statements = new List<string>();
            StringBuilder current = new StringBuilder();
            bool quoted = false;
            foreach (char c in sql)
            {
                if (c == '\'') quoted = !quoted;
                if (c == ';' && !quoted)
                {
                    Add(statements, current.ToString());
                    current.Clear();
                }
                else current.Append(c);
            }
            Add(statements, current.ToString());
            return statements;
        }

        private static void Add(List<string> statements, string statement)
        {
            statement = statement.Trim();
            if (statement.Length == 0) return;
            Match top = Top.Match(statement);
            if (top.Success)
            {
                string limit = top.Groups[1].Success ? top.Groups[1].Value : top.Groups[2].Value;
                // Only the first TOP of a statement becomes a LIMIT, and it is added at the
                // statement's end, so a TOP inside a subquery limits the outer query instead,
                // unlike SQL Server.
                statement = statement.Remove(top.Index, top.Length) + " LIMIT " + limit;
            }
            statements.Add(Parameter.Replace(statement, m => m.Value.ToLowerInvariant()));
        }

        public static IEnumerable<string> ParameterNames(string statement)
        {
            HashSet<string> names = new HashSet<string>();
            foreach (Match m in Parameter.Matches(statement))
                if (names.Add(m.Value)) yield return m.Value;
        }
    }
}
