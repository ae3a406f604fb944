// Stand-in for the update server that 055's service asks for its update list
// (<url>/api/v2/atualizacao, one "|"-separated line per file) and downloads the files from: a small
// HTTP server on 127.0.0.1 that serves the files of a folder by path (GET and HEAD, with
// "Range: bytes=N-" for resumed downloads). The list is the file <folder>/api/v2/atualizacao.
//   mono UpdateServer.exe <port> <folder>
using System;
using System.IO;
using System.Net;
using System.Threading;

namespace UpdateServer
{
    public class Server : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly string folder;
        public int Port { get; }

        public Server(string folder, int port = 0)
        {
            this.folder = Path.GetFullPath(folder);
            if (port == 0)
            {
                var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Port = port;
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
        }

        private void Accept()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); } catch { return; }
                try { Serve(context); } catch (Exception) { } finally { context.Response.Close(); }
            }
        }

        private void Serve(HttpListenerContext context)
        {
            string file = Path.GetFullPath(Path.Combine(folder, Uri.UnescapeDataString(context.Request.Url.AbsolutePath).TrimStart('/')));
            Console.WriteLine(context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath + " " + context.Request.Headers["Range"]);
            if (!file.StartsWith(folder) || !File.Exists(file))
            {
                context.Response.StatusCode = 404;
                return;
            }
            byte[] data = File.ReadAllBytes(file);
            long start = 0;
            string range = context.Request.Headers["Range"];
            if (range != null && range.StartsWith("bytes=") && range.EndsWith("-") && long.TryParse(range.Substring(6, range.Length - 7), out start) && start > 0)
            {
                if (start >= data.Length)
                {
                    context.Response.StatusCode = 416;
                    return;
                }
                context.Response.StatusCode = 206;
                context.Response.AddHeader("Content-Range", "bytes " + start + "-" + (data.Length - 1) + "/" + data.Length);
            }
            context.Response.ContentLength64 = data.Length - start;
            if (context.Request.HttpMethod != "HEAD")
                context.Response.OutputStream.Write(data, (int)start, (int)(data.Length - start));
        }

        public void Dispose() => listener.Close();

        public static void Main(string[] args)
        {
            using (var server = new Server(args[1], int.Parse(args[0])))
            {
                Console.WriteLine("Update server stand-in on http://127.0.0.1:" + server.Port + "/ serving " + args[1] + " (Ctrl+C stops)");
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
