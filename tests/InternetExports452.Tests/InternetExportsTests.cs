using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using Internet;
using InternetExports;
using Newtonsoft.Json.Linq;
using Xunit;

// One class: the proxy setting is static, so the tests run one after another.
public class InternetExportsTests
{
    private static readonly Encoding Latin1 = Encoding.GetEncoding("iso-8859-1");
    private static readonly string Pasta = Path.Combine(Path.GetTempPath(), "internet-tests-" + Guid.NewGuid().ToString("N"));

    public InternetExportsTests()
    {
        Directory.CreateDirectory(Pasta);
    }

    /// <summary>Echoes "METHOD url", the headers and the body (bytes as Latin-1); /faltando gives 404.</summary>
    private static byte[] Eco(HttpListenerContext c)
    {
        byte[] corpo;
        using (var ms = new MemoryStream()) { c.Request.InputStream.CopyTo(ms); corpo = ms.ToArray(); }
        if (c.Request.RawUrl.Contains("faltando"))
        {
            c.Response.StatusCode = 404;
            return Latin1.GetBytes("não existe");
        }
        c.Response.AddHeader("ETag", "\"eco\"");
        var texto = new StringBuilder(c.Request.HttpMethod + " " + c.Request.RawUrl + "\n");
        foreach (string nome in c.Request.Headers) texto.Append(nome + ": " + c.Request.Headers[nome] + "\n");
        return Latin1.GetBytes(texto + "\n" + Latin1.GetString(corpo));
    }

    private static JObject Json(string s) => JObject.Parse(s);

    [Fact]
    public void EnviarRequisicao_MetodoCabecalhosCorpoEStatusDeErro()
    {
        using (var s = new Servidor(Eco))
        {
            string cabecalhos = "Accept\t:\tapplication/json\r\nContent-Type\t:\ttext/plain\r\nX-Chave\t:\tabc\r\n";
            JObject r = Json(InterfaceDLL.enviarRequisicao(s.Url + "itens?x=1", "POST", "ação", cabecalhos, "utf-8", 5000));
            Assert.Equal(200, (int)r["StatusCode"]);
            string eco = (string)r["Conteudo"];
            Assert.StartsWith("POST /itens?x=1\n", eco);
            Assert.Contains("Accept: application/json\n", eco);
            Assert.Contains("Content-Type: text/plain\n", eco);
            Assert.Contains("X-Chave: abc\n", eco);
            Assert.EndsWith("\n\n" + Latin1.GetString(Encoding.UTF8.GetBytes("ação")), eco);
            Assert.Equal("\"eco\"", (string)r["Headers"]["ETag"]);

            // GET sends no body; an error status comes back with its body.
            r = Json(InterfaceDLL.enviarRequisicao(s.Url + "faltando", "GET", "ignorado", ""));
            Assert.Equal(404, (int)r["StatusCode"]);
            Assert.Equal("não existe", (string)r["Conteudo"]);
        }
    }

    [Fact]
    public void EnviarRequisicao_EnganosDoChamador()
    {
        Assert.Throws<ArgumentException>(() => InterfaceDLL.enviarRequisicao("http://127.0.0.1:1/", "BUSCAR", "", ""));
        JObject r = Json(InterfaceDLL.enviarRequisicao("http//sem-esquema", "GET", "", ""));
        Assert.Equal(-1, (int)r["StatusCode"]);
        Assert.False(string.IsNullOrEmpty((string)r["Mensagem"]));
    }

    [Fact]
    public void EnviarRequisicaoCertificado_ApresentaOCertificadoA1()
    {
        string pfx = Path.Combine(Pasta, "cliente.pfx");
        File.WriteAllBytes(pfx, CertificadoTeste.Pfx("cliente-teste", "senha", DateTime.Now.AddDays(-1), DateTime.Now.AddDays(1)));
        var servidorCert = new X509Certificate2(CertificadoTeste.Pfx("127.0.0.1", "s", DateTime.Now.AddDays(-1), DateTime.Now.AddDays(1)), "s", X509KeyStorageFlags.Exportable);
        // The test trusts its own server's certificate; the client certificate is what is checked.
        ServicePointManager.ServerCertificateValidationCallback = (a, b, c, d) => true;
        try
        {
            using (var s = new ServidorTcp(rede =>
            {
                var ssl = new SslStream(rede, false, (a, b, c, d) => true);
                ssl.AuthenticateAsServer(servidorCert, true, SslProtocols.Tls12, false);
                return ssl;
            }, (pedido, ssl) => ((SslStream)ssl).RemoteCertificate?.Subject ?? "sem certificado"))
            {
                JObject r = Json(InterfaceDLL.enviarRequisicaoCertificado("https://127.0.0.1:" + s.Porta + "/", "GET", "", "", "A1", pfx, "senha", "iso-8859-1", 10000));
                Assert.Equal(200, (int)r["StatusCode"]);
                Assert.Equal("CN=cliente-teste", (string)r["Conteudo"]);
            }
            Assert.ThrowsAny<Exception>(() => InterfaceDLL.enviarRequisicaoCertificado("https://127.0.0.1:1/", "GET", "", "", "A1", pfx, "errada"));
        }
        finally
        {
            ServicePointManager.ServerCertificateValidationCallback = null;
        }
    }

