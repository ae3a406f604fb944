// Stand-in for the tax authority's NF-e event reception web service (SOAP 1.2, NFeRecepcaoEvento4)
// that 039's SvrsSoapClient posts to. On 127.0.0.1 it reads the envEvento of each request and
// answers a retEnvEvento built from it: lote cStat 128 with one retEvento per evento, which gets
//   297 when its XML signature is missing or does not verify against the certificate it carries,
//   252 when tpAmb differs from the environment of the path ("homologacao" in it means 2, else 1),
//   236 when the access key's check digit is wrong, 573 when the same event Id was registered
//   before, else 135 with a protocol number. A request without envEvento gets lote cStat 215.
//   mono SefazEventos.exe [port]     (default 18135; the paths are free, e.g. /homologacao/ws)
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Linq;

namespace SefazEventos
{
    public class Server : IDisposable
    {
        private static readonly XNamespace Nfe = "http://www.portalfiscal.inf.br/nfe";
        private static readonly XNamespace Soap = "http://www.w3.org/2003/05/soap-envelope";
        private static readonly XNamespace Wsdl = "http://www.portalfiscal.inf.br/nfe/wsdl/NFeRecepcaoEvento4";
        private readonly HttpListener listener = new HttpListener();
        private readonly HashSet<string> registered = new HashSet<string>();
        private long protocol;

        public Server(int port = 0)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Url = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(Url);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public string Url { get; }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                int tpAmb = context.Request.Url.AbsolutePath.IndexOf("homologacao", StringComparison.OrdinalIgnoreCase) >= 0 ? 2 : 1;
                byte[] answer = Encoding.UTF8.GetBytes(Answer(body, tpAmb));
                context.Response.ContentType = "application/soap+xml; charset=utf-8";
                context.Response.OutputStream.Write(answer, 0, answer.Length);
                context.Response.Close();
            }
        }

        public string Answer(string request, int tpAmb)
        {
            XElement envEvento = null;
            try { envEvento = XDocument.Parse(request).Descendants(Nfe + "envEvento").FirstOrDefault(); }
            catch (XmlException) { }
            var ret = new XElement(Nfe + "retEnvEvento", new XAttribute("versao", "1.00"),
                new XElement(Nfe + "idLote", (string)envEvento?.Element(Nfe + "idLote") ?? "0"),
                new XElement(Nfe + "tpAmb", tpAmb), new XElement(Nfe + "verAplic", "STANDIN"),
                new XElement(Nfe + "cOrgao", "91"));
            if (envEvento == null || !envEvento.Elements(Nfe + "evento").Any())
                ret.Add(new XElement(Nfe + "cStat", 215), new XElement(Nfe + "xMotivo", "Rejeicao: Falha no schema XML"));
            else
            {
                ret.Add(new XElement(Nfe + "cStat", 128), new XElement(Nfe + "xMotivo", "Lote de Evento Processado"));
                foreach (XElement evento in envEvento.Elements(Nfe + "evento"))
                    ret.Add(RetEvento(evento, tpAmb));
            }
            var soap = new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", Soap.NamespaceName),
                new XElement(Soap + "Body", new XElement(Wsdl + "nfeResultMsg", ret)));
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?>" + soap.ToString(SaveOptions.DisableFormatting);
        }

        private XElement RetEvento(XElement evento, int tpAmb)
        {
            XElement inf = evento.Element(Nfe + "infEvento");
            string id = (string)inf?.Attribute("Id") ?? "";
            string chave = (string)inf?.Element(Nfe + "chNFe") ?? "";
            int cStat; string motivo; string nProt = null;
            lock (registered)
            {
                if (!SignatureValid(evento)) { cStat = 297; motivo = "Rejeicao: Assinatura difere do calculado"; }
                else if ((int?)inf.Element(Nfe + "tpAmb") != tpAmb) { cStat = 252; motivo = "Rejeicao: Ambiente informado diverge do Ambiente de recebimento"; }
                else if (!CheckDigitValid(chave)) { cStat = 236; motivo = "Rejeicao: Chave de Acesso com digito verificador invalido"; }
                else if (!registered.Add(id)) { cStat = 573; motivo = "Rejeicao: Duplicidade de evento"; }
                else
                {
                    cStat = 135; motivo = "Evento registrado e vinculado a NF-e";
                    nProt = "1" + chave.Substring(0, 2) + DateTime.Now.ToString("yy") + (++protocol).ToString("D10");
                }
            }
            var ret = new XElement(Nfe + "infEvento", new XElement(Nfe + "tpAmb", tpAmb), new XElement(Nfe + "verAplic", "STANDIN"),
                new XElement(Nfe + "cOrgao", (string)inf?.Element(Nfe + "cOrgao")), new XElement(Nfe + "cStat", cStat),
                new XElement(Nfe + "xMotivo", motivo), new XElement(Nfe + "chNFe", chave),
                new XElement(Nfe + "tpEvento", (string)inf?.Element(Nfe + "tpEvento")),
                new XElement(Nfe + "xEvento", (string)inf?.Element(Nfe + "detEvento")?.Element(Nfe + "descEvento")),
                new XElement(Nfe + "nSeqEvento", (string)inf?.Element(Nfe + "nSeqEvento")),
                new XElement(Nfe + "dhRegEvento", DateTime.Now.ToString("yyyy-MM-ddTHH:mm:sszzz", CultureInfo.InvariantCulture)));
            if (nProt != null)
                ret.Add(new XElement(Nfe + "nProt", nProt));
            return new XElement(Nfe + "retEvento", new XAttribute("versao", "1.00"), ret);
        }

        // Verifies the enveloped signature of the evento on its own, as it was signed.
        private static bool SignatureValid(XElement evento)
        {
            try
            {
                var doc = new XmlDocument { PreserveWhitespace = true };
                doc.LoadXml(evento.ToString(SaveOptions.DisableFormatting));
                var signature = doc.GetElementsByTagName("Signature", SignedXml.XmlDsigNamespaceUrl).OfType<XmlElement>().FirstOrDefault();
                if (signature == null) return false;
                var signed = new SignedXml(doc);
                signed.LoadXml(signature);
                return signed.CheckSignature();
            }
            catch (Exception) { return false; }
        }

        // Modulo 11 over the first 43 digits, weights 2..9 from the right.
        private static bool CheckDigitValid(string chave)
        {
            if (chave.Length != 44 || !chave.All(char.IsDigit)) return false;
            int soma = 0;
            for (int i = 42, peso = 2; i >= 0; i--, peso = peso == 9 ? 2 : peso + 1)
                soma += (chave[i] - '0') * peso;
            int resto = soma % 11;
            return chave[43] - '0' == (resto < 2 ? 0 : 11 - resto);
        }

        public void Dispose() => listener.Close();

        public static void Main(string[] args)
        {
            using (var server = new Server(args.Length > 0 ? int.Parse(args[0]) : 18135))
            {
                Console.WriteLine("NF-e event service stand-in on " + server.Url + " (Ctrl+C stops)");
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
