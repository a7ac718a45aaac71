// Stand-in for the game's beta server: on 127.0.0.1, any GET answers 200 "OK" (the game's connectivity
// check) and any POST (/levelfeedback/, /betatesters/, /finalfeedback/) is recorded as
// "POST <path> <form fields as JSON>", printed, and appended to a log file when one is given.
// Usage: BetaServer [port (default 8099)] [log file]
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading;

namespace BetaServer
{
    public class Server
    {
        private readonly object gate = new object();
        private readonly List<string> posts = new List<string>();
        private readonly string logFile;
        private HttpListener listener;

        public Server(string logFile = null)
        {
            this.logFile = logFile;
        }

        public int Port { get; private set; }

        // Every POST line received so far ("POST <path> <fields JSON>"), oldest first.
        public List<string> Posts
        {
            get { lock (gate) { return new List<string>(posts); } }
        }

        // Port 0 picks a free port (see Port).
        public HttpListener Start(int port)
        {
            if (port == 0)
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Port = port;
            listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            new Thread(Serve) { IsBackground = true, Name = "BetaServer" }.Start();
            return listener;
        }

        public void Stop()
        {
            listener.Close();
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    Answer(context);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("BetaServer: " + e.Message);
                }
            }
        }

        private void Answer(HttpListenerContext context)
        {
            if (context.Request.HttpMethod == "POST")
            {
                string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                Dictionary<string, string> fields = new Dictionary<string, string>();
                foreach (string pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
                {
                    string[] kv = pair.Split('=', 2);
                    fields[WebUtility.UrlDecode(kv[0])] = kv.Length > 1 ? WebUtility.UrlDecode(kv[1]) : "";
                }
                string json = JsonSerializer.Serialize(fields, new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
                string line = "POST " + context.Request.Url.AbsolutePath + " " + json;
                lock (gate)
                {
                    posts.Add(line);
                    Console.WriteLine(line);
                    if (logFile != null)
                    {
                        File.AppendAllText(logFile, line + Environment.NewLine);
                    }
                }
            }
            byte[] answer = Encoding.UTF8.GetBytes("OK");
            context.Response.StatusCode = 200;
            context.Response.ContentType = "text/plain";
            context.Response.OutputStream.Write(answer, 0, answer.Length);
            context.Response.Close();
        }

        public static void Main(string[] args)
        {
            Server server = new Server(args.Length > 1 ? args[1] : null);
            server.Start(args.Length > 0 ? int.Parse(args[0]) : 8099);
            Console.WriteLine("BetaServer listening on http://127.0.0.1:" + server.Port + "/");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
