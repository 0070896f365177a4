// Stands in for SQL Server: DDL (tables, indexes, views, procedures, databases), SET FMTONLY and EXEC.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace SqlServerStandIn
{
    sealed partial class Session
    {
        static bool IsTemp(string name) { return name.StartsWith("#"); }

        void Create(Stmt s, Scope sc)
        {
            List<Tok> t = s.T; int j = 1;
            switch (t[j].Text.ToUpperInvariant())
            {
                case "TABLE": j++; CreateTable(Name(t, ref j), t, j); break;
                case "INDEX": CreateIndex(t, sc); break;
                case "VIEW": CreateView(t, j + 1); break;
                // Only the full word is matched: CREATE PROC, which SQL Server accepts, reaches
                // the default case and throws here, and DROP PROC likewise.
                case "PROCEDURE": CreateProc(s, j + 1); break;
                case "DATABASE": j++; cats.Create(Name(t, ref j)); break;
                default: throw new SqlError(50000, "The SQL Server stand-in does not run CREATE " + t[j].Text.ToUpperInvariant() + ".");
            }
            Done(sc, 0, null);
        }

        void CreateTable(string name, List<Tok> t, int open)
        {
            if (!t[open].Sym("(")) throw Parser.Syntax(t[open]);
            List<int> items = Split(t, open + 1, Close(t, open));
            var defs = new List<string>();
            for (int x = 0; x + 1 < items.Count; x++) defs.Add(ColumnDef(t, items[x], items[x + 1] - 1));
            NonQuery("CREATE " + (IsTemp(name) ? "TEMP TABLE " : "TABLE db.") + Ident(name) + " (" + string.Join(", ", defs) + ")", null);
        }

        /// <summary>One column of CREATE TABLE; text columns compare without case.</summary>
        string ColumnDef(List<Tok> t, int a, int b)
        {
            int x = a + 1;
            int ts = x++;
            if (x < b && t[x].Sym("(")) x = Close(t, x) + 1;
            string type = TypeText(t, ts, x);
            var rest = new StringBuilder(); var c = new Ctx(new Scope());
            while (x < b)
            {
                Tok k = t[x];
                if (k.Is("IDENTITY")) throw new SqlError(50000, "The SQL Server stand-in does not keep IDENTITY columns.");
                if (k.Is("DEFAULT"))
                {
                    int e = x + 1;
                    if (t[e].Sym("(")) e = Close(t, e) + 1;
                    else e++;
                    rest.Append(" DEFAULT (" + Tr(t, x + 1, e, c) + ")");
                    x = e; continue;
                }
                rest.Append(" " + Tr(t, x, x + 1, c)); x++;
            }
            bool text = type.Contains("char") || type.StartsWith("uniqueidentifier");
            return Ident(t[a].Text) + " " + type + (text ? " COLLATE NOCASE" : "") + rest;
        }

        void CreateIndex(List<Tok> t, Scope sc)
        {
            int j = 2; string ix = Name(t, ref j);
            if (!t[j++].Is("ON")) throw Parser.Syntax(t[j - 1]);
            string table = Name(t, ref j);
            int close = Close(t, j);
            var c = new Ctx(sc);
            NonQuery("CREATE INDEX db." + Ident(table + "." + ix) + " ON " + Ident(table) + " (" + Tr(t, j + 1, close, c) + ")", c);
        }

        void CreateView(List<Tok> t, int j)
        {
            string name = Name(t, ref j);
            if (!t[j].Is("AS")) throw Parser.Syntax(t[j]);
            var c = new Ctx(new Scope());
            string sql = Tr(t, j + 1, t.Count, c);
            NonQuery("CREATE VIEW db." + Ident(name) + " AS " + sql, c);
        }

        void CreateProc(Stmt s, int j)
        {
            string name = Name(s.T, ref j);
            ParseProc(s.Src);
            if (ObjectId(name) != null) throw new SqlError(2714, "There is already an object named '" + name + "' in the database.");
            var c = new Ctx(null);
            NonQuery("INSERT INTO db.__procs (name, def) VALUES (" + c.Param(name) + ", " + c.Param(s.Src) + ")", c);
        }

        /// <summary>A stored CREATE PROCEDURE text: its parameters and its body.</summary>
        List<ProcParam> ParseProc(string def, out List<Stmt> body)
        {
            List<Tok> t = Lexer.Lex(def); int j = 0;
            while (!t[j].Is("PROCEDURE")) j++;
            j++; Name(t, ref j);
            List<ProcParam> ps = Params(t, ref j);
            // A parameter default (= value) or a parenthesized parameter list stops Params before
            // AS, so this throws, whereas SQL Server accepts both.
            if (!t[j].Is("AS")) throw Parser.Syntax(t[j]);
            body = Parser.Parse(t, j + 1, def);
            return ps;
        }

        void ParseProc(string def) { List<Stmt> body; ParseProc(def, out body); }

        /// <summary>Parameter declarations: @name type, separated by commas.</summary>
        static List<ProcParam> Params(List<Tok> t, ref int j)
        {
            var ps = new List<ProcParam>();
            while (j < t.Count && t[j].Kind == K.Var)
            {
                var p = new ProcParam { Name = t[j++].Text };
                int ts = j;
                for (; j < t.Count && !t[j].Sym(",") && !t[j].Sym("=") && !t[j].Is("AS"); j++)
                    if (t[j].Sym("(")) j = Close(t, j);
                p.Type = TypeText(t, ts, j);
                ps.Add(p);
                if (j < t.Count && t[j].Sym(",")) j++;
            }
            return ps;
        }

        void Drop(List<Tok> t, Scope sc)
        {
            string what = t[1].Text.ToUpperInvariant(); int j = 2;
            string name = Name(t, ref j);
            // Anything after the one name throws, so DROP ... IF EXISTS and comma-separated name
            // lists, which SQL Server accepts, are not run here.
            if (j < t.Count) throw Parser.Syntax(t[j]);
            switch (what)
            {
                case "TABLE": case "VIEW":
                    string schema = IsTemp(name) ? "temp" : "db", kind = what.ToLowerInvariant();
                    if (Scalar("SELECT 1 FROM " + schema + ".sqlite_master WHERE type = '" + kind + "' AND name = @p0 COLLATE NOCASE", With(name)) != null)
                        NonQuery("DROP " + what + " " + schema + "." + Ident(name), null);
                    else throw new SqlError(3701, "Cannot drop the " + kind + " '" + name + "', because it does not exist or you do not have permission.");
                    break;
                case "PROCEDURE":
                    if (NonQuery("DELETE FROM db.__procs WHERE name = @p0", With(name)) == 0)
                        throw new SqlError(3701, "Cannot drop the procedure '" + name + "', because it does not exist or you do not have permission.");
                    break;
                default: throw new SqlError(50000, "The SQL Server stand-in does not run DROP " + what + ".");
            }
            Done(sc, 0, null);
        }

        void Set(List<Tok> t)
        {
            // SET options other than FMTONLY, such as NOCOUNT or ANSI_NULLS, throw here, while SQL
            // Server accepts them.
            if (!t[1].Is("FMTONLY")) throw new SqlError(50000, "The SQL Server stand-in does not run SET " + t[1].Text + ".");
            fmtOnly = t[t.Count - 1].Is("ON");
        }

        void ExecStmt(List<Tok> t, Scope sc)
        {
            int j = 1;
            if (t[j].Sym("("))
            {
                string sql = Str(Eval(t, j + 1, Close(t, j), sc));
                ExecList(Parser.Parse(sql), new Scope { InProc = sc.InProc, Proc = sc.Proc });
                return;
            }
            string name = Name(t, ref j);
            var args = new List<Arg>();
            if (j < t.Count)
            {
                List<int> pieces = Split(t, j, t.Count);
                for (int x = 0; x + 1 < pieces.Count; x++)
                {
                    int a = pieces[x], b = pieces[x + 1] - 1;
                    var arg = new Arg();
                    if (t[a].Kind == K.Var && a + 1 < b && t[a + 1].Sym("=")) { arg.Name = t[a].Text; a += 2; }
                    arg.Value = Eval(t, a, b, sc);
                    args.Add(arg);
                }
            }
            CallProc(name, args, sc);
            // The return status is always 0, where SQL Server sends the value of the procedure's
            // RETURN statement.
            Out.ReturnStatus(0);
            Out.Done(sc.InProc ? (byte)0xFF : (byte)0xFE, 0, 224, 0);
        }

        /// <summary>Runs a stored procedure (or sp_executesql, sp_tablecollations_100).</summary>
        void CallProc(string name, List<Arg> args, Scope caller)
        {
            switch (name.ToLowerInvariant())
            {
                case "sp_executesql": ExecuteSql(args); return;
                case "sp_tablecollations_100": TableCollations(Str(args[0].Value)); return;
            }
            string def = Scalar("SELECT def FROM db.__procs WHERE name = @p0", With(name)) as string;
            if (def == null) throw new SqlError(2812, "Could not find stored procedure '" + name + "'.");
            List<Stmt> body;
            List<ProcParam> ps = ParseProc(def, out body);
            var sc = new Scope { InProc = true, Proc = name };
            Bind(name, ps, args, sc);
            ExecList(body, sc);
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
                if (a == null) throw new SqlError(201, "Procedure or function '" + proc + "' expects parameter '" + p.Name + "', which was not supplied.");
                sc.Vars[p.Name] = new Var { Value = Coerce(a.Value, p.Type) };
            }
        }

        void ExecuteSql(List<Arg> args)
        {
            if (args.Count == 0 || args[0].Value == null) throw new SqlError(201, "Procedure or function 'sp_executesql' expects parameter '@statement', which was not supplied.");
            var sc = new Scope { InProc = true };
            if (args.Count > 1 && args[1].Value != null)
            {
                List<Tok> t = Lexer.Lex(Str(args[1].Value)); int j = 0;
                List<Arg> rest = args.Skip(2).ToList();
                Bind("sp_executesql", Params(t, ref j), rest, sc);
            }
            ExecList(Parser.Parse(Str(args[0].Value)), sc);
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
            int j = 2; bulkTable = Name(t, ref j);
            bulkKeepNulls = t.Any(x => x.Is("KEEP_NULLS"));
        }
    }
}
