/*
 * Holds the state of one DeRE send: the connection, log, batch data and TipoDeRE given at
 * construction, plus the request body and the service's raw reply. AutenticarTransmissor loads the
 * stored XML file for the batch and wraps it in the envelope as strXMLEnvio.
 * TransmissorDeREWebService posts that body, stores the reply in strRetorno and calls
 * ReceberResponse. That method parses the status, protocol number and any occurrences back onto
 * the TipoDeRE. The constructor does no loading, so AutenticarTransmissor must run before
 * strXMLEnvio is read.
 */
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using FrameworkTecnologia.TorreTro.Entidades.FilaDeRE;
using FrameworkTecnologia.TorreTro.Entidades.Observacoes;
using System;
using System.Data;
using System.Xml;
using atendimento.Transmissao.DeRE;
using System.Text;
using atendimento.Enums;
using LogDB = 꽀.LogGrupo;

namespace FrameworkTecnologia.TorreTro.Transmissao.DeRE
{
    public class TransmissorRequestDeRE
    {
        public MultiConexaoSybase oMultiConexaoSybase { get; private set; }
        private LogDB oLogDB { get; set; }
        public TransmissorUtilsDeRE oTransmissorUtilsDeRE { get; private set; }
        public TipoDeRE oTipoDeRE { get; private set; }
        private string strArquivo { get; set; }
        /// <summary>
        /// Filled by the web-service sender before ReceberResponse parses it; left null when no
        /// body was read.
        /// </summary>
        public string strRetorno { get; set; }
        public string strXMLEnvio { get; private set; }

        public TransmissorRequestDeRE(MultiConexaoSybase pMultiConexaoSybase, LogDB pLogDB, TransmissorUtilsDeRE pTransmissorUtilsDeRE, TipoDeRE pTipoDeRE)
        {
            this.oMultiConexaoSybase = pMultiConexaoSybase;
            this.oLogDB = pLogDB;
            this.oTransmissorUtilsDeRE = pTransmissorUtilsDeRE;
            this.oTipoDeRE = pTipoDeRE;
        }

        /// <summary>
        /// Success only when a non-empty file was loaded and the envelope was built.
        /// </summary>
        public GeneralReturns AutenticarTransmissor()
        {
            GeneralReturns oRetorno = GeneralReturns.Error;
            if (CarregarArquivo())
            {
                oRetorno = GerarXMLDeReinf();
            }
            return oRetorno;
        }

        /// <summary>
        /// Looks up the file by batch code and file name and decodes the first row's arquivoxml
        /// bytes as UTF-8. It returns false when no row is found (logged), when the query fails
        /// (logged), or when the file decodes to empty text, because the result is only a
        /// comparison with the empty text. A DBConcurrencyException is passed to the caller as a
        /// new DBConcurrencyException instead of being logged.
        /// </summary>
        private bool CarregarArquivo()
        {
            this.strArquivo = Textos.strVazio;
            string strSql = FilaDeREPersisteComandosSQL.SelecionarArquivoXMLDeRE();

            ODBCManager oODBCManager = new ODBCManager();
            oODBCManager.CommandModel = strSql.ToString();
            oODBCManager.TableName = Textos.strTblArquivoDeRE;
            oODBCManager.AddArgumentsValue("@i_cderetorno", this.oTransmissorUtilsDeRE.iCdLote);
            oODBCManager.AddArgumentsValue(Textos.strIdJobFilaReinf, this.oTipoDeRE.StrArquivoNome);
            try
            {
                using (DataTable oDataTable = this.oMultiConexaoSybase.GetDataTable(oODBCManager, false))
                {
                    if (oDataTable.Rows.Count > 0)
                    {
                        // A non-binary value such as DBNull fails the cast and is logged by the
                        // general catch, leaving strArquivo empty.
                        byte[] content = (byte[])oDataTable.Rows[0]["arquivoxml"];
                        this.strArquivo = Encoding.UTF8.GetString(content);
                    }
                    else
                    {
                        this.oLogDB.GravarLog(Textos.strErroEfdReinfArquivoNaoEncontrado + this.oTransmissorUtilsDeRE.iCdLote.ToString() + Textos.strDependencia + this.oTipoDeRE.StrArquivoNome.ToString(), 1, 0, SolutionCodes.None);
                    }
                }
            }
            catch (DBConcurrencyException)
            {
                throw new DBConcurrencyException();
            }
            catch (Exception ex)
            {
                this.oLogDB.GravarLog(Textos.strErroConsultarArquivoERP + this.oTransmissorUtilsDeRE.iCdLote.ToString() + Textos.strMensagem + ex.Message, 1, 0, SolutionCodes.None);
            }
            return this.strArquivo != Textos.strVazio;
        }

