// Stand-in for the mail server that the mail sender (054) reaches: a small SMTP server on
// 127.0.0.1 (EHLO/HELO, AUTH PLAIN and LOGIN, MAIL, RCPT, DATA, RSET, NOOP, QUIT; no TLS). With a
// user and password it refuses other credentials (535) and mail before sign-in (530). Each message
// is kept with its envelope; the program also saves it as <folder>/<n>.eml and prints one line.
//   mono SmtpSink.exe <port> <folder> [user password]
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SmtpSink
{
    public class Message
    {
        public string From;
        public List<string> To = new List<string>();
        public byte[] Data;
    }

    public class Server : IDisposable
    {
        private static readonly Encoding Latin1 = Encoding.GetEncoding(28591);
        private readonly TcpListener listener;
        private readonly string user, password;
        public readonly List<Message> Messages = new List<Message>();
        public event Action<Message> Received;

        public Server(int port = 0, string user = null, string password = null)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            this.user = user;
            this.password = password;
            listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
        }

        public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

        private void Accept()
        {
            while (true)
            {
                TcpClient client;
                try { client = listener.AcceptTcpClient(); } catch { return; }
                new Thread(() => { using (client) try { Serve(client.GetStream()); } catch (IOException) { } }) { IsBackground = true }.Start();
            }
        }

        private static string Decode(string base64) => Latin1.GetString(Convert.FromBase64String(base64));

        private void Serve(Stream stream)
        {
            var reader = new StreamReader(stream, Latin1);
            var writer = new StreamWriter(stream, Latin1) { NewLine = "\r\n", AutoFlush = true };
            var signedIn = user == null;
            Message message = null;
            writer.WriteLine("220 127.0.0.1 SMTP stand-in");
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                var verb = line.Split(' ')[0].ToUpperInvariant();
                var argument = line.Length > verb.Length ? line.Substring(verb.Length + 1) : string.Empty;
                switch (verb)
                {
                    case "EHLO":
                        writer.WriteLine("250-127.0.0.1");
                        writer.WriteLine("250 AUTH PLAIN LOGIN");
                        break;
                    case "HELO":
                    case "NOOP":
                        writer.WriteLine("250 OK");
                        break;
                    case "AUTH":
                        var parts = argument.Split(' ');
                        string name, secret;
                        if (parts[0].ToUpperInvariant() == "PLAIN")
                        {
                            if (parts.Length < 2) { writer.WriteLine("334 "); parts = new[] { "PLAIN", reader.ReadLine() }; }
                            var fields = Decode(parts[1]).Split('\0');
                            name = fields.Length > 1 ? fields[1] : null;
                            secret = fields.Length > 2 ? fields[2] : null;
                        }
                        else if (parts[0].ToUpperInvariant() == "LOGIN")
                        {
                            if (parts.Length < 2) { writer.WriteLine("334 VXNlcm5hbWU6"); parts = new[] { "LOGIN", reader.ReadLine() }; }
                            name = Decode(parts[1]);
                            writer.WriteLine("334 UGFzc3dvcmQ6");
                            secret = Decode(reader.ReadLine());
                        }
                        else { writer.WriteLine("504 Unrecognized authentication type"); break; }
                        signedIn = user == null || (name == user && secret == password);
                        writer.WriteLine(signedIn ? "235 Authentication successful" : "535 Authentication credentials invalid");
                        break;
                    case "MAIL":
                        if (!signedIn) { writer.WriteLine("530 Authentication required"); break; }
                        message = new Message { From = Address(argument) };
                        writer.WriteLine("250 OK");
                        break;
                    case "RCPT":
                        if (message == null) { writer.WriteLine("503 MAIL first"); break; }
                        message.To.Add(Address(argument));
                        writer.WriteLine("250 OK");
                        break;
                    case "DATA":
                        if (message == null || message.To.Count == 0) { writer.WriteLine("503 RCPT first"); break; }
                        writer.WriteLine("354 End data with <CR><LF>.<CR><LF>");
                        var data = new StringBuilder();
                        while ((line = reader.ReadLine()) != null && line != ".")
                            data.Append(line.StartsWith(".") ? line.Substring(1) : line).Append("\r\n");
                        message.Data = Latin1.GetBytes(data.ToString());
                        lock (Messages) Messages.Add(message);
                        Received?.Invoke(message);
                        message = null;
                        writer.WriteLine("250 OK queued");
                        break;
                    case "RSET":
                        message = null;
                        writer.WriteLine("250 OK");
                        break;
                    case "QUIT":
                        writer.WriteLine("221 Bye");
                        return;
                    default:
                        writer.WriteLine("502 Command not implemented");
                        break;
                }
            }
        }

        /// <summary>"FROM:&lt;a@b&gt; SIZE=1" gives "a@b".</summary>
        private static string Address(string argument)
        {
            var start = argument.IndexOf('<');
            var end = argument.IndexOf('>', start + 1);
            return start >= 0 && end > start ? argument.Substring(start + 1, end - start - 1) : argument.Substring(argument.IndexOf(':') + 1).Trim();
        }

        public void Dispose() => listener.Stop();

        public static void Main(string[] args)
        {
            var folder = args[1];
            Directory.CreateDirectory(folder);
            var count = 0;
            using (var sink = new Server(int.Parse(args[0]), args.Length > 3 ? args[2] : null, args.Length > 3 ? args[3] : null))
            {
                sink.Received += message =>
                {
                    var file = Path.Combine(folder, $"{Interlocked.Increment(ref count):D4}.eml");
                    File.WriteAllBytes(file, message.Data);
                    Console.WriteLine($"MAIL FROM {message.From} TO {string.Join(", ", message.To)} -> {file}");
                };
                Console.WriteLine($"SMTP stand-in on 127.0.0.1:{sink.Port} (Ctrl+C stops)");
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
