/*
 * Downloads the XML of catalog notes not yet marked as downloaded and stores each one in the
 * database. realizarDownloadXmls reads pending rows, fetches user credentials once, and downloads
 * each note's or cancellation's URL with a GET. gravarXml inserts the XML and marks the row
 * downloaded in one SQL batch. In the API execution group, a failed download's body is parsed to
 * tell a storage error apart from an unreachable host. An unreachable host raises a proxy warning
 * and stops the loop. InteracaoBanco shares this class's connection and action data.
 */
using atendimento.Enums;
using atendimento.Transmissao.AtendimentoSolbenor.API.Dto;
using ConexoesDBODBC;
using System;
using System.Data;
using System.IO;
using System.Net;
using System.Text;
using System.Xml.Serialization;
using atendimento.AtendimentoSolbenor;

namespace atendimento.AtendimentoOnvio
{
    public class ControleDownloadNotas
    {
        private ArgumentosThread iArgumento;
        private MultiConexaoSybase iConexao;
        private ControleRequisicaoOnvio iControleRequisicaoOnvio;
        private GravaLog iGravaLog;
        private DadosAcaoOnvio iDadosAcao;
        private InteracaoBanco iInteracaoBanco;

        /// <summary>
        /// InteracaoBanco is built on the same connection and given the same action object, so
        /// warnings it writes relate to this action.
        /// </summary>
        public ControleDownloadNotas(ArgumentosThread aArgumento, MultiConexaoSybase aConexao, ControleRequisicaoOnvio aControleRequisicaoOnvio,
            GravaLog aGravaLog, DadosAcaoOnvio aDadosAcao)
        {
            this.iArgumento = aArgumento;
            this.iConexao = aConexao;
            this.iControleRequisicaoOnvio = aControleRequisicaoOnvio;
            this.iGravaLog = aGravaLog;
            this.iDadosAcao = aDadosAcao;
            this.iInteracaoBanco = new InteracaoBanco(this.iConexao);
            this.iInteracaoBanco.iDadosAcao = this.iDadosAcao;
        }

