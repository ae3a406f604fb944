using System;
using System.IO;
using System.Net;
using System.Text;

namespace DorleVex.Conversao
{
    /// <summary>
    /// Sends a note's XML to the authorizer's service and gives back its answer (ProcessamentoLote:
    /// type 1 sends the note's envelope, type 2 consults its receipt, wrapped in the consult's
    /// envelope). The request goes with the batch company's certificate and the service's proxy
    /// settings. It returns 0 when the answer came back (2xx), the status of any other answer, and -1
    /// when the request failed; what was sent is handed back too. The consult's envelope is a value
    /// the project does not have, and fails plainly. Written from its caller.
    /// </summary>
    public class XmlRetorno
    {
        private readonly LogConversao log;

        public XmlRetorno(LogConversao log)
        {
            this.log = log;
        }

        public int Processar(string conteudo, string servico, int tipo, ref string xmlRetorno, ref string xmlEnviado, Nota nota)
        {
            xmlEnviado = tipo == 2 ? string.Format(Constantes.XML.XML_CONSULTA_RECIBO, conteudo) : conteudo;
            try
            {
                byte[] dados = Encoding.UTF8.GetBytes(xmlEnviado);
                HttpWebRequest requisicao = (HttpWebRequest)WebRequest.Create(servico);
                requisicao.Method = "POST";
                requisicao.ContentType = "text/xml; charset=utf-8";
                requisicao.ContentLength = dados.Length;
                requisicao.Proxy = TorreTro.ConfiguracaoProxy.Obter();
                if (nota.Lote != null && nota.Lote.Empresa != null && nota.Lote.Empresa.Certificado != null)
                {
                    requisicao.ClientCertificates.Add(nota.Lote.Empresa.Certificado);
                }
                using (Stream envio = requisicao.GetRequestStream())
                {
                    envio.Write(dados, 0, dados.Length);
                }
                using (HttpWebResponse resposta = (HttpWebResponse)requisicao.GetResponse())
                using (StreamReader leitor = new StreamReader(resposta.GetResponseStream(), Encoding.UTF8))
                {
                    xmlRetorno = leitor.ReadToEnd();
                    return 0;
                }
            }
            catch (WebException erro) when (erro.Response is HttpWebResponse)
            {
                this.log.Registrar(nota, erro.Message, true);
                return (int)((HttpWebResponse)erro.Response).StatusCode;
            }
            catch (Exception erro)
            {
                this.log.Registrar(nota, erro.Message, true);
                return -1;
            }
        }
    }
}
