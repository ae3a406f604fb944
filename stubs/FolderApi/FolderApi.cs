// Stand-in for the document storage server that 034 EstruturaDocumentsOnvio's folder dialog calls
// (the storage project listing and the integration path check/create routes). It serves the
// folders of a directory on this machine: <root>/<clientId>/... are a client's folders, a folder
// holding a file ".readonly" (or under one) refuses new folders. Folder ids are derived from the
// folder's path. Every route needs an "Authorization: UDSLongToken <token>" header.
//   mono FolderApi.exe <port> <root> [HKLM key]   (serves http://127.0.0.1:<port>/ until stopped; with a key,
//   writes its address into that key's "url" value, where the client looks for its server)
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace FolderApi
{
    public class FolderApiServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly string root;

        public FolderApiServer(int port, string root)
        {
            this.root = Path.GetFullPath(root);
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public static int Main(string[] args)
        {
            using (new FolderApiServer(int.Parse(args[0]), args[1]))
            {
                // Optional third argument: a key under HKLM whose "url" value is set to this server.
                if (args.Length > 2)
                    using (var key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(args[2]))
                        key.SetValue("url", "http://127.0.0.1:" + args[0]);
                Console.WriteLine("listening on http://127.0.0.1:" + args[0] + "/");
                Thread.Sleep(Timeout.Infinite);
            }
            return 0;
        }

        public void Dispose() => listener.Close();

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); } catch { return; }
                int status;
                string body;
                try { status = Handle(context.Request, out body); }
                catch (Exception ex) { status = 400; body = JsonConvert.SerializeObject(new { message = ex.Message }); }
                byte[] bytes = Encoding.UTF8.GetBytes(body);
                context.Response.StatusCode = status;
                context.Response.ContentType = "application/json; charset=utf-8";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        private int Handle(HttpListenerRequest request, out string body)
        {
            body = "{}";
            string auth = request.Headers["Authorization"] ?? "";
            if (!auth.StartsWith("UDSLongToken ") || auth.Trim().Length <= "UDSLongToken".Length)
                return 401;
            string path = request.Url.AbsolutePath;
            if (request.HttpMethod == "GET" && path == "/api/storage/v1/projects")
                return List(ClientDir(request.QueryString["primaryAssociationId"]), out body);
            if (request.HttpMethod == "GET" && path.StartsWith("/api/storage/v1/projects/") && path.EndsWith("/children"))
            {
                Guid id = new Guid(path.Split('/')[5]);
                string folder = Directory.GetDirectories(root, "*", SearchOption.AllDirectories).FirstOrDefault(d => Id(d) == id);
                return folder == null ? 404 : List(folder, out body);
            }
            if (request.HttpMethod == "POST" && path.StartsWith("/api/dominio/integration/v1/documents/"))
            {
                JObject json;
                using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                    json = JObject.Parse(reader.ReadToEnd());
                string client = ClientDir((string)json["clientId"]);
                string[] parts = ((string)json["path"] ?? "").Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 0 || parts.Any(p => p.Trim('.').Length == 0 || p.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0))
                    return 400;
                string target = Path.Combine(client, Path.Combine(parts));
                bool canAccess = true;
                for (string d = target; d.Length >= client.Length; d = Path.GetDirectoryName(d))
                    canAccess &= !File.Exists(Path.Combine(d, ".readonly"));
                if (path.EndsWith("/check-path-access"))
                {
                    body = JsonConvert.SerializeObject(new { canAccess });
                    return 200;
                }
                if (path.EndsWith("/create-path"))
                {
                    if (!canAccess) return 403;
                    Directory.CreateDirectory(target);
                    body = JsonConvert.SerializeObject(new { id = Id(target) });
                    return 201;
                }
            }
            return 404;
        }

        private string ClientDir(string clientId)
        {
            if (string.IsNullOrEmpty(clientId) || clientId.Trim('.').Length == 0 || clientId.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                throw new ArgumentException("invalid clientId");
            string dir = Path.Combine(root, clientId);
            Directory.CreateDirectory(dir);
            return dir;
        }

        private int List(string folder, out string body)
        {
            Guid parent = Path.GetDirectoryName(folder) == root ? Guid.Empty : Id(folder);
            var items = Directory.GetDirectories(folder).OrderBy(d => d, StringComparer.OrdinalIgnoreCase).Select(d => new
            {
                id = Id(d),
                name = Path.GetFileName(d),
                hasFolders = Directory.GetDirectories(d).Length > 0,
                parentId = parent
            });
            body = JsonConvert.SerializeObject(new { data = new { items } });
            return 200;
        }

        private Guid Id(string folder)
        {
            using (MD5 md5 = MD5.Create())
                return new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(folder.Substring(root.Length))));
        }
    }
}