        /// <summary>
        /// Builds the body by joining the Textos envelope fragments around the file text, after
        /// removing both line-break sequences from the file. The first 8 characters of the company
        /// id are used, e.g. 12345678000190 gives 12345678, and StrId is taken from index 8 on.
        /// Both values need at least 8 characters, or Substring throws out of this method.
        /// </summary>
        private GeneralReturns GerarXMLDeReinf()
        {
            StringBuilder strArquivoXML = new StringBuilder();
            string strCertificado = strArquivo;
            strCertificado = strCertificado.Replace(Textos.strEfdReinfQuebraLinha, Textos.strVazio);
            strCertificado = strCertificado.Replace(Textos.strEfdReinfQuebraLinhaPadrao, Textos.strVazio);
            strArquivoXML.Length = 0;
            strArquivoXML.Append(Textos.strEfdReinfAbrirTagEnvioLoteEventos);
            strArquivoXML.Append(Textos.strEfdReinfAbrirTagEventosReinf);
            strArquivoXML.Append(Textos.strEfdReinfAbrirTagIdIdEvento);
            strArquivoXML.Append(Textos.strEfdReinfNbsp + this.oTransmissorUtilsDeRE.iIdEmpresa.ToString().Substring(0, 8) + Textos.strEfdReinfFecharTagId);
            strArquivoXML.Append(Textos.strEfdReinfAbrirTagIdEvento);
            strArquivoXML.Append(Textos.strEfdReinfAbrirTagEventos);
            strArquivoXML.Append(Textos.strEfdReinfFechTagIdEventoAbrirTagEvento + this.oTipoDeRE.StrId.Substring(8) + Textos.strEfdReinfFecharTagEvento);
            strArquivoXML.Append(strCertificado);
            strArquivoXML.Append(Textos.strEfdReinfFecharTagIdEvento);
            strArquivoXML.Append(Textos.strEfdReinfFecharTagEventosReinf);
            strArquivoXML.Append(Textos.strEfdReinfAbrirTagIdProtocolo);
            strArquivoXML.Append(Textos.strEfdReinfFecharTagEnvioLoteEventos);
            this.strXMLEnvio = strArquivoXML.ToString();
            return GeneralReturns.Success;
        }

