// Stands in for SQL Server: the MS-TDS wire format (packets, PRELOGIN, LOGIN7, RPC, BULK LOAD, result tokens).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace SqlServerStandIn
{
    /// <summary>A result column as sent in COLMETADATA: TDS type and its length (-1: PLP, for max).</summary>
    sealed class Col
    {
        public string Name; public byte Type; public int Len;
        public Col(string name, byte type, int len) { Name = name; Type = type; Len = len; }
        public const byte IntN = 0x26, BitN = 0x68, FltN = 0x6D, DateTimeN = 0x6F, DateTime2N = 0x2A, GuidN = 0x24, NVarChar = 0xE7, VarBinary = 0xA5;
    }

    /// <summary>Type of a value read from the client (RPC parameter, bulk column).</summary>
    struct TypeInfo { public byte Type; public int Len; public byte Scale; }

    /// <summary>Builds one response message out of tokens.</summary>
    sealed class TdsOut
    {
        public readonly MemoryStream Ms = new MemoryStream();
        readonly BinaryWriter w;
        long lastDone = -1, lastDoneEnd = -1;
        static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };  // SQL_Latin1_General_CP1_CI_AS

        public TdsOut() { w = new BinaryWriter(Ms); }

        void U16(int v) { w.Write((ushort)v); }
        void BStr(string s) { w.Write((byte)s.Length); w.Write(Encoding.Unicode.GetBytes(s)); }
        void UsStr(string s) { U16(s.Length); w.Write(Encoding.Unicode.GetBytes(s)); }

        /// <summary>DONE (0xFD), DONEPROC (0xFE) or DONEINPROC (0xFF); all but the last top-level one carry DONE_MORE.</summary>
        public void Done(byte token, int status, int curCmd, long count)
        {
            if (token != 0xFF) lastDone = Ms.Position;
            w.Write(token); U16(status | 1); U16(curCmd); w.Write(count);
            if (token != 0xFF) lastDoneEnd = Ms.Position;
        }

        /// <summary>Ends the response with a final DONE of the given token and hands back its bytes.</summary>
        public byte[] Finish(byte token)
        {
            if (lastDoneEnd != Ms.Length) Done(token, 0, 0, 0);
            Ms.GetBuffer()[lastDone + 1] &= 0xFE;
            byte[] r = Ms.ToArray();
            Ms.SetLength(0); lastDone = lastDoneEnd = -1;
            return r;
        }

        /// <summary>ERROR (class 11 and up) or INFO token.</summary>
        public void Message(bool error, int number, int cls, string msg, string proc, int line)
        {
            // The server name and the state byte are fixed, where SQL Server sends its instance
            // name and a state that varies by error.
            string server = "localhost";
            w.Write((byte)(error ? 0xAA : 0xAB));
            U16(4 + 1 + 1 + 2 + msg.Length * 2 + 1 + server.Length * 2 + 1 + proc.Length * 2 + 4);
            w.Write(number); w.Write((byte)1); w.Write((byte)cls); UsStr(msg); BStr(server); BStr(proc); w.Write(line);
        }

        public void EnvChange(byte type, string newValue, string oldValue)
        {
            w.Write((byte)0xE3); U16(3 + 2 * (newValue.Length + oldValue.Length)); w.Write(type); BStr(newValue); BStr(oldValue);
        }

        public void EnvCollation() { w.Write((byte)0xE3); U16(8); w.Write((byte)7); w.Write((byte)5); w.Write(Collation); w.Write((byte)0); }

        public void EnvResetAck() { w.Write((byte)0xE3); U16(3); w.Write((byte)18); w.Write((byte)0); w.Write((byte)0); }

        public void LoginAck(uint tdsVersion)
        {
            // The product name and version are fixed and match the PRELOGIN reply, where SQL
            // Server reports its own build.
            string name = "Microsoft SQL Server";
            w.Write((byte)0xAD); U16(1 + 4 + 1 + name.Length * 2 + 4); w.Write((byte)1);
            w.Write(new[] { (byte)(tdsVersion >> 24), (byte)(tdsVersion >> 16), (byte)(tdsVersion >> 8), (byte)tdsVersion });
            BStr(name); w.Write(new byte[] { 15, 0, 0x07, 0xD0 });
        }

        public void ReturnStatus(int value) { w.Write((byte)0x79); w.Write(value); }

        public void ColMetadata(List<Col> cols)
        {
            w.Write((byte)0x81); U16(cols.Count);
            foreach (Col c in cols)
            {
                w.Write(0);
                U16(0x09);                              // nullable, read/write
                w.Write(c.Type);
                // datetime2 always goes out with scale 7, where SQL Server sends the column's
                // declared scale.
                if (c.Type == Col.NVarChar || c.Type == Col.VarBinary)
                {
                    U16(c.Len < 0 ? 0xFFFF : c.Len);
                    if (c.Type == Col.NVarChar) w.Write(Collation);
                }
                else w.Write((byte)(c.Type == Col.DateTime2N ? 7 : c.Len));
                BStr(c.Name);
            }
        }

        /// <summary>ROW token; the values are already of the column's .NET type (long, bool, double, DateTime, Guid, string).</summary>
        public void Row(List<Col> cols, object[] values)
        {
            w.Write((byte)0xD1);
            for (int i = 0; i < cols.Count; i++)
            {
                Col c = cols[i]; object v = values[i];
                if (c.Type == Col.NVarChar || c.Type == Col.VarBinary)
                {
                    byte[] b = v == null ? null : v as byte[] ?? Encoding.Unicode.GetBytes((string)v);
                    if (c.Len >= 0) { if (b == null) U16(0xFFFF); else { U16(b.Length); w.Write(b); } }
                    else if (b == null) w.Write(ulong.MaxValue);
                    else { w.Write((long)b.Length); if (b.Length > 0) { w.Write(b.Length); w.Write(b); } w.Write(0); }
                    continue;
                }
                if (v == null) { w.Write((byte)0); continue; }
                w.Write((byte)c.Len);
                switch (c.Type)
                {
                    case Col.IntN:
                        long l = (long)v;
                        if (c.Len == 2) w.Write((short)l); else if (c.Len == 4) w.Write((int)l); else w.Write(l);
                        break;
                    case Col.BitN: w.Write((byte)((bool)v ? 1 : 0)); break;
                    case Col.FltN: if (c.Len == 4) w.Write((float)(double)v); else w.Write((double)v); break;
                    case Col.GuidN: w.Write(((Guid)v).ToByteArray()); break;
                    case Col.DateTimeN:
                        DateTime d = (DateTime)v; TimeSpan since = d - new DateTime(1900, 1, 1);
                        w.Write((int)Math.Floor(since.TotalDays));
                        w.Write((uint)Math.Round((d - d.Date).Ticks / (TimeSpan.TicksPerSecond / 300.0)));
                        break;
                    case Col.DateTime2N:
                        DateTime d2 = (DateTime)v; long units = (d2 - d2.Date).Ticks; int days = (int)(d2.Date.Ticks / TimeSpan.TicksPerDay);
                        for (int k = 0; k < 5; k++) w.Write((byte)(units >> (8 * k)));
                        for (int k = 0; k < 3; k++) w.Write((byte)(days >> (8 * k)));
                        break;
                }
            }
        }
    }

    /// <summary>Reads a client message: integers, strings, TYPE_INFO and values.</summary>
    sealed class TdsIn
    {
        public readonly byte[] B; public int P;
        public TdsIn(byte[] b) { B = b; }

        public bool More { get { return P < B.Length; } }
        public byte U8() { return B[P++]; }
        public int U16() { int v = B[P] | B[P + 1] << 8; P += 2; return v; }
        public int I32() { int v = BitConverter.ToInt32(B, P); P += 4; return v; }
        public long I64() { long v = BitConverter.ToInt64(B, P); P += 8; return v; }
        public byte[] Bytes(int n) { var r = new byte[n]; Buffer.BlockCopy(B, P, r, 0, n); P += n; return r; }
        public string Chars(int n) { string s = Encoding.Unicode.GetString(B, P, n * 2); P += n * 2; return s; }
        public string BStr() { return Chars(U8()); }

        /// <summary>Skips ALL_HEADERS at the start of SQLBatch and RPC messages.</summary>
        public void SkipHeaders() { if (B.Length >= 4) P += BitConverter.ToInt32(B, 0); }

        public TypeInfo ReadTypeInfo()
        {
            var t = new TypeInfo { Type = U8() };
            switch (t.Type)
            {
                case 0x26: case 0x68: case 0x6D: case 0x6F: case 0x24: t.Len = U8(); break;
                case 0x2A: t.Scale = U8(); break;                               // DATETIME2N
                case 0xA7: case 0xE7: t.Len = U16(); P += 5; break;             // (N)VARCHAR + collation
                // Any other type, such as decimal, date or varbinary, throws here, where SQL
                // Server reads it.
                default: throw new SqlError(8009, "The stand-in does not read TDS data type 0x" + t.Type.ToString("X2") + ".");
            }
            return t;
        }

        byte[] Plp()
        {
            if ((ulong)I64() == ulong.MaxValue) return null;
            var ms = new MemoryStream();
            for (int n; (n = I32()) != 0; ) ms.Write(Bytes(n), 0, n);
            return ms.ToArray();
        }

        static readonly DateTime Base1900 = new DateTime(1900, 1, 1);

        /// <summary>A value of the given type: long, bool, double, DateTime, Guid, string or null.</summary>
        public object ReadValue(TypeInfo t)
        {
            int n;
            switch (t.Type)
            {
                case 0xA7: case 0xE7:
                    byte[] b;
                    if (t.Len == 0xFFFF) b = Plp();
                    else { n = U16(); b = n == 0xFFFF ? null : Bytes(n); }
                    if (b == null) return null;
                    if (t.Type == 0xE7) return Encoding.Unicode.GetString(b);
                    // VARCHAR bytes are read as Latin-1 whatever collation came with them, where
                    // SQL Server uses the collation's code page.
                    return Encoding.Latin1.GetString(b);
            }
            n = U8();
            if (n == 0) return null;
            switch (t.Type)
            {
                case 0x26:
                    return n == 1 ? U8() : n == 2 ? (short)U16() : n == 4 ? (long)I32() : I64();
                case 0x68: return U8() != 0;
                case 0x6D:
                    if (n == 4) { float f = BitConverter.ToSingle(B, P); P += 4; return (double)f; }
                    double dbl = BitConverter.ToDouble(B, P); P += 8; return dbl;
                case 0x6F:
                    int d = I32(); uint ticks = (uint)I32();
                    return Base1900.AddDays(d).AddTicks((long)Math.Round(ticks / 0.3) * TimeSpan.TicksPerMillisecond);
                case 0x24: return new Guid(Bytes(16));
                case 0x2A:
                    long units = 0; for (int i = 0; i < n - 3; i++) units |= (long)U8() << (8 * i);
                    long tk = units * (long)Math.Pow(10, 7 - t.Scale);
                    return DateTime.MinValue.AddDays(U24()).AddTicks(tk);
            }
            throw new SqlError(8009, "The stand-in does not read TDS data type 0x" + t.Type.ToString("X2") + ".");
        }

        int U24() { int v = B[P] | B[P + 1] << 8 | B[P + 2] << 16; P += 3; return v; }
    }

    /// <summary>One client connection: reads messages, answers PRELOGIN and LOGIN7, hands requests to its Session.</summary>
    sealed class Connection
    {
        readonly TcpClient client; readonly NetworkStream ns; readonly Catalogs cats;
        Session session; int packetSize = 4096;
        readonly TdsOut o = new TdsOut();

        public Connection(TcpClient client, Catalogs cats) { this.client = client; ns = client.GetStream(); this.cats = cats; }

        public void Run()
        {
            try
            {
                byte type, status; byte[] data;
                while ((data = Read(out type, out status)) != null) Handle(type, status, data);
            }
            catch (IOException) { }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
            catch (Exception e) { Console.Error.WriteLine("SQL Server stand-in: connection dropped: " + e.Message); }
            finally { if (session != null) session.Dispose(); client.Close(); }
        }

        byte[] ReadExact(int n)
        {
            var b = new byte[n];
            for (int got = 0, k; got < n; got += k) if ((k = ns.Read(b, got, n - got)) == 0) return null;
            return b;
        }

        byte[] Read(out byte type, out byte status)
        {
            var ms = new MemoryStream(); type = 0; status = 0;
            for (bool first = true; ; first = false)
            {
                byte[] h = ReadExact(8);
                if (h == null) return null;
                if (first) { type = h[0]; status = h[1]; }
                byte[] body = ReadExact((h[2] << 8 | h[3]) - 8);
                if (body == null) return null;
                ms.Write(body, 0, body.Length);
                if ((h[1] & 1) != 0) return ms.ToArray();
            }
        }

        void Send(byte[] data)
        {
            int max = packetSize - 8, off = 0; byte id = 1;
            var buf = new MemoryStream();
            do
            {
                int n = Math.Min(max, data.Length - off);
                // The SPID bytes are always zero, where SQL Server puts the session's id there.
                buf.Write(new byte[] { 4, (byte)(off + n >= data.Length ? 1 : 0), (byte)((n + 8) >> 8), (byte)(n + 8), 0, 0, id++, 0 }, 0, 8);
                buf.Write(data, off, n); off += n;
            } while (off < data.Length);
            ns.Write(buf.GetBuffer(), 0, (int)buf.Length);
        }

        void Handle(byte type, byte status, byte[] data)
        {
            // The PRELOGIN reply is the same whatever the client asked for, so a client that
            // requires encryption cannot connect, unlike with SQL Server.
            if (type == 0x12) { Send(Prelogin()); return; }
            if (type == 0x10) { Login(data); return; }
            if (session == null) { client.Close(); return; }
            var r = new TdsIn(data);
            try
            {
                if ((status & 0x18) != 0) { string old = session.Catalog; session.Reset(); o.EnvResetAck(); if (old != session.Catalog) o.EnvChange(1, session.Catalog, old); }
                switch (type)
                {
                    case 0x01: r.SkipHeaders(); session.Batch(Encoding.Unicode.GetString(data, r.P, data.Length - r.P)); break;
                    case 0x03: r.SkipHeaders(); Rpc(r); break;
                    case 0x07: session.BulkLoad(r); break;
                    case 0x06: o.Done(0xFD, 0x20, 0, 0); break;
                    default: throw new SqlError(50000, "The SQL Server stand-in does not handle TDS message type " + type + ".");
                }
            }
            catch (Exception e)
            {
                o.Message(true, e is SqlError ? ((SqlError)e).Number : 50000, 16, e.Message, "", 0);
                o.Done(type == 0x03 ? (byte)0xFE : (byte)0xFD, 2, 0, 0);
            }
            Send(o.Finish(type == 0x03 ? (byte)0xFE : (byte)0xFD));
        }

        static byte[] Prelogin()
        {
            // VERSION 15.0.2000, ENCRYPTION = NOT_SUP, INSTOPT, THREADID, MARS = off.
            var ms = new MemoryStream(); var data = new MemoryStream();
            void Option(byte token, byte[] value)
            {
                ms.WriteByte(token); int off = 26 + (int)data.Length;
                ms.WriteByte((byte)(off >> 8)); ms.WriteByte((byte)off); ms.WriteByte(0); ms.WriteByte((byte)value.Length);
                data.Write(value, 0, value.Length);
            }
            Option(0, new byte[] { 15, 0, 0x07, 0xD0, 0, 0 });
            Option(1, new byte[] { 2 });
            Option(2, new byte[] { 0 });
            Option(3, new byte[4]);
            Option(4, new byte[] { 0 });
            ms.WriteByte(0xFF); data.WriteTo(ms);
            return ms.ToArray();
        }

        void Login(byte[] d)
        {
            uint version = BitConverter.ToUInt32(d, 4);
            int requested = BitConverter.ToInt32(d, 8);
            string Str(int at) { int ib = BitConverter.ToUInt16(d, at), cch = BitConverter.ToUInt16(d, at + 2); return Encoding.Unicode.GetString(d, ib, cch * 2); }
            // No password is read, so any user name logs in, whereas SQL Server checks the
            // credentials.
            string user = Str(40), database = Str(68);
            if (database.Length == 0) database = "master";
            try
            {
                session = new Session(cats, database, o);
            }
            catch (SqlError)
            {
                o.Message(true, 4060, 11, "Cannot open database \"" + database + "\" requested by the login. The login failed.", "", 1);
                o.Message(true, 18456, 14, "Login failed for user '" + user + "'.", "", 1);
                o.Done(0xFD, 2, 0, 0); Send(o.Finish(0xFD));
                return;
            }
            o.EnvChange(1, session.Catalog, "master");
            o.EnvCollation();
            o.LoginAck(version);
            int size = requested >= 512 && requested <= 32767 ? requested : 4096;
            o.EnvChange(4, size.ToString(), packetSize.ToString());
            o.Done(0xFD, 0, 0, 0);
            Send(o.Finish(0xFD));
            packetSize = size;
        }

        /// <summary>
        /// Only id 10 is named; other well-known ids such as sp_prepexec get a placeholder name,
        /// where SQL Server maps them to its system procedures.
        /// </summary>
        static readonly Dictionary<int, string> ProcIds = new Dictionary<int, string> { { 10, "sp_executesql" } };

        void Rpc(TdsIn r)
        {
            while (r.More)
            {
                int len = r.U16(); string name;
                if (len == 0xFFFF) { int id = r.U16(); if (!ProcIds.TryGetValue(id, out name)) name = "procedure id " + id; }
                else name = r.Chars(len);
                r.U16();                                        // option flags
                var args = new List<Arg>();
                while (r.More && r.B[r.P] != 0x80 && r.B[r.P] != 0xFF && r.B[r.P] != 0xFE)
                {
                    string pname = r.BStr(); byte flags = r.U8(); TypeInfo t = r.ReadTypeInfo();
                    args.Add(new Arg { Name = pname.Length == 0 ? null : pname, Value = Session.Norm(r.ReadValue(t)), Output = (flags & 1) != 0 });
                }
                session.Rpc(name, args);
                if (r.More) r.P++;
            }
        }
    }
}
