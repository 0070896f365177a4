// Stands in for SQL Server: one session (one SQLite connection) running T-SQL batches, RPCs and bulk loads.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn
{
    sealed class SqlError : Exception
    {
        public int Number, Line; public byte Class = 16; public string Proc;
        public SqlError(int number, string message) : base(message) { Number = number; }
    }

    sealed class Arg { public string Name; public object Value; public bool Output; }
    sealed class ProcParam { public string Name, Type; }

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
    }

    sealed partial class Session : IDisposable
    {
        readonly Catalogs cats; readonly TdsOut Out; SqliteConnection db;
        public string Catalog, LoginCatalog; public bool Echo;
        bool fmtOnly;
        string bulkTable; bool bulkKeepNulls;
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        static readonly StringComparer NoCase = StringComparer.OrdinalIgnoreCase;

        /// <summary>
        /// sysobjects here lists only tables (U), views (V) and procedures (P), with ids built from
        /// SQLite rowids, and INFORMATION_SCHEMA.TABLES puts every table under schema dbo; SQL
        /// Server lists all object types and schemas and assigns its own object ids.
        /// </summary>
        const string SysViews = @"
CREATE TEMP TABLE [sys.databases] (name nvarchar(128) COLLATE NOCASE);
CREATE TEMP VIEW sysdatabases AS SELECT name FROM [sys.databases];
CREATE TEMP VIEW sysobjects AS
  SELECT CASE type WHEN 'view' THEN 2000000 ELSE 0 END + rowid AS id, name COLLATE NOCASE AS name,
    CASE type WHEN 'view' THEN 'V' ELSE 'U' END AS xtype
    FROM db.sqlite_master WHERE type IN ('table', 'view') AND name NOT LIKE 'sqlite\_%' ESCAPE '\' AND name <> '__procs'
  UNION ALL SELECT 1000000 + rowid, name, 'P' FROM db.__procs;
CREATE TEMP VIEW [INFORMATION_SCHEMA.TABLES] AS SELECT db_name() AS TABLE_CATALOG, 'dbo' AS TABLE_SCHEMA, name AS TABLE_NAME,
  CASE xtype WHEN 'V' THEN 'VIEW' ELSE 'BASE TABLE' END AS TABLE_TYPE FROM sysobjects WHERE xtype IN ('U', 'V');";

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
            db.Dispose(); Catalog = null; fmtOnly = false; bulkTable = null;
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
            // The first failing statement ends the whole batch here, since its error leaves
            // ExecList. SQL Server ends only the failing statement for many errors, such as a
            // duplicate key (2627) or a NULL in a NOT NULL column (515), and goes on with the rest
            // of the batch.
            try { ExecList(Parser.Parse(text), new Scope()); }
            catch (Exception e) { Error(Wrap(e)); Out.Done(0xFD, 2, 0, 0); }
        }

        public void Rpc(string name, List<Arg> args)
        {
            try
            {
                // SQL Server sends the values of output parameters back to the caller after the
                // call; here any call that marks a parameter as output is refused before the
                // procedure runs.
                if (args.Any(a => a.Output)) throw new SqlError(50000, "The SQL Server stand-in does not send output parameters back.");
                var toks = Lexer.Lex(name); int j = 0;
                CallProc(Name(toks, ref j), args, new Scope());
                // The return status sent is always 0, where SQL Server sends the value the
                // procedure gives with RETURN.
                Out.ReturnStatus(0); Out.Done(0xFE, 0, 224, 0);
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
                    r.I32(); r.U16(); types[i] = r.ReadTypeInfo();
                    names[i] = r.BStr();
                }
                NonQuery("BEGIN", null); own = true;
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
                            : "INSERT INTO " + Ident(table) + " (" + string.Join(", ", use.Select(i => Ident(names[i]))) + ") VALUES (" + string.Join(", ", use.Select(i => "@p" + i)) + ")";
                        foreach (int i in use) cmd.Parameters.Add(new SqliteParameter("@p" + i, null));
                        cmds[key] = cmd;
                    }
                    for (int i = 0; i < n; i++) if (key[i] == '1') cmd.Parameters["@p" + i].Value = values[i] ?? DBNull.Value;
                    cmd.ExecuteNonQuery();
                    count++;
                }
                own = false; NonQuery("COMMIT", null);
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
            Out.Done(sc.InProc ? (byte)0xFF : (byte)0xFD, count.HasValue ? 0x10 : 0, curCmd, count ?? 0);
        }

        void RefreshDatabases()
        {
            var c = new Ctx(null);
            NonQuery("DELETE FROM temp.[sys.databases]; INSERT INTO temp.[sys.databases] VALUES " + string.Join(", ", cats.Names().Select(n => "(" + c.Param(n) + ")")), c);
        }

        object ObjectId(string name)
        {
            var toks = Lexer.Lex(name ?? ""); int j = 0;
            if (toks.Count == 0) return null;
            return Scalar("SELECT id FROM sysobjects WHERE name = @p0", With(Name(toks, ref j)));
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
                    default: Leaf(s, sc); break;
                }
            }
            catch (Exception e)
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
            if (fmtOnly && w != "SET" && w != "SELECT") return;
            int j = 1;
            switch (w)
            {
                case "SELECT": Select(t, sc); break;
                case "INSERT":
                    if (t.Count > 1 && t[1].Is("BULK")) { InsertBulk(t); Done(sc, 0, null); break; }
                    if (t[j].Is("INTO")) j++;
                    Dml("INSERT INTO ", t, j, sc, 0xC3); break;
                case "UPDATE":
                    // SQL Server accepts UPDATE with a FROM clause (joins in an update); here any
                    // top-level FROM after the first token makes the statement fail before SQLite
                    // sees it.
                    if (IndexAt(t, 1, "FROM") > 0) throw new SqlError(50000, "The SQL Server stand-in does not run UPDATE ... FROM.");
                    Dml("", t, 0, sc, 0xC5); break;
                case "DELETE": Dml("", t, 0, sc, 0xC4); break;
                case "TRUNCATE":
                    if (!t[j++].Is("TABLE")) throw Parser.Syntax(t[1]);
                    NonQuery("DELETE FROM " + Ident(Name(t, ref j)), null); Done(sc, 0, null); break;
                case "CREATE": Create(s, sc); break;
                case "DROP": Drop(t, sc); break;
                case "SET": Set(t); break;
                case "EXEC": case "EXECUTE": ExecStmt(t, sc); break;
                case "PRINT": Print(Str(Eval(t, 1, t.Count, sc)) ?? ""); break;
                case "USE": { string old = Catalog; Attach(Name(t, ref j)); Out.EnvChange(1, Catalog, old); Done(sc, 0, null); break; }
                // Statements that start with any other word, for example ALTER TABLE, are refused
                // here, though SQL Server runs them.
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

        void Dml(string prefix, List<Tok> t, int from, Scope sc, int curCmd)
        {
            var c = new Ctx(sc);
            Done(sc, curCmd, NonQuery(prefix + Tr(t, from, t.Count, c), c));
        }

        void Select(List<Tok> t, Scope sc)
        {
            var c = new Ctx(sc);
            Query(Tr(t, 0, t.Count, c), c, sc);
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
                    if (info["BaseColumnName"] is string) cols.Add(Declared(name, Convert.ToString(info["DataTypeName"])));
                    else cols.Add(Infer(Regex.IsMatch(name, @"^[\w#$@]+$") && !Regex.IsMatch(name, @"^\d") ? name : "", rows, i));
                }
            }
            foreach (object[] row in rows)
                for (int i = 0; i < cols.Count; i++)
                {
                    row[i] = Conv(cols[i], row[i]);
                    int bytes = row[i] is string ? ((string)row[i]).Length * 2 : 0;
                    if (bytes > cols[i].Len && cols[i].Len > 0) cols[i].Len = -1;
                }
            Send(cols, rows, sc, 0xC1);
        }

        void Send(List<Col> cols, List<object[]> rows, Scope sc, int curCmd)
        {
            Out.ColMetadata(cols);
            foreach (object[] row in rows) Out.Row(cols, row);
            Done(sc, curCmd, rows.Count);
        }

        /// <summary>The TDS type for a declared column type.</summary>
        static Col Declared(string name, string decl)
        {
            string d = (decl ?? "").ToLowerInvariant();
            if (d.Contains("int")) return new Col(name, Col.IntN, d.Contains("bigint") ? 8 : d.Contains("smallint") ? 2 : 4);
            if (d.StartsWith("bit")) return new Col(name, Col.BitN, 1);
            if (d.StartsWith("real")) return new Col(name, Col.FltN, 4);
            if (d.StartsWith("float")) return new Col(name, Col.FltN, 8);
            if (d.StartsWith("datetime2")) return new Col(name, Col.DateTime2N, 8);
            if (d.Contains("date") || d.Contains("time")) return new Col(name, Col.DateTimeN, 8);
            if (d.StartsWith("uniqueidentifier")) return new Col(name, Col.GuidN, 16);
            // Column types not matched above, among them decimal, numeric, money and varbinary, go
            // to the client as nvarchar, where SQL Server sends each with its own TDS type.
            return new Col(name, Col.NVarChar, 8000);
        }

        static Col Infer(string name, List<object[]> rows, int i)
        {
            bool any = false, allLong = true, allNum = true, allDate = true, fits = true;
            foreach (object[] row in rows)
            {
                object v = row[i];
                if (v == null) continue;
                any = true;
                if (v is long) { allDate = false; long l = (long)v; fits &= l >= int.MinValue && l <= int.MaxValue; }
                else if (v is double) { allLong = allDate = false; }
                else if (v is string) { allLong = allNum = false; allDate &= DateRx.IsMatch((string)v); }
                else allLong = allNum = allDate = false;
            }
            if (!any || allLong) return new Col(name, Col.IntN, fits ? 4 : 8);
            if (allNum) return new Col(name, Col.FltN, 8);
            if (allDate) return new Col(name, Col.DateTimeN, 8);
            return new Col(name, Col.NVarChar, 8000);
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
                        long max = c.Len == 2 ? short.MaxValue : c.Len == 4 ? int.MaxValue : long.MaxValue;
                        if (l > max || l < -max - 1) throw new SqlError(8115, "Arithmetic overflow error converting expression to data type int.");
                        return l;
                    case Col.BitN: return v is string ? (string)v == "1" || ((string)v).Equals("true", StringComparison.OrdinalIgnoreCase) : Convert.ToDouble(v) != 0;
                    case Col.FltN: return Convert.ToDouble(v, Inv);
                    case Col.DateTimeN: case Col.DateTime2N: return D(v);
                    case Col.GuidN: return Guid.Parse(Str(v));
                    default: return Str(v);
                }
            }
            catch (FormatException) { throw new SqlError(245, "Conversion failed when converting the value '" + Str(v) + "' to the column's data type."); }
            catch (OverflowException) { throw new SqlError(8115, "Arithmetic overflow error converting expression to data type int."); }
        }

        // ---------------------------------------------------------------- values

        /// <summary>A value from the client as SQLite keeps it: long, double or string (dates as yyyy-MM-dd HH:mm:ss[.fff], GUIDs upper case).</summary>
        public static object Norm(object v)
        {
            if (v is DateTime) return Fmt((DateTime)v);
            if (v is Guid) return ((Guid)v).ToString("D").ToUpperInvariant();
            if (v is bool) return (bool)v ? 1L : 0L;
            if (v is byte || v is short || v is int) return Convert.ToInt64(v);
            return v;
        }

        public static string Fmt(DateTime d)
        {
            return d.ToString(d.Ticks % TimeSpan.TicksPerSecond == 0 ? "yyyy-MM-dd HH:mm:ss" : d.Ticks % TimeSpan.TicksPerMillisecond == 0 ? "yyyy-MM-dd HH:mm:ss.fff" : "yyyy-MM-dd HH:mm:ss.fffffff", Inv);
        }

        static DateTime Now() { long t = DateTime.Now.Ticks; return new DateTime(t - t % TimeSpan.TicksPerMillisecond); }

        static string Str(object v)
        {
            if (v == null || v is DBNull) return null;
            if (v is double) return ((double)v).ToString("R", Inv);
            return Convert.ToString(v, Inv);
        }

        static DateTime D(object v)
        {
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
                if (d.Contains("char"))
                {
                    Match m = Regex.Match(d, @"\((\d+)\)");
                    string s = Str(v); int n = m.Success ? int.Parse(m.Groups[1].Value) : 0;
                    return n > 0 && s.Length > n ? s.Substring(0, n) : s;
                }
                if (d.Contains("int")) return v is string ? long.Parse(((string)v).Trim(), Inv) : v is double ? (long)Math.Truncate((double)v) : Convert.ToInt64(v);
                if (d.Contains("date") || d.Contains("time")) return Fmt(D(v));
            }
            catch (FormatException) { throw new SqlError(245, "Conversion failed when converting the value '" + Str(v) + "' to data type " + type + "."); }
            catch (OverflowException) { throw new SqlError(8115, "Arithmetic overflow error converting expression to data type " + type + "."); }
            return v;
        }

        void Functions()
        {
            // getdate here gives local time cut to whole milliseconds as text; SQL Server's
            // getdate returns a datetime, whose fraction moves in steps of about 3.33 ms.
            db.CreateFunction("getdate", () => Fmt(Now()));
            db.CreateFunction("db_name", () => Catalog);
            db.CreateFunction("objectproperty", (object id, object p) =>
            {
                if (Null(id)) return null;
                // SQL Server's OBJECTPROPERTY accepts many property names, such as IsTable or
                // IsView; here every name but IsProcedure is an error.
                if (!NoCase.Equals(Str(p), "IsProcedure")) throw new SqlError(50000, "The SQL Server stand-in knows only the object property IsProcedure.");
                long i = Convert.ToInt64(id);
                return (object)(i >= 1000000 && i < 2000000 ? 1L : 0L);
            });
        }
    }
}
