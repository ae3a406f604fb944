using System;
using System.Xml;
using atendimento;
using atendimento.Enums;

namespace ApiDominio
{
    /// <summary>
    /// Posts a package's XML to the office service (ExecutorProtocolo), as the service's action
    /// processor does (꽀.ProcessarAcaoServico, ControleRequisicao.realizarRequisicao of the window): the session and
    /// the XML go as a form to the service's address, and the answer's code (root/retorno/numero)
    /// says how it went, with its protocol. A failed request, or an answer that cannot be read, is
    /// an Error.
    /// </summary>
    public class RequisicaoApi
    {
        public TransbordoUniversal.Transbordo objTransbordo;

        private TransbordoUniversal.ServicoLog servicoLog;
        private TransbordoUniversal.StatusGrupoExecucao statusGrupo;

        public void inicializarObjetos(TransbordoUniversal.ServicoLog servicoLog)
        {
            this.servicoLog = servicoLog;
        }

        public void inicializarObjetos(TransbordoUniversal.StatusGrupoExecucao statusGrupo)
        {
            this.statusGrupo = statusGrupo;
        }

        /// <summary>Sends the XML; the status is the code the service answered.</summary>
        public GeneralReturns requestOrExportAPIDominio(string xml, out string status)
        {
            string protocolo;
            XmlReturns codigo;
            GeneralReturns retorno = this.enviarAPIDorleVex(xml, out protocolo, out codigo);
            status = ((int)codigo).ToString();
            return retorno;
        }

        /// <summary>Sends the XML; the token is the protocol the service answered with.</summary>
        public GeneralReturns enviarAPIDorleVex(string xml, out string token, out XmlReturns codigo)
        {
            token = string.Empty;
            codigo = XmlReturns.Error;
            string mensagem = string.Empty;
            try
            {
                global::꽀.RequisicaoRestServico requisicao = new global::꽀.RequisicaoRestServico(global::꽀.DadosSessaoServico.UrlAtendimento, RequisicaoRESTFul.EMethod.POST);
                requisicao.SetContentType(RequisicaoRESTFul.MediaType.AppFormUrlEncoded);
                requisicao.SetPostData("ps_sessao=" + global::꽀.DadosSessaoServico.SessionId + "&ps_xml=" + ControleRequisicao.codificaValorPost(xml));
                XmlDocument documento = new XmlDocument();
                documento.LoadXml(requisicao.Enviar(string.Empty).GetConteudo());
                XmlNode retorno = documento.SelectSingleNode("root/retorno");
                codigo = (XmlReturns)Convert.ToInt64(retorno.SelectSingleNode("numero").InnerText);
                mensagem = retorno.SelectSingleNode("mensagem")?.InnerText ?? string.Empty;
                token = retorno.SelectSingleNode("protocolo")?.InnerText ?? string.Empty;
            }
            catch (Exception ex)
            {
                mensagem = ex.Message;
            }

            switch (codigo)
            {
                case XmlReturns.RequestOk:
                    return GeneralReturns.Success;
                case XmlReturns.WarningOnly:
                case XmlReturns.WarningResendInformation:
                    return GeneralReturns.Warning;
                default:
                    if (this.servicoLog != null)
                    {
                        this.servicoLog.saveLog(mensagem, 1, 0, SolutionCodes.None);
                    }
                    return GeneralReturns.Error;
            }
        }
    }
}