        /// <summary>
        /// Parses strRetorno and returns the response code, or SemTag when there is no status
        /// element; a parsed code is also stored on the TipoDeRE. The protocol number is cleared
        /// and refilled only for EmProcessamento. A rejection collects the occurrences and calls
        /// AvaliacoesRejeicaoForamCorrigidas, and ValidarEAjustarDados runs for every reply that
        /// parses. Any XML, enum or missing-node error is logged, and the code reached so far is
        /// returned.
        /// </summary>
        public DeRECdResposta ReceberResponse()
        {
            DeRECdResposta oRetornoResponseCodigo = DeRECdResposta.SemTag;
            try
            {
                XmlDocument oXmlDocument = new XmlDocument();
                oXmlDocument.LoadXml(this.strRetorno);
                XmlNode oXMLNodeStatus = oXmlDocument.GetElementsByTagName(Textos.strStatus)[0];
                if (oXMLNodeStatus != null)
                {
                    // The code text must be a DeRECdResposta member name or numeric value, or
                    // Enum.Parse throws into the catch.
                    oRetornoResponseCodigo = (DeRECdResposta)Enum.Parse(typeof(DeRECdResposta), oXMLNodeStatus[Textos.strCdResposta].InnerText);
                    this.oTipoDeRE.Evt_PNStatusCdResposta = oRetornoResponseCodigo;
                    string strDescricaoResposta = oXMLNodeStatus[Textos.strDescricaoResposta].InnerText;
                }
                this.oTipoDeRE.StrNrProtocoloRetorno = Textos.strVazio;
                switch (oRetornoResponseCodigo)
                {
                    case DeRECdResposta.EmProcessamento:
                        // Only the first matching element is used; the protocol number is read
                        // from its child node.
                        XmlNode oXMLNodeReceber = oXmlDocument.GetElementsByTagName(Textos.strRecebeLoteEventos)[0];
                        this.oTipoDeRE.StrNrProtocoloRetorno = oXMLNodeReceber[Textos.strNrProtocoloEntrega].InnerText;
                        break;

                    case DeRECdResposta.RejeitadoPossuiOcorrencias:
                        // A new list replaces any occurrences already on the TipoDeRE before this
                        // reply's are added.
                        this.oTipoDeRE.Evt_PNResposta = new System.Collections.Generic.List<OcorrenciaDeREInformativo>();
                        SalvarMensagemErroDeRE(oXMLNodeStatus);
                        this.oTipoDeRE.AvaliacoesRejeicaoForamCorrigidas();
                        break;
                }
                this.oTipoDeRE.ValidarEAjustarDados();
            }
            catch (Exception ex)
            {
                this.oLogDB.GravarLog(Textos.strErroEfdReinfValidarRetornoEnvioWebService + this.oTransmissorUtilsDeRE.iCdLote.ToString() + Textos.strMensagem + ex.Message, 1, 0, SolutionCodes.None);
            }
            return oRetornoResponseCodigo;
        }

        /// <summary>
        /// Creates one OcorrenciaDeREInformativo per occurrence element that has children, each
        /// starting with the default message text. A code keeps only its last four characters as an
        /// integer, e.g. MS0123 gives 123, and a code shorter than four characters throws. A
        /// failure part-way keeps the occurrences already added and logs the error; true is
        /// returned in every case.
        /// </summary>
        private bool SalvarMensagemErroDeRE(XmlNode pXMLNodeRetorno)
        {
            try
            {
                foreach (XmlNode oXmlChildNode in pXMLNodeRetorno[Textos.strEfdReinfOcorrenciasAdd].GetElementsByTagName(Textos.strOcorrencia))
                {
                    if (oXmlChildNode.HasChildNodes)
                    {
                        OcorrenciaDeREInformativo ocorrenciaDeRE = new OcorrenciaDeREInformativo();
                        ocorrenciaDeRE.StrMensagem = Textos.strOcorrenciaMensagemPadrao;
                        foreach (XmlNode oXmlChildNodeValores in oXmlChildNode.ChildNodes)
                        {
                            if (oXmlChildNodeValores.Name == Textos.strCodigo)
                            {
                                string strCodigo = oXmlChildNodeValores.InnerText.ToString();
                                int iCodigo = Convert.ToInt32(strCodigo.Substring(strCodigo.Length - 4));
                                ocorrenciaDeRE.IdtMensagem = iCodigo;
                            }
                            if (oXmlChildNodeValores.Name == Textos.strDescricao)
                            {
                                ocorrenciaDeRE.StrDescricao = oXmlChildNodeValores.InnerText;
                            }
                        }
                        this.oTipoDeRE.Evt_PNResposta.Add(ocorrenciaDeRE);
                    }
                }
            }
            catch (Exception ex)
            {
                this.oLogDB.GravarLog(Textos.strErroEfdReinfProcessarXMLRetornoOcorrencias + this.oTransmissorUtilsDeRE.iCdLote.ToString() + Textos.strMensagem + ex.Message, 1, 0, SolutionCodes.None);
            }
            return true;
        }
    }
}
