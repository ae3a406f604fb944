using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Xml;
using TalbeRel;
using Xunit;

public class TalbeRelTests : IDisposable
{
    readonly string nome = "Teste " + Guid.NewGuid().ToString("N");
    readonly string pfx;
    readonly X509Certificate2 certificado;
    readonly RSACryptoServiceProvider chaveMono;

    public TalbeRelTests()
    {
        byte[] bytes = CertificadoTeste.Pfx(nome, "123", DateTime.Now.AddDays(-1), DateTime.Now.AddDays(30));
        pfx = CertificadoTeste.Arquivo(bytes);
        certificado = new X509Certificate2(bytes, "123", X509KeyStorageFlags.PersistKeySet | X509KeyStorageFlags.Exportable);
        using (var store = new X509Store(StoreName.My, StoreLocation.CurrentUser))
        {
            store.Open(OpenFlags.ReadWrite);
            store.Add(certificado);
        }
        if (Type.GetType("Mono.Runtime") != null)
        {
            // O repositório do Mono não guarda a chave privada: ele a procura no contêiner de
            // chaves com o nome do hash (do algoritmo da assinatura) do tbsCertificate.
            byte[] tbs = new Org.BouncyCastle.X509.X509CertificateParser().ReadCertificate(certificado.RawData).GetTbsCertificate();
            string conteiner = BitConverter.ToString(SHA256.Create().ComputeHash(tbs)).Replace("-", "");
            chaveMono = new RSACryptoServiceProvider(new CspParameters { KeyContainerName = conteiner });
            chaveMono.ImportParameters(certificado.GetRSAPrivateKey().ExportParameters(true));
            chaveMono.PersistKeyInCsp = true;
        }
    }

    public void Dispose()
    {
        using (var store = new X509Store(StoreName.My, StoreLocation.CurrentUser))
        {
            store.Open(OpenFlags.ReadWrite);
            store.Remove(certificado);
        }
        if (chaveMono != null)
        {
            chaveMono.PersistKeyInCsp = false;
            chaveMono.Clear();
        }
        File.Delete(pfx);
    }

    /// <summary>Confere todas as assinaturas do XML com a chave pública do certificado.</summary>
    int Verifica(string xml)
    {
        Assert.False(xml.StartsWith("-1") || xml.StartsWith("\n Erro"), xml);
        var doc = new XmlDocument { PreserveWhitespace = true };
        doc.LoadXml(xml);
        XmlNodeList assinaturas = doc.GetElementsByTagName("Signature", SignedXml.XmlDsigNamespaceUrl);
        foreach (XmlElement assinatura in assinaturas)
        {
            var signedXml = new IdXml(doc);
            signedXml.LoadXml(assinatura);
            Assert.True(signedXml.CheckSignature(certificado.PublicKey.Key));
        }
        return assinaturas.Count;
    }

    class IdXml : SignedXml
    {
        public IdXml(XmlDocument doc) : base(doc) { }
        public override XmlElement GetIdElement(XmlDocument doc, string id)
        {
            return base.GetIdElement(doc, id)
                ?? (XmlElement)doc.SelectSingleNode("//*[@*[local-name()='id' or local-name()='Id']='" + id + "']");
        }
    }

    [Fact]
    public void AssinaXmlComA1EComCertificadoDoRepositorio()
    {
        string xml = "<Reinf xmlns=\"urn:evt\">\r\n<evtInfoContri id=\"ID1\"><a>1</a></evtInfoContri></Reinf>";
        const string sha256 = "http://www.w3.org/2001/04/xmlenc#sha256", rsaSha256 = "http://www.w3.org/2001/04/xmldsig-more#rsa-sha256";
        const string c14n = "http://www.w3.org/TR/2001/REC-xml-c14n-20010315";

        string a1 = Exports.AssinarXml(pfx, "123", "evtInfoContri", xml, sha256, rsaSha256, c14n);
        Assert.Equal(1, Verifica(a1));
        Assert.Contains("<Reference URI=\"#ID1\">", a1);

        Assert.Equal(1, Verifica(Exports.AssinarXmlA3(nome, "evtInfoContri", xml, sha256, rsaSha256, c14n)));

        Assert.StartsWith("-1 ", Exports.AssinarXml(pfx, "errada", "evtInfoContri", xml, sha256, rsaSha256, c14n));
        Assert.StartsWith("-1 ", Exports.AssinarXml(pfx, "123", "evtAusente", xml, sha256, rsaSha256, c14n));
        Assert.StartsWith("-1 ", Exports.AssinarXmlA3("inexistente " + nome, "evtInfoContri", xml, sha256, rsaSha256, c14n));
    }

