// Stands in for SQL Server: one session (one SQLite connection) running T-SQL batches, RPCs and bulk loads.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn
{
    sealed class SqlError : Exception
    {
        public int Number, Line; public byte Class = 16; public string Proc;
        public SqlError(int number, string message) : base(message) { Number = number; }
    }

    sealed class ReturnSignal : Exception { public int Value; }
    sealed class LoopSignal : Exception { public bool Break; }
    sealed class Arg { public string Name; public object Value; public bool Default, Output; }
    sealed class ProcParam { public string Name, Type; public List<Tok> Default; public bool Output; }

    /// <summary>The catalogs: one SQLite file (name.db) each in the data folder.</summary>
    sealed class Catalogs
    {
        public readonly string Dir;
        public Catalogs(string dir)
        {
            Dir = Path.GetFullPath(dir); Directory.CreateDirectory(Dir);
            foreach (string name in new[] { "master", "tempdb" }) if (Find(name) == null) Create(name);
        }

        public string Find(string name)
        {
            return Directory.GetFiles(Dir, "*.db").FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase));
        }

        public List<string> Names()
        {
            return Directory.GetFiles(Dir, "*.db").Select(Path.GetFileNameWithoutExtension).OrderBy(n => n, StringComparer.OrdinalIgnoreCase).ToList();
        }

        public void Create(string name)
        {
            lock (this)
            {
                if (Find(name) != null) throw new SqlError(1801, "Database '" + name + "' already exists. Choose a different database name.");
                if (name.Length == 0 || name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0) throw new SqlError(102, "Incorrect syntax near '" + name + "'.");
                using (var c = new SqliteConnection("Data Source=" + Path.Combine(Dir, name + ".db") + ";Pooling=False"))
                {
                    c.Open();
                    using (var cmd = c.CreateCommand())
                    {
                        cmd.CommandText = "PRAGMA journal_mode = WAL; CREATE TABLE IF NOT EXISTS __procs (name TEXT PRIMARY KEY COLLATE NOCASE, def TEXT NOT NULL)";
                        cmd.ExecuteNonQuery();
                    }
                }
            }
        }

        public void Drop(string name)
        {
            string path = Find(name);
            if (path == null) throw new SqlError(3701, "Cannot drop the database '" + name + "', because it does not exist or you do not have permission.");
            foreach (string f in new[] { path, path + "-wal", path + "-shm" }) File.Delete(f);
        }
    }

    sealed partial class Session : IDisposable
    {
        static int ids;
        public readonly int Id = Interlocked.Increment(ref ids);
        readonly Catalogs cats; readonly TdsOut Out; SqliteConnection db;
        public string Catalog, LoginCatalog; public bool Echo;
        bool noCount, fmtOnly; int tranDepth; long rowCount;
        string bulkTable; List<string> bulkCols; bool bulkKeepNulls;
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        static readonly StringComparer NoCase = StringComparer.OrdinalIgnoreCase;

        const string SysViews = @"
CREATE TEMP TABLE [sys.databases] (name nvarchar(128) COLLATE NOCASE, database_id int);
CREATE TEMP VIEW sysdatabases AS SELECT name, database_id AS dbid FROM [sys.databases];
CREATE TEMP VIEW sysobjects AS
  SELECT CASE type WHEN 'view' THEN 2000000 ELSE 0 END + rowid AS id, name COLLATE NOCASE AS name,
    CASE type WHEN 'view' THEN 'V' ELSE 'U' END AS xtype, CASE type WHEN 'view' THEN 'V' ELSE 'U' END AS type
    FROM db.sqlite_master WHERE type IN ('table', 'view') AND name NOT LIKE 'sqlite\_%' ESCAPE '\' AND name <> '__procs'
  UNION ALL SELECT 1000000 + rowid, name, 'P', 'P' FROM db.__procs
  UNION ALL SELECT -rowid, name, 'U', 'U' FROM temp.sqlite_master WHERE type = 'table' AND name LIKE '#%';
CREATE TEMP VIEW [sys.objects] AS SELECT id AS object_id, name, xtype AS type,
  CASE xtype WHEN 'U' THEN 'USER_TABLE' WHEN 'V' THEN 'VIEW' ELSE 'SQL_STORED_PROCEDURE' END AS type_desc, 1 AS schema_id FROM sysobjects;
CREATE TEMP VIEW [sys.tables] AS SELECT object_id, name, schema_id FROM [sys.objects] WHERE type = 'U' AND object_id > 0;
CREATE TEMP VIEW [INFORMATION_SCHEMA.TABLES] AS SELECT db_name() AS TABLE_CATALOG, 'dbo' AS TABLE_SCHEMA, name AS TABLE_NAME,
  CASE xtype WHEN 'V' THEN 'VIEW' ELSE 'BASE TABLE' END AS TABLE_TYPE FROM sysobjects WHERE xtype IN ('U', 'V') AND id > 0;
CREATE TEMP VIEW [INFORMATION_SCHEMA.COLUMNS] AS SELECT db_name() AS TABLE_CATALOG, 'dbo' AS TABLE_SCHEMA, m.name COLLATE NOCASE AS TABLE_NAME,
  p.name COLLATE NOCASE AS COLUMN_NAME, p.cid + 1 AS ORDINAL_POSITION,
  CASE WHEN instr(p.type, '(') > 0 THEN substr(p.type, 1, instr(p.type, '(') - 1) ELSE p.type END AS DATA_TYPE,
  CASE p.""notnull"" WHEN 0 THEN 'YES' ELSE 'NO' END AS IS_NULLABLE
  FROM db.sqlite_master m JOIN pragma_table_info(m.name, 'db') p WHERE m.type IN ('table', 'view') AND m.name NOT LIKE 'sqlite\_%' ESCAPE '\' AND m.name <> '__procs';";

        public Session(Catalogs cats, string catalog, TdsOut o) { this.cats = cats; Out = o; Open(catalog); LoginCatalog = Catalog; }

        void Open(string catalog)
        {
            db = new SqliteConnection("Data Source=:memory:;Pooling=False");
            db.Open();
            Functions();
            NonQuery("PRAGMA busy_timeout = 60000;" + SysViews, null);
            try { Attach(catalog); } catch { db.Dispose(); throw; }
        }

        public void Dispose() { db.Dispose(); }

        /// <summary>What SQL Server does on a pooled connection's reset: temporary tables, options and catalog back to the login's.</summary>
        public void Reset()
        {
            db.Dispose(); Catalog = null; noCount = fmtOnly = false; tranDepth = 0; bulkTable = null;
            Open(LoginCatalog);
        }

        void Attach(string name)
        {
            string path = cats.Find(name);
            if (path == null) throw new SqlError(911, "Database '" + name + "' does not exist. Make sure that the name is entered correctly.");
            if (Catalog != null) NonQuery("DETACH DATABASE db", null);
            var c = new Ctx(null); NonQuery("ATTACH DATABASE " + c.Param(path) + " AS db", c);
            Catalog = Path.GetFileNameWithoutExtension(path);
        }

        // ---------------------------------------------------------------- entry points

        public void Batch(string text)
        {
            var sc = new Scope();
            try { ExecList(Parser.Parse(text), sc); }
            catch (ReturnSignal) { }
            catch (Exception e) { Error(Wrap(e)); Out.Done(0xFD, 2, 0, 0); }
            finally { DropTableVars(sc); }
        }

        public void Rpc(string name, List<Arg> args)
        {
            try
            {
                if (args.Any(a => a.Output)) throw new SqlError(50000, "The SQL Server stand-in does not send output parameters back.");
                var toks = Lexer.Lex(name); int j = 0;
                int status = CallProc(Name(toks, ref j), args, new Scope());
                Out.ReturnStatus(status); Out.Done(0xFE, 0, 224, 0);
            }
            catch (Exception e) { Error(Wrap(e)); Out.Done(0xFE, 2, 224, 0); }
        }

        public void BulkLoad(TdsIn r)
        {
            string table = bulkTable; bulkTable = null;
            var cmds = new Dictionary<string, SqliteCommand>();
            bool own = false;
            try
            {
                if (table == null) throw new SqlError(4804, "The bulk load has no INSERT BULK statement before it.");
                if (r.U8() != 0x81) throw new SqlError(4804, "The bulk load does not start with COLMETADATA.");
                int n = r.U16(); var types = new TypeInfo[n]; var names = new string[n];
                for (int i = 0; i < n; i++)
                {
                    if (r.Modern) r.I32(); else r.U16();
                    r.U16(); types[i] = r.ReadTypeInfo();
                    if (types[i].Type == 0x23 || types[i].Type == 0x63 || types[i].Type == 0x22) for (int p = r.U8(); p > 0; p--) r.Chars(r.U16());
                    names[i] = r.BStr();
                }
                List<string> cols = bulkCols != null && bulkCols.Count == n ? bulkCols : names.ToList();
                own = tranDepth == 0;
                if (own) NonQuery("BEGIN", null);
                long count = 0;
                while (r.More)
                {
                    byte token = r.U8();
                    if (token == 0xFD) break;
                    if (token != 0xD1) throw new SqlError(4804, "Unexpected token 0x" + token.ToString("X2") + " in the bulk load.");
                    var values = new object[n];
                    for (int i = 0; i < n; i++) values[i] = Norm(r.ReadValue(types[i]));
                    string key = new string(values.Select(v => v == null && !bulkKeepNulls ? '0' : '1').ToArray());
                    SqliteCommand cmd;
                    if (!cmds.TryGetValue(key, out cmd))
                    {
                        var use = Enumerable.Range(0, n).Where(i => key[i] == '1').ToList();
                        cmd = db.CreateCommand();
                        cmd.CommandText = use.Count == 0 ? "INSERT INTO " + Ident(table) + " DEFAULT VALUES"
                            : "INSERT INTO " + Ident(table) + " (" + string.Join(", ", use.Select(i => Ident(cols[i]))) + ") VALUES (" + string.Join(", ", use.Select(i => "@p" + i)) + ")";
                        foreach (int i in use) cmd.Parameters.Add(new SqliteParameter("@p" + i, null));
                        cmds[key] = cmd;
                    }
                    for (int i = 0; i < n; i++) if (key[i] == '1') cmd.Parameters["@p" + i].Value = values[i] ?? DBNull.Value;
                    cmd.ExecuteNonQuery();
                    count++;
                }
                if (own) { own = false; NonQuery("COMMIT", null); }
                rowCount = count;
                Out.Done(0xFD, 0x10, 0, count);
            }
            catch (Exception e)
            {
                if (own) try { NonQuery("ROLLBACK", null); } catch (SqliteException) { }
                Error(Wrap(e)); Out.Done(0xFD, 2, 0, 0);
            }
            finally { foreach (var c in cmds.Values) c.Dispose(); }
        }

        void Error(SqlError e)
        {
            Out.Message(true, e.Number, e.Class, e.Message, e.Proc ?? "", e.Line);
            if (Echo) Console.Error.WriteLine("Msg " + e.Number + ", Level " + e.Class + ", State 1, Line " + e.Line + Environment.NewLine + e.Message);
        }

        void Print(string msg)
        {
            Out.Message(false, 0, 0, msg, "", 0);
            if (Echo) Console.WriteLine(msg);
        }

        SqlError Wrap(Exception e)
        {
            var se = e as SqlError;
            if (se != null) return se;
            var lite = e as SqliteException;
            if (lite != null) return Map(lite.Message);
            if (e is ArgumentOutOfRangeException) return new SqlError(102, "Incorrect syntax near the end of the batch.");
            if (e is LoopSignal) return new SqlError(135, "Cannot use a BREAK or CONTINUE statement outside the scope of a WHILE statement.");
            return new SqlError(50000, "The SQL Server stand-in failed: " + e.Message);
        }

        /// <summary>SQLite's message turned into SQL Server's error number and text.</summary>
        static SqlError Map(string message)
        {
            Match m = Regex.Match(message, @"'(.*)'\.?$", RegexOptions.Singleline);
            string msg = m.Success ? m.Groups[1].Value : message;
            string Last(string n) { n = n.Trim('"', '[', ']'); int dot = n.LastIndexOf('.'); return dot < 0 ? n : n.Substring(dot + 1); }
            if ((m = Regex.Match(msg, @"^no such (?:table|view): (.+)$")).Success) return new SqlError(208, "Invalid object name '" + Last(m.Groups[1].Value) + "'.");
            if ((m = Regex.Match(msg, @"^no such column: (.+)$")).Success) return new SqlError(207, "Invalid column name '" + Last(m.Groups[1].Value) + "'.");
            if ((m = Regex.Match(msg, @"^ambiguous column name: (.+)$")).Success) return new SqlError(209, "Ambiguous column name '" + Last(m.Groups[1].Value) + "'.");
            if ((m = Regex.Match(msg, @"^(?:table|index|view) (.+) already exists$")).Success) return new SqlError(2714, "There is already an object named '" + Last(m.Groups[1].Value) + "' in the database.");
            if ((m = Regex.Match(msg, @"^NOT NULL constraint failed: (.+)\.(.+)$")).Success)
                return new SqlError(515, "Cannot insert the value NULL into column '" + m.Groups[2].Value + "', table '" + m.Groups[1].Value + "'; column does not allow nulls. INSERT fails.");
            if ((m = Regex.Match(msg, @"^UNIQUE constraint failed: ([^.]+)\.")).Success)
                return new SqlError(2627, "Violation of PRIMARY KEY or UNIQUE KEY constraint. Cannot insert duplicate key in object 'dbo." + m.Groups[1].Value + "'.");
            if ((m = Regex.Match(msg, "^near \"(.*)\": syntax error$")).Success) return new SqlError(102, "Incorrect syntax near '" + m.Groups[1].Value + "'.");
            if (msg.StartsWith("Conversion failed")) return new SqlError(msg.Contains("date") ? 241 : 245, msg);
            if (msg.StartsWith("incomplete input")) return new SqlError(102, "Incorrect syntax near the end of the batch.");
            if ((m = Regex.Match(msg, @"^no such function: (.+)$")).Success) return new SqlError(195, "'" + m.Groups[1].Value + "' is not a recognized built-in function name.");
            return new SqlError(50000, "The SQL Server stand-in (SQLite) failed: " + msg);
        }

        // ---------------------------------------------------------------- SQLite helpers

        SqliteCommand Cmd(string sql, Ctx c)
        {
            var cmd = db.CreateCommand(); cmd.CommandText = sql; cmd.CommandTimeout = 0;
            if (c != null) foreach (var p in c.Params) cmd.Parameters.AddWithValue(p.Key, p.Value ?? DBNull.Value);
            return cmd;
        }

        object Scalar(string sql, Ctx c) { using (var cmd = Cmd(sql, c)) { object v = cmd.ExecuteScalar(); return v is DBNull ? null : v; } }
        int NonQuery(string sql, Ctx c) { using (var cmd = Cmd(sql, c)) return cmd.ExecuteNonQuery(); }
        Ctx With(object name) { var c = new Ctx(null); c.Param(name); return c; }

        object Eval(List<Tok> t, int a, int b, Scope sc)
        {
            if (a >= b) throw Parser.Syntax(a < t.Count ? t[a] : null);
            var c = new Ctx(sc); return Scalar("SELECT " + Tr(t, a, b, c), c);
        }

        bool Truth(List<Tok> cond, Scope sc)
        {
            var c = new Ctx(sc);
            return Convert.ToInt64(Scalar("SELECT CASE WHEN " + Tr(cond, 0, cond.Count, c) + " THEN 1 ELSE 0 END", c)) == 1;
        }

        void Done(Scope sc, int curCmd, long? count)
        {
            Out.Done(sc.InProc ? (byte)0xFF : (byte)0xFD, count.HasValue && !noCount ? 0x10 : 0, curCmd, count ?? 0);
        }

        void DropTableVars(Scope sc)
        {
            foreach (string tv in sc.TableVars) try { NonQuery("DROP TABLE IF EXISTS temp." + Ident(tv), null); } catch (SqliteException) { }
        }

        void RefreshDatabases()
        {
            var c = new Ctx(null); var rows = new List<string>(); int id = 5;
            foreach (string n in cats.Names())
            {
                int dbid = n.Equals("master", StringComparison.OrdinalIgnoreCase) ? 1 : n.Equals("tempdb", StringComparison.OrdinalIgnoreCase) ? 2 : id++;
                rows.Add("(" + c.Param(n) + ", " + dbid + ")");
            }
            NonQuery("DELETE FROM temp.[sys.databases]; INSERT INTO temp.[sys.databases] VALUES " + string.Join(", ", rows), c);
        }

        object ObjectId(string name, string kind)
        {
            var toks = Lexer.Lex(name ?? ""); int j = 0;
            if (toks.Count == 0) return null;
            using (var cmd = Cmd("SELECT id, xtype FROM sysobjects WHERE name = @p0", With(Name(toks, ref j))))
            using (var r = cmd.ExecuteReader())
                return r.Read() && (kind == null || NoCase.Equals(kind.Trim(), r.GetString(1))) ? (object)r.GetInt64(0) : null;
        }

        // ---------------------------------------------------------------- statements

        void ExecList(List<Stmt> list, Scope sc) { foreach (Stmt s in list) Exec(s, sc); }

        void Exec(Stmt s, Scope sc)
        {
            try
            {
                switch (s.Kind)
                {
                    case "block": ExecList(s.Body, sc); break;
                    case "IF": if (Truth(s.T, sc)) Exec(s.A, sc); else if (s.B != null) Exec(s.B, sc); break;
                    case "WHILE":
                        while (Truth(s.T, sc))
                        {
                            try { Exec(s.A, sc); }
                            catch (LoopSignal l) { if (l.Break) break; }
                        }
                        break;
                    default: Leaf(s, sc); break;
                }
            }
            catch (Exception e) when (!(e is ReturnSignal) && !(e is LoopSignal))
            {
                SqlError x = Wrap(e);
                if (x.Line == 0) x.Line = s.Line;
                if (x.Proc == null) x.Proc = sc.Proc;
                throw x;
            }
        }

        void Leaf(Stmt s, Scope sc)
        {
            List<Tok> t = s.T; Tok k = t[0];
            string w = k.Kind == K.Word ? k.Text.ToUpperInvariant() : "";
            if (fmtOnly && w != "SET" && w != "SELECT" && w != "WITH") return;
            int j = 1;
            switch (w)
            {
                case "SELECT": case "WITH": Select(t, sc); break;
                case "INSERT":
                    if (t.Count > 1 && t[1].Is("BULK")) { InsertBulk(t); Done(sc, 0, null); break; }
                    if (IndexAt(t, 1, "EXEC") > 0 || IndexAt(t, 1, "EXECUTE") > 0) throw new SqlError(50000, "The SQL Server stand-in does not run INSERT ... EXEC.");
                    if (t[j].Is("INTO")) j++;
                    Dml("INSERT INTO ", t, j, sc, 0xC3); break;
                case "UPDATE": Dml("", UpdateFrom(t), 0, sc, 0xC5); break;
                case "DELETE": Delete(t, sc); break;
                case "TRUNCATE":
                    if (!t[j++].Is("TABLE")) throw Parser.Syntax(t[1]);
                    NonQuery("DELETE FROM " + Ident(Name(t, ref j)), null); Done(sc, 0, null); break;
                case "CREATE": Create(s, sc); break;
                case "ALTER": Alter(s, sc); break;
                case "DROP": Drop(t, sc); break;
                case "DECLARE": Declare(t, sc); break;
                case "SET": Set(t, sc); break;
                case "EXEC": case "EXECUTE": ExecStmt(t, sc); break;
                case "PRINT": Print(Str(Eval(t, 1, t.Count, sc)) ?? ""); break;
                case "RAISERROR": RaisError(t, sc); break;
                case "USE": { string old = Catalog; Attach(Name(t, ref j)); Out.EnvChange(1, Catalog, old); Done(sc, 0, null); break; }
                case "RETURN": throw new ReturnSignal { Value = t.Count > 1 ? (int)Convert.ToInt64(Eval(t, 1, t.Count, sc)) : 0 };
                case "BREAK": throw new LoopSignal { Break = true };
                case "CONTINUE": throw new LoopSignal();
                case "BEGIN": if (tranDepth++ == 0) NonQuery("BEGIN", null); Done(sc, 0, null); break;
                case "COMMIT":
                    if (tranDepth == 0) throw new SqlError(3902, "The COMMIT TRANSACTION request has no corresponding BEGIN TRANSACTION.");
                    if (--tranDepth == 0) NonQuery("COMMIT", null);
                    Done(sc, 0, null); break;
                case "ROLLBACK":
                    if (tranDepth == 0) throw new SqlError(3903, "The ROLLBACK TRANSACTION request has no corresponding BEGIN TRANSACTION.");
                    tranDepth = 0; NonQuery("ROLLBACK", null); Done(sc, 0, null); break;
                default: throw new SqlError(50000, "The SQL Server stand-in does not run statements beginning with '" + k.Text + "'.");
            }
        }

        /// <summary>First index from start where the word stands outside parentheses, or -1.</summary>
        static int IndexAt(List<Tok> t, int start, string word)
        {
            for (int j = start, d = 0; j < t.Count && j >= 0; j++)
            {
                if (t[j].Sym("(")) d++; else if (t[j].Sym(")")) d--;
                else if (d == 0 && t[j].Is(word)) return j;
            }
            return -1;
        }

        static Tok W(string text) { return new Tok { Kind = text == "(" || text == ")" ? K.Sym : K.Word, Text = text }; }
        static bool JoinWord(Tok k)
        {
            return k.Kind != K.Word || new[] { "ON", "JOIN", "INNER", "LEFT", "RIGHT", "FULL", "CROSS", "OUTER", "WHERE", "WITH", "SET", "GROUP", "ORDER" }.Any(k.Is);
        }

        void Dml(string prefix, List<Tok> t, int from, Scope sc, int curCmd)
        {
            var c = new Ctx(sc);
            int n = NonQuery(prefix + Tr(t, from, t.Count, c), c);
            rowCount = n; Done(sc, curCmd, n);
        }

        /// <summary>UPDATE alias SET ... FROM table alias JOIN other ON cond: SQLite's UPDATE table AS alias SET ... FROM other WHERE cond.</summary>
        List<Tok> UpdateFrom(List<Tok> t)
        {
            int set = IndexAt(t, 1, "SET"), from = set < 0 ? -1 : IndexAt(t, set + 1, "FROM");
            if (from < 0) return t;
            int where = IndexAt(t, from + 1, "WHERE"), end = where < 0 ? t.Count : where;
            int j = 1; string target = Name(t, ref j);
            int f = from + 1, fStart = f; string table = Name(t, ref f); int fEnd = f; string alias = table;
            if (f < end && t[f].Is("AS")) f++;
            if (f < end && !JoinWord(t[f])) alias = t[f++].Text;
            if (f < end && t[f].Is("WITH")) f = Close(t, f + 1) + 1;
            if (!NoCase.Equals(alias, target) && !NoCase.Equals(table, target)) return t;
            var r = new List<Tok> { t[0] };
            r.AddRange(t.GetRange(fStart, fEnd - fStart)); r.Add(W("AS")); r.Add(new Tok { Kind = K.Quoted, Text = alias });
            List<int> items = Split(t, set + 1, from); r.Add(t[set]);
            for (int x = 0; x + 1 < items.Count; x++)
            {
                int a = items[x], b = items[x + 1] - 1;
                if (b - a > 3 && t[a + 1].Sym(".") && t[a + 3].Sym("=")) a += 2;
                if (x > 0) r.Add(new Tok { Kind = K.Sym, Text = "," });
                r.AddRange(t.GetRange(a, b - a));
            }
            List<Tok> cond = null;
            if (f < end && t[f].Sym(",")) { r.Add(W("FROM")); r.AddRange(t.GetRange(f + 1, end - f - 1)); }
            else if (f < end)
            {
                int join = IndexAt(t, f, "JOIN"), on = IndexAt(t, join + 1, "ON");
                if (join < 0 || on < 0 || on > end) throw new SqlError(50000, "The SQL Server stand-in runs UPDATE ... FROM only with JOIN ... ON.");
                int ce = on + 1;
                for (int d = 0; ce < end; ce++)
                {
                    if (t[ce].Sym("(")) d++; else if (t[ce].Sym(")")) d--;
                    else if (d == 0 && JoinWord(t[ce]) && !t[ce].Is("ON") && t[ce].Kind == K.Word && !t[ce].Is("WITH")) break;
                }
                r.Add(W("FROM")); r.AddRange(t.GetRange(join + 1, on - join - 1));
                cond = t.GetRange(on + 1, ce - on - 1);
                r.AddRange(t.GetRange(ce, end - ce));
            }
            if (cond != null || where >= 0)
            {
                r.Add(W("WHERE"));
                if (cond != null) { r.Add(W("(")); r.AddRange(cond); r.Add(W(")")); if (where >= 0) r.Add(W("AND")); }
                if (where >= 0) { r.Add(W("(")); r.AddRange(t.GetRange(where + 1, t.Count - where - 1)); r.Add(W(")")); }
            }
            return r;
        }

        void Delete(List<Tok> t, Scope sc)
        {
            int j = 1;
            if (t[j].Is("FROM")) j++;
            string target = Name(t, ref j);
            var c = new Ctx(sc); string sql;
            if (j < t.Count && t[j].Is("FROM"))
            {
                string table = null;
                for (int x = j + 1; x < t.Count && table == null; x++)
                {
                    if (!t[x].IsName || !(x == j + 1 || t[x - 1].Is("JOIN") || t[x - 1].Sym(","))) continue;
                    int y = x; string n = Name(t, ref y);
                    if (y < t.Count && t[y].Is("AS")) y++;
                    string alias = y < t.Count && !JoinWord(t[y]) ? t[y].Text : n;
                    if (NoCase.Equals(alias, target) || NoCase.Equals(n, target)) table = n;
                }
                if (table == null) throw new SqlError(208, "Invalid object name '" + target + "'.");
                sql = "DELETE FROM " + Ident(table) + " WHERE rowid IN (SELECT " + Ident(target) + ".rowid " + Tr(t, j, t.Count, c) + ")";
            }
            else sql = "DELETE FROM " + Ident(target) + " " + Tr(t, j, t.Count, c);
            int count = NonQuery(sql, c);
            rowCount = count; Done(sc, 0xC4, count);
        }

        void Select(List<Tok> t, Scope sc)
        {
            int k = 1;
            while (k < t.Count && (t[k].Is("DISTINCT") || t[k].Is("ALL"))) k++;
            if (k < t.Count && t[k].Is("TOP")) k = t[k + 1].Sym("(") ? Close(t, k + 1) + 1 : k + 2;
            if (t[0].Is("SELECT") && k + 1 < t.Count && t[k].Kind == K.Var && t[k + 1].Sym("=")) { AssignSelect(t, k, sc); return; }
            var c = new Ctx(sc);
            int into = -1;
            for (int j = 1, d = 0; j < t.Count; j++)
            {
                if (t[j].Sym("(")) d++; else if (t[j].Sym(")")) d--;
                else if (d == 0 && t[j].Is("INTO")) { into = j; break; }
                else if (d == 0 && t[j].Is("FROM")) break;
            }
            if (into > 0)
            {
                int j = into + 1; string name = Name(t, ref j);
                var rest = t.Take(into).Concat(t.Skip(j)).ToList();
                string sql = Tr(rest, 0, rest.Count, c);
                NonQuery((name.StartsWith("#") ? "CREATE TEMP TABLE " : "CREATE TABLE db.") + Ident(name) + " AS " + sql, c);
                rowCount = (long)Scalar("SELECT count(*) FROM " + Ident(name), null);
                Done(sc, 0xC1, rowCount);
                return;
            }
            Query(Tr(t, 0, t.Count, c), c, sc);
        }

        void AssignSelect(List<Tok> t, int first, Scope sc)
        {
            int from = IndexAt(t, first, "FROM"), end = from < 0 ? t.Count : from;
            string limit = "";
            var c = new Ctx(sc);
            for (int x = 1; x < first; x++) if (t[x].Is("TOP")) limit = " LIMIT " + Tr(t, x + 1, first, c);
            List<int> items = Split(t, first, end);
            var targets = new List<Var>(); var exprs = new List<string>();
            for (int x = 0; x + 1 < items.Count; x++)
            {
                int a = items[x], b = items[x + 1] - 1;
                Var v;
                if (t[a].Kind != K.Var || !t[a + 1].Sym("="))
                    throw new SqlError(141, "A SELECT statement that assigns a value to a variable must not be combined with data-retrieval operations.");
                if (!sc.Vars.TryGetValue(t[a].Text, out v)) throw new SqlError(137, "Must declare the scalar variable \"" + t[a].Text + "\".");
                targets.Add(v); exprs.Add(Tr(t, a + 2, b, c));
            }
            string sql = (t[1].Is("DISTINCT") ? "SELECT DISTINCT " : "SELECT ") + string.Join(", ", exprs) + " " + (from < 0 ? "" : Tr(t, from, t.Count, c)) + limit;
            long n = 0;
            using (var cmd = Cmd(sql, c))
            using (var r = cmd.ExecuteReader())
                for (; r.Read(); n++)
                    for (int i = 0; i < targets.Count; i++) targets[i].Value = Coerce(r.IsDBNull(i) ? null : r.GetValue(i), targets[i].Type);
            rowCount = n;
        }

        static readonly Regex DateRx = new Regex(@"^\d{4}-\d\d-\d\d[ T]\d\d:\d\d:\d\d(\.\d+)?$");

        /// <summary>Runs a query and sends its rows; declared column types give the TDS types, expressions are typed by their values.</summary>
        void Query(string sql, Ctx c, Scope sc)
        {
            var cols = new List<Col>(); var rows = new List<object[]>();
            using (var cmd = Cmd(sql, c))
            using (var r = cmd.ExecuteReader())
            {
                var schema = r.GetSchemaTable();
                int n = r.FieldCount;
                if (!fmtOnly)
                    while (r.Read())
                    {
                        var v = new object[n];
                        for (int i = 0; i < n; i++) v[i] = r.IsDBNull(i) ? null : r.GetValue(i);
                        rows.Add(v);
                    }
                for (int i = 0; i < n; i++)
                {
                    var info = schema.Rows[i];
                    string name = r.GetName(i);
                    if (info["BaseColumnName"] is string)
                    {
                        Col col = Declared(name, Convert.ToString(info["DataTypeName"]));
                        col.Identity = info["IsAutoIncrement"] is bool && (bool)info["IsAutoIncrement"];
                        col.Nullable = !col.Identity;
                        cols.Add(col);
                    }
                    else cols.Add(Infer(Regex.IsMatch(name, @"^[\w#$@]+$") && !Regex.IsMatch(name, @"^\d") ? name : "", rows, i));
                }
            }
            foreach (object[] row in rows)
                for (int i = 0; i < cols.Count; i++)
                {
                    row[i] = Conv(cols[i], row[i]);
                    int bytes = row[i] is string ? ((string)row[i]).Length * 2 : row[i] is byte[] ? ((byte[])row[i]).Length : 0;
                    if (bytes > cols[i].Len && cols[i].Len > 0 && (cols[i].Type == Col.NVarChar || cols[i].Type == Col.VarBinary)) cols[i].Len = -1;
                }
            Send(cols, rows, sc, 0xC1);
        }

        void Send(List<Col> cols, List<object[]> rows, Scope sc, int curCmd)
        {
            if (!Out.Modern)
                foreach (Col col in cols.Where(x => x.Len < 0)) col.Len = 8000;
            Out.ColMetadata(cols);
            foreach (object[] row in rows)
            {
                if (!Out.Modern)
                    for (int i = 0; i < cols.Count; i++)
                        if (row[i] is string && ((string)row[i]).Length > 4000) row[i] = ((string)row[i]).Substring(0, 4000);
                Out.Row(cols, row);
            }
            rowCount = rows.Count; Done(sc, curCmd, rows.Count);
        }

        /// <summary>The TDS type for a declared column type.</summary>
        static Col Declared(string name, string decl)
        {
            string d = (decl ?? "").ToLowerInvariant();
            Match m = Regex.Match(d, @"\(\s*(-?\d+)");
            int n = m.Success ? int.Parse(m.Groups[1].Value) : 0;
            if (d.Contains("char") || d.Contains("text") || d.StartsWith("sysname") || d.StartsWith("xml"))
                return new Col(name, Col.NVarChar, d.StartsWith("sysname") ? 256 : d.Contains("text") || n < 0 || n > 4000 ? -1 : n > 0 ? n * 2 : 8000);
            if (d.Contains("int")) return new Col(name, Col.IntN, d.Contains("bigint") ? 8 : d.Contains("smallint") ? 2 : d.Contains("tinyint") ? 1 : 4);
            if (d.StartsWith("bit")) return new Col(name, Col.BitN, 1);
            if (d.StartsWith("real")) return new Col(name, Col.FltN, 4);
            if (d.StartsWith("float") || d.StartsWith("double") || d.StartsWith("decimal") || d.StartsWith("numeric") || d.Contains("money")) return new Col(name, Col.FltN, 8);
            if (d.StartsWith("datetime2")) return new Col(name, Col.DateTime2N, 8);
            if (d.Contains("date") || d.Contains("time")) return new Col(name, Col.DateTimeN, 8);
            if (d.StartsWith("uniqueidentifier")) return new Col(name, Col.GuidN, 16);
            if (d.Contains("binary") || d.StartsWith("image") || d.StartsWith("blob")) return new Col(name, Col.VarBinary, n < 0 || n > 8000 || d.StartsWith("image") ? -1 : n > 0 ? n : 8000);
            return new Col(name, Col.NVarChar, 8000);
        }

        static Col Infer(string name, List<object[]> rows, int i)
        {
            bool any = false, allLong = true, allNum = true, allDate = true, allBlob = true, fits = true, precise = false;
            foreach (object[] row in rows)
            {
                object v = row[i];
                if (v == null) continue;
                any = true;
                if (v is long) { allDate = allBlob = false; long l = (long)v; fits &= l >= int.MinValue && l <= int.MaxValue; }
                else if (v is double) { allLong = allDate = allBlob = false; }
                else if (v is string) { allLong = allNum = allBlob = false; allDate &= DateRx.IsMatch((string)v); precise |= Regex.IsMatch((string)v, @"\.\d{4}"); }
                else allLong = allNum = allDate = false;
            }
            if (!any || allLong) return new Col(name, Col.IntN, fits ? 4 : 8);
            if (allNum) return new Col(name, Col.FltN, 8);
            if (allDate) return new Col(name, precise ? Col.DateTime2N : Col.DateTimeN, 8);
            return allBlob ? new Col(name, Col.VarBinary, 8000) : new Col(name, Col.NVarChar, 8000);
        }

        /// <summary>A SQLite value as the .NET type TdsOut.Row writes for the column.</summary>
        static object Conv(Col c, object v)
        {
            if (v == null) return null;
            try
            {
                switch (c.Type)
                {
                    case Col.IntN:
                        long l = v is string ? long.Parse(((string)v).Trim(), Inv) : v is double ? (long)(double)v : Convert.ToInt64(v);
                        long max = c.Len == 1 ? 255 : c.Len == 2 ? short.MaxValue : c.Len == 4 ? int.MaxValue : long.MaxValue;
                        if (l > max || l < (c.Len == 1 ? 0 : -max - 1)) throw new SqlError(8115, "Arithmetic overflow error converting expression to data type int.");
                        return l;
                    case Col.BitN: return v is string ? (string)v == "1" || ((string)v).Equals("true", StringComparison.OrdinalIgnoreCase) : Convert.ToDouble(v) != 0;
                    case Col.FltN: return Convert.ToDouble(v, Inv);
                    case Col.DateTimeN: case Col.DateTime2N: return D(v);
                    case Col.GuidN: return v is byte[] && ((byte[])v).Length == 16 ? new Guid((byte[])v) : Guid.Parse(Str(v));
                    case Col.VarBinary: return v as byte[] ?? Encoding.UTF8.GetBytes(Str(v));
                    default: return Str(v);
                }
            }
            catch (FormatException) { throw new SqlError(245, "Conversion failed when converting the value '" + Str(v) + "' to the column's data type."); }
            catch (OverflowException) { throw new SqlError(8115, "Arithmetic overflow error converting expression to data type int."); }
        }

        // ---------------------------------------------------------------- values

        /// <summary>A value from the client as SQLite keeps it: long, double, string (dates as yyyy-MM-dd HH:mm:ss[.fff], GUIDs upper case) or byte[].</summary>
        public static object Norm(object v)
        {
            if (v is DateTime) return Fmt((DateTime)v);
            if (v is Guid) return ((Guid)v).ToString("D").ToUpperInvariant();
            if (v is bool) return (bool)v ? 1L : 0L;
            if (v is decimal) return (double)(decimal)v;
            if (v is byte || v is short || v is int) return Convert.ToInt64(v);
            return v;
        }

        public static string Fmt(DateTime d)
        {
            return d.ToString(d.Ticks % TimeSpan.TicksPerSecond == 0 ? "yyyy-MM-dd HH:mm:ss" : d.Ticks % TimeSpan.TicksPerMillisecond == 0 ? "yyyy-MM-dd HH:mm:ss.fff" : "yyyy-MM-dd HH:mm:ss.fffffff", Inv);
        }

        static DateTime Now(bool utc) { long t = (utc ? DateTime.UtcNow : DateTime.Now).Ticks; return new DateTime(t - t % TimeSpan.TicksPerMillisecond); }

        static string Str(object v)
        {
            if (v == null || v is DBNull) return null;
            if (v is double) return ((double)v).ToString("R", Inv);
            if (v is byte[]) return "0x" + BitConverter.ToString((byte[])v).Replace("-", "");
            return Convert.ToString(v, Inv);
        }

        static DateTime D(object v)
        {
            if (v is DateTime) return (DateTime)v;
            if (v is long || v is double) return new DateTime(1900, 1, 1).AddDays(Convert.ToDouble(v));
            DateTime d;
            if (DateTime.TryParse(Str(v), Inv, DateTimeStyles.AllowWhiteSpaces, out d)) return d;
            throw new SqlError(241, "Conversion failed when converting date and/or time from character string.");
        }

        static bool Null(object v) { return v == null || v is DBNull; }

        /// <summary>A value converted to a declared variable or parameter type, as T-SQL converts on assignment.</summary>
        static object Coerce(object v, string type)
        {
            if (v == null || v is DBNull) return null;
            if (string.IsNullOrEmpty(type)) return v;
            string d = type.ToLowerInvariant();
            try
            {
                if (d.Contains("char") || d.Contains("text") || d.StartsWith("sysname") || d.StartsWith("xml"))
                {
                    Match m = Regex.Match(d, @"\((\d+)\)");
                    string s = Str(v); int n = m.Success ? int.Parse(m.Groups[1].Value) : 0;
                    return n > 0 && s.Length > n ? s.Substring(0, n) : s;
                }
                if (d.StartsWith("bit")) return v is string ? ((string)v == "1" || ((string)v).Equals("true", StringComparison.OrdinalIgnoreCase) ? 1L : 0L) : Convert.ToDouble(v) != 0 ? 1L : 0L;
                if (d.Contains("int")) return v is string ? long.Parse(((string)v).Trim(), Inv) : v is double ? (long)Math.Truncate((double)v) : Convert.ToInt64(v);
                if (d.Contains("date") || d.Contains("time")) return Fmt(D(v));
                if (d.StartsWith("uniqueidentifier")) return Guid.Parse(Str(v)).ToString("D").ToUpperInvariant();
                if (d.StartsWith("float") || d.StartsWith("real") || d.StartsWith("decimal") || d.StartsWith("numeric") || d.Contains("money")) return Convert.ToDouble(v, Inv);
            }
            catch (FormatException) { throw new SqlError(245, "Conversion failed when converting the value '" + Str(v) + "' to data type " + type + "."); }
            catch (OverflowException) { throw new SqlError(8115, "Arithmetic overflow error converting expression to data type " + type + "."); }
            return v;
        }

        static string Part(object p)
        {
            switch (Str(p).ToLowerInvariant())
            {
                case "yy": case "yyyy": case "year": return "year";
                case "qq": case "q": case "quarter": return "quarter";
                case "mm": case "m": case "month": return "month";
                case "dy": case "y": case "dayofyear": return "dayofyear";
                case "wk": case "ww": case "week": return "week";
                case "dw": case "w": case "weekday": return "weekday";
                case "hh": case "hour": return "hour";
                case "mi": case "n": case "minute": return "minute";
                case "ss": case "s": case "second": return "second";
                case "ms": case "millisecond": return "millisecond";
                default: return "day";
            }
        }

        static DateTime Trunc(DateTime d, long ticks) { return new DateTime(d.Ticks - d.Ticks % ticks); }

        void Functions()
        {
            db.CreateFunction("getdate", () => Fmt(Now(false)));
            db.CreateFunction("getutcdate", () => Fmt(Now(true)));
            db.CreateFunction("newid", () => Guid.NewGuid().ToString("D").ToUpperInvariant());
            db.CreateFunction("db_name", () => Catalog);
            db.CreateFunction("len", (object x) => Null(x) ? null : (object)(long)Str(x).TrimEnd(' ').Length);
            db.CreateFunction("datalength", (object x) => Null(x) ? null : (object)(long)(x is byte[] ? ((byte[])x).Length : x is string ? ((string)x).Length * 2 : 8));
            db.CreateFunction("t_left", (object s, object n) => Null(s) || Null(n) ? null : new string(Str(s).Take((int)Convert.ToInt64(n)).ToArray()));
            db.CreateFunction("t_right", (object s, object n) => Null(s) || Null(n) ? null : Str(s).Substring(Math.Max(0, Str(s).Length - (int)Convert.ToInt64(n))));
            db.CreateFunction("charindex", (object f, object s) => Null(f) || Null(s) ? null : (object)(long)(Str(s).IndexOf(Str(f), StringComparison.OrdinalIgnoreCase) + 1));
            db.CreateFunction("charindex", (object f, object s, object from) => Null(f) || Null(s) ? null
                : (object)(long)(Str(s).IndexOf(Str(f), Math.Min(Str(s).Length, Math.Max(0, (int)Convert.ToInt64(from) - 1)), StringComparison.OrdinalIgnoreCase) + 1));
            db.CreateFunction("t_datetime", (object x) => Null(x) ? null : Fmt(D(x)));
            db.CreateFunction("t_guid", (object x) => Null(x) ? null : Guid.Parse(Str(x)).ToString("D").ToUpperInvariant());
            db.CreateFunction("t_str", (object x) => Str(x));
            db.CreateFunction("t_int", (object x) => Null(x) ? null : Coerce(x, "int"));
            db.CreateFunction("t_real", (object x) => Null(x) ? null : Coerce(x, "float"));
            db.CreateFunction("year", (object x) => Null(x) ? null : (object)(long)D(x).Year);
            db.CreateFunction("month", (object x) => Null(x) ? null : (object)(long)D(x).Month);
            db.CreateFunction("day", (object x) => Null(x) ? null : (object)(long)D(x).Day);
            db.CreateFunction("objectproperty", (object id, object p) =>
            {
                if (Null(id)) return null;
                long i = Convert.ToInt64(id);
                switch (Str(p).ToLowerInvariant())
                {
                    case "isprocedure": return (object)(i >= 1000000 && i < 2000000 ? 1L : 0L);
                    case "isview": return i >= 2000000 ? 1L : 0L;
                    case "istable": case "isusertable": return i < 1000000 ? 1L : 0L;
                }
                return null;
            });
            db.CreateFunction("dateadd", (object p, object n, object d) =>
            {
                if (Null(n) || Null(d)) return null;
                DateTime x = D(d); double k = Convert.ToDouble(n);
                switch (Part(p))
                {
                    case "year": x = x.AddYears((int)k); break;
                    case "quarter": x = x.AddMonths(3 * (int)k); break;
                    case "month": x = x.AddMonths((int)k); break;
                    case "week": x = x.AddDays(7 * (int)k); break;
                    case "hour": x = x.AddHours((int)k); break;
                    case "minute": x = x.AddMinutes((int)k); break;
                    case "second": x = x.AddSeconds((int)k); break;
                    case "millisecond": x = x.AddMilliseconds((int)k); break;
                    default: x = x.AddDays((int)k); break;
                }
                return Fmt(x);
            });
            db.CreateFunction("datediff", (object p, object a, object b) =>
            {
                if (Null(a) || Null(b)) return null;
                DateTime x = D(a), y = D(b);
                switch (Part(p))
                {
                    case "year": return (object)(long)(y.Year - x.Year);
                    case "quarter": return (long)((y.Year - x.Year) * 4 + (y.Month - 1) / 3 - (x.Month - 1) / 3);
                    case "month": return (long)((y.Year - x.Year) * 12 + y.Month - x.Month);
                    case "week": return (long)Math.Floor(((y.Date - x.Date).Days + (int)x.DayOfWeek) / 7.0);
                    case "hour": return (Trunc(y, TimeSpan.TicksPerHour) - Trunc(x, TimeSpan.TicksPerHour)).Ticks / TimeSpan.TicksPerHour;
                    case "minute": return (Trunc(y, TimeSpan.TicksPerMinute) - Trunc(x, TimeSpan.TicksPerMinute)).Ticks / TimeSpan.TicksPerMinute;
                    case "second": return (Trunc(y, TimeSpan.TicksPerSecond) - Trunc(x, TimeSpan.TicksPerSecond)).Ticks / TimeSpan.TicksPerSecond;
                    case "millisecond": return (Trunc(y, TimeSpan.TicksPerMillisecond) - Trunc(x, TimeSpan.TicksPerMillisecond)).Ticks / TimeSpan.TicksPerMillisecond;
                    default: return (long)(y.Date - x.Date).Days;
                }
            });
            db.CreateFunction("datepart", (object p, object d) =>
            {
                if (Null(d)) return null;
                DateTime x = D(d);
                switch (Part(p))
                {
                    case "year": return (object)(long)x.Year;
                    case "quarter": return (long)((x.Month + 2) / 3);
                    case "month": return (long)x.Month;
                    case "dayofyear": return (long)x.DayOfYear;
                    case "weekday": return (long)x.DayOfWeek + 1;
                    case "hour": return (long)x.Hour;
                    case "minute": return (long)x.Minute;
                    case "second": return (long)x.Second;
                    case "millisecond": return (long)x.Millisecond;
                    default: return (long)x.Day;
                }
            });
        }
    }
}
