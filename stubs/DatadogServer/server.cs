// Stands in for Datadog's HTTP API and log intake (api.datadoghq.com, http-intake.logs.datadoghq.com)
// for 009 Datadog.Client. On 127.0.0.1 it takes every POST, prints its path, DD-API-KEY header and
// JSON body, and answers 202 with {} ("errors" when DD-API-KEY is missing, with 403).
// Run: csharp -s stubs/DatadogServer/server.cs [port]   (default port 18126)
using System.IO;
using System.Net;
using System.Text;

int porta = Args.Length > 0 ? int.Parse(Args[0]) : 18126;
var http = new HttpListener();
http.Prefixes.Add("http://127.0.0.1:" + porta + "/");
http.Start();
Console.WriteLine("datadog stand-in on http://127.0.0.1:" + porta + "/");
while (true)
{
    var contexto = http.GetContext();
    string corpo = new StreamReader(contexto.Request.InputStream, Encoding.UTF8).ReadToEnd();
    string chave = contexto.Request.Headers["DD-API-KEY"];
    Console.WriteLine(contexto.Request.HttpMethod + " " + contexto.Request.RawUrl + " key=" + chave + " " + corpo);
    contexto.Response.StatusCode = string.IsNullOrEmpty(chave) ? 403 : 202;
    byte[] resposta = Encoding.UTF8.GetBytes(string.IsNullOrEmpty(chave) ? "{\"errors\":[\"Forbidden\"]}" : "{}");
    contexto.Response.OutputStream.Write(resposta, 0, resposta.Length);
    contexto.Response.Close();
}
