// Stand-in for the uCMDB server that 005 reads topology from: the version check at
// GET /ucmdb-api/connect and the SOAP 1.1 web service at /axis2/services/UcmdbService with the four
// operations 005 calls (executeTopologyQueryByName, executeTopologyQueryWithParameters,
// pullTopologyMapChunks, releaseChunks), answering from a topology data file. Both ask for Basic
// credentials. Usage:
//   uCMDB <port> <topology.xml> <username> <password> [--chunk-size N] [--fail-chunk N]
// A result of more than N CIs and relations (default 1000) is handed out in chunks of N;
// --fail-chunk N makes the first pull of a chunk N fail once, as a server that is not ready yet.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Xml.Linq;

namespace UcmdbStub
{
    public static class Program
    {
        static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        static readonly XNamespace Q = "http://schemas.hp.com/ucmdb/1/params/query";
        static readonly XNamespace T = "http://schemas.hp.com/ucmdb/1/types";
        static readonly XNamespace P = "http://schemas.hp.com/ucmdb/1/types/props";

        static XElement s_Data;
        static string s_Credentials;
        static int s_ChunkSize = 1000;
        static int s_FailChunk;
        static readonly Dictionary<string, List<XElement>> s_Chunks = new Dictionary<string, List<XElement>>();

        public static int Main(string[] args)
        {
            if (args.Length < 4)
            {
                Console.Error.WriteLine("usage: uCMDB <port> <topology.xml> <username> <password> [--chunk-size N] [--fail-chunk N]");
                return 2;
            }
            s_Data = XElement.Load(args[1]);
            s_Credentials = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(args[2] + ":" + args[3]));
            for (int i = 4; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--chunk-size") s_ChunkSize = int.Parse(args[i + 1]);
                else if (args[i] == "--fail-chunk") s_FailChunk = int.Parse(args[i + 1]);
            }

