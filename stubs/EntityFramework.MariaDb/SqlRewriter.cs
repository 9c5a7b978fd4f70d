// Stand-in for an Entity Framework 6 provider for MariaDB/MySQL (none is served here); hands the wire protocol to MySqlConnector.
//
// Rewrites the T-SQL that EF6's own SQL Server generator emits into SQL that MariaDB 10.11 accepts:
// [names] -> `names`, [dbo]. dropped, N'..' -> '..' (backslashes doubled), TOP (n) -> LIMIT n,
// statements separated by ';', INSERT -> INSERT INTO, DELETE -> DELETE FROM, scope_identity() / @@ROWCOUNT ->
// LAST_INSERT_ID() / ROW_COUNT(), CAST(.. AS bit) -> CAST(.. AS SIGNED): only what the site's own queries need.
// It works on tokens, so text inside string literals is never touched.
using System;
using System.Collections.Generic;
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
                else if (c == '[')
                {
                    i = s.IndexOf(']', start) + 1;
                    list.Add(new Tok(Kind.Ident, s.Substring(start + 1, i - start - 2)));
                }
                else if (char.IsLetterOrDigit(c) || c == '_' || c == '@')
                {
                    i++;
                    while (i < n && (char.IsLetterOrDigit(s[i]) || s[i] == '_' || s[i] == '@')) i++;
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
                bool stmt = false;
                for (int i = start; i < end; i++)
                {
                    var t = _t[i];
                    switch (t.Kind)
                    {
                        case Kind.Space: sb.Append(t.Text); continue;
                        case Kind.Str: sb.Append('\'').Append(t.Text.Replace("\\", "\\\\")).Append('\''); break;
                        case Kind.Ident:
                            if (string.Equals(t.Text, "dbo", StringComparison.OrdinalIgnoreCase) && IsSym(i + 1, ".")) { i++; continue; }
                            sb.Append('`').Append(t.Text).Append('`');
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
                            if (w == "TOP" && IsSym(nx, "("))
                            {
                                int close = Match(nx);
                                limit = Scope(nx + 1, close, false).Trim();
                                i = close;
                                continue;
                            }
                            if (w == "SELECT" || w == "INSERT" || w == "UPDATE" || w == "DELETE")
                            {
                                if (batch && stmt)
                                {
                                    Flush(sb, ref limit);
                                    sb.Append(";\n");
                                }
                                stmt = true;
                                sb.Append(t.Text);
                                if (w == "INSERT" && !IsWord(nx, "INTO")) sb.Append(" INTO");
                                if (w == "DELETE" && !IsWord(nx, "FROM")) sb.Append(" FROM");
                                break;
                            }
                            if (w == "SCOPE_IDENTITY" && IsSym(nx, "(") && IsSym(Next(nx, end), ")"))
                            {
                                sb.Append("LAST_INSERT_ID()");
                                i = Next(nx, end);
                                break;
                            }
                            if (w == "@@ROWCOUNT") { sb.Append("ROW_COUNT()"); break; }
                            if (w == "CAST" && IsSym(nx, "("))
                            {
                                int close = Match(nx);
                                sb.Append(Cast(nx, close));
                                i = close;
                                break;
                            }
                            sb.Append(t.Text);
                            break;
                        }
                    }
                }
                Flush(sb, ref limit);
                return sb.ToString();
            }

            private static void Flush(StringBuilder sb, ref string limit)
            {
                if (limit == null) return;
                int trail = sb.Length;
                while (trail > 0 && char.IsWhiteSpace(sb[trail - 1])) trail--;
                string tail = sb.ToString(trail, sb.Length - trail);
                sb.Length = trail;
                sb.Append(" LIMIT ").Append(limit);
                sb.Append(tail.Length == 0 ? " " : tail);
                limit = null;
            }

            // CAST ( expr AS type ): the last top-level AS separates the type.
            private string Cast(int open, int close)
            {
                int asAt = -1;
                for (int i = open + 1; i < close; i++)
                {
                    if (IsSym(i, "(")) i = Match(i);
                    else if (IsWord(i, "AS")) asAt = i;
                }
                string type = Raw(asAt + 1, close);
                // MariaDB has no CAST(.. AS bit); EF casts its boolean constants that way.
                return "CAST(" + Scope(open + 1, asAt, false).Trim() + " AS " + (type.Equals("bit", StringComparison.OrdinalIgnoreCase) ? "SIGNED" : type) + ")";
            }
        }
    }
}
