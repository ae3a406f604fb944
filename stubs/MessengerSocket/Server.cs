// Stands in for the messenger's WebSocket service that 029 SyleTor (DranenexWebSocket) reaches at
// wss://{hostSocket}?token={token}: on 127.0.0.1, with a self-signed certificate for "localhost".
// It takes only the configured token in the URL (401 otherwise), answers each OFFSET with the
// pending messages received after the offset (frames {"code":"message.offset","data":{...}}), and
// records every frame the client sends (printed, and kept in Received); an UPDATE or IGNORE ends
// the pending message it names.
//   mono MessengerSocket.exe <port> <token> <messages.json> [certificate folder]
// messages.json is an array of the "data" objects to serve (message_uuid, metadata, status PENDING,
// type, received_at: when missing, the time the server took the message). Mono clients trust the certificate through their user store: run them with
// XDG_CONFIG_HOME=<certificate folder>/xdg (the program prints it).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace MessengerSocket
{
    public class Server : IDisposable
    {
        private readonly TcpListener listener;
        private readonly X509Certificate2 certificate;
        private readonly string token;

        public Server(int port, string token, X509Certificate2 certificate)
        {
            this.token = token;
            this.certificate = certificate;
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Task.Run(Accept);
        }

        public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

        /// <summary>The "data" objects served; status PENDING until an UPDATE or IGNORE names them.</summary>
        public List<JObject> Messages { get; } = new List<JObject>();

        /// <summary>Every frame received from a client, and "closed" when a client closes.</summary>
        public BlockingCollection<JObject> Received { get; } = new BlockingCollection<JObject>();

        public int Connections;

        /// <summary>The certificate of the folder (made with openssl when missing), trusted by Mono
        /// processes whose XDG_CONFIG_HOME is folder/xdg.</summary>
        public static X509Certificate2 Certificate(string folder)
        {
            string pfx = Path.Combine(folder, "localhost.pfx"), pem = Path.Combine(folder, "localhost.pem"), key = Path.Combine(folder, "localhost.key");
            if (!File.Exists(pfx))
            {
                Directory.CreateDirectory(folder);
                OpenSsl($"req -x509 -newkey rsa:2048 -nodes -keyout \"{key}\" -out \"{pem}\" -days 3650 -subj /CN=localhost -addext subjectAltName=DNS:localhost,IP:127.0.0.1");
                string trust = Path.Combine(folder, "xdg", ".mono", "new-certs", "Trust");
                Directory.CreateDirectory(trust);
                File.Copy(pem, Path.Combine(trust, OpenSsl($"x509 -in \"{pem}\" -noout -subject_hash").Trim() + ".0"), true);
                OpenSsl($"pkcs12 -export -in \"{pem}\" -inkey \"{key}\" -out \"{pfx}.tmp\" -passout pass: -keypbe PBE-SHA1-3DES -certpbe PBE-SHA1-3DES -macalg sha1");
                File.Move(pfx + ".tmp", pfx);
            }
            return new X509Certificate2(pfx, "");
        }

        private static string OpenSsl(string arguments)
        {
            var start = new ProcessStartInfo("openssl", arguments) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            using (Process process = Process.Start(start))
            {
                string output = process.StandardOutput.ReadToEnd();
                string error = process.StandardError.ReadToEnd();
                process.WaitForExit();
                if (process.ExitCode != 0) throw new InvalidOperationException("openssl " + arguments + ": " + error);
                return output;
            }
        }

        private async Task Accept()
        {
            while (true)
            {
                TcpClient client;
                try { client = await listener.AcceptTcpClientAsync(); }
                catch (Exception) { return; }
                _ = Task.Run(() => Serve(client));
            }
        }

        private async Task Serve(TcpClient client)
        {
            using (client)
            using (var ssl = new SslStream(client.GetStream()))
            {
                try
                {
                    await ssl.AuthenticateAsServerAsync(certificate);
                    string[] head = ReadHead(ssl).Split(new[] { "\r\n" }, StringSplitOptions.None);
                    string target = head[0].Split(' ')[1];
                    string query = target.Contains("?") ? target.Substring(target.IndexOf('?') + 1) : "";
                    string key = head.Where(h => h.StartsWith("Sec-WebSocket-Key:", StringComparison.OrdinalIgnoreCase)).Select(h => h.Substring(18).Trim()).FirstOrDefault();
                    if (key == null || !query.Split('&').Contains("token=" + token))
                    {
                        Write(ssl, "HTTP/1.1 401 Unauthorized\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
                        Console.WriteLine("refused " + target);
                        return;
                    }
                    string accept;
                    using (SHA1 sha1 = SHA1.Create())
                        accept = Convert.ToBase64String(sha1.ComputeHash(Encoding.ASCII.GetBytes(key + "258EAFA5-E914-47DA-95CA-C5AB0DC85B11")));
                    Write(ssl, $"HTTP/1.1 101 Switching Protocols\r\nUpgrade: websocket\r\nConnection: Upgrade\r\nSec-WebSocket-Accept: {accept}\r\n\r\n");
                    Interlocked.Increment(ref Connections);
                    Console.WriteLine("connected " + target.Split('?')[0]);
                    using (WebSocket socket = WebSocketProtocol.CreateFromStream(ssl, true, null, TimeSpan.FromSeconds(30)))
                        await Talk(socket);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("connection ended: " + ex.Message);
                }
                Received.Add(new JObject { ["closed"] = true });
            }
        }

        private async Task Talk(WebSocket socket)
        {
            var buffer = new byte[65536];
            while (socket.State == WebSocketState.Open)
            {
                var text = new MemoryStream();
                WebSocketReceiveResult result;
                do
                {
                    result = await socket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
                    text.Write(buffer, 0, result.Count);
                } while (!result.EndOfMessage);
                if (result.MessageType == WebSocketMessageType.Close)
                {
                    Console.WriteLine("closed by client: " + result.CloseStatus);
                    await socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None);
                    return;
                }
                string json = Encoding.UTF8.GetString(text.ToArray());
                Console.WriteLine("received " + json);
                JObject frame = JObject.Parse(json);
                Received.Add(frame);
                string action = (string)frame["action"];
                string uuid = (string)frame["metadata"]?["message_uuid"];
                List<JObject> replay;
                lock (Messages)
                {
                    if (action == "UPDATE" || action == "IGNORE")
                        foreach (JObject message in Messages.Where(m => (string)m["message_uuid"] == uuid))
                            message["status"] = "DONE";
                    DateTime offset = action == "OFFSET" ? (DateTime)frame["metadata"]["received_at"] : DateTime.MaxValue;
                    replay = Messages.Where(m => (string)m["status"] == "PENDING" && (DateTime)m["received_at"] > offset).ToList();
                }
                foreach (JObject message in replay)
                {
                    string reply = new JObject { ["code"] = "message.offset", ["data"] = message }.ToString(Newtonsoft.Json.Formatting.None);
                    Console.WriteLine("sent " + reply);
                    byte[] bytes = Encoding.UTF8.GetBytes(reply);
                    await socket.SendAsync(new ArraySegment<byte>(bytes), WebSocketMessageType.Text, true, CancellationToken.None);
                }
            }
        }

        private static string ReadHead(Stream stream)
        {
            var head = new StringBuilder();
            while (!head.ToString().EndsWith("\r\n\r\n"))
            {
                int b = stream.ReadByte();
                if (b < 0) throw new EndOfStreamException();
                head.Append((char)b);
            }
            return head.ToString();
        }

        private static void Write(Stream stream, string text)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
            stream.Flush();
        }

        public void Dispose()
        {
            listener.Stop();
        }

        public static void Main(string[] args)
        {
            if (args.Length < 3)
            {
                Console.Error.WriteLine("usage: MessengerSocket <port> <token> <messages.json> [certificate folder]");
                Environment.Exit(2);
            }
            string folder = args.Length > 3 ? args[3] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "cert");
            var server = new Server(int.Parse(args[0]), args[1], Certificate(folder));
            foreach (JObject message in JArray.Parse(File.ReadAllText(args[2])).Cast<JObject>())
            {
                if (message["received_at"] == null) message["received_at"] = DateTime.Now;
                server.Messages.Add(message);
            }
            Console.WriteLine($"messenger socket stand-in on wss://localhost:{server.Port} (clients: XDG_CONFIG_HOME={Path.GetFullPath(Path.Combine(folder, "xdg"))})");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