            int port = int.Parse(args[0]);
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
                try
                {
                    Handle(context);
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine(ex);
                    context.Response.Abort();
                }
            }
        }

        static void Handle(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string body = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
            Console.WriteLine(request.HttpMethod + " " + request.Url.AbsolutePath + " " + request.Headers["SOAPAction"]);
            if (request.Headers["Authorization"] != s_Credentials)
            {
                context.Response.AddHeader("WWW-Authenticate", "Basic realm=\"uCMDB\"");
                Reply(context, 401, "text/plain", "Unauthorized");
            }
            else if (request.HttpMethod == "GET" && request.Url.AbsolutePath == "/ucmdb-api/connect")
            {
                Reply(context, 200, "text/plain", "ServerVersion=" + Attr(s_Data, "version", "10.22") + "\r\nBuildNumber=" + Attr(s_Data, "build", "1") + "\r\n");
            }
            else if (request.HttpMethod == "POST" && request.Url.AbsolutePath == "/axis2/services/UcmdbService")
            {
                string action = (request.Headers["SOAPAction"] ?? "").Trim('"');
                XElement call = XDocument.Parse(body).Root.Element(Soap + "Body").Elements().First();
                try
                {
                    Reply(context, 200, "text/xml; charset=utf-8", Envelope(Operate(action, call)).ToString(SaveOptions.DisableFormatting));
                }
                catch (InvalidOperationException ex)
                {
                    var fault = new XElement(Soap + "Fault",
                        new XElement("faultcode", "soapenv:Server"),
                        new XElement("faultstring", ex.Message));
                    Reply(context, 500, "text/xml; charset=utf-8", Envelope(fault).ToString(SaveOptions.DisableFormatting));
                }
            }
            else
            {
                Reply(context, 404, "text/plain", "Not found");
            }
        }

        static XElement Operate(string action, XElement call)
        {
            string expected = action == "pullChunkResult" ? "pullTopologyMapChunks" : action;
            if (call.Name != Q + expected)
                throw new InvalidOperationException("SOAPAction " + action + " does not fit " + call.Name);
            switch (action)
            {
                case "executeTopologyQueryByName":
                    string name = (string)call.Element(Q + "queryName");
                    XElement query = s_Data.Elements("query").FirstOrDefault(q => (string)q.Attribute("name") == name);
                    if (query == null)
                        throw new InvalidOperationException("Query " + name + " does not exist");
                    return Result(call.Name.LocalName + "Response", query);

                case "executeTopologyQueryWithParameters":
                    XElement tql;
                    try
                    {
                        tql = XElement.Parse((string)call.Element(Q + "queryXml"));
                    }
                    catch (Exception ex)
                    {
                        throw new InvalidOperationException("Invalid query XML: " + ex.Message);
                    }
                    return Result(call.Name.LocalName + "Response", tql);

                case "pullChunkResult":
                    XElement chunkRequest = call.Element(Q + "ChunkRequest");
                    string key = (string)chunkRequest.Element(T + "chunkInfo").Element(T + "chunksKey");
                    int number = (int)chunkRequest.Element(T + "chunkNumber");
                    if (key == null || !s_Chunks.ContainsKey(key) || number < 1 || number > s_Chunks[key].Count)
                        throw new InvalidOperationException("Chunk " + number + " of " + key + " does not exist");
                    if (number == s_FailChunk)
                    {
                        s_FailChunk = 0;
                        throw new InvalidOperationException("Chunk " + number + " is not ready");
                    }
                    return new XElement(Q + "pullTopologyMapChunksResponse", s_Chunks[key][number - 1]);

                case "releaseChunks":
                    string release = (string)call.Element(Q + "chunksKey");
                    if (release != null)
                        s_Chunks.Remove(release);
                    return new XElement(Q + "releaseChunksResponse");

                default:
                    throw new InvalidOperationException("Operation " + action + " is not served");
            }
        }

        // The CIs of the query's node types and the relations of its relation types, each under the
        // query's label for it, inline or, when more than a chunk, as chunks to pull.
        static XElement Result(string responseName, XElement query)
        {
            var items = new List<KeyValuePair<string, XElement>>();
            foreach (XElement node in query.Elements())
            {
                string element = node.Name.LocalName == "node" ? "ci" : node.Name.LocalName;
                if (element != "ci" && element != "relation")
                    throw new InvalidOperationException("Unknown query element " + node.Name.LocalName);
                // Items are picked only by an exact match between their type attribute and the
                // node's type attribute. A real uCMDB query also applies its links and conditions,
                // and this stub ignores them.
                foreach (XElement item in s_Data.Elements(element).Where(e => (string)e.Attribute("type") == (string)node.Attribute("type")))
                    items.Add(new KeyValuePair<string, XElement>((string)node.Attribute("label"), item));
            }

            var response = new XElement(Q + responseName);
            var chunkInfo = new XElement(Q + "chunkInfo");
            if (items.Count > s_ChunkSize)
            {
                string key = Guid.NewGuid().ToString("N");
                var chunks = new List<XElement>();
                for (int i = 0; i < items.Count; i += s_ChunkSize)
                    chunks.Add(TopologyMap(Q + "topologyMap", items.Skip(i).Take(s_ChunkSize)));
                s_Chunks[key] = chunks;
                chunkInfo.Add(new XElement(T + "numberOfChunks", chunks.Count), new XElement(T + "chunksKey", key));
            }
            else
            {
                response.Add(TopologyMap(Q + "topologyMap", items));
                chunkInfo.Add(new XElement(T + "numberOfChunks", 0));
            }
            response.Add(chunkInfo);
            return response;
        }

        static XElement TopologyMap(XName name, IEnumerable<KeyValuePair<string, XElement>> items)
        {
            var map = new XElement(name);
            var ciNodes = items.Where(i => i.Value.Name == "ci").GroupBy(i => i.Key).ToList();
            var relationNodes = items.Where(i => i.Value.Name == "relation").GroupBy(i => i.Key).ToList();
            if (ciNodes.Count > 0)
                map.Add(new XElement(T + "CINodes", ciNodes.Select(g => new XElement(T + "CINode",
                    new XElement(T + "label", g.Key),
                    new XElement(T + "CIs", g.Select(i => new XElement(T + "CI", Common(i.Value))))))));
            if (relationNodes.Count > 0)
                map.Add(new XElement(T + "relationNodes", relationNodes.Select(g => new XElement(T + "relationNode",
                    new XElement(T + "label", g.Key),
                    new XElement(T + "relations", g.Select(i => new XElement(T + "relation", Common(i.Value),
                        new XElement(T + "end1ID", (string)i.Value.Attribute("end1")),
                        new XElement(T + "end2ID", (string)i.Value.Attribute("end2")))))))));
            return map;
        }

        // ID, type and the typed properties (<str|int|long|float|date|boolean name="..">value</..>).
        static IEnumerable<XElement> Common(XElement item)
        {
            yield return new XElement(T + "ID", (string)item.Attribute("id"));
            yield return new XElement(T + "type", (string)item.Attribute("type"));
            var props = new XElement(T + "props");
            foreach (var kind in item.Elements().GroupBy(p => p.Name.LocalName))
                props.Add(new XElement(P + kind.Key + "Props", kind.Select(p => new XElement(P + kind.Key + "Prop",
                    new XElement(P + "name", (string)p.Attribute("name")),
                    new XElement(P + "value", p.Value)))));
            yield return props;
        }

        static XElement Envelope(XElement content)
        {
            return new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soapenv", Soap.NamespaceName),
                new XElement(Soap + "Body", content));
        }

        static string Attr(XElement element, string name, string defaultValue)
        {
            return (string)element.Attribute(name) ?? defaultValue;
        }

        static void Reply(HttpListenerContext context, int status, string contentType, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            context.Response.StatusCode = status;
            context.Response.ContentType = contentType;
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }
}