    [Fact]
    public void Upload_MultipartComCabecalhoCamposEMetodo()
    {
        string arquivo = Path.Combine(Pasta, "nota.txt");
        File.WriteAllBytes(arquivo, new byte[] { 1, 2, 3, 200 });
        string bytesArquivo = Latin1.GetString(new byte[] { 1, 2, 3, 200 });
        using (var s = new Servidor(Eco))
        {
            string eco = (string)Json(InterfaceDLL.uploadArquivo(s.Url + "envio", arquivo, "X-Chave\t:\tabc", false))["Conteudo"];
            string limite = Limite(eco);
            Assert.StartsWith("POST /envio\n", eco);
            Assert.Contains("X-Chave: abc\n", eco);
            Assert.EndsWith("\n\n--" + limite + "\r\nContent-Disposition: form-data; name=\"file\"; filename=\"nota.txt\"\r\nContent-Type: application/octet-stream\r\n\r\n"
                + bytesArquivo + "\r\n--" + limite + "--\r\n", eco);

            string cabecalho = "Content-Disposition: form-data; name=\"file[]\"; filename=\"nó.pdf\"\r\nContent-Type: application/pdf\r\n\r\n";
            string campos = "Content-Disposition: form-data; name=\"customfields\"\r\n\r\n{\"a\":1}\r\n\r\n|Content-Disposition: form-data; name=\"usertags\"\r\n\r\n[\"X\"]\r\n\r\n";
            eco = (string)Json(InterfaceDLL.uploadArquivoAddHeadersConteudoCamposMetodo(s.Url, arquivo, "", false, cabecalho, campos, "utf-8", "PUT"))["Conteudo"];
            limite = Limite(eco);
            Assert.StartsWith("PUT /\n", eco);
            Assert.EndsWith("\n\n--" + limite + "\r\nContent-Disposition: form-data; name=\"customfields\"\r\n\r\n{\"a\":1}\r\n--" + limite
                + "\r\nContent-Disposition: form-data; name=\"usertags\"\r\n\r\n[\"X\"]\r\n--" + limite + "\r\n"
                + Latin1.GetString(Encoding.UTF8.GetBytes(cabecalho)) + bytesArquivo + "\r\n--" + limite + "--\r\n", eco);

            // With its progress window (under a display), closed afterwards by the host.
            eco = (string)Json(InterfaceDLL.uploadArquivoAddHeaderConteudo(s.Url, arquivo, "", true, cabecalho))["Conteudo"];
            Assert.EndsWith(bytesArquivo + "\r\n--" + Limite(eco) + "--\r\n", eco);
            Assert.Equal(1, InterfaceDLL.fechaProgressao());

            // Raw PUT of a part to a presigned address (backup upload): ETag header read by name.
            var requisicao = new Requisicao(s.Url + "parte") { Method = Requisicao.EMethod.PUT };
            bool processando = false;
            RequisicaoResposta resposta = requisicao.ExecutaUploadAmazonS3(new byte[] { 7, 8 }, ref processando, 0);
            Assert.Equal(200, resposta.StatusCode);
            Assert.Equal("\"eco\"", resposta.Headers["etag"].ToString());
            Assert.EndsWith("\n\n\u0007\u0008", resposta.Conteudo);
        }
    }

    private static string Limite(string eco)
    {
        string linha = eco.Split('\n').First(l => l.StartsWith("Content-Type: multipart/form-data; boundary="));
        return linha.Substring(linha.IndexOf('=') + 1);
    }

