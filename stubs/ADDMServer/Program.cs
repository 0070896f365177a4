// Stand-in for the discovery server's HTTP query API that 001 ADDMSource reads:
// GET /ui/api/XmlApi?query=...&username=...&password=... answers LOOKUP VERSION and
// "search <Kind> [where <attr> = '<value>'] show <attr>, ..." over a text file of nodes
// (re-read on every request), with the XML result or an error digit as the reader expects.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace ADDMServer
{
    static class Program
    {
        static readonly Regex Search = new Regex(@"^search\s+(\w+)(?:\s+where\s+(\w+)\s*=\s*'([^']*)')?(\s+show\s+(\w+(?:\s*,\s*\w+)*))?$", RegexOptions.IgnoreCase);

        static int Main(string[] args)
        {
            if (args.Length != 2 && args.Length != 4)
            {
                Console.Error.WriteLine("usage: ADDMServer <port> <data file> [username password]");
                return 2;
            }
            int port = int.Parse(args[0]);
            string dataFile = Path.GetFullPath(args[1]);
            string username = args.Length == 4 ? args[2] : "admin";
            string password = args.Length == 4 ? args[3] : "admin";

            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Console.WriteLine("Listening on 127.0.0.1:" + port);

            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                var query = context.Request.QueryString;
                string body;
                if (context.Request.Url.AbsolutePath != "/ui/api/XmlApi")
                {
                    context.Response.StatusCode = 404;
                    body = "Not found";
                }
                else if (query["username"] != username || query["password"] != password)
                {
                    context.Response.StatusCode = 401;
                    body = "Wrong username or password";
                }
                else
                {
                    try
                    {
                        body = Evaluate((query["query"] ?? "").Trim(), dataFile);
                        context.Response.ContentType = "text/xml; charset=utf-8";
                    }
                    catch (Exception ex)
                    {
                        context.Response.StatusCode = 500;
                        body = ex.Message;
                    }
                }
                byte[] bytes = Encoding.UTF8.GetBytes(body);
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        /// <summary>The XML result of a query, or the digit the server answers instead: 1 empty
        /// query, 2 no formatter (no show clause), 3 a query it can't parse.</summary>
        static string Evaluate(string query, string dataFile)
        {
            if (query.Length == 0)
                return "1";
            if (Regex.IsMatch(query, @"^lookup\s+version$", RegexOptions.IgnoreCase))
                return Results(new[] { "Version", "Release" }, new[] { new[] { "1", "0" } });
            Match match = Search.Match(query);
            if (!match.Success)
                return "3";
            if (!match.Groups[4].Success)
                return "2";

            string[] show = Regex.Split(match.Groups[5].Value, @"\s*,\s*");
            string value;
            var rows = from node in ReadNodes(dataFile)
                       where node.Item1 == match.Groups[1].Value
                       where !match.Groups[2].Success || (node.Item2.TryGetValue(match.Groups[2].Value, out value) && value == match.Groups[3].Value)
                       select show.Select(a => node.Item2.TryGetValue(a, out value) ? value : null).ToArray();
            return Results(show, rows);
        }

        static string Results(string[] headings, IEnumerable<string[]> rows)
        {
            var result = new XElement("result", new XElement("headings", headings.Select(h => new XElement("heading", h))));
            result.Add(rows.Select(r => new XElement("row", r.Select((v, i) => v == null ? new XElement("void") : new XElement(headings[i], v)))));
            return new XDeclaration("1.0", "utf-8", null) + new XElement("results", result).ToString(SaveOptions.DisableFormatting);
        }

        /// <summary>Nodes of the data file: a line with the kind, then lines "attribute = value";
        /// a blank line ends a node, lines starting with # are comments.</summary>
        static List<Tuple<string, Dictionary<string, string>>> ReadNodes(string dataFile)
        {
            var nodes = new List<Tuple<string, Dictionary<string, string>>>();
            Tuple<string, Dictionary<string, string>> node = null;
            foreach (string text in File.ReadAllLines(dataFile))
            {
                string line = text.Trim();
                if (line.StartsWith("#"))
                    continue;
                if (line.Length == 0)
                    node = null;
                else if (node == null)
                    nodes.Add(node = Tuple.Create(line, new Dictionary<string, string>()));
                else if (line.Contains('='))
                    node.Item2[line.Substring(0, line.IndexOf('=')).Trim()] = line.Substring(line.IndexOf('=') + 1).Trim();
                else
                    throw new InvalidDataException("No '=' in line \"" + line + "\" of " + dataFile);
            }
            return nodes;
        }
    }
}
