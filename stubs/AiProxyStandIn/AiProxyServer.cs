// Stand-in for the AI assistant proxy API (a cloud service the chat control of part 033 reaches at
// its ApiBaseUrl) and for the OpenAI-compatible Model API of the account-link engine. It serves, on
// 127.0.0.1, over HTTP: POST /auth/partner-token, /session, /message, /agent/{id}/invoke,
// /session-file, PATCH /message/{id}/feedback and POST /v1/chat/completions; and the WebSocket
// /api/v1/ws?token= with {event,data} envelopes: subscribe:session, list:sessions,
// unsubscribe:session and agent:request (answered with a thinking step, agent:chunk frames and a
// final agent:response). It is no language model: answers are built from the question (rubric and
// formula agents answer with a rubric JSON or a formula block built from it), and the Model API
// keeps the best-ranked candidate, approves pairs that share a word and maps parent-account names to
// the families listed in the prompt. Every request (with the HTTP status and reply) and every final
// answer event is printed and kept in Requests.
//   mono AiProxyStandIn.exe [port] [--no-ws]      (prints the base URL, runs until killed)
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace AiProxyStandIn
{
    public sealed class AiProxyServer : IDisposable
    {
        private readonly TcpListener _listener;
        private readonly ConcurrentDictionary<string, bool> _tokens = new ConcurrentDictionary<string, bool>();
        private readonly ConcurrentDictionary<string, string> _sessions = new ConcurrentDictionary<string, string>();
        private readonly ConcurrentDictionary<string, string> _messages = new ConcurrentDictionary<string, string>();
        private int _counter;

        /// <summary>Each request as "METHOD /path body" (WebSocket frames as "WS event data").</summary>
        public ConcurrentQueue<string> Requests { get; } = new ConcurrentQueue<string>();

        /// <summary>When set, WebSocket upgrades are refused with 503 (the client falls back to HTTP).</summary>
        public bool RefuseWebSockets { get; set; }

        public string BaseUrl { get; }

        public AiProxyServer(int port = 0)
        {
            _listener = new TcpListener(IPAddress.Loopback, port);
            _listener.Start();
            BaseUrl = "http://127.0.0.1:" + ((IPEndPoint)_listener.LocalEndpoint).Port;
            new Thread(AcceptLoop) { IsBackground = true }.Start();
        }

        public static int Main(string[] args)
        {
            using (var server = new AiProxyServer(args.Length > 0 && args[0] != "--no-ws" ? int.Parse(args[0]) : 0))
            {
                server.RefuseWebSockets = args.Contains("--no-ws");
                Console.WriteLine(server.BaseUrl);
                Thread.Sleep(Timeout.Infinite);
            }
            return 0;
        }

        public void Dispose() => _listener.Stop();

        private void AcceptLoop()
        {
            while (true)
            {
                TcpClient client;
                try { client = _listener.AcceptTcpClient(); }
                catch (Exception) { return; }
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        private void Record(string line)
        {
            Requests.Enqueue(line);
            Console.WriteLine(line);
        }

        private JObject Recorded(string prefix, JObject data)
        {
            Record(prefix + " " + data.ToString(Formatting.None));
            return data;
        }

        private string NextId(string prefix) => prefix + "-" + Interlocked.Increment(ref _counter);

        // ------------------------------------------------------------------ HTTP

        private void Serve(TcpClient client)
        {
            using (client)
            using (var stream = client.GetStream())
            {
                try
                {
                    string[] head = ReadHead(stream).Split(new[] { "\r\n" }, StringSplitOptions.None);
                    string[] requestLine = head[0].Split(' ');
                    var headers = head.Skip(1).Where(h => h.Contains(':'))
                        .ToDictionary(h => h.Substring(0, h.IndexOf(':')).Trim().ToLowerInvariant(), h => h.Substring(h.IndexOf(':') + 1).Trim());
                    int length = headers.TryGetValue("content-length", out string l) ? int.Parse(l) : 0;
                    byte[] body = new byte[length];
                    for (int read = 0; read < length;) read += stream.Read(body, read, length - read);
                    string method = requestLine[0], target = requestLine[1];
                    string path = target.Split('?')[0];

                    if (headers.TryGetValue("upgrade", out string upgrade) && upgrade.Equals("websocket", StringComparison.OrdinalIgnoreCase))
                    {
                        ServeWebSocket(stream, target, headers);
                        return;
                    }

                    string text = Encoding.UTF8.GetString(body);
                    var (status, reply) = Route(method, path, headers, text);
                    Record(method + " " + path + " " + text + " -> " + status + " " + reply.ToString(Formatting.None));
                    byte[] bytes = Encoding.UTF8.GetBytes(reply.ToString(Formatting.None));
                    byte[] top = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + " " + (status < 300 ? "OK" : "Error")
                        + "\r\nContent-Type: application/json; charset=utf-8\r\nContent-Length: " + bytes.Length + "\r\nConnection: close\r\n\r\n");
                    stream.Write(top, 0, top.Length);
                    stream.Write(bytes, 0, bytes.Length);
                }
                catch (Exception) { }
            }
        }

        private static string ReadHead(Stream stream)
        {
            var sb = new StringBuilder();
            while (!sb.ToString().EndsWith("\r\n\r\n"))
            {
                int b = stream.ReadByte();
                if (b < 0) throw new EndOfStreamException();
                sb.Append((char)b);
            }
            return sb.ToString().TrimEnd();
        }

        private (int, JObject) Route(string method, string path, Dictionary<string, string> headers, string text)
        {
            JObject body = string.IsNullOrWhiteSpace(text) ? new JObject() : JObject.Parse(text);
            headers.TryGetValue("authorization", out string auth);
            headers.TryGetValue("x-customer-id", out string customer);

            if (method == "POST" && path == "/v1/chat/completions") return (200, ModelAnswer(body));
            if (method == "POST" && path == "/auth/partner-token")
            {
                string onvio = auth != null && auth.StartsWith("UDSLongToken ") ? auth.Substring(13).Trim() : null;
                if (string.IsNullOrEmpty(onvio) || (string)body["partner_hash"] != "dominioai")
                    return (401, new JObject { ["message"] = "Token Onvio ausente ou parceiro desconhecido." });
                string token = NextId("jwt") + "." + Guid.NewGuid().ToString("N");
                _tokens[token] = true;
                return (200, new JObject { ["token"] = token });
            }

            if (auth == null || !auth.StartsWith("Bearer ") || !_tokens.ContainsKey(auth.Substring(7)))
                return (401, new JObject { ["message"] = "JWT inválido.", ["code"] = "Unauthorized" });

            string[] parts = path.Trim('/').Split('/');
            if (method == "POST" && path == "/session")
            {
                if (string.IsNullOrEmpty(customer) || string.IsNullOrEmpty((string)body["agent_id"]))
                    return (400, new JObject { ["message"] = "x-customer-id e agent_id são obrigatórios.", ["code"] = "InvalidPayload" });
                string id = NextId("sess");
                _sessions[id] = (string)body["agent_id"];
                return (201, new JObject { ["id"] = id });
            }
            if (method == "POST" && path == "/message")
            {
                if (!_sessions.ContainsKey((string)body["session_id"] ?? string.Empty))
                    return (404, new JObject { ["message"] = "Sessão não encontrada." });
                return (201, new JObject { ["id"] = NextId("client-msg") });
            }
            if (method == "POST" && parts.Length == 3 && parts[0] == "agent" && parts[2] == "invoke")
            {
                if (!_sessions.TryGetValue(parts[1], out string agent))
                    return (404, new JObject { ["message"] = "Sessão não encontrada." });
                string messageId = NextId("msg");
                _messages[messageId] = parts[1];
                return (200, new JObject { ["content"] = Answer(agent, (string)body["prompt"], (body["files"] as JArray)?.Count ?? 0), ["message_id"] = messageId });
            }
            if (method == "POST" && path == "/session-file")
            {
                string session = (string)body["session_id"] ?? string.Empty;
                if (string.IsNullOrEmpty(customer) || !_sessions.ContainsKey(session) || string.IsNullOrEmpty((string)body["file_name"]))
                    return (400, new JObject { ["message"] = "Sessão, customer ou nome do arquivo inválido.", ["code"] = "InvalidPayload" });
                string fileId = NextId("file");
                return (201, new JObject
                {
                    ["id"] = fileId,
                    ["presigned_url"] = BaseUrl + "/upload/" + fileId,
                    ["file_url"] = "s3://standin-bucket/" + session + "/" + (string)body["file_name"]
                });
            }
            if (method == "PATCH" && parts.Length == 3 && parts[0] == "message" && parts[2] == "feedback")
            {
                string feedback = (string)body["feedback"];
                if (!_messages.ContainsKey(parts[1]) || (feedback != "LIKE" && feedback != "DISLIKE"))
                    return (404, new JObject { ["message"] = "Mensagem não encontrada ou feedback inválido." });
                return (200, new JObject { ["id"] = parts[1], ["feedback"] = feedback });
            }
            return (404, new JObject { ["message"] = "Rota desconhecida: " + method + " " + path });
        }

        /// <summary>The agent's answer, built from the question (the stand-in has no model).</summary>
        private static string Answer(string agent, string prompt, int files)
        {
            string pergunta = (prompt ?? string.Empty).Trim();
            if (agent == "folhacriarrubricasv2")
            {
                var rubrica = new JObject { ["descricao"] = pergunta.Length > 40 ? pergunta.Substring(0, 40) : pergunta, ["tipo"] = "P" };
                return "<!-- RUBRICA_BLOCK_START -->\nCadastro de Rubrica\n```json\n" + rubrica.ToString(Formatting.None) + "\n```\n<!-- RUBRICA_BLOCK_END -->";
            }
            if (agent == "folhaformulas")
            {
                var numero = Regex.Match(pergunta, @"\d+([.,]\d+)?");
                return "Fórmula sugerida:\n<!-- FORMULA_BLOCK_START -->\nRESULTADO = BASE" + (numero.Success ? " * " + numero.Value.Replace(',', '.') + " / 100" : string.Empty)
                    + "\n<!-- FORMULA_BLOCK_END -->";
            }
            return "Agente " + agent + " recebeu: " + pergunta + (files > 0 ? " (" + files + " arquivo(s) anexado(s))" : string.Empty);
        }

        // ------------------------------------------------------------------ WebSocket

        private void ServeWebSocket(Stream stream, string target, Dictionary<string, string> headers)
        {
            string token = target.Contains("?token=") ? target.Substring(target.IndexOf("?token=") + 7) : string.Empty;
            Record("WS connect " + target.Split('?')[0]);
            if (RefuseWebSockets || !_tokens.ContainsKey(token))
            {
                byte[] refuse = Encoding.ASCII.GetBytes("HTTP/1.1 " + (RefuseWebSockets ? "503 Service Unavailable" : "401 Unauthorized") + "\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
                stream.Write(refuse, 0, refuse.Length);
                return;
            }
            string accept;
            using (var sha1 = SHA1.Create())
                accept = Convert.ToBase64String(sha1.ComputeHash(Encoding.ASCII.GetBytes(headers["sec-websocket-key"] + "258EAFA5-E914-47DA-95CA-C5AB0DC85B11")));
            byte[] upgrade = Encoding.ASCII.GetBytes("HTTP/1.1 101 Switching Protocols\r\nUpgrade: websocket\r\nConnection: Upgrade\r\nSec-WebSocket-Accept: " + accept + "\r\n\r\n");
            stream.Write(upgrade, 0, upgrade.Length);

            var subscribed = new HashSet<string>();
            Send(stream, "connected", new JObject { ["socketId"] = NextId("socket") });
            while (true)
            {
                string frame = ReadFrame(stream);
                if (frame == null) return;
                JObject envelope = JObject.Parse(frame);
                string name = (string)envelope["event"];
                JObject data = envelope["data"] as JObject ?? new JObject();
                Record("WS " + name + " " + data.ToString(Formatting.None));
                string session = (string)data["sessionId"];
                switch (name)
                {
                    case "subscribe:session":
                        if (session != null && _sessions.ContainsKey(session))
                        {
                            subscribed.Add(session);
                            Send(stream, "session:subscribed", new JObject { ["sessionId"] = session });
                        }
                        else Send(stream, "error", new JObject { ["code"] = "SUBSCRIBE_FAILED", ["message"] = "Sessão não encontrada.", ["sessionId"] = session });
                        break;
                    case "unsubscribe:session":
                        subscribed.Remove(session ?? string.Empty);
                        Send(stream, "session:unsubscribed", new JObject { ["sessionId"] = session });
                        break;
                    case "list:sessions":
                        Send(stream, "sessions:list", new JObject { ["subscribedSessions"] = new JArray(subscribed.ToArray()) });
                        break;
                    case "agent:request":
                        if (session == null || !subscribed.Contains(session))
                        {
                            Send(stream, "error", new JObject { ["code"] = "REQUEST_FAILED", ["message"] = "Not subscribed to session", ["sessionId"] = session });
                            break;
                        }
                        StreamAnswer(stream, session, (string)data["message"], (data["files"] as JArray)?.Count ?? 0);
                        break;
                }
            }
        }

        /// <summary>A thinking step, the answer in three chunks, then the final event with the whole text.</summary>
        private void StreamAnswer(Stream stream, string session, string message, int files)
        {
            string requestId = Guid.NewGuid().ToString();
            string answer = Answer(_sessions[session], message, files);
            Send(stream, "agent:chunk", new JObject { ["requestId"] = requestId, ["sessionId"] = session, ["isFinal"] = false, ["isThinking"] = true, ["step"] = "knowledge_base_query" });
            int size = (answer.Length + 2) / 3;
            for (int i = 0, index = 0; i < answer.Length; i += size, index++)
            {
                Send(stream, "agent:chunk", new JObject
                {
                    ["requestId"] = requestId, ["sessionId"] = session, ["status"] = "success",
                    ["content"] = answer.Substring(i, Math.Min(size, answer.Length - i)), ["isFinal"] = false, ["chunkIndex"] = index
                });
            }
            string messageId = NextId("msg");
            _messages[messageId] = session;
            Send(stream, "agent:response", Recorded("WS> agent:response", new JObject
            {
                ["requestId"] = requestId, ["sessionId"] = session, ["status"] = "success", ["content"] = answer, ["isFinal"] = true,
                ["messageId"] = messageId,
                ["tokens"] = new JObject { ["input"] = (message ?? string.Empty).Split(' ').Length, ["output"] = answer.Split(' ').Length }
            }));
        }

        private static string ReadFrame(Stream stream)
        {
            var message = new MemoryStream();
            while (true)
            {
                int b0 = stream.ReadByte(), b1 = stream.ReadByte();
                if (b0 < 0 || b1 < 0) return null;
                long length = b1 & 0x7F;
                if (length == 126) { byte[] ext = ReadExact(stream, 2); length = (ext[0] << 8) | ext[1]; }
                else if (length == 127) length = BitConverter.ToInt64(ReadExact(stream, 8).Reverse().ToArray(), 0);
                byte[] mask = (b1 & 0x80) != 0 ? ReadExact(stream, 4) : new byte[4];
                byte[] payload = ReadExact(stream, (int)length);
                for (int i = 0; i < payload.Length; i++) payload[i] ^= mask[i % 4];
                int opcode = b0 & 0x0F;
                if (opcode == 8) return null;
                if (opcode == 9 || opcode == 10) continue;
                message.Write(payload, 0, payload.Length);
                if ((b0 & 0x80) != 0) return Encoding.UTF8.GetString(message.ToArray());
            }
        }

        private static byte[] ReadExact(Stream stream, int count)
        {
            byte[] buffer = new byte[count];
            for (int read = 0; read < count;)
            {
                int n = stream.Read(buffer, read, count - read);
                if (n <= 0) throw new EndOfStreamException();
                read += n;
            }
            return buffer;
        }

        private static void Send(Stream stream, string name, JObject data)
        {
            byte[] payload = Encoding.UTF8.GetBytes(new JObject { ["event"] = name, ["data"] = data }.ToString(Formatting.None));
            var frame = new MemoryStream();
            frame.WriteByte(0x81);
            if (payload.Length < 126) frame.WriteByte((byte)payload.Length);
            else if (payload.Length <= ushort.MaxValue) { frame.WriteByte(126); frame.WriteByte((byte)(payload.Length >> 8)); frame.WriteByte((byte)payload.Length); }
            else { frame.WriteByte(127); frame.Write(BitConverter.GetBytes((long)payload.Length).Reverse().ToArray(), 0, 8); }
            frame.Write(payload, 0, payload.Length);
            lock (stream) stream.Write(frame.ToArray(), 0, (int)frame.Length);
        }

        // ------------------------------------------------------------------ Model API

        private static JObject ModelAnswer(JObject request)
        {
            string schema = (string)request.SelectToken("response_format.json_schema.name");
            string user = string.Join("\n", request["messages"].Where(m => (string)m["role"] == "user").Select(m => (string)m["content"]));
            JToken FonteDepois(string rotulo)
            {
                string[] linhas = user.Split('\n');
                int i = Array.FindIndex(linhas, x => x.Trim() == rotulo);
                return i >= 0 && i + 1 < linhas.Length ? JToken.Parse(linhas[i + 1]) : new JArray();
            }

            JObject content;
            if (schema == "vinculos")
            {
                var melhores = FonteDepois("Fonte candidatos:").GroupBy(c => (long)c["codigoConta"])
                    .Select(g => g.OrderBy(c => (int?)c["ordem"] ?? int.MaxValue).First());
                content = new JObject { ["vinculos"] = new JArray(melhores.Select(c => new JObject { ["conta"] = c["codigoConta"], ["planosReferenciais"] = new JArray(c["codigoPlano"]) })) };
            }
            else if (schema == "auditoria")
            {
                content = new JObject { ["avaliacoes"] = new JArray(FonteDepois("Fonte pares:").Select(p =>
                {
                    var daConta = Palavras((string)p["nomeConta"] + " " + (string)p["nomeContaPai"] + " " + (string)p["ramoConta"]);
                    bool valido = Palavras((string)p["descricaoPlano"]).Overlaps(daConta);
                    return new JObject { ["conta"] = p["conta"], ["planoReferencial"] = p["planoReferencial"], ["valido"] = valido, ["motivo"] = valido ? "palavra em comum" : "sem palavra em comum" };
                })) };
            }
            else
            {
                string linhaFamilias = user.Split('\n').FirstOrDefault(x => x.StartsWith("Famílias possíveis:")) ?? string.Empty;
                var familias = linhaFamilias.Substring(linhaFamilias.IndexOf(':') + 1).Split(',').Select(f => f.Trim()).Where(f => f.Length > 0).ToList();
                content = new JObject { ["classificacoes"] = new JArray(FonteDepois("Nomes de conta pai a classificar:").Select(n =>
                {
                    string nome = Normalizar((string)n);
                    string familia = familias.FirstOrDefault(f => f != "Nenhuma" && nome.Contains(Normalizar(f).Substring(0, Math.Min(5, f.Length)))) ?? "Nenhuma";
                    return new JObject { ["nome"] = n, ["familia"] = familia };
                })) };
            }
            return new JObject { ["choices"] = new JArray(new JObject { ["message"] = new JObject { ["role"] = "assistant", ["content"] = content.ToString(Formatting.None) } }) };
        }

        private static HashSet<string> Palavras(string texto)
        {
            return new HashSet<string>(Regex.Split(Normalizar(texto), @"[^a-z0-9]+").Where(p => p.Length >= 4));
        }

        private static string Normalizar(string texto)
        {
            string decomposto = (texto ?? string.Empty).ToLowerInvariant().Normalize(NormalizationForm.FormD);
            return new string(decomposto.Where(c => CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark).ToArray());
        }
    }
}