    [Fact]
    public void RequisicaoDownloadConteudo_GravaOArquivoSoComSucesso()
    {
        byte[] dados = Enumerable.Range(0, 256).Select(i => (byte)i).ToArray();
        using (var s = new Servidor(c =>
        {
            string corpo = new StreamReader(c.Request.InputStream).ReadToEnd();
            if (c.Request.HttpMethod == "POST" && corpo == "pedido=1" && c.Request.Headers["X-Chave"] == "abc") return dados;
            c.Response.StatusCode = 400;
            return Latin1.GetBytes("pedido inválido");
        }))
        {
            string destino = Path.Combine(Pasta, "baixados", "dados.bin");
            JObject r = Json(InterfaceDLL.requisicaoDownloadConteudo(s.Url, "POST", "pedido=1", "X-Chave\t:\tabc", destino));
            Assert.Equal(200, (int)r["StatusCode"]);
            Assert.Equal(dados, File.ReadAllBytes(destino));

            string outro = Path.Combine(Pasta, "outro.bin");
            r = Json(InterfaceDLL.requisicaoDownloadConteudo(s.Url, "GET", "", "", outro));
            Assert.Equal(400, (int)r["StatusCode"]);
            Assert.Equal("pedido inválido", (string)r["Conteudo"]);
            Assert.False(File.Exists(outro));
        }
    }

    [Fact]
    public void DownloadComRetentativa_RetomaDeOndeParou()
    {
        byte[] dados = Enumerable.Range(0, 100000).Select(i => (byte)(i * 7)).ToArray();
        string faixa = null;
        using (var s = new Servidor(c =>
        {
            faixa = c.Request.Headers["Range"];
            int inicio = faixa == null ? 0 : int.Parse(faixa.Substring(6).TrimEnd('-'));
            if (inicio > 0) c.Response.StatusCode = 206;
            return dados.Skip(inicio).ToArray();
        }))
        {
            string caminho = Path.Combine(Pasta, "retomar") + "\\arquivo.bin";
            Directory.CreateDirectory(Path.Combine(Pasta, "retomar"));
            File.WriteAllBytes(caminho, dados.Take(30000).ToArray());
            var download = new Download();
            string erros = "";
            download.IniciaDownloadComRetentativa(s.Url + "arquivo.bin", caminho, p => { }, v => { }, (m, t) => erros += m + "\n");
            for (int i = 0; i < 300 && download.Status == Download.NAO_BAIXADO; i++) Thread.Sleep(100);
            Assert.True(download.Status == Download.BAIXADO, erros);
            Assert.Equal("bytes=30000-", faixa);
            Assert.Equal(dados, File.ReadAllBytes(caminho));
        }
    }

