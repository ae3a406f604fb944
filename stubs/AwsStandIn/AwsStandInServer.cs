// Stand-in for the two AWS services that the backup restore reaches, served on one 127.0.0.1 port:
// - Amazon S3, read side, path style: ListObjects (v1 and v2, prefix/delimiter), GetObject and
//   HeadObject, from a folder whose subfolders are the buckets (ETag = MD5 of the file).
// - AWS KMS (JSON protocol, X-Amz-Target TrentService.*): GenerateDataKey and Decrypt. Each KeyId
//   gets a random master key while the process lives; a data key is wrapped with AES-GCM bound to
//   the key id and the encryption context, so Decrypt refuses another context.
// Requests are not checked for signatures.
//   dotnet AwsStandIn.dll <root folder> [port]      (prints the base URL, runs until killed)
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Xml.Linq;

namespace AwsStandIn;

public sealed class AwsStandInServer : IDisposable
{
    private static readonly XNamespace S3 = "http://s3.amazonaws.com/doc/2006-03-01/";
    private readonly HttpListener _listener;
    private readonly ConcurrentDictionary<string, byte[]> _masterKeys = new();
    private readonly string _root;

    public string BaseUrl { get; }

    public AwsStandInServer(string root, int port = 0)
    {
        _root = Path.GetFullPath(root);
        _listener = Listen(port, out port);
        BaseUrl = $"http://127.0.0.1:{port}";
        _ = Task.Run(Loop);
    }

    /// <summary>
    /// A listener on 127.0.0.1:port, or, for port 0, on a free port: a probed port can be taken by
    /// another process before it is bound, so then another one is probed.
    /// </summary>
    public static HttpListener Listen(int port, out int bound)
    {
        for (int attempts = port == 0 ? 5 : 1; ; attempts--)
        {
            bound = port;
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                bound = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{bound}/");
            try { listener.Start(); return listener; }
            catch (HttpListenerException) when (attempts > 1) { listener.Close(); }
        }
    }

    public static void Main(string[] args)
    {
        using var server = new AwsStandInServer(args[0], args.Length > 1 ? int.Parse(args[1]) : 0);
        Console.WriteLine(server.BaseUrl);
        Thread.Sleep(Timeout.Infinite);
    }

    private async Task Loop()
    {
        while (_listener.IsListening)
        {
            HttpListenerContext ctx;
            try { ctx = await _listener.GetContextAsync(); }
            catch (Exception) { return; }
            try
            {
                if (ctx.Request.Headers["X-Amz-Target"] is { } target) Kms(ctx, target);
                else S3Request(ctx);
            }
            catch (Exception ex)
            {
                Reply(ctx, 500, "text/plain", Encoding.UTF8.GetBytes(ex.Message));
            }
        }
    }

    private void Kms(HttpListenerContext ctx, string target)
    {
        var body = JsonNode.Parse(ctx.Request.InputStream)!.AsObject();
        var contexto = body["EncryptionContext"] is JsonObject ec
            ? string.Join("\n", ec.OrderBy(p => p.Key, StringComparer.Ordinal).Select(p => $"{p.Key}={p.Value}"))
            : "";
        switch (target)
        {
            case "TrentService.GenerateDataKey":
            {
                var keyId = (string?)body["KeyId"] ?? "";
                var dataKey = RandomNumberGenerator.GetBytes((string?)body["KeySpec"] == "AES_128" ? 16 : 32);
                var master = _masterKeys.GetOrAdd(keyId, _ => RandomNumberGenerator.GetBytes(32));
                var id = Encoding.UTF8.GetBytes(keyId);
                var nonce = RandomNumberGenerator.GetBytes(12);
                var cipher = new byte[dataKey.Length];
                var tag = new byte[16];
                using (var aes = new AesGcm(master, 16))
                    aes.Encrypt(nonce, dataKey, cipher, tag, Encoding.UTF8.GetBytes(keyId + "\n" + contexto));
                byte[] blob = [(byte)id.Length, .. id, .. nonce, .. cipher, .. tag];
                KmsReply(ctx, 200, new JsonObject
                {
                    ["KeyId"] = keyId, ["CiphertextBlob"] = Convert.ToBase64String(blob), ["Plaintext"] = Convert.ToBase64String(dataKey)
                });
                return;
            }
            case "TrentService.Decrypt":
            {
                var blob = Convert.FromBase64String((string?)body["CiphertextBlob"] ?? "");
                try
                {
                    var keyId = Encoding.UTF8.GetString(blob, 1, blob[0]);
                    var rest = blob.AsSpan(1 + blob[0]);
                    var plain = new byte[rest.Length - 28];
                    if (!_masterKeys.TryGetValue(keyId, out var master)) throw new CryptographicException();
                    using (var aes = new AesGcm(master, 16))
                        aes.Decrypt(rest[..12], rest[12..^16], rest[^16..], plain, Encoding.UTF8.GetBytes(keyId + "\n" + contexto));
                    KmsReply(ctx, 200, new JsonObject { ["KeyId"] = keyId, ["Plaintext"] = Convert.ToBase64String(plain) });
                }
                catch (Exception ex) when (ex is CryptographicException or ArgumentException or IndexOutOfRangeException)
                {
                    KmsReply(ctx, 400, new JsonObject { ["__type"] = "InvalidCiphertextException", ["message"] = "The ciphertext is invalid." });
                }
                return;
            }
            default:
                KmsReply(ctx, 400, new JsonObject { ["__type"] = "UnknownOperationException", ["message"] = target });
                return;
        }
    }