    [Fact]
    public void AssinaLoteCadaEventoELote()
    {
        string xml = "<Reinf xmlns=\"urn:lote\"><loteEventos Id=\"L1\"><evento id=\"E1\"><Reinf xmlns=\"urn:evt\"><evtX Id=\"ID1\"/></Reinf></evento>"
            + "<evento id=\"E2\"><Reinf xmlns=\"urn:evt\"><evtX Id=\"ID2\"/></Reinf></evento></loteEventos></Reinf>";
        string assinado = Exports.AssinarXMLLote(pfx, "123", "Reinf", "loteEventos", "evento", "evtX", xml);
        Assert.Equal(3, Verifica(assinado));
        Assert.Contains("REC-xml-c14n-20010315", assinado);
        Assert.DoesNotContain("QUADARIO", assinado);
    }

    [Fact]
    public void AssinaLoteNfseAbrasf()
    {
        string xml = "<EnviarLoteRpsEnvio xmlns=\"http://www.abrasf.org.br/nfse.xsd\"><LoteRps Id=\"Lote1\"><ListaRps>"
            + "<Rps><InfDeclaracaoPrestacaoServico Id=\"Rps1\"><v>1</v></InfDeclaracaoPrestacaoServico></Rps></ListaRps></LoteRps></EnviarLoteRpsEnvio>";
        string assinado = Exports.AssinarXMLLoteNfse(nome, "EnviarLoteRpsEnvio", "LoteRps", "Rps", "InfDeclaracaoPrestacaoServico", xml);
        Assert.Equal(2, Verifica(assinado));
        Assert.Contains("Id=\"ID_ASSINATURA_1\"", assinado);
    }

    [Fact]
    public void AssinaEnvelopeSoapWsSecurity()
    {
        string xml = "<SOAP-ENV:Envelope xmlns:SOAP-ENV=\"http://schemas.xmlsoap.org/soap/envelope/\"><SOAP-ENV:Header/>"
            + "<SOAP-ENV:Body><m:Consultar xmlns:m=\"urn:m\"><m:cpf>1</m:cpf></m:Consultar></SOAP-ENV:Body></SOAP-ENV:Envelope>";
        foreach (string assinado in new[] { Exports.AssinarXmlSoapOasis(nome, "SOAP-ENV", "SOAP-ENV:Body", "SOAP-ENV:Header", xml),
                                             Exports.AssinarXmlSoapOasisV2(nome, null, null, null, xml) })
        {
            Assert.Equal(1, Verifica(assinado));
            var doc = new XmlDocument();
            doc.LoadXml(assinado);
            var ns = new XmlNamespaceManager(doc.NameTable);
            ns.AddNamespace("wsse", "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd");
            ns.AddNamespace("e", "http://schemas.xmlsoap.org/soap/envelope/");
            Assert.Equal(Convert.ToBase64String(certificado.RawData), doc.SelectSingleNode("/e:Envelope/e:Header/wsse:Security/wsse:BinarySecurityToken", ns).InnerText);
            string idToken = doc.SelectSingleNode("//wsse:BinarySecurityToken/@*[local-name()='id']", ns).Value;
            Assert.Equal("#" + idToken, doc.SelectSingleNode("//wsse:SecurityTokenReference/wsse:Reference/@URI", ns).Value);
        }
        Assert.StartsWith("-1 ", Exports.AssinarXmlSoapOasis(nome, null, "Corpo", null, xml));
    }

    [Fact]
    public void EnviaEConsultaLotesEfdEDirbi()
    {
        using (var servidor = new Servidor())
        {
            Assert.Equal("<ok/>", Exports.EnviaXMLEFD(pfx, "123", "<evento/>", servidor.Url));
            Assert.Equal("POST", servidor.Metodo);
            Assert.Equal("http://sped.fazenda.gov.br/RecepcaoLoteReinf/ReceberLoteEventos", servidor.Cabecalhos["SOAPAction"]);
            Assert.Contains("<sped:loteEventos><Reinf xmlns=\"http://www.reinf.esocial.gov.br/schemas/envioLoteEventos/v1_03_00\"><loteEventos><evento/></loteEventos>", servidor.Corpo);

            Assert.Equal("<ok/>", Exports.ConsultaLoteA3(nome, servidor.Url, "<sped:ConsultaInformacoesConsolidadas/>"));
            Assert.Equal("http://sped.fazenda.gov.br/ConsultasReinf/ConsultaInformacoesConsolidadas", servidor.Cabecalhos["SOAPAction"]);
            Assert.Contains("<soapenv:Body><sped:ConsultaInformacoesConsolidadas/></soapenv:Body>", servidor.Corpo);

            Assert.Equal("<ok/>", Exports.EnviaXMLEFDRest(pfx, "123", "<Reinf/>", servidor.Url + "lotes"));
            Assert.Equal("POST /lotes <Reinf/>", servidor.Metodo + " " + servidor.Caminho + " " + servidor.Corpo);
            Assert.Equal("<ok/>", Exports.ConsultaLoteRest(pfx, "123", servidor.Url + "lotes/1", ""));
            Assert.Equal("GET /lotes/1", servidor.Metodo + " " + servidor.Caminho);

            Assert.Equal("<ok/>", Exports.EnviaXMLDirbi(pfx, "123", "<Dirbi/>", servidor.Url));
            Assert.Equal("POST application/xml <Dirbi/>", servidor.Metodo + " " + servidor.Cabecalhos["Content-Type"] + " " + servidor.Corpo);
            Assert.Equal("<ok/>", Exports.ConsultaDirbi(pfx, "123", servidor.Url, ""));
            Assert.Equal("GET", servidor.Metodo);

            servidor.Status = 500;
            Assert.StartsWith("-1", Exports.EnviaXMLEFD(pfx, "123", "<evento/>", servidor.Url));
        }
    }