    [Fact]
    public void ConexaoQueCaiAposOsCabecalhosTerminaEmErro()
    {
        // answers the headers of a 100000-byte file, then drops the connection before the body
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        new Thread(() =>
        {
            while (true)
            {
                Socket cliente;
                try { cliente = listener.AcceptSocket(); } catch { return; }
                var pedido = new StringBuilder();
                var b = new byte[1];
                while (!pedido.ToString().EndsWith("\r\n\r\n") && cliente.Receive(b) > 0) pedido.Append((char)b[0]);
                cliente.Send(Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 100000\r\n\r\n"));
                Thread.Sleep(500);
                cliente.LingerState = new LingerOption(true, 0);
                cliente.Close();
            }
        }) { IsBackground = true }.Start();
        try
        {
            string url = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/arquivo.bin";
            Directory.CreateDirectory(Path.Combine(Pasta, "caiu"));
            string erros = "";
            var download = new Download { Erro = (m, t) => erros += m + "\n", AtualizaPercentual = p => { }, AtualizaVelocidade = v => { } };
            download.realizaDownload(url, Path.Combine(Pasta, "caiu") + "\\arquivo.bin");
            Assert.Equal(Download.ERRO, download.Status);
            Assert.Contains("Falha ao realizar download do arquivo", erros);

            download = new Download { Erro = (m, t) => { }, AtualizaPercentual = p => { }, AtualizaVelocidade = v => { } };
            download.realizaDownloadComRetentativa(url, Path.Combine(Pasta, "caiu") + "\\outro.bin");
            Assert.Equal(Download.ERRO, download.Status);
        }
        finally
        {
            listener.Stop();
        }
    }

    [Fact]
    public void LeitoresJsonEXml()
    {
        string json = "{\"nome\":\"Ana\",\"itens\":[{\"id\":1,\"tags\":{\"a\":\"x\"}},{\"id\":2}]}";
        Assert.Equal("Ana", InterfaceDLL.getValorJSON(json, "nome"));
        Assert.Equal("1\t2\t", InterfaceDLL.getValorJSON("[{\"id\":1},{\"id\":2},{}]", "id"));
        Assert.Equal("{\"a\":\"x\"}", InterfaceDLL.getValorJSONSemFormatacao("{\"tags\":{\"a\":\"x\"}}", "tags"));
        Assert.NotEqual("{\"a\":\"x\"}", InterfaceDLL.getValorJSON("{\"tags\":{\"a\":\"x\"}}", "tags"));
        Assert.Equal("x", InterfaceDLL.getValorJSONByPath(json, @"itens\0\tags\a"));
        Assert.Equal("2", InterfaceDLL.getValorJSONByPath(json, @"itens\1\id"));
        Assert.Equal("", InterfaceDLL.getValorJSONByPath(json, @"itens\5\id"));
        Assert.Equal("42", InterfaceDLL.getValorXML("<r><a><b>42</b></a></r>", "/r/a/b"));
        Assert.Equal("-1", InterfaceDLL.getValorXML("<r/>", "/r/falta"));
    }

    [Fact]
    public void SetDadosProxy_EncaminhaPeloProxy()
    {
        using (var proxy = new ServidorTcp(rede => rede, (pedido, rede) => pedido.Split('\r')[0]))
        {
            InterfaceDLL.setDadosProxy(true, "127.0.0.1", proxy.Porta, "usuario", "senha");
            try
            {
                JObject r = Json(InterfaceDLL.enviarRequisicao("http://destino.invalid/recurso", "GET", "", ""));
                Assert.Equal("GET http://destino.invalid/recurso HTTP/1.1", (string)r["Conteudo"]);
            }
            finally
            {
                InterfaceDLL.setDadosProxy(false, "", 0, "", "");
            }
        }
    }

    private static int PortaLivre()
    {
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int porta = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return porta;
    }

    /// <summary>HttpListener on 127.0.0.1; the handler sets the status and returns the body.</summary>
    private sealed class Servidor : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        public readonly string Url = "http://127.0.0.1:" + PortaLivre() + "/";

        public Servidor(Func<HttpListenerContext, byte[]> responder)
        {
            listener.Prefixes.Add(Url);
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    HttpListenerContext c;
                    try { c = listener.GetContext(); } catch { return; }
                    byte[] corpo = responder(c);
                    c.Response.ContentLength64 = corpo.Length;
                    c.Response.OutputStream.Write(corpo, 0, corpo.Length);
                    c.Response.Close();
                }
            }) { IsBackground = true }.Start();
        }

        public void Dispose() => listener.Close();
    }

    /// <summary>One-connection-at-a-time TCP server: reads the request head, answers 200 with the handler's text.</summary>
    private sealed class ServidorTcp : IDisposable
    {
        private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        public readonly int Porta;

        public ServidorTcp(Func<Stream, Stream> abrir, Func<string, Stream, string> responder)
        {
            listener.Start();
            Porta = ((IPEndPoint)listener.LocalEndpoint).Port;
            new Thread(() =>
            {
                while (true)
                {
                    TcpClient cliente;
                    try { cliente = listener.AcceptTcpClient(); } catch { return; }
                    try
                    {
                        using (cliente)
                        using (Stream fluxo = abrir(cliente.GetStream()))
                        {
                            var pedido = new StringBuilder();
                            while (!pedido.ToString().EndsWith("\r\n\r\n"))
                            {
                                int b = fluxo.ReadByte();
                                if (b < 0) break;
                                pedido.Append((char)b);
                            }
                            byte[] corpo = Encoding.UTF8.GetBytes(responder(pedido.ToString(), fluxo));
                            byte[] cabeca = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: " + corpo.Length + "\r\nConnection: close\r\n\r\n");
                            fluxo.Write(cabeca, 0, cabeca.Length);
                            fluxo.Write(corpo, 0, corpo.Length);
                        }
                    }
                    catch (Exception) { }
                }
            }) { IsBackground = true }.Start();
        }

        public void Dispose() => listener.Stop();
    }
}
