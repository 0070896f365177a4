// Stands in for Microsoft SQL Server: listens for TDS clients on 127.0.0.1 and keeps each catalog in a SQLite file.
// Usage: SqlServer <port> <dataFolder> [--script file.sql ...]   (port 0: any free port)
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;

namespace SqlServerStandIn
{
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length < 2 || args.Length % 2 != 0)
            {
                Console.Error.WriteLine("usage: SqlServer <port> <dataFolder> [--script file.sql ...]");
                return 2;
            }
            var cats = new Catalogs(args[1]);
            for (int i = 2; i < args.Length; i += 2)
            {
                if (args[i] != "--script") { Console.Error.WriteLine("unknown option " + args[i]); return 2; }
                RunScript(cats, args[i + 1]);
            }
            var listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
            listener.Start();
            Console.WriteLine("Listening on 127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                client.NoDelay = true;
                new Thread(() => new Connection(client, cats).Run()) { IsBackground = true }.Start();
            }
        }

        /// <summary>Runs a script as sqlcmd would: batches split on GO lines, errors reported and the next batch run.</summary>
        static void RunScript(Catalogs cats, string file)
        {
            var o = new TdsOut();
            using (var s = new Session(cats, "master", o) { Echo = true })
                foreach (string batch in Regex.Split(File.ReadAllText(file), @"^[ \t]*GO[ \t]*(?:\r?\n|\r?\z)", RegexOptions.Multiline | RegexOptions.IgnoreCase))
                {
                    if (batch.Trim().Length == 0) continue;
                    s.Batch(batch);
                    o.Finish(0xFD);
                }
        }
    }
}
