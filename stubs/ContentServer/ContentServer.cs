// Stand-in for the game's content server (Location.Server, http://puzzles.example/Puzzles), which is not
// rebuilt: a plain static file server on 127.0.0.1 that serves a folder of sample files. Runs reach it as
// their HTTP proxy (http_proxy), so the URL's path picks the file and its host is not looked up.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace ContentServer
{
    public sealed class StaticFileServer : IDisposable
    {
        readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        readonly string root;
        volatile bool running = true;

        /// <summary>Serves the files under root, on a free port of 127.0.0.1.</summary>
        public StaticFileServer(string root)
        {
            this.root = Path.GetFullPath(root);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            new Thread(Accept) { IsBackground = true, Name = "ContentServer" }.Start();
        }

        public int Port { get; private set; }

        /// <summary>The value for http_proxy.</summary>
        public string ProxyUrl { get { return "http://127.0.0.1:" + Port; } }

        /// <summary>The sample files shipped beside this stand-in, found from the running program upwards.</summary>
        public static string SampleRoot()
        {
            for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
            {
                string candidate = Path.Combine(d.FullName, "stubs", "ContentServer", "www");
                if (Directory.Exists(candidate)) return candidate;
            }
            throw new DirectoryNotFoundException("stubs/ContentServer/www");
        }

        /// <summary>Starts a server on the sample files and points the process's http_proxy at it.</summary>
        public static StaticFileServer StartAsProxy()
        {
            var server = new StaticFileServer(SampleRoot());
            Environment.SetEnvironmentVariable("http_proxy", server.ProxyUrl);
            Environment.SetEnvironmentVariable("HTTP_PROXY", server.ProxyUrl);
            Environment.SetEnvironmentVariable("no_proxy", null);
            Environment.SetEnvironmentVariable("NO_PROXY", null);
            return server;
        }

        void Accept()
        {
            while (running)
            {
                TcpClient client;
                try { client = listener.AcceptTcpClient(); }
                catch (SocketException) { return; }
                catch (ObjectDisposedException) { return; }
                Task.Run(() => Serve(client));
            }
        }

        void Serve(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                try
                {
                    var reader = new StreamReader(stream, Encoding.ASCII);
                    string requestLine = reader.ReadLine();
                    while (!string.IsNullOrEmpty(reader.ReadLine())) { }
                    string[] parts = (requestLine ?? "").Split(' ');
                    if (parts.Length < 2 || (parts[0] != "GET" && parts[0] != "HEAD"))
                    {
                        Reply(stream, "405 Method Not Allowed", null, false);
                        return;
                    }
                    string target = parts[1];
                    string path = Uri.TryCreate(target, UriKind.Absolute, out Uri uri) ? uri.AbsolutePath : target.Split('?')[0];
                    string file = Path.GetFullPath(Path.Combine(root, Uri.UnescapeDataString(path).TrimStart('/')));
                    if (path.EndsWith("/")) file = Path.Combine(file, "index.html");
                    bool inside = file.StartsWith(root + Path.DirectorySeparatorChar, StringComparison.Ordinal);
                    if (!inside || !File.Exists(file)) Reply(stream, "404 Not Found", null, parts[0] == "HEAD");
                    else Reply(stream, "200 OK", File.ReadAllBytes(file), parts[0] == "HEAD");
                }
                catch (IOException) { }
            }
        }

        static void Reply(Stream stream, string status, byte[] body, bool headOnly)
        {
            body = body ?? Encoding.ASCII.GetBytes(status);
            string head = "HTTP/1.1 " + status + "\r\nContent-Length: " + body.Length + "\r\nContent-Type: application/octet-stream\r\nConnection: close\r\n\r\n";
            byte[] headBytes = Encoding.ASCII.GetBytes(head);
            stream.Write(headBytes, 0, headBytes.Length);
            if (!headOnly) stream.Write(body, 0, body.Length);
        }

        public void Dispose()
        {
            running = false;
            listener.Stop();
        }
    }
}