        public GeneralReturns realizarDownloadXmls()
        {
            int viCodigoCatalogo;
            GeneralReturns vr_return = GeneralReturns.Success;
            StringBuilder vsbSql = new StringBuilder();
            String vsLinkDownload;
            Retorno vrRetorno;
            RequisicaoRESTFulResposta vrRespostaRequisicao;
            long viBaixados = 0;

            vsbSql.Length = 0;
            // Only rows with BAIXADO = 0 are read, so notes already saved are skipped.
            vsbSql.Append("SELECT I_CATALOGO, BAIXADO, DATA_BAIXADO, NOTA_CANCELADA, URL_XML_NOTA, URL_XML_CANCELAMENTO, BAIXADO, DATA_BAIXADO");
            vsbSql.Append(" FROM BETHADBA.EFATENDIMENTO_NFE_CATALOGO WHERE BAIXADO = 0");

            // When the table defines a filter column, its default value further restricts the
            // rows, appended as "AND column = value".
            DadosColuna fieldcolumn = this.iDadosAcao.iDadosTabela.getDadosColunaFiltro();
            if (fieldcolumn != null)
                vsbSql.Append(" AND " + fieldcolumn.nomeColuna + " = " + fieldcolumn.isValorPadrao);

            using (DataTable vaNotasPendentes = iConexao.getDadosSelect(vsbSql.ToString(), "NOTAS_PENDENTES"))
            {
                // Credentials are fetched once and reused for every download; if that fetch fails,
                // no note is processed.
                vrRetorno = iControleRequisicaoOnvio.getOnvioCredentialsUsuario();
                if (vrRetorno.sucesso)
                {
                    SolbenorCredentialsUsuario vaCredenciais = (SolbenorCredentialsUsuario)vrRetorno.objetoAdicional;

                    iGravaLog.gravarLog("Iniciando download das notas");

                    // The API group clears any earlier proxy warning before starting, so a warning
                    // left after the run reflects only this run.
                    if (iArgumento.ilCodigoGrupo == atendimento.Enums.ExecutionGroup.API)
                        this.iInteracaoBanco.removerAvisoProxy();

                    foreach (DataRow vdrRow in vaNotasPendentes.Rows)
                    {
                        try
                        {
                            viCodigoCatalogo = Convert.ToInt32(vdrRow["I_CATALOGO"]);
                            // A cancelled note downloads the cancellation XML instead of the note
                            // XML.
                            if (Convert.ToBoolean(vdrRow["NOTA_CANCELADA"]))
                                vsLinkDownload = vdrRow["URL_XML_CANCELAMENTO"].ToString();
                            else
                                vsLinkDownload = vdrRow["URL_XML_NOTA"].ToString();

                            vrRetorno = iControleRequisicaoOnvio.executarRequisicaoRest(vsLinkDownload, RequisicaoRESTFul.EMethod.GET, vaCredenciais, "", "", "", "application/xml");
                            if (vrRetorno.sucesso)
                            {
                                vrRespostaRequisicao = (RequisicaoRESTFulResposta)vrRetorno.objetoAdicional;

                                // In the API group, a response other than 200 or 404 is requested
                                // a second time, and only that second response is evaluated.
                                if (this.iArgumento.ilCodigoGrupo == ExecutionGroup.API && vrRespostaRequisicao.StatusCode != HttpStatusCode.OK && vrRespostaRequisicao.StatusCode != HttpStatusCode.NotFound)
                                {
                                   
                                    vrRetorno = iControleRequisicaoOnvio.executarRequisicaoRest(vsLinkDownload, RequisicaoRESTFul.EMethod.GET, vaCredenciais, "", "", "", "application/xml");
                                    vrRespostaRequisicao = (RequisicaoRESTFulResposta)vrRetorno.objetoAdicional;
                                }

                                // Only a 200 response is saved; a save failure makes the overall
                                // result Error but lets the loop continue with the next note.
                                if (vrRespostaRequisicao.StatusCode == HttpStatusCode.OK)
                                {
                                    if (!this.gravarXml(viCodigoCatalogo, vrRespostaRequisicao.Conteudo))
                                        vr_return = GeneralReturns.Error;
                                    else
                                        viBaixados++;
                                }
                                else if (this.iArgumento.ilCodigoGrupo == ExecutionGroup.API)
                                {
                                    if (vrRespostaRequisicao.StatusCode == HttpStatusCode.NotFound)
                                    {
                                        // A 404 marks the run as Error but does not stop the loop.
                                        vr_return = GeneralReturns.Error;
                                    }
                                    else{
                                        // vbCaiuErro means the body does not look like an error
                                        // returned by the storage service or by the API, and is
                                        // taken as a sign that the host was not reached.
                                        bool vbCaiuErro = false;
                                        bool vbCaiuErroDinep = false;
                                        
                                        string vsXml = vrRespostaRequisicao.Conteudo;
                                        // An empty body counts as an unreachable host straight
                                        // away.
                                        if (string.IsNullOrEmpty(vsXml))
                                            vbCaiuErro = true;
                                        else
                                        {
                                            try
                                            {
                                                XmlSerializer ser = new XmlSerializer(typeof(S3AWSError));

                                                using (StringReader sr = new StringReader(vsXml))
                                                {
                                                    S3AWSError vaRespostaS3AWS = (S3AWSError)ser.Deserialize(sr);
                                                    // A body parsed as S3AWSError with a Code is
                                                    // accepted as a storage error; a missing Code or a
                                                    // parse failure moves on to the API error shapes.
                                                    if (string.IsNullOrEmpty(vaRespostaS3AWS.Code))
                                                        vbCaiuErroDinep = true;
                                                }
                                            }
                                            catch
                                            {
                                                vbCaiuErroDinep = true;
                                            }

                                            if (vbCaiuErroDinep)
                                            {
                                                // Both later parses read the lowercased text, so
                                                // element names are matched in lowercase.
                                                vsXml = vsXml.ToLower();
                                                try
                                                {
                                                    try
                                                    {
                                                        XmlSerializer ser = new XmlSerializer(typeof(SolbenorErrorResponse));

                                                        using (StringReader sr = new StringReader(vsXml))
                                                        {
                                                            SolbenorErrorResponse vaRespostaErro = (SolbenorErrorResponse)ser.Deserialize(sr);
                                                            if (string.IsNullOrEmpty(vaRespostaErro.Error.Message))
                                                                vbCaiuErro = true;
                                                        }
                                                    }
                                                    catch
                                                    {
                                                        // If the body is not a SolbenorErrorResponse, it is
                                                        // tried as a bare SolbenorError. If that also fails
                                                        // to parse or has no message, the outer catch flags
                                                        // an unreachable host.
                                                        XmlSerializer ser = new XmlSerializer(typeof(SolbenorError));

                                                        using (StringReader sr = new StringReader(vsXml))
                                                        {
                                                            SolbenorError vaRespostaErro = (SolbenorError)ser.Deserialize(sr);
                                                            if (string.IsNullOrEmpty(vaRespostaErro.Message))
                                                                vbCaiuErro = true;
                                                        }
                                                    }
                                                }
                                                catch
                                                {
                                                    vbCaiuErro = true;
                                                }
                                            }
                                        }

                                        // Every non-200, non-404 response in the API group ends as
                                        // Error, whatever the body shows.
                                        vr_return = GeneralReturns.Error;
                                        if (vbCaiuErro)
                                        {
                                            // Only the unreachable-host case writes the proxy
                                            // warning and stops processing the remaining notes.
                                            this.iInteracaoBanco.insereAviso(this.iArgumento.ilTipoDestino, WarningType.ProxyError,
                                                                false, "Um documento não foi baixado pois não foi possível acessar o endereço ''*.amazonaws.com''. Por favor verifique seu proxy.", false);
                                            
                                            // Interrompe.
                                            break;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                vr_return = GeneralReturns.Error;
                            }
                            // ibParar is checked after each note, so a stop request ends the loop
                            // between downloads.
                            if (this.iArgumento.ibParar)
                            {
                                break;
                            }
                        }
                        catch (DBConcurrencyException e)
                        {
                            this.iGravaLog.gravarLog("Abortar processaDownloadXMLNotas -> DBConcurrencyException " + e.Message);
                            // A concurrency conflict, including the one gravarXml rethrows, aborts
                            // the whole run with AbortRequest.
                            vr_return = GeneralReturns.AbortRequest;
                            break;
                        }
                    }
                    // viBaixados counts only notes saved successfully, not the rows attempted.
                    iGravaLog.gravarLog("Finalizando download das notas, total de notas baixadas é de " + viBaixados);
                }
                else
                {
                    // A credentials failure is mapped from codigoAdicional with Error as the
                    // fallback.
                    vr_return = UtilGeneralReturns.TryParse(vrRetorno.codigoAdicional, GeneralReturns.Error);
                }
            }
            return vr_return;
        }

        /// <summary>
        /// Saves one note's XML and flags its catalog row as downloaded with today's date, using a
        /// single SQL batch. Single quotes in the XML are doubled, so "it's" is written as 'it''s'.
        /// Returns false after logging on most errors.
        /// </summary>
        private Boolean gravarXml(int aiCodigoCatalogo, string asXml)
        {
            StringBuilder vsbSql = new StringBuilder();
            Boolean vbRetorno = false;

            try
            {
                vsbSql.Length = 0;
                vsbSql.Append("INSERT INTO BETHADBA.EFATENDIMENTO_NFE_XML(I_CATALOGO, CONTEUDO_XML) VALUES (" +
                                aiCodigoCatalogo + ", '" + asXml.Replace("'", "''") + "');");
                vsbSql.Append("UPDATE BETHADBA.EFATENDIMENTO_NFE_CATALOGO SET BAIXADO = 1, DATA_BAIXADO = '" +
                                DateTime.Today.ToString("yyyy-MM-dd") + "' WHERE I_CATALOGO = " + aiCodigoCatalogo);

                this.iConexao.executaSQL(vsbSql.ToString());
                
                vbRetorno = true;
            }
            catch (DBConcurrencyException)
            {
                // A DBConcurrencyException is thrown again so the download loop can abort instead
                // of treating it as a single failed note.
                throw new DBConcurrencyException();
            }
            catch (Exception e)
            {
                this.iGravaLog.gravarLog("Erro salvando XML da nota de catálogo " + aiCodigoCatalogo + ": " + e.Message);
            }

            return vbRetorno;
        }

        /// <summary>
        /// Reads the first column of the first row of the office data table. An empty result makes
        /// Rows[0] throw, and a NULL value comes back as DBNull.Value, not null.
        /// </summary>
        public Object getDataHoraMigracaoBOXe()
        {
            String vsSql;
            Object voRetorno = null;

            vsSql = "SELECT DATA_HORA_ENTRADA_ESTAGIO_SWIFT FROM BETHADBA.GEATENDIMENTO_DADOS_ESCRITORIO";
            using (DataTable vaDadosEscritorio = iConexao.getDadosSelect(vsSql, "getDataHoraMigracaoBOXe"))
            {
                voRetorno = vaDadosEscritorio.Rows[0][0];
            }

            return voRetorno;
        }
    }
}
