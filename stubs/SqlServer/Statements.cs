// Stands in for SQL Server: DDL (tables, indexes, views, procedures, databases), variables and EXEC.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace SqlServerStandIn
{
    sealed partial class Session
    {
        static bool IsTemp(string name) { return name.StartsWith("#") || name.StartsWith("@"); }

        void Create(Stmt s, Scope sc)
        {
            List<Tok> t = s.T; int j = 1;
            bool orAlter = t[j].Is("OR");
            if (orAlter) j += 2;
            switch (t[j].Text.ToUpperInvariant())
            {
                case "TABLE": j++; CreateTable(Name(t, ref j), t, j); break;
                case "UNIQUE": case "CLUSTERED": case "NONCLUSTERED": case "INDEX": CreateIndex(t, sc); break;
                case "VIEW": CreateView(t, j + 1, orAlter); break;
                case "PROC": case "PROCEDURE": CreateProc(s, j + 1, orAlter, false); break;
                case "DATABASE": j++; cats.Create(Name(t, ref j)); break;
                default: throw new SqlError(50000, "The SQL Server stand-in does not run CREATE " + t[j].Text.ToUpperInvariant() + ".");
            }
            Done(sc, 0, null);
        }

        void Alter(Stmt s, Scope sc)
        {
            List<Tok> t = s.T; int j = 2;
            switch (t[1].Text.ToUpperInvariant())
            {
                case "PROC": case "PROCEDURE": CreateProc(s, 2, true, true); break;
                case "VIEW": CreateView(t, 2, true); break;
                case "TABLE":
                    string table = Name(t, ref j);
                    if (t[j].Is("ADD"))
                    {
                        List<int> items = Split(t, j + 1, t.Count);
                        for (int x = 0; x + 1 < items.Count; x++)
                            NonQuery("ALTER TABLE " + Ident(table) + " ADD COLUMN " + ColumnDef(t, items[x], items[x + 1] - 1), null);
                    }
                    else if (t[j].Is("DROP") && t[j + 1].Is("COLUMN")) { j += 2; NonQuery("ALTER TABLE " + Ident(table) + " DROP COLUMN " + Ident(Name(t, ref j)), null); }
                    else throw new SqlError(50000, "The SQL Server stand-in runs ALTER TABLE only with ADD or DROP COLUMN.");
                    break;
                default: throw new SqlError(50000, "The SQL Server stand-in does not run ALTER " + t[1].Text.ToUpperInvariant() + ".");
            }
            Done(sc, 0, null);
        }

        void CreateTable(string name, List<Tok> t, int open)
        {
            if (!t[open].Sym("(")) throw Parser.Syntax(t[open]);
            List<int> items = Split(t, open + 1, Close(t, open));
            bool identity = t.Any(x => x.Is("IDENTITY"));
            var defs = new List<string>();
            for (int x = 0; x + 1 < items.Count; x++)
            {
                int a = items[x], b = items[x + 1] - 1;
                Tok f = t[a];
                if (f.Is("INDEX") || (identity && (f.Is("PRIMARY") || (f.Is("CONSTRAINT") && t[a + 2].Is("PRIMARY"))))) continue;
                defs.Add(f.Is("CONSTRAINT") || f.Is("PRIMARY") || f.Is("UNIQUE") || f.Is("FOREIGN") || f.Is("CHECK") ? Constraint(t, a, b) : ColumnDef(t, a, b));
            }
            NonQuery("CREATE " + (IsTemp(name) ? "TEMP TABLE " : "TABLE db.") + Ident(name) + " (" + string.Join(", ", defs) + ")", null);
        }

        /// <summary>One column of CREATE TABLE; IDENTITY becomes SQLite's INTEGER PRIMARY KEY AUTOINCREMENT, text columns compare without case.</summary>
        string ColumnDef(List<Tok> t, int a, int b)
        {
            int x = a + 1;
            if (x < b && t[x].Is("AS")) throw new SqlError(50000, "The SQL Server stand-in does not keep computed columns.");
            int ts = x++;
            if (x < b && t[x].Sym("(")) x = Close(t, x) + 1;
            string type = TypeText(t, ts, x);
            bool identity = false; var rest = new StringBuilder(); var c = new Ctx(new Scope());
            while (x < b)
            {
                Tok k = t[x];
                if (k.Is("IDENTITY")) { identity = true; x++; if (x < b && t[x].Sym("(")) x = Close(t, x) + 1; continue; }
                if (k.Is("COLLATE")) { x += 2; continue; }
                if (k.Is("ROWGUIDCOL") || k.Is("SPARSE") || k.Is("CLUSTERED") || k.Is("NONCLUSTERED")) { x++; continue; }
                if (identity && k.Is("PRIMARY")) { x += 2; continue; }
                if (k.Is("DEFAULT") || k.Is("CHECK"))
                {
                    int e = x + 1;
                    if (t[e].Sym("(")) e = Close(t, e) + 1;
                    else if (t[e].Sym("-") || t[e].Sym("+")) e += 2;
                    else if (e + 1 < b && t[e + 1].Sym("(")) e = Close(t, e + 1) + 1;
                    else e++;
                    rest.Append(" " + k.Text.ToUpperInvariant() + " (" + Tr(t, x + 1, e, c) + ")");
                    x = e; continue;
                }
                if (k.Is("REFERENCES")) { x++; rest.Append(" REFERENCES " + Ident(Name(t, ref x))); continue; }
                rest.Append(" " + Tr(t, x, x + 1, c)); x++;
            }
            if (identity) return Ident(t[a].Text) + " INTEGER PRIMARY KEY AUTOINCREMENT" + rest;
            bool text = type.Contains("char") || type.Contains("text") || type.StartsWith("uniqueidentifier") || type.StartsWith("sysname") || type.StartsWith("xml");
            return Ident(t[a].Text) + " " + type + (text ? " COLLATE NOCASE" : "") + rest;
        }

        string Constraint(List<Tok> t, int a, int b)
        {
            var sb = new StringBuilder(); var c = new Ctx(new Scope());
            for (int x = a; x < b; x++)
            {
                Tok k = t[x];
                if (k.Is("CLUSTERED") || k.Is("NONCLUSTERED")) continue;
                if (k.Is("WITH") && x + 1 < b && t[x + 1].Sym("(")) { x = Close(t, x + 1); continue; }
                if (k.Is("ON") && x + 1 < b && !t[x + 1].Is("DELETE") && !t[x + 1].Is("UPDATE")) break;
                if (k.Is("REFERENCES")) { x++; sb.Append(" REFERENCES " + Ident(Name(t, ref x))); x--; continue; }
                if (k.Is("CHECK")) { int e = Close(t, x + 1); sb.Append(" CHECK " + Tr(t, x + 1, e + 1, c)); x = e; continue; }
                sb.Append(" " + Tr(t, x, x + 1, c));
            }
            return sb.ToString();
        }

        void CreateIndex(List<Tok> t, Scope sc)
        {
            int j = 1; bool unique = false;
            for (; !t[j].Is("INDEX"); j++) unique |= t[j].Is("UNIQUE");
            j++; string ix = Name(t, ref j);
            if (!t[j++].Is("ON")) throw Parser.Syntax(t[j - 1]);
            string table = Name(t, ref j);
            int close = Close(t, j);
            var c = new Ctx(sc);
            string sql = "CREATE " + (unique ? "UNIQUE " : "") + "INDEX " + (IsTemp(table) ? "temp." : "db.") + Ident(table + "." + ix) + " ON " + Ident(table) + " (" + Tr(t, j + 1, close, c) + ")";
            int k = close + 1;
            if (k < t.Count && t[k].Is("INCLUDE")) k = Close(t, k + 1) + 1;
            if (k < t.Count && t[k].Is("WHERE"))
            {
                int e = k + 1; while (e < t.Count && !t[e].Is("WITH") && !t[e].Is("ON")) e++;
                sql += " WHERE " + Tr(t, k + 1, e, c);
            }
            NonQuery(sql, c);
        }

        void CreateView(List<Tok> t, int j, bool replace)
        {
            string name = Name(t, ref j);
            if (t[j].Is("WITH")) j += 2;
            if (!t[j].Is("AS")) throw Parser.Syntax(t[j]);
            var c = new Ctx(new Scope());
            string sql = Tr(t, j + 1, t.Count, c);
            if (replace) NonQuery("DROP VIEW IF EXISTS db." + Ident(name), null);
            NonQuery("CREATE VIEW db." + Ident(name) + " AS " + sql, c);
        }

        void CreateProc(Stmt s, int j, bool replace, bool mustExist)
        {
            string name = Name(s.T, ref j);
            ParseProc(s.Src);
            bool exists = Scalar("SELECT 1 FROM db.__procs WHERE name = @p0", With(name)) != null;
            if (!exists && ObjectId(name, null) != null || exists && !replace) throw new SqlError(2714, "There is already an object named '" + name + "' in the database.");
            if (!exists && mustExist) throw new SqlError(208, "Invalid object name '" + name + "'.");
            var c = new Ctx(null);
            NonQuery("INSERT OR REPLACE INTO db.__procs (name, def) VALUES (" + c.Param(name) + ", " + c.Param(s.Src) + ")", c);
        }

        /// <summary>A stored CREATE PROCEDURE text: its parameters and its body.</summary>
        List<ProcParam> ParseProc(string def, out List<Stmt> body)
        {
            List<Tok> t = Lexer.Lex(def); int j = 0;
            while (!t[j].Is("PROC") && !t[j].Is("PROCEDURE")) j++;
            j++; Name(t, ref j);
            bool paren = t[j].Sym("(");
            if (paren) j++;
            List<ProcParam> ps = Params(t, ref j);
            if (paren && !t[j++].Sym(")")) throw Parser.Syntax(t[j - 1]);
            if (t[j].Is("WITH")) while (!t[j].Is("AS")) j++;
            if (!t[j].Is("AS")) throw Parser.Syntax(t[j]);
            body = Parser.Parse(t, j + 1, def);
            return ps;
        }

        void ParseProc(string def) { List<Stmt> body; ParseProc(def, out body); }

        /// <summary>Parameter declarations: @name [AS] type [= default] [OUTPUT], separated by commas.</summary>
        static List<ProcParam> Params(List<Tok> t, ref int j)
        {
            var ps = new List<ProcParam>();
            while (j < t.Count && t[j].Kind == K.Var)
            {
                var p = new ProcParam { Name = t[j++].Text };
                if (t[j].Is("AS")) j++;
                int ts = j;
                for (; j < t.Count && !t[j].Sym(",") && !t[j].Sym("=") && !t[j].Sym(")") && !t[j].Is("OUTPUT") && !t[j].Is("OUT") && !t[j].Is("READONLY") && !t[j].Is("AS") && !t[j].Is("WITH"); j++)
                    if (t[j].Sym("(")) j = Close(t, j);
                p.Type = TypeText(t, ts, j);
                if (j < t.Count && t[j].Sym("="))
                {
                    int ds = ++j;
                    while (j < t.Count && !t[j].Sym(",") && !t[j].Sym(")") && !t[j].Is("OUTPUT") && !t[j].Is("OUT") && !t[j].Is("READONLY") && !t[j].Is("AS") && !t[j].Is("WITH")) j++;
                    p.Default = t.GetRange(ds, j - ds);
                }
                for (; j < t.Count && (t[j].Is("OUTPUT") || t[j].Is("OUT") || t[j].Is("READONLY")); j++) p.Output |= !t[j].Is("READONLY");
                ps.Add(p);
                if (j < t.Count && t[j].Sym(",")) j++;
            }
            return ps;
        }

        void Drop(List<Tok> t, Scope sc)
        {
            string what = t[1].Text.ToUpperInvariant(); int j = 2;
            bool ifExists = t[j].Is("IF") && t[j + 1].Is("EXISTS");
            if (ifExists) j += 2;
            while (true)
            {
                int at = j; List<string> parts = Chain(t, ref j); string name = parts[parts.Count - 1];
                switch (what)
                {
                    case "TABLE": case "VIEW":
                        string schema = IsTemp(name) ? "temp" : "db", kind = what.ToLowerInvariant();
                        if (Scalar("SELECT 1 FROM " + schema + ".sqlite_master WHERE type = '" + kind + "' AND name = @p0 COLLATE NOCASE", With(name)) != null)
                            NonQuery("DROP " + what + " " + schema + "." + Ident(name), null);
                        else if (!ifExists) throw new SqlError(3701, "Cannot drop the " + kind + " '" + name + "', because it does not exist or you do not have permission.");
                        break;
                    case "INDEX":
                        string table = parts.Count > 1 ? parts[parts.Count - 2] : null;
                        if (j < t.Count && t[j].Is("ON")) { j++; table = Name(t, ref j); }
                        if (table == null) throw Parser.Syntax(t[at]);
                        NonQuery("DROP INDEX " + (ifExists ? "IF EXISTS " : "") + Ident(table + "." + name), null);
                        break;
                    case "PROC": case "PROCEDURE":
                        if (NonQuery("DELETE FROM db.__procs WHERE name = @p0", With(name)) == 0 && !ifExists)
                            throw new SqlError(3701, "Cannot drop the procedure '" + name + "', because it does not exist or you do not have permission.");
                        break;
                    case "DATABASE":
                        if (NoCase.Equals(name, Catalog)) throw new SqlError(3702, "Cannot drop database \"" + name + "\" because it is currently in use.");
                        if (!ifExists || cats.Find(name) != null) cats.Drop(name);
                        break;
                    default: throw new SqlError(50000, "The SQL Server stand-in does not run DROP " + what + ".");
                }
                if (j < t.Count && t[j].Sym(",")) j++; else break;
            }
            Done(sc, 0, null);
        }

        void Declare(List<Tok> t, Scope sc)
        {
            int j = 1;
            while (j < t.Count)
            {
                if (t[j].Kind != K.Var) throw Parser.Syntax(t[j]);
                string name = t[j++].Text;
                if (t[j].Is("AS")) j++;
                if (t[j].Is("TABLE"))
                {
                    if (sc.TableVars.Add(name)) CreateTable(name, t, j + 1);
                    j = Close(t, j + 1) + 1;
                }
                else
                {
                    int ts = j;
                    for (; j < t.Count && !t[j].Sym(",") && !t[j].Sym("="); j++) if (t[j].Sym("(")) j = Close(t, j);
                    string type = TypeText(t, ts, j);
                    Var v;
                    if (!sc.Vars.TryGetValue(name, out v)) sc.Vars[name] = v = new Var { Type = type };
                    if (j < t.Count && t[j].Sym("="))
                    {
                        int e = Split(t, j + 1, t.Count)[1] - 1;
                        v.Value = Coerce(Eval(t, j + 1, e, sc), type); j = e;
                    }
                }
                if (j < t.Count && t[j].Sym(",")) j++; else break;
            }
        }

        void Set(List<Tok> t, Scope sc)
        {
            if (t[1].Kind == K.Var)
            {
                Var v;
                if (!sc.Vars.TryGetValue(t[1].Text, out v)) throw new SqlError(137, "Must declare the scalar variable \"" + t[1].Text + "\".");
                string op = t[2].Text;
                if (op == "=") v.Value = Coerce(Eval(t, 3, t.Count, sc), v.Type);
                else if (op.Length == 2 && op[1] == '=')
                {
                    var e = new List<Tok> { t[1], new Tok { Kind = K.Sym, Text = op.Substring(0, 1) }, W("(") };
                    e.AddRange(t.GetRange(3, t.Count - 3)); e.Add(W(")"));
                    v.Value = Coerce(Eval(e, 0, e.Count, sc), v.Type);
                }
                else throw Parser.Syntax(t[2]);
                return;
            }
            bool on = t[t.Count - 1].Is("ON");
            switch (t[1].Text.ToUpperInvariant())
            {
                case "NOCOUNT": noCount = on; break;
                case "FMTONLY": fmtOnly = on; break;
                case "ROWCOUNT":
                    if (Convert.ToInt64(Eval(t, 2, t.Count, sc)) != 0) throw new SqlError(50000, "The SQL Server stand-in does not run SET ROWCOUNT.");
                    break;
                // ANSI_NULLS, QUOTED_IDENTIFIER, XACT_ABORT, TRANSACTION ISOLATION LEVEL, IDENTITY_INSERT ... change nothing here.
            }
        }

        void RaisError(List<Tok> t, Scope sc)
        {
            int open = 1;
            if (!t[open].Sym("(")) throw Parser.Syntax(t[open]);
            List<int> args = Split(t, open + 1, Close(t, open));
            var values = new List<object>();
            for (int x = 0; x + 1 < args.Count; x++) values.Add(Eval(t, args[x], args[x + 1] - 1, sc));
            string msg = Str(values[0]); int arg = 3;
            msg = System.Text.RegularExpressions.Regex.Replace(msg, "%[-+ 0#]*\\d*[sdiu]", m => arg < values.Count ? Str(values[arg++]) : m.Value);
            long severity = values.Count > 1 ? Convert.ToInt64(values[1]) : 16;
            if (severity > 10) throw new SqlError(50000, msg) { Class = (byte)Math.Min(severity, 16) };
            Print(msg);
        }

        void ExecStmt(List<Tok> t, Scope sc)
        {
            int j = 1;
            if (t[j].Sym("("))
            {
                string sql = Str(Eval(t, j + 1, Close(t, j), sc));
                var inner = new Scope { InProc = sc.InProc, Proc = sc.Proc };
                try { ExecList(Parser.Parse(sql), inner); }
                finally { DropTableVars(inner); }
                return;
            }
            string ret = null;
            if (t[j].Kind == K.Var && t[j + 1].Sym("=")) { ret = t[j].Text; j += 2; }
            string name = Name(t, ref j);
            var args = new List<Arg>(); var outs = new Dictionary<Arg, string>();
            if (j < t.Count)
            {
                List<int> pieces = Split(t, j, t.Count);
                for (int x = 0; x + 1 < pieces.Count; x++)
                {
                    int a = pieces[x], b = pieces[x + 1] - 1;
                    var arg = new Arg();
                    if (t[a].Kind == K.Var && a + 1 < b && t[a + 1].Sym("=")) { arg.Name = t[a].Text; a += 2; }
                    if (b > a && (t[b - 1].Is("OUTPUT") || t[b - 1].Is("OUT"))) { b--; if (t[a].Kind == K.Var) { arg.Output = true; outs[arg] = t[a].Text; } }
                    if (b - a == 1 && t[a].Is("DEFAULT")) arg.Default = true;
                    else if (b - a == 1 && t[a].Kind == K.Word && !t[a].Is("NULL")) arg.Value = t[a].Text;
                    else arg.Value = Eval(t, a, b, sc);
                    args.Add(arg);
                }
            }
            int status = CallProc(name, args, sc);
            foreach (var o in outs) sc.Vars[o.Value].Value = Coerce(o.Key.Value, sc.Vars[o.Value].Type);
            if (ret != null) sc.Vars[ret].Value = (long)status;
            Out.ReturnStatus(status);
            Out.Done(sc.InProc ? (byte)0xFF : (byte)0xFE, 0, 224, 0);
        }

        /// <summary>Runs a stored procedure (or sp_executesql, sp_tablecollations_100) and gives its return status.</summary>
        int CallProc(string name, List<Arg> args, Scope caller)
        {
            switch (name.ToLowerInvariant())
            {
                case "sp_executesql": return ExecuteSql(args);
                case "sp_tablecollations_100": case "sp_tablecollations_90": TableCollations(Str(args[0].Value)); return 0;
                case "sp_reset_connection": return 0;
            }
            string def = Scalar("SELECT def FROM db.__procs WHERE name = @p0", With(name)) as string;
            if (def == null) throw new SqlError(2812, "Could not find stored procedure '" + name + "'.");
            List<Stmt> body;
            List<ProcParam> ps = ParseProc(def, out body);
            var sc = new Scope { InProc = true, Proc = name };
            Bind(name, ps, args, sc);
            try { ExecList(body, sc); return 0; }
            catch (ReturnSignal r) { return r.Value; }
            finally
            {
                foreach (Arg a in args.Where(x => x.Output && x.Name != null && sc.Vars.ContainsKey(x.Name))) a.Value = sc.Vars[a.Name].Value;
                DropTableVars(sc);
            }
        }

        void Bind(string proc, List<ProcParam> ps, List<Arg> args, Scope sc)
        {
            List<Arg> positional = args.Where(a => a.Name == null).ToList();
            foreach (Arg a in args)
                if (a.Name != null && !ps.Any(p => NoCase.Equals(p.Name, a.Name))) throw new SqlError(8145, a.Name + " is not a parameter for procedure " + proc + ".");
            if (positional.Count > ps.Count) throw new SqlError(8144, "Procedure or function " + proc + " has too many arguments specified.");
            for (int k = 0; k < ps.Count; k++)
            {
                ProcParam p = ps[k];
                Arg a = args.FirstOrDefault(x => x.Name != null && NoCase.Equals(x.Name, p.Name)) ?? (k < positional.Count ? positional[k] : null);
                if (a != null && a.Name == null) a.Name = p.Name;
                object v;
                if (a != null && !a.Default) v = a.Value;
                else if (p.Default != null) v = p.Default.Count == 1 && p.Default[0].Kind == K.Str ? p.Default[0].Text : Eval(p.Default, 0, p.Default.Count, new Scope());
                else throw new SqlError(201, "Procedure or function '" + proc + "' expects parameter '" + p.Name + "', which was not supplied.");
                sc.Vars[p.Name] = new Var { Type = p.Type, Value = Coerce(v, p.Type) };
            }
        }

        int ExecuteSql(List<Arg> args)
        {
            if (args.Count == 0 || args[0].Value == null) throw new SqlError(201, "Procedure or function 'sp_executesql' expects parameter '@statement', which was not supplied.");
            var sc = new Scope { InProc = true };
            if (args.Count > 1 && args[1].Value != null)
            {
                List<Tok> t = Lexer.Lex(Str(args[1].Value)); int j = 0;
                List<Arg> rest = args.Skip(2).ToList();
                Bind("sp_executesql", Params(t, ref j), rest, sc);
            }
            try { ExecList(Parser.Parse(Str(args[0].Value)), sc); return 0; }
            catch (ReturnSignal r) { return r.Value; }
            finally { DropTableVars(sc); }
        }

        /// <summary>The collation rows SqlBulkCopy asks for: one per column, no collation name (none is compared).</summary>
        void TableCollations(string table)
        {
            List<Tok> toks = Lexer.Lex(table); int j = 0;
            var cols = new List<Col> { new Col("colid", Col.IntN, 4), new Col("name", Col.NVarChar, 256), new Col("tds_collation", Col.VarBinary, 5), new Col("collation_name", Col.NVarChar, 256) };
            var rows = new List<object[]>();
            using (var cmd = Cmd("SELECT cid + 1, name FROM pragma_table_info(@p0)", With(Name(toks, ref j))))
            using (var r = cmd.ExecuteReader())
                while (r.Read()) rows.Add(new object[] { r.GetInt64(0), r.GetString(1), null, null });
            Send(cols, rows, new Scope { InProc = true }, 0xC1);
        }

        /// <summary>INSERT BULK table (columns) WITH (...): what the next BULK LOAD message fills.</summary>
        void InsertBulk(List<Tok> t)
        {
            int j = 2; bulkTable = Name(t, ref j); bulkCols = null;
            if (j < t.Count && t[j].Sym("("))
            {
                List<int> items = Split(t, j + 1, Close(t, j));
                bulkCols = new List<string>();
                for (int x = 0; x + 1 < items.Count; x++) bulkCols.Add(t[items[x]].Text);
            }
            bulkKeepNulls = t.Any(x => x.Is("KEEP_NULLS"));
        }
    }
}