    private void S3Request(HttpListenerContext ctx)
    {
        var path = Uri.UnescapeDataString(ctx.Request.Url!.AbsolutePath).TrimStart('/');
        var slash = path.IndexOf('/');
        var bucket = slash < 0 ? path : path[..slash];
        var key = slash < 0 ? "" : path[(slash + 1)..];
        var bucketDir = Path.Combine(_root, bucket);
        if (bucket.Length == 0 || !Directory.Exists(bucketDir) || bucket.Contains(".."))
        {
            S3Error(ctx, 404, "NoSuchBucket");
            return;
        }
        if (key.Length == 0)
        {
            List(ctx, bucket, bucketDir);
            return;
        }
        var file = Path.GetFullPath(Path.Combine(bucketDir, key));
        if (!file.StartsWith(bucketDir + Path.DirectorySeparatorChar) || !File.Exists(file))
        {
            S3Error(ctx, 404, "NoSuchKey");
            return;
        }
        var bytes = File.ReadAllBytes(file);
        ctx.Response.Headers["ETag"] = $"\"{Convert.ToHexStringLower(MD5.HashData(bytes))}\"";
        ctx.Response.Headers["Last-Modified"] = File.GetLastWriteTimeUtc(file).ToString("R");
        Reply(ctx, 200, "application/octet-stream", bytes);
    }

    private static void List(HttpListenerContext ctx, string bucket, string bucketDir)
    {
        var q = ctx.Request.QueryString;
        var prefix = q["prefix"] ?? "";
        var delimiter = q["delimiter"];
        var start = q["list-type"] == "2" ? q["continuation-token"] ?? q["start-after"] : q["marker"];
        var url = q["encoding-type"] == "url";
        string Enc(string s) => url ? Uri.EscapeDataString(s).Replace("%2F", "/") : s;

        var contents = new List<XElement>();
        var prefixes = new SortedSet<string>(StringComparer.Ordinal);
        var files = Directory.EnumerateFiles(bucketDir, "*", SearchOption.AllDirectories)
            .Select(f => (file: f, key: Path.GetRelativePath(bucketDir, f).Replace(Path.DirectorySeparatorChar, '/')))
            .Where(f => f.key.StartsWith(prefix, StringComparison.Ordinal) && (start is null || string.CompareOrdinal(f.key, start) > 0))
            .OrderBy(f => f.key, StringComparer.Ordinal);
        foreach (var (file, key) in files)
        {
            var cut = string.IsNullOrEmpty(delimiter) ? -1 : key.IndexOf(delimiter, prefix.Length, StringComparison.Ordinal);
            if (cut >= 0)
            {
                prefixes.Add(key[..(cut + delimiter!.Length)]);
                continue;
            }
            var info = new FileInfo(file);
            contents.Add(new XElement(S3 + "Contents",
                new XElement(S3 + "Key", Enc(key)),
                new XElement(S3 + "LastModified", info.LastWriteTimeUtc.ToString("yyyy-MM-ddTHH:mm:ss.fffZ")),
                new XElement(S3 + "ETag", $"\"{Convert.ToHexStringLower(MD5.HashData(File.ReadAllBytes(file)))}\""),
                new XElement(S3 + "Size", info.Length),
                new XElement(S3 + "StorageClass", "STANDARD")));
        }
        var result = new XElement(S3 + "ListBucketResult",
            new XElement(S3 + "Name", bucket),
            new XElement(S3 + "Prefix", Enc(prefix)),
            delimiter is null ? null : new XElement(S3 + "Delimiter", Enc(delimiter)),
            url ? new XElement(S3 + "EncodingType", "url") : null,
            new XElement(S3 + "KeyCount", contents.Count + prefixes.Count),
            new XElement(S3 + "MaxKeys", 1000),
            new XElement(S3 + "IsTruncated", "false"),
            contents,
            prefixes.Select(p => new XElement(S3 + "CommonPrefixes", new XElement(S3 + "Prefix", Enc(p)))));
        Reply(ctx, 200, "application/xml", Encoding.UTF8.GetBytes(new XDocument(result).ToString()));
    }

    private static void S3Error(HttpListenerContext ctx, int status, string code) =>
        Reply(ctx, status, "application/xml", Encoding.UTF8.GetBytes($"<Error><Code>{code}</Code><Message>{code}</Message></Error>"));

    private static void KmsReply(HttpListenerContext ctx, int status, JsonObject body)
    {
        if (status != 200) ctx.Response.Headers["x-amzn-ErrorType"] = (string?)body["__type"];
        Reply(ctx, status, "application/x-amz-json-1.1", Encoding.UTF8.GetBytes(body.ToJsonString()));
    }

    private static void Reply(HttpListenerContext ctx, int status, string contentType, byte[] body)
    {
        ctx.Response.StatusCode = status;
        ctx.Response.ContentType = contentType;
        ctx.Response.ContentLength64 = body.Length;
        if (body is not null && ctx.Request.HttpMethod != "HEAD") ctx.Response.OutputStream.Write(body);
        ctx.Response.Close();
    }

    public void Dispose() => _listener.Close();
}
