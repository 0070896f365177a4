// Stands in for SQL Server: rewrites T-SQL expressions and queries into SQLite text with bound variables.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace SqlServerStandIn
{
    sealed class Var { public object Value; }

    /// <summary>Parameters of one procedure call or sp_executesql.</summary>
    sealed class Scope
    {
        public readonly Dictionary<string, Var> Vars = new Dictionary<string, Var>(StringComparer.OrdinalIgnoreCase);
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
            { "ISNULL", "ifnull" },
        };
        static readonly string[] SystemViews = { "sys.databases", "sysobjects", "sysdatabases", "INFORMATION_SCHEMA.TABLES" };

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
                // SQL Server resolves three- and four-part names in other databases. This stub
                // accepts only the current catalog, master or tempdb, or no catalog at all, and
                // raises 50000 for any other.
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
            List<string> parts = Chain(t, ref j);
            return parts[parts.Count - 1];
        }

        /// <summary>Rewrites tokens [a, b) of a T-SQL statement or expression into SQLite text.</summary>
        public string Tr(List<Tok> t, int a, int b, Ctx c)
        {
            var sb = new StringBuilder();
            for (int i = a; i < b; i++)
            {
                Tok k = t[i];
                Tok next = i + 1 < b ? t[i + 1] : null;
                switch (k.Kind)
                {
                    case K.Str: sb.Append(Quote(k.Text)); break;
                    case K.Var: sb.Append(VarRef(k, c)); break;
                    case K.Num: case K.Sym: sb.Append(k.Text); break;
                    default:
                        if (k.Kind == K.Word && next != null && next.Sym("(") && Function(t, ref i, b, c, sb)) break;
                        // SQL Server runs TOP, but this stub rejects any statement that contains
                        // the word TOP with error 50000.
                        if (k.Is("TOP")) throw new SqlError(50000, "The SQL Server stand-in does not run TOP.");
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
            return sb.ToString();
        }

        string VarRef(Tok k, Ctx c)
        {
            string v = k.Text;
            if (v.StartsWith("@@"))
            {
                if (v.Equals("@@TRANCOUNT", StringComparison.OrdinalIgnoreCase)) return "0";   // the stand-in keeps no open transaction
                // SQL Server answers many @@ functions. This stub knows only @@TRANCOUNT and
                // raises 50000 for every other one.
                throw new SqlError(50000, "The SQL Server stand-in does not know " + v + ".");
            }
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
                case "OBJECT_ID":
                    // SQL Server evaluates OBJECT_ID when the query runs. This stub evaluates the
                    // first argument once, while it translates, and writes the resulting id or
                    // NULL into the SQLite text as a literal.
                    object id = ObjectId(Convert.ToString(Eval(t, args[0], args[1] - 1, c.Sc)));
                    sb.Append(id == null ? "NULL" : Convert.ToString(id));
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

        /// <summary>A type name as SQLite keeps it: lower case, (max) as (-1).</summary>
        public static string TypeText(List<Tok> t, int a, int b)
        {
            var sb = new StringBuilder();
            for (int j = a; j < b; j++) sb.Append(t[j].Is("max") ? "-1" : t[j].Text.ToLowerInvariant()).Append(t[j].IsName && j + 1 < b && t[j + 1].IsName ? " " : "");
            return sb.ToString();
        }
    }
}
