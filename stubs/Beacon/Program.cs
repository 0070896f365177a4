// Stand-in for the Beacon that the 004 XenApp agent posts its application XML to: an HTTP server
// on 127.0.0.1 that stores the body of each POST as post<N>.xml in a folder. Given a user name and
// password, it asks for them (HTTP Basic) and stores only posts that carry them. Usage:
//   Beacon <port> <folder> [<username> <password>]
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace BeaconStub
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 2 && args.Length != 4)
            {
                Console.Error.WriteLine("usage: Beacon <port> <folder> [<username> <password>]");
                return 2;
            }
            int port = int.Parse(args[0]);
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            string credentials = args.Length == 4 ? "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(args[2] + ":" + args[3])) : null;
            Directory.CreateDirectory(args[1]);

            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Console.WriteLine("Listening on 127.0.0.1:" + port);
            int count = 0;
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                HttpListenerResponse response = context.Response;
                if (credentials != null && context.Request.Headers["Authorization"] != credentials)
                {
                    response.StatusCode = 401;
                    response.AddHeader("WWW-Authenticate", "Basic realm=\"Beacon\"");
                }
                else if (context.Request.HttpMethod != "POST")
                {
                    response.StatusCode = 405;
                }
                else
                {
                    string body = new StreamReader(context.Request.InputStream, context.Request.ContentEncoding).ReadToEnd();
                    string file = Path.Combine(args[1], "post" + ++count + ".xml");
                    File.WriteAllText(file, body);
                    Console.WriteLine("Stored " + file);
                }
                response.Close();
            }
        }
    }
}
