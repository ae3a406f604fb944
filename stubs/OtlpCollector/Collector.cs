// Stand-in for an OpenTelemetry collector (OTLP over HTTP, the Datadog intake in production):
// listens on 127.0.0.1, answers every POST with an empty OTLP export response (200) and keeps what
// arrived (path, headers, protobuf body); the program prints one line per request and can save
// the bodies.   mono OtlpCollector.exe <port> [folder]
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Threading;

namespace OtlpCollector
{
    public class Request
    {
        public string Path;
        public NameValueCollection Headers;
        public byte[] Body;
    }

    public class Collector : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        public readonly List<Request> Requests = new List<Request>();
        public event Action<Request> Received;

        public Collector(int port)
        {
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); } catch { return; }
                var body = new MemoryStream();
                context.Request.InputStream.CopyTo(body);
                var request = new Request { Path = context.Request.Url.AbsolutePath, Headers = context.Request.Headers, Body = body.ToArray() };
                lock (Requests) Requests.Add(request);
                Received?.Invoke(request);
                context.Response.StatusCode = 200;
                context.Response.ContentType = "application/x-protobuf";
                context.Response.Close();
            }
        }

        /// <summary>Waits up to the timeout for a request that the condition accepts.</summary>
        public Request WaitFor(Func<Request, bool> condition, TimeSpan timeout)
        {
            var end = DateTime.UtcNow + timeout;
            do
            {
                lock (Requests)
                    foreach (var request in Requests)
                        if (condition(request)) return request;
                Thread.Sleep(50);
            } while (DateTime.UtcNow < end);
            return null;
        }

        public void Dispose() => listener.Close();

        public static void Main(string[] args)
        {
            var folder = args.Length > 1 ? args[1] : null;
            var count = 0;
            using (var collector = new Collector(int.Parse(args[0])))
            {
                collector.Received += request =>
                {
                    var line = $"POST {request.Path} {request.Headers["Content-Type"]} {request.Body.Length} bytes";
                    if (folder != null)
                    {
                        var file = Path.Combine(folder, $"{Interlocked.Increment(ref count):D4}.pb");
                        File.WriteAllBytes(file, request.Body);
                        line += " -> " + file;
                    }
                    Console.WriteLine(line);
                };
                Console.WriteLine($"OTLP collector stand-in on http://127.0.0.1:{args[0]}/ (Ctrl+C stops)");
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
