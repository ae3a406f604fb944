using ConexoesDBODBC;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace atendimento
{
    /// <summary>One lot of eSocial events of a company (FOESOCIAL lots), with its send data.</summary>
    public class ESocialDadosLote
    {
        public int codigoEmpresa;
        public int codigoLote;
        public int codigoEventoESocial;
        public int grupoEventoESocial;
        public int status;
        public int exclusao;
        public int retornoSimulacao;
        public List<ESocialDadosEventos> listaDadosLotesEventos = new List<ESocialDadosEventos>();
        public ESocialDadosLotesEnvios dadosLoteEnvio;
        public List<int> listaEventosSucessores = new List<int>();
        public ESocialDadosEmpresas dadosEmpresa;

        /// <summary>A lot made only of events of the conversion utility, which is never transmitted.</summary>
        public bool isLoteConversao()
        {
            return listaDadosLotesEventos.Count > 0 && listaDadosLotesEventos.All(e => e.utilitarioConversao == 1);
        }
    }

    /// <summary>One event of a lot (FOESOCIAL_DADOS_EVENTOS).</summary>
    public class ESocialDadosEventos
    {
        public int codigoEmpresa;
        public int codigoDadosEventos;
        public string codigoESocial;
        public int codigoEventoESocial;
        public int tipoEnvio;
        public string tabelaDados;
        public string chaveTabelaDados;
        public string ID;
        public string xmlEvento;
        public string numeroRecibo;
        public int codigoResposta;
        public string descricaoResposta;
        public int validado;
        public int aguardandoAjuste;
        public int codigoLote;
        public int validarSemRecibo;
        public int gerarLimpezaDadosESocial;
        public int utilitarioConversao;
        public int inclusaoDuplicada;
        public int tipoValidacao;
        public string numeroReciboConversao;
        public bool importacaoESocial;
        public DateTime competenciaCalculo;
        public DateTime competenciaReenviarCalculo;
        public DateTime competenciaInicioValidade;
        public DateTime dataHoraConclusao;
        public List<ESocialDadosEventosTabelasRelacionadas> listaTabelasRelacionadas = new List<ESocialDadosEventosTabelasRelacionadas>();
        public ESocialDadosEventosExcluidos3000 dadosEventosExcluidos3000;
    }

    /// <summary>A data table row an event was generated from.</summary>
    public class ESocialDadosEventosTabelasRelacionadas
    {
        public int codigoEmpresa;
        public int codigoDadosEventos;
        public int sequencial;
        public string tabelaDados;
        public string chaveTabelaDados;
    }

    /// <summary>The event an S-3000 exclusion event excludes.</summary>
    public class ESocialDadosEventosExcluidos3000
    {
        public int codigoEmpresa;
        public int codigoDadosEventos;
        public int eventoESocial;
        public int enviarESocial;
        public int reenviarDadosEventosExclusao;
        public string numeroRecibo;
        public string tabelaDados;
        public string chaveTabelaDados;
    }

    /// <summary>The employer a lot is sent for, with its certificate.</summary>
    public class ESocialDadosEmpresas
    {
        public int codigoEmpresa;
        public int tipoInscricaoEmpregador;
        public string inscricaoEmpregador;
        public int codigoEmpresaCentralizadora;
        public int habilitarImportacaoESocial;
        public List<int> listaEmpresasCentralizadas = new List<int>();
        public ESocialDadosCertificado dadosCertificado;
    }

    /// <summary>The employer's digital certificate (A1 file or A3 store certificate).</summary>
    public class ESocialDadosCertificado
    {
        public int tipoCertificadoDigital;
        public string caminhoArquivo;
        public string senha;
        public string nomeAmigavel;
        public string inscricaoTransmissor;
        public int tipoInscricaoTransmissor;
        public X509Certificate2 certificado;
    }

    /// <summary>Send and query data of a lot (FOESOCIAL_LOTES_ENVIOS).</summary>
    public class ESocialDadosLotesEnvios
    {
        public int codigoEmpresa;
        public int codigoLote;
        public int sequencial;
        public DateTime dataHoraEnvio;
        public DateTime horarioConsulta;
        public string numeroProtocolo;
        public string xmlEnvio;
        public string xmlRetornoEnvio;
        public string xmlRetornoConsulta;
        public int codigoRespostaEnvio;
        public string descricaoRespostaEnvio;
        public int codigoRespostaConsulta;
        public string descricaoRespostaConsulta;
    }

    /// <summary>eSocial event codes.</summary>
    public enum Eventos
    {
        S1000 = ESocialConstantes.CODIGO_EVENTO_ESOCIAL_EMPREGADOR,
        S1210 = ESocialConstantes.CODIGO_EVENTO_ESOCIAL_PAGAMENTOS_1210,
        S2200 = ESocialConstantes.CODIGO_EVENTO_ESOCIAL_ADMISSAO_2200,
        S2300 = ESocialConstantes.CODIGO_EVENTO_ESOCIAL_ADMISSAO_2300,
        S3000 = 3000,
    }

    /// <summary>eSocial event codes whose receipts the import brings in.</summary>
    public enum EventosImportacao
    {
        S1005 = ESocialConstantes.CODIGO_EVENTO_ESOCIAL_ESTABELECIMENTOS,
        S2205 = ESocialConstantes.CODIGO_EVENTO_ESOCIAL_ALTERACAO_CADASTRAL_2205,
        S2206 = ESocialConstantes.CODIGO_EVENTO_ESOCIAL_ALTERACAO_CONTRATO_2206,
        S2306 = ESocialConstantes.CODIGO_EVENTO_ESOCIAL_ALTERACAO_CONTRATO_2306,
    }

    /// <summary>The proxy the eSocial requests go through: the agent's saved one.</summary>
    public static class ESocialDadosProxy
    {
        public static void carregarDados(bool abA3, MultiConexaoSybase aConexao, ESocialLog aLog)
        {
            new ControleServico().carregarInformacoesProxy();
            if (DadosProxy.ibUtilizaProxy)
            {
                aLog.inserirLog("Utilizando proxy " + DadosProxy.isEnderecoProxy + ":" + DadosProxy.iiPorta + ".");
            }
        }
    }

    /// <summary>
    /// SOAP client of the eSocial web services: sends a lot (tipo 1) or asks for the result of a
    /// sent lot by its protocol (tipo 2), with the employer's certificate. Returns 0 when the
    /// service answered, -1 after logging a transport failure.
    /// </summary>
    public class ESocialControleRequisicao
    {
        private const string NS_ENVIO = "http://www.esocial.gov.br/servicos/empregador/lote/eventos/envio/v1_1_0";
        private const string NS_CONSULTA = "http://www.esocial.gov.br/servicos/empregador/lote/eventos/envio/consulta/retornoProcessamento/v1_1_0";
        private const string NS_CONSULTA_XML = "http://www.esocial.gov.br/schema/lote/eventos/envio/consulta/retornoProcessamento/v1_0_0";

        private readonly ESocialLog iLog;

        public ESocialControleRequisicao(ESocialLog aLog)
        {
            iLog = aLog;
        }

        public int enviarXML(string asConteudo, string asUrl, int aiTipo, ref string asXMLRetorno, ref string asXMLEnvio, ESocialDadosLote aoDadosLote)
        {
            bool lbEnvio = aiTipo == ESocialConstantes.REQUISICAO_ENVIO_LOTE;
            string lsAcao = lbEnvio ? NS_ENVIO + "/ServicoEnviarLoteEventos/EnviarLoteEventos" : NS_CONSULTA + "/ServicoConsultarLoteEventos/ConsultarLoteEventos";
            string lsCorpo = lbEnvio
                ? "<EnviarLoteEventos xmlns=\"" + NS_ENVIO + "\"><loteEventos>" + asConteudo + "</loteEventos></EnviarLoteEventos>"
                : "<ConsultarLoteEventos xmlns=\"" + NS_CONSULTA + "\"><consulta><eSocial xmlns=\"" + NS_CONSULTA_XML + "\"><consultaLoteEventos><protocoloEnvio>"
                  + asConteudo + "</protocoloEnvio></consultaLoteEventos></eSocial></consulta></ConsultarLoteEventos>";
            asXMLEnvio = "<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>" + lsCorpo + "</soap:Body></soap:Envelope>";
            try
            {
                ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
                HttpWebRequest lRequisicao = (HttpWebRequest)WebRequest.Create(asUrl);
                lRequisicao.Method = "POST";
                lRequisicao.ContentType = "text/xml; charset=utf-8";
                lRequisicao.Headers.Add("SOAPAction", "\"" + lsAcao + "\"");
                X509Certificate2 lCertificado = aoDadosLote?.dadosEmpresa?.dadosCertificado?.certificado;
                if (lCertificado != null)
                {
                    lRequisicao.ClientCertificates.Add(lCertificado);
                }
                if (DadosProxy.ibUtilizaProxy)
                {
                    lRequisicao.Proxy = new WebProxy(DadosProxy.isEnderecoProxy, DadosProxy.iiPorta) { Credentials = new NetworkCredential(DadosProxy.isUsuario, DadosProxy.isSenha) };
                }
                byte[] lCorpo = Encoding.UTF8.GetBytes(asXMLEnvio);
                using (Stream lStream = lRequisicao.GetRequestStream())
                {
                    lStream.Write(lCorpo, 0, lCorpo.Length);
                }
                using (WebResponse lResposta = lRequisicao.GetResponse())
                using (StreamReader lLeitor = new StreamReader(lResposta.GetResponseStream(), Encoding.UTF8))
                {
                    asXMLRetorno = lLeitor.ReadToEnd();
                }
                return ESocialConstantes.SEM_EXCECAO;
            }
            catch (Exception ex)
            {
                iLog.inserirLog(aoDadosLote, "Erro na requisição ao eSocial (" + asUrl + "): " + ex.Message, true);
                return ESocialConstantes.EXCECAO_ERRO_REQUISICAO;
            }
        }
    }
}