    [Fact]
    public void ConsultasRestEDirbiComConteudoUsamGet()
    {
        using (var servidor = new Servidor())
        {
            Assert.Equal("<ok/>", Exports.ConsultaLoteRest(pfx, "123", servidor.Url + "lotes/1", "<consulta/>"));
            Assert.Equal("GET /lotes/1", servidor.Metodo + " " + servidor.Caminho);
            Assert.Equal("<ok/>", Exports.ConsultaDirbi(pfx, "123", servidor.Url, "<consulta/>"));
            Assert.Equal("GET", servidor.Metodo);
        }
    }

    [Fact]
    public void NfseSemRespostaDoServidorDevolveMenosUm()
    {
        string url;
        using (var servidor = new Servidor()) url = servidor.Url;
        Assert.StartsWith("-1", Exports.EnviaXMLNFSe(nome, "{}", url, "Bearer t", "application/json", "urn:acao", true, true, true));
    }

    [Fact]
    public void NfseTokenEApiIntegra()
    {
        using (var servidor = new Servidor())
        {
            Assert.Equal("<ok/>", Exports.EnviaXMLNFSe(nome, "{}", servidor.Url, "Bearer t", "application/json", "urn:acao", true, true, true));
            Assert.Equal("urn:acao|Bearer t|application/json|{}", servidor.Cabecalhos["SOAPAction"] + "|" + servidor.Cabecalhos["Authorization"] + "|" + servidor.Cabecalhos["Content-Type"] + "|" + servidor.Corpo);

            int status;
            Assert.Equal("<ok/>", Exports.SolicitarTokenA1(pfx, "123", servidor.Url, "grant_type=client_credentials", "dXNlcjpwdw==", out status));
            Assert.Equal(200, status);
            Assert.Equal("Basic dXNlcjpwdw==|TERCEIROS", servidor.Cabecalhos["Authorization"] + "|" + servidor.Cabecalhos["Role-Type"]);

            servidor.Status = 400;
            servidor.Resposta = "{\"erro\":1}";
            Assert.Equal("{\"erro\":1}", Exports.executarRequisicaoAPIIntegra(servidor.Url, "{}", "acesso", "jwt", out status));
            Assert.Equal(400, status);
            Assert.Equal("Bearer acesso|jwt", servidor.Cabecalhos["Authorization"] + "|" + servidor.Cabecalhos["jwt_token"]);
        }
    }

    /// <summary>Servidor HTTP em 127.0.0.1 que guarda a última requisição e devolve Resposta.</summary>
    sealed class Servidor : IDisposable
    {
        readonly HttpListener ouvinte = new HttpListener();
        public readonly string Url;
        public string Metodo, Caminho, Corpo, Resposta = "<ok/>";
        public int Status = 200;
        public NameValueCollection Cabecalhos;

        public Servidor()
        {
            var livre = new TcpListener(IPAddress.Loopback, 0);
            livre.Start();
            Url = "http://127.0.0.1:" + ((IPEndPoint)livre.LocalEndpoint).Port + "/";
            livre.Stop();
            ouvinte.Prefixes.Add(Url);
            ouvinte.Start();
            ouvinte.BeginGetContext(Atender, null);
        }

        void Atender(IAsyncResult resultado)
        {
            HttpListenerContext contexto;
            try { contexto = ouvinte.EndGetContext(resultado); ouvinte.BeginGetContext(Atender, null); }
            catch (Exception) { return; }
            Metodo = contexto.Request.HttpMethod;
            Caminho = contexto.Request.Url.AbsolutePath;
            Cabecalhos = contexto.Request.Headers;
            using (var leitor = new StreamReader(contexto.Request.InputStream)) Corpo = leitor.ReadToEnd();
            byte[] bytes = Encoding.UTF8.GetBytes(Resposta);
            contexto.Response.StatusCode = Status;
            contexto.Response.ContentType = "text/xml; charset=utf-8";
            contexto.Response.OutputStream.Write(bytes, 0, bytes.Length);
            contexto.Response.Close();
        }

        public void Dispose() { ouvinte.Close(); }
    }
}
