// Stands in for SQL Server: rewrites T-SQL expressions and queries into SQLite text with bound variables.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace SqlServerStandIn
{
    sealed class Var { public string Type; public object Value; }

    /// <summary>Variables of a batch or of one procedure call.</summary>
    sealed class Scope
    {
        public readonly Dictionary<string, Var> Vars = new Dictionary<string, Var>(StringComparer.OrdinalIgnoreCase);
        public readonly HashSet<string> TableVars = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        public bool InProc; public string Proc = "";
    }

    /// <summary>One SQLite statement being built: the parameters its variables became.</summary>
    sealed class Ctx
    {
        public Scope Sc; public readonly Dictionary<string, object> Params = new Dictionary<string, object>();
        public Ctx(Scope sc) { Sc = sc; }
        public string Param(object v) { string n = "@p" + Params.Count; Params[n] = v; return n; }
    }

    sealed partial class Session
    {
        static readonly Dictionary<string, string> Renamed = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "ISNULL", "ifnull" }, { "LEFT", "t_left" }, { "RIGHT", "t_right" }, { "SUBSTRING", "substr" }, { "COUNT_BIG", "count" },
            { "SCOPE_IDENTITY", "last_insert_rowid" }, { "SYSDATETIME", "getdate" }, { "CEILING", "ceil" }, { "ATN2", "atan2" },
        };
        static readonly HashSet<string> StringFuncs = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        { "LTRIM", "RTRIM", "TRIM", "UPPER", "LOWER", "REPLACE", "SUBSTRING", "LEFT", "RIGHT", "DB_NAME", "NEWID", "CHAR", "NCHAR", "SPACE", "REPLICATE", "STR" };
        static readonly HashSet<string> Breakers = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "AND", "OR", "NOT", "WHEN", "THEN", "ELSE", "END", "AS", "FROM", "WHERE", "SELECT", "SET", "ON", "IS", "IN", "LIKE", "BETWEEN",
            "ORDER", "GROUP", "BY", "HAVING", "VALUES", "CASE", "JOIN", "UNION", "RETURN", "PRINT", "INTO",
        };
        static readonly HashSet<string> Hints = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        { "NOLOCK", "ROWLOCK", "TABLOCK", "TABLOCKX", "UPDLOCK", "HOLDLOCK", "READPAST", "READUNCOMMITTED", "READCOMMITTED", "XLOCK", "PAGLOCK", "SERIALIZABLE", "INDEX", "NOWAIT" };
        static readonly string[] SystemViews = { "sys.databases", "sys.objects", "sys.tables", "sysobjects", "sysdatabases", "INFORMATION_SCHEMA.TABLES", "INFORMATION_SCHEMA.COLUMNS" };

        static int Close(List<Tok> t, int open)
        {
            for (int d = 0, j = open; j < t.Count; j++)
            {
                if (t[j].Sym("(")) d++;
                else if (t[j].Sym(")") && --d == 0) return j;
            }
            throw Parser.Syntax(t[open]);
        }

        /// <summary>Indexes of tokens [a, b) split at commas outside parentheses: the starts of the pieces, plus b.</summary>
        public static List<int> Split(List<Tok> t, int a, int b)
        {
            var r = new List<int> { a };
            for (int j = a, d = 0; j < b; j++)
            {
                if (t[j].Sym("(")) d++; else if (t[j].Sym(")")) d--;
                else if (d == 0 && t[j].Sym(",")) r.Add(j + 1);
            }
            r.Add(b + 1);
            return r;
        }

        public static string Quote(string s) { return "'" + s.Replace("'", "''") + "'"; }
        public static string Ident(string name) { return name.Contains(']') ? "\"" + name.Replace("\"", "\"\"") + "\"" : "[" + name + "]"; }

        /// <summary>A multi-part name at t[j]: its parts with dbo and the current, master or tempdb catalog dropped.</summary>
        public List<string> Chain(List<Tok> t, ref int j)
        {
            var parts = new List<string>();
            while (true)
            {
                if (j < t.Count && t[j].IsName) parts.Add(t[j++].Text); else parts.Add("");
                if (j < t.Count && t[j].Sym(".")) j++; else break;
            }
            if (parts.Count > 2 || parts.Contains(""))
            {
                string cat = parts[0];
                if (cat.Length > 0 && !cat.Equals(Catalog, StringComparison.OrdinalIgnoreCase) && !cat.Equals("master", StringComparison.OrdinalIgnoreCase) && !cat.Equals("tempdb", StringComparison.OrdinalIgnoreCase))
                    throw new SqlError(50000, "The SQL Server stand-in reads only the current catalog, not " + string.Join(".", parts) + ".");
                parts.RemoveAt(0);
            }
            if (parts.Count > 1 && parts[0].Equals("dbo", StringComparison.OrdinalIgnoreCase)) parts.RemoveAt(0);
            parts.RemoveAll(p => p.Length == 0);
            if (parts.Count == 0) throw Parser.Syntax(t[Math.Min(j, t.Count - 1)]);
            return parts;
        }

        /// <summary>The name of a table, view, procedure or index at t[j] (its last part).</summary>
        public string Name(List<Tok> t, ref int j)
        {
            if (j < t.Count && t[j].Kind == K.Var) return t[j++].Text;
            List<string> parts = Chain(t, ref j);
            return parts[parts.Count - 1];
        }

        /// <summary>Rewrites tokens [a, b) of a T-SQL statement or expression into SQLite text.</summary>
        public string Tr(List<Tok> t, int a, int b, Ctx c)
        {
            var sb = new StringBuilder();
            HashSet<int> concat = Concat(t, a, b, c.Sc);
            var limits = new Stack<KeyValuePair<int, string>>();
            int depth = 0;
            for (int i = a; i < b; i++)
            {
                Tok k = t[i];
                Tok next = i + 1 < b ? t[i + 1] : null;
                switch (k.Kind)
                {
                    case K.Str: sb.Append(Quote(k.Text)); break;
                    case K.Num: sb.Append(k.Text.StartsWith("0x", StringComparison.OrdinalIgnoreCase) ? "X'" + k.Text.Substring(2) + "'" : k.Text); break;
                    case K.Var: sb.Append(VarRef(k, c)); break;
                    case K.Sym:
                        if (k.Text == "(") depth++;
                        if (k.Text == ")")
                        {
                            while (limits.Count > 0 && limits.Peek().Key == depth) sb.Append(" LIMIT " + limits.Pop().Value);
                            depth--;
                        }
                        sb.Append(k.Text == "+" && concat.Contains(i) ? "||" : k.Text == "!=" ? "<>" : k.Text);
                        break;
                    default:
                        if (k.Kind == K.Word && next != null && next.Sym("(") && Function(t, ref i, b, c, sb)) break;
                        if (k.Is("TOP") && i > a && (t[i - 1].Is("SELECT") || t[i - 1].Is("DISTINCT") || t[i - 1].Is("ALL")))
                        {
                            int e;
                            if (next != null && next.Sym("(")) e = Close(t, i + 1) + 1; else e = i + 2;
                            string lim = Tr(t, i + 1, e, c); i = e - 1;
                            if (i + 1 < b && (t[i + 1].Is("PERCENT") || t[i + 1].Is("WITH")))
                                throw new SqlError(50000, "The SQL Server stand-in does not run TOP ... " + (t[i + 1].Is("WITH") ? "WITH TIES" : "PERCENT") + ".");
                            limits.Push(new KeyValuePair<int, string>(depth, lim));
                            break;
                        }
                        if (k.Is("CURRENT_TIMESTAMP")) { sb.Append("getdate()"); break; }
                        if (k.Is("WITH") && next != null && next.Sym("(") && i + 2 < b && Hints.Contains(t[i + 2].Text)) { i = Close(t, i + 1); continue; }
                        if (k.Is("COLLATE") && next != null) { sb.Append(next.Text.IndexOf("_CS", StringComparison.OrdinalIgnoreCase) >= 0 ? "COLLATE BINARY" : "COLLATE NOCASE"); i++; break; }
                        if (k.Kind == K.Word && !(next != null && next.Sym(".")) && !k.Text.StartsWith("#") && !SystemViews.Contains(k.Text, StringComparer.OrdinalIgnoreCase)) { sb.Append(k.Text); break; }
                        int j = i;
                        List<string> parts = Chain(t, ref j);
                        if (j < b && t[j].Sym("*") && t[j - 1].Sym(".")) { parts.Add("*"); j++; }
                        i = j - 1;
                        string whole = string.Join(".", parts);
                        string view = SystemViews.FirstOrDefault(v => v.Equals(whole, StringComparison.OrdinalIgnoreCase));
                        if (view != null) { if (view.Contains("databases")) RefreshDatabases(); sb.Append(Ident(view)); }
                        else sb.Append(string.Join(".", parts.Select(p => p == "*" ? p : Ident(p))));
                        break;
                }
                sb.Append(' ');
            }
            while (limits.Count > 0) sb.Append(" LIMIT " + limits.Pop().Value);
            return sb.ToString();
        }

        string VarRef(Tok k, Ctx c)
        {
            string v = k.Text;
            if (v.StartsWith("@@"))
            {
                switch (v.ToUpperInvariant())
                {
                    case "@@IDENTITY": return "last_insert_rowid()";
                    case "@@ROWCOUNT": return c.Param(rowCount);
                    case "@@TRANCOUNT": return c.Param((long)tranDepth);
                    case "@@ERROR": case "@@FETCH_STATUS": return "0";
                    case "@@SPID": return c.Param((long)(51 + Id));
                    case "@@VERSION": return c.Param("Microsoft SQL Server (stand-in over SQLite)");
                    case "@@SERVERNAME": case "@@SERVICENAME": return c.Param("localhost");
                }
                throw new SqlError(50000, "The SQL Server stand-in does not know " + v + ".");
            }
            if (c.Sc.TableVars.Contains(v)) return Ident(v);
            Var x;
            if (c.Sc.Vars.TryGetValue(v, out x)) return c.Param(x.Value);
            throw new SqlError(137, "Must declare the scalar variable \"" + v + "\".");
        }

        /// <summary>T-SQL functions SQLite lacks or names otherwise; false leaves the word as it is.</summary>
        bool Function(List<Tok> t, ref int i, int b, Ctx c, StringBuilder sb)
        {
            string name = t[i].Text.ToUpperInvariant();
            int open = i + 1, close = Close(t, open);
            List<int> args = Split(t, open + 1, close);
            switch (name)
            {
                case "CONVERT":
                case "CAST":
                    int asAt = -1;
                    for (int j = open + 1, d = 0; j < close; j++) { if (t[j].Sym("(")) d++; else if (t[j].Sym(")")) d--; else if (d == 0 && t[j].Is("AS")) asAt = j; }
                    if (name == "CONVERT" && args.Count < 3) throw Parser.Syntax(t[close]);
                    string expr = name == "CAST" ? Tr(t, open + 1, asAt, c) : Tr(t, args[1], args[2] - 1, c);
                    string type = name == "CAST" ? TypeText(t, asAt + 1, close) : TypeText(t, args[0], args[1] - 1);
                    sb.Append(CastTo(expr, type));
                    break;
                case "OBJECT_ID":
                    object n = Literal(t, args[0], args[1] - 1, c.Sc);
                    string kind = args.Count > 2 ? Convert.ToString(Literal(t, args[1], args[2] - 1, c.Sc)) : null;
                    object id = ObjectId(Convert.ToString(n), kind);
                    sb.Append(id == null ? "NULL" : Convert.ToString(id));
                    break;
                case "DATEADD": case "DATEDIFF": case "DATEPART": case "DATENAME":
                    sb.Append(name.ToLowerInvariant() + "(" + Quote(t[open + 1].Text) + (args.Count > 2 ? ", " + Tr(t, args[1], close, c) : "") + ")");
                    break;
                default:
                    string to;
                    if (!Renamed.TryGetValue(name, out to)) return false;
                    sb.Append(to + "(" + Tr(t, open + 1, close, c) + ")");
                    break;
            }
            i = close;
            return true;
        }

        object Literal(List<Tok> t, int a, int b, Scope sc)
        {
            if (b - a == 1 && t[a].Kind == K.Str) return t[a].Text;
            return Eval(t, a, b, sc);
        }

        /// <summary>A type name as SQLite keeps it: lower case, (max) as (-1).</summary>
        public static string TypeText(List<Tok> t, int a, int b)
        {
            var sb = new StringBuilder();
            for (int j = a; j < b; j++) sb.Append(t[j].Is("max") ? "-1" : t[j].Text.ToLowerInvariant()).Append(t[j].IsName && j + 1 < b && t[j + 1].IsName ? " " : "");
            return sb.ToString();
        }

        static string CastTo(string expr, string type)
        {
            string d = type.ToLowerInvariant();
            if (d.Contains("date") || d.Contains("time")) return "t_datetime(" + expr + ")";
            if (d.StartsWith("uniqueidentifier")) return "t_guid(" + expr + ")";
            if (d.StartsWith("bit")) return "(CAST(" + expr + " AS INTEGER) <> 0)";
            if (d.Contains("int")) return "t_int(" + expr + ")";
            if (d.Contains("char") || d.Contains("text") || d.StartsWith("sysname") || d.StartsWith("xml")) return "t_str(" + expr + ")";
            if (d.Contains("binary") || d.StartsWith("image")) return "CAST(" + expr + " AS BLOB)";
            return "t_real(" + expr + ")";
        }

        /// <summary>'+' signs that join strings: a chain of '+' with a string literal, string variable or string function in it.</summary>
        HashSet<int> Concat(List<Tok> t, int a, int b, Scope sc)
        {
            var result = new HashSet<int>();
            var stack = new Stack<KeyValuePair<List<int>, bool>>();
            var plus = new List<int>(); bool str = false;
            for (int i = a; i < b; i++)
            {
                Tok k = t[i];
                if (k.Sym("(")) { stack.Push(new KeyValuePair<List<int>, bool>(plus, str)); plus = new List<int>(); str = false; }
                else if (k.Sym(")") && stack.Count > 0) { if (str) result.UnionWith(plus); var p = stack.Pop(); plus = p.Key; str = p.Value; }
                else if (k.Sym("+")) { plus.Add(i); str |= IsString(t, i - 1, sc, a) || IsString(t, i + 1, sc, a); }
                else if ((k.Kind == K.Sym && !k.Sym(".") && !k.Sym("-") && !k.Sym("*") && !k.Sym("/") && !k.Sym("%")) || (k.Kind == K.Word && Breakers.Contains(k.Text)))
                { if (str) result.UnionWith(plus); plus = new List<int>(); str = false; }
            }
            if (str) result.UnionWith(plus);
            return result;
        }

        bool IsString(List<Tok> t, int j, Scope sc, int a)
        {
            if (j < a || j >= t.Count) return false;
            Tok k = t[j];
            if (k.Kind == K.Str) return true;
            Var v;
            if (k.Kind == K.Var && sc.Vars.TryGetValue(k.Text, out v)) return v.Value is string || (v.Type != null && v.Type.Contains("char"));
            int open = -1;
            if (k.Sym(")")) for (int d = 0, x = j; x >= a; x--) { if (t[x].Sym(")")) d++; else if (t[x].Sym("(") && --d == 0) { open = x; break; } }
            else if (k.Kind == K.Word && j + 1 < t.Count && t[j + 1].Sym("(")) open = j + 1;
            if (open < 1) return false;
            Tok f = t[open - 1];
            if (StringFuncs.Contains(f.Text)) return true;
            if (f.Is("CAST") || f.Is("CONVERT") || f.Is("ISNULL") || f.Is("COALESCE"))
                for (int x = open + 1; x < t.Count && !t[x].Sym(")"); x++) if (t[x].Kind == K.Str || (t[x].Kind == K.Word && t[x].Text.ToLowerInvariant().Contains("char"))) return true;
            return false;
        }
    }
}
