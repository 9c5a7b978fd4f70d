// Stand-in for an Entity Framework 6 provider for MariaDB/MySQL (none is served here); hands the wire protocol to MySqlConnector.
//
// Rewrites the T-SQL that EF6's own SQL Server generator emits into SQL that MariaDB 10.11 accepts:
// [names] -> `names`, [dbo]. dropped, N'..' -> '..' (backslashes doubled), TOP (n) -> LIMIT n,
// statements separated by ';', INSERT -> INSERT INTO, DELETE -> DELETE FROM, scope_identity() / @@ROWCOUNT ->
// LAST_INSERT_ID() / ROW_COUNT(), CAST types mapped, CONVERT/DATEPART and a few functions renamed.
// It works on tokens, so text inside string literals is never touched.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace EntityFramework.MariaDb
{
    internal static class SqlRewriter
    {
        private enum Kind { Space, Word, Ident, Str, Other }

        private struct Tok
        {
            public Kind Kind;
            public string Text; // Word/Other/Space: as written; Ident: unquoted name; Str: body with '' kept
            public Tok(Kind kind, string text) { Kind = kind; Text = text; }
        }

        // Functions without arguments: NAME ( ) -> replacement.
        private static readonly Dictionary<string, string> NoArgFunctions = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "SCOPE_IDENTITY", "LAST_INSERT_ID()" }, { "GETDATE", "NOW()" }, { "SYSDATETIME", "NOW(6)" },
            { "GETUTCDATE", "UTC_TIMESTAMP()" }, { "SYSUTCDATETIME", "UTC_TIMESTAMP(6)" }, { "NEWID", "UUID()" },
        };

        private static readonly Dictionary<string, string> Renames = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "@@ROWCOUNT", "ROW_COUNT()" }, { "@@IDENTITY", "LAST_INSERT_ID()" }, { "CHARINDEX", "LOCATE" },
            { "LEN", "CHAR_LENGTH" }, { "DATALENGTH", "LENGTH" }, { "COUNT_BIG", "COUNT" }, { "ISNULL", "IFNULL" },
        };

        public static string Rewrite(string tsql)
        {
            var toks = Tokenize(tsql);
            return new Emitter(toks).Scope(0, toks.Count, true).Trim();
        }

        private static List<Tok> Tokenize(string s)
        {
            var list = new List<Tok>();
            int i = 0, n = s.Length;
            while (i < n)
            {
                char c = s[i];
                int start = i;
                if (char.IsWhiteSpace(c))
                {
                    while (i < n && char.IsWhiteSpace(s[i])) i++;
                    list.Add(new Tok(Kind.Space, s.Substring(start, i - start)));
                }
                else if (c == '\'' || ((c == 'N' || c == 'n') && i + 1 < n && s[i + 1] == '\''))
                {
                    if (c != '\'') i++;
                    var sb = new StringBuilder();
                    i++;
                    while (i < n)
                    {
                        if (s[i] == '\'')
                        {
                            if (i + 1 < n && s[i + 1] == '\'') { sb.Append("''"); i += 2; continue; }
                            i++;
                            break;
                        }
                        sb.Append(s[i++]);
                    }
                    list.Add(new Tok(Kind.Str, sb.ToString()));
                }
                else if (c == '[' || c == '"' || c == '`')
                {
                    char close = c == '[' ? ']' : c;
                    var sb = new StringBuilder();
                    i++;
                    while (i < n)
                    {
                        if (s[i] == close)
                        {
                            if (i + 1 < n && s[i + 1] == close) { sb.Append(close); i += 2; continue; }
                            i++;
                            break;
                        }
                        sb.Append(s[i++]);
                    }
                    list.Add(new Tok(Kind.Ident, sb.ToString()));
                }
                else if (c == '-' && i + 1 < n && s[i + 1] == '-')
                {
                    while (i < n && s[i] != '\n') i++;
                    list.Add(new Tok(Kind.Space, " "));
                }
                else if (c == '/' && i + 1 < n && s[i + 1] == '*')
                {
                    int end = s.IndexOf("*/", i + 2, StringComparison.Ordinal);
                    i = end < 0 ? n : end + 2;
                    list.Add(new Tok(Kind.Space, " "));
                }
                else if (char.IsLetterOrDigit(c) || c == '_' || c == '@' || c == '#')
                {
                    i++;
                    while (i < n && (char.IsLetterOrDigit(s[i]) || s[i] == '_' || s[i] == '@' || s[i] == '#' || s[i] == '$'
                                     || (s[i] == '.' && char.IsDigit(s[start]) ))) i++;
                    list.Add(new Tok(Kind.Word, s.Substring(start, i - start)));
                }
                else
                {
                    i++;
                    list.Add(new Tok(Kind.Other, c.ToString()));
                }
            }
            return list;
        }

        private sealed class Emitter
        {
            private readonly List<Tok> _t;
            public Emitter(List<Tok> toks) { _t = toks; }

            private bool IsWord(int i, string w) { return i >= 0 && i < _t.Count && _t[i].Kind == Kind.Word && string.Equals(_t[i].Text, w, StringComparison.OrdinalIgnoreCase); }
            private bool IsSym(int i, string s) { return i >= 0 && i < _t.Count && _t[i].Kind == Kind.Other && _t[i].Text == s; }

            private int Next(int i, int end)
            {
                for (i++; i < end; i++) if (_t[i].Kind != Kind.Space) return i;
                return end;
            }

            private int Match(int open)
            {
                int depth = 0;
                for (int i = open; i < _t.Count; i++)
                {
                    if (IsSym(i, "(")) depth++;
                    else if (IsSym(i, ")") && --depth == 0) return i;
                }
                throw new InvalidOperationException("Unbalanced parentheses in generated SQL.");
            }

            // Indexes of the top-level commas between open and close (exclusive), plus close.
            private List<int> Args(int open, int close)
            {
                var cuts = new List<int>();
                for (int i = open + 1; i < close; i++)
                {
                    if (IsSym(i, "(")) i = Match(i);
                    else if (IsSym(i, ",")) cuts.Add(i);
                }
                cuts.Add(close);
                return cuts;
            }

            private string Raw(int start, int end)
            {
                var sb = new StringBuilder();
                for (int i = start; i < end; i++) sb.Append(_t[i].Kind == Kind.Space ? " " : _t[i].Text);
                return sb.ToString().Trim();
            }

            // Emits tokens [start, end) as one scope: the whole batch or the inside of one pair of parentheses.
            public string Scope(int start, int end, bool batch)
            {
                var sb = new StringBuilder();
                string limit = null;
                int selectAt = -1, lastSig = -1;
                bool inSetOp = false, stmt = false;
                for (int i = start; i < end; i++)
                {
                    var t = _t[i];
                    switch (t.Kind)
                    {
                        case Kind.Space: sb.Append(t.Text); continue;
                        case Kind.Str: sb.Append('\'').Append(t.Text.Replace("\\", "\\\\")).Append('\''); break;
                        case Kind.Ident:
                            if (string.Equals(t.Text, "dbo", StringComparison.OrdinalIgnoreCase) && IsSym(i + 1, ".")) { i++; continue; }
                            sb.Append('`').Append(t.Text.Replace("`", "``")).Append('`');
                            break;
                        case Kind.Other:
                            if (t.Text == "(")
                            {
                                int close = Match(i);
                                sb.Append('(').Append(Scope(i + 1, close, false)).Append(')');
                                i = close;
                            }
                            else sb.Append(t.Text);
                            break;
                        default:
                        {
                            string w = t.Text.ToUpperInvariant();
                            int nx = Next(i, end);
                            string rep;
                            if (w == "APPLY")
                                throw new NotSupportedException("MariaDB has no CROSS/OUTER APPLY (EF emits it e.g. for FirstOrDefault() inside Select); rewrite the LINQ query, e.g. with Include or two queries.");
                            if (w == "TOP")
                            {
                                if (IsSym(nx, "(")) { int close = Match(nx); limit = Scope(nx + 1, close, false).Trim(); i = close; }
                                else { limit = _t[nx].Text; i = nx; }
                                if (IsWord(Next(i, end), "PERCENT")) throw new NotSupportedException("TOP ... PERCENT");
                                continue;
                            }
                            if (w == "UNION" || w == "EXCEPT" || w == "INTERSECT")
                            {
                                inSetOp = true;
                                Flush(sb, ref limit, selectAt, true);
                                sb.Append(t.Text);
                                break;
                            }
                            if (w == "SELECT" || w == "INSERT" || w == "UPDATE" || w == "DELETE" || w == "DECLARE")
                            {
                                bool continuesSetOp = lastSig >= 0 && (IsWord(lastSig, "UNION") || IsWord(lastSig, "ALL") || IsWord(lastSig, "EXCEPT") || IsWord(lastSig, "INTERSECT") || IsWord(lastSig, "DISTINCT"));
                                if (batch && stmt && !continuesSetOp)
                                {
                                    Flush(sb, ref limit, selectAt, inSetOp);
                                    inSetOp = false;
                                    sb.Append(";\n");
                                }
                                stmt = true;
                                if (w == "SELECT") selectAt = sb.Length;
                                sb.Append(t.Text);
                                if (w == "INSERT" && !IsWord(nx, "INTO")) sb.Append(" INTO");
                                if (w == "DELETE" && !IsWord(nx, "FROM")) sb.Append(" FROM");
                                break;
                            }
                            if (NoArgFunctions.TryGetValue(w, out rep) && IsSym(nx, "(") && IsSym(Next(nx, end), ")"))
                            {
                                sb.Append(rep);
                                i = Next(nx, end);
                                break;
                            }
                            if (w == "LIKE" && nx < end && _t[nx].Kind == Kind.Str && !IsWord(Next(nx, end), "ESCAPE"))
                            {
                                // Without ESCAPE, MariaDB's LIKE treats '\' as its escape character; T-SQL has none.
                                sb.Append(t.Text).Append(" '").Append(_t[nx].Text.Replace("\\", "\\\\\\\\")).Append('\'');
                                i = nx;
                                break;
                            }
                            if (Renames.TryGetValue(w, out rep)) { sb.Append(rep); break; }
                            if ((w == "CAST" || w == "CONVERT" || w == "DATEPART") && IsSym(nx, "("))
                            {
                                int close = Match(nx);
                                sb.Append(Function(w, nx, close));
                                i = close;
                                break;
                            }
                            sb.Append(t.Text);
                            break;
                        }
                    }
                    lastSig = i;
                }
                Flush(sb, ref limit, selectAt, inSetOp);
                return sb.ToString();
            }

            private static void Flush(StringBuilder sb, ref string limit, int selectAt, bool wrap)
            {
                if (limit == null) return;
                int trail = sb.Length;
                while (trail > 0 && char.IsWhiteSpace(sb[trail - 1])) trail--;
                string tail = sb.ToString(trail, sb.Length - trail);
                sb.Length = trail;
                sb.Append(" LIMIT ").Append(limit);
                if (wrap && selectAt >= 0) { sb.Insert(selectAt, "("); sb.Append(')'); }
                sb.Append(tail.Length == 0 ? " " : tail);
                limit = null;
            }

            private string Function(string name, int open, int close)
            {
                var cuts = Args(open, close);
                if (name == "CAST")
                {
                    // CAST ( expr AS type ): the last top-level AS separates the type.
                    int asAt = -1;
                    for (int i = open + 1; i < close; i++)
                    {
                        if (IsSym(i, "(")) i = Match(i);
                        else if (IsWord(i, "AS")) asAt = i;
                    }
                    if (asAt < 0) return "CAST(" + Scope(open + 1, close, false) + ")";
                    return "CAST(" + Scope(open + 1, asAt, false).Trim() + " AS " + MapType(Raw(asAt + 1, close)) + ")";
                }
                if (name == "CONVERT" && cuts.Count >= 2)
                {
                    // CONVERT ( type, expr [, style] )
                    return "CAST(" + Scope(cuts[0] + 1, cuts[1], false).Trim() + " AS " + MapType(Raw(open + 1, cuts[0])) + ")";
                }
                if (name == "DATEPART" && cuts.Count == 2)
                {
                    string part = Raw(open + 1, cuts[0]).ToLowerInvariant();
                    string expr = Scope(cuts[0] + 1, cuts[1], false).Trim();
                    switch (part)
                    {
                        case "year": case "quarter": case "month": case "day": case "hour": case "minute": case "second": case "week":
                            return "EXTRACT(" + part.ToUpperInvariant() + " FROM " + expr + ")";
                        case "dayofyear": return "DAYOFYEAR(" + expr + ")";
                        case "weekday": return "DAYOFWEEK(" + expr + ")";
                        case "millisecond": return "(MICROSECOND(" + expr + ") DIV 1000)";
                    }
                }
                return name + "(" + Scope(open + 1, close, false) + ")";
            }
        }

        private static string MapType(string type)
        {
            string t = type.Replace(" ", "").ToLowerInvariant();
            string size = null;
            int p = t.IndexOf('(');
            if (p >= 0) { size = t.Substring(p); t = t.Substring(0, p); }
            switch (t)
            {
                case "bit": case "tinyint": case "smallint": case "int": case "bigint": return "SIGNED";
                case "char": case "nchar": case "varchar": case "nvarchar": case "text": case "ntext": case "xml":
                    int len;
                    return size != null && int.TryParse(size.Trim('(', ')'), NumberStyles.None, CultureInfo.InvariantCulture, out len) ? "CHAR(" + len + ")" : "CHAR";
                case "datetime": case "datetime2": case "smalldatetime": case "datetimeoffset": return "DATETIME(6)";
                case "date": return "DATE";
                case "time": return "TIME(6)";
                case "decimal": case "numeric": return "DECIMAL" + (size ?? "(18,0)");
                case "money": case "smallmoney": return "DECIMAL(19,4)";
                case "float": return "DOUBLE";
                case "real": return "FLOAT";
                case "uniqueidentifier": return "CHAR(36)";
                case "binary": case "varbinary": case "image": case "timestamp": case "rowversion": return "BINARY";
                default: return type;
            }
        }
    }
}
