/*
 * Reads pending rows from two database tables, sends each row to the LGPD Receita Integra API, and
 * writes the outcome back to the row, adding a follow-up message row on success. ProcessMessages
 * picks the batch from the transfer table of the current dispatch. Certificate rows with status 0
 * go through RequestUpdateCredential, and assisted-assessment rows with status 1 and no control
 * number go through RequestApuracaoAssistida. The batch loops discard each row's return value and
 * stop only on user cancellation or an exception. The API service is created in the constructor
 * and stored in the base class field, and the private property casts it back.
 */
using atendimento.Enums;
using apiReceitaIntegra.Enums;
using apiReceitaIntegra.Models;
using apiReceitaIntegra.Models.Lgpd;
using ConexoesDBODBC.Sybase;
using System;
using System.Data;
using System.Net;
using System.Text;
using Util = ConexoesDBODBC.Util.ODBCManager;
using ReceitaIntegraLgpdApiService = apiReceitaIntegra.Repository.Lgpd.ReceitaIntegraLgpdDeclaracaoApiService;

namespace apiReceitaIntegra.Repository.Lgpd
{
    public class ReceitaIntegraMessageLgpdRepository : ReceitaIntegraMessageRepository
    {
        /// <summary>
        /// The cast holds because the constructor assigns this exact type. Through the using alias,
        /// that type is the declaração service.
        /// </summary>
        private ReceitaIntegraLgpdApiService ReceitaIntegraLgpdApiService
        {
            get { return (ReceitaIntegraLgpdApiService)ReceitaIntegraApiService; }
        }

        /// <summary>
        /// Construtor da classe.
        /// </summary>
        public ReceitaIntegraMessageLgpdRepository()
        {
            // Because of the alias at the top of the file, this creates a
            // ReceitaIntegraLgpdDeclaracaoApiService.
            ReceitaIntegraApiService = new ReceitaIntegraLgpdApiService();
        }

        /// <summary>
        /// Trata as mensagens dos processos
        /// </summary>
        /// <returns>Flag de processamento.</returns>
        public override GeneralReturns ProcessMessages(DestinationType destinationType)
        {
            // Error is returned when the dispatch is missing or when its transfer table matches
            // neither case.
            GeneralReturns retorno = GeneralReturns.Error;

            // This runs before any dispatch check, so it happens even when no batch is processed.
            this.SetInfoDbMultiConection();

            if (InfoOrchestration != null && InfoOrchestration.InformationDispatch() != null)
            {
                // User cancellation or the global proxy limit skips the batch and reports Error.
                if (!PlatformDataSingleton.UserCancelationToken && !base.ProxyLimitReached(ExecutionGroup.Global))
                {
                    switch (InfoOrchestration.InformationDispatch().TransferFile())
                    {
                        case TransferTables.CredenciaisReceitaIntegra:
                            retorno = ProcessCredentialUpdating();

                            break;
                        case TransferTables.ApuracaoAssistidaAcao:
                            retorno = ProcessAssistedAssessment();

                            break;
                    }
                }
                else
                {
                    retorno = GeneralReturns.Error;
                }
            }

            return retorno;
        }

        #region Mensagens de Credenciamento

        /// <summary>
        /// Recupera a query para consultar as requisições de atualização de certificado e-CPF LGPD.
        /// </summary>
        /// <returns>Query string</returns>
        private string ConvertStatusCredentialToJson()
        {
            // Returns SQL text, not JSON. It selects up to 1000 rows with status 0, lowest code
            // first. UpdateCredential moves each handled row to status 1, so later runs skip it.
            StringBuilder sql = new StringBuilder();

            sql.Append("SELECT TOP " + 1000.ToString() + "\n");
            sql.Append("cer_ncr_codigo,\n");
            sql.Append("cer_ncr_codigo_contctt,\n");
            sql.Append("cer_ncr_cpf_cnpj_estbl,\n");
            sql.Append("cer_ncr_arquivo_pfx_b64,\n");
            sql.Append("cer_ncr_senha,\n");
            sql.Append("cer_ncr_cpf_cnpj_estbl,\n");
            sql.Append("cer_ncr_situacao\n");
            sql.Append("FROM dbserviconline.ger_certificado_ncontri WITH (NOLOCK)\n");
            sql.Append("WHERE cer_ncr_situacao = " + 0.ToString() + "\n");
            sql.Append("ORDER BY cer_ncr_codigo ASC\n");

            return sql.ToString();
        }

        /// <summary>
        /// Atualiza o certificado
        /// </summary>
        /// <param name="codCertificado">Codigo da requisição.</param>
        private void UpdateCredential(long codCertificado)
        {
            try
            {
                // Status 1 is the value that the selection query excludes. The code is bound as a
                // parameter, not concatenated.
                Util odb = new Util
                {
                    CommandModel = "UPDATE dbserviconline.ger_certificado_ncontri SET cer_ncr_situacao = " + 1.ToString() + " WHERE cer_ncr_codigo = @CodigoCertificado"
                };
                odb.AddArgumentsValue("@CodigoCertificado", codCertificado);

                this.DbConnection.ExecuteCommand(odb, false);
            }
            catch (Exception ex)
            {
                // Failures are only logged. A row whose update fails stays at status 0 and is
                // selected again by the next batch.
                this.Loggers.WriteLog("ERRO AO EXECUTAR A ATUALIZAÇÃO DO STATUS COD: " + codCertificado.ToString() + " || EXCEÇÃO: " + ex.Message, 1, 0, SolutionCodes.None);
            }
        }

        /// <summary>
        /// Inclui requisições de controle para 201 LGPD
        /// </summary>
        /// <param name="codCertificado">Código do certificado</param>
        private void InsertRequest(long codCertificado)
        {
            try
            {
                // The destination table name comes from the helper and is concatenated into both
                // the statement and TableName.
                string destinationType = Helpers.DefineDestinationType(DestinationType.ReceitaIntegra);
                // Falls back to 1 when no dispatch is available. This value is written to
                // COMMITVERSION, while LOTEID is fixed at 201.
                int loteId =
                    InfoOrchestration != null && InfoOrchestration.InformationDispatch() != null
                    ? InfoOrchestration.InformationDispatch().LoteId()
                    : 1;

                Util odb = new Util
                {
                    CommandModel = "INSERT INTO " + destinationType + " WITH (ROWLOCK) (LOTEID, MESSAGE, MESSAGESTATUS, PROCESSINGSTATUS, COMMITVERSION) VALUES (@LoteID, @Mensagem, @MensagemStatus, @ProcessamentoStatus, @VersaoCommit)",
                    TableName = destinationType
                };
                odb.AddArgumentsValue("@LoteID", 201);
                // The stored message is itself SQL text with the certificate code embedded. For
                // example, code 42 gives a query ending in WHERE cer_ncr_codigo = 42.
                odb.AddArgumentsValue("@Mensagem", "SELECT TOP 1 cer_ncr_codigo, cer_ncr_arquivo_pfx_b64, cer_ncr_senha FROM ger_certificado_ncontri WHERE cer_ncr_codigo = " + codCertificado.ToString());
                odb.AddArgumentsValue("@MensagemStatus", 1);
                odb.AddArgumentsValue("@ProcessamentoStatus", 1);
                odb.AddArgumentsValue("@VersaoCommit", loteId);

                this.DbConnection.ExecuteCommand(odb, false);
            }
            catch (Exception ex)
            {
                this.Loggers.WriteLog("ERRO AO GERAR REQUISIÇÃO COD: " + codCertificado.ToString() + " || EXCEÇÃO: " + ex.Message, 1, 0, SolutionCodes.None);
            }
        }

        /// <summary>
        /// RequestUpdateCredential uses this to treat a 502 from the API as a closed row rather
        /// than a retry.
        /// </summary>
        public static bool HttpStatusBadGatewayFilter(HttpStatusCode httpStatusCode )
        {
            // usado para filtrar as exceptions e tentar tratar as mensagens. 
            return httpStatusCode == HttpStatusCode.BadGateway;
        }

        /// <summary>
        /// Faz a chamada para atualizar a credencial
        /// </summary>
        /// <param name="resultado">Linha da consulta</param>
        /// <returns></returns>
        private GeneralReturns RequestUpdateCredential(DataRow resultado)
        {
            // This runs outside the try. A DBNull code makes Convert.ToInt64 throw into
            // ProcessCredentialUpdating, which ends the whole batch with RetryRequest.
            long codigoCertificado = Convert.ToInt64(resultado["cer_ncr_codigo"]);
            // The other columns fall back to empty strings. The code is trimmed so that padded
            // values still match the literals below.
            string ccomn_codigo_contabilista = resultado["cer_ncr_codigo_contctt"] == DBNull.Value ? string.Empty : Convert.ToString(resultado["cer_ncr_codigo_contctt"]).Trim();
            string cpf_cnpj_cliente = resultado["cer_ncr_cpf_cnpj_estbl"] == DBNull.Value ? string.Empty : Convert.ToString(resultado["cer_ncr_cpf_cnpj_estbl"]);
            string cer_ncr_arquivo_pfx_b64 = resultado["cer_ncr_arquivo_pfx_b64"] == DBNull.Value ? string.Empty : Convert.ToString(resultado["cer_ncr_arquivo_pfx_b64"]);
            string cer_ncr_senha = resultado["cer_ncr_senha"] == DBNull.Value ? string.Empty : Convert.ToString(resultado["cer_ncr_senha"]);

            try
            {
                string jsonTemp;
                string endPoint;
                CallReceitaIntegraApiRequest.EMethod metodo;

                // There are three routes by code. 000001 sends the certificate file and password
                // by PUT. 000000 or 999999 sends a POST built from the client document value only.
                // Any other code marks the row done without calling the API.
                if (ccomn_codigo_contabilista == "000001")
                {
                    // A missing file or password closes the row at status 1 and reports Success,
                    // so it is never retried.
                    if (string.IsNullOrEmpty(cer_ncr_arquivo_pfx_b64) || string.IsNullOrEmpty(cer_ncr_senha))
                    {
                        Loggers.WriteLog("Certificado Código: " + codigoCertificado.ToString() + " sem arquivo ou senha informados.", 1, 0, SolutionCodes.None);
                        UpdateCredential(codigoCertificado);

                        return GeneralReturns.Success;
                    }

                    jsonTemp = Json.UpdateCredential(cpf_cnpj_cliente, cer_ncr_arquivo_pfx_b64, cer_ncr_senha);
                    endPoint = Endpoints.UPDATE_CREDENTIAL_LGPD;
                    metodo = CallReceitaIntegraApiRequest.EMethod.PUT;
                }
                else if (ccomn_codigo_contabilista == "000000" || ccomn_codigo_contabilista == "999999")
                {
                    jsonTemp = Json.UpdateCredentialBack(cpf_cnpj_cliente);
                    endPoint = "credenciais/contabilista";
                    metodo = CallReceitaIntegraApiRequest.EMethod.POST;
                }
                else
                {
                    Loggers.WriteLog("Contabilista não habilitado para o Certificado Código: " + codigoCertificado.ToString() + " do estabelecimento " + ccomn_codigo_contabilista + ".", 1, 0, SolutionCodes.None);
                    UpdateCredential(codigoCertificado);

                    return GeneralReturns.Success;
                }

                // Renewal is enabled, so one 401 triggers a token renewal and a single retry
                // inside the service.
                ReceitaIntegraHttpResult retorno = ReceitaIntegraLgpdApiService.ApiService(endPoint, jsonTemp, metodo, true);

                if (retorno.Result)
                {
                    // The status update runs before the follow-up insert. Both methods swallow
                    // their own errors, so Success is returned even if either fails.
                    UpdateCredential(codigoCertificado);
                    InsertRequest(codigoCertificado);
                    Loggers.WriteLog("Sucesso ao Atualizar o Certificado Código: " + codigoCertificado.ToString() + " do estabelecimento " + ccomn_codigo_contabilista + ", código de retorno: " + (!string.IsNullOrEmpty(retorno.GetUploadId().ToString()) ? retorno.GetUploadId().ToString() : "NÃO RETORNADO") + ".", 1, 0, SolutionCodes.None);
                    return GeneralReturns.Success;
                }

                // On failure, Content may not be an HTTP response, so it is tested with as.
                CallReceitaIntegraApiResponse resposta = retorno.Content as CallReceitaIntegraApiResponse;

                // A 502 is logged and the row is closed at status 1 without a retry.
                if (resposta != null && HttpStatusBadGatewayFilter(resposta.StatusCode()))
                {
                    Loggers.WriteLog("Erro de comunicação ao Atualizar o Certificado Código: " + codigoCertificado.ToString() + " do estabelecimento " + ccomn_codigo_contabilista + ", código de retorno: " + ((int)resposta.StatusCode()).ToString() + ".", 1, 0, SolutionCodes.None);
                    UpdateCredential(codigoCertificado);

                    return GeneralReturns.Success;
                }
                else if (resposta != null && (resposta.StatusCode() == HttpStatusCode.Unauthorized || resposta.StatusCode() == HttpStatusCode.Forbidden))
                {
                    Loggers.WriteLog("Erro de Usuário ao Atualizar o Certificado Código: " + codigoCertificado.ToString() + " do estabelecimento " + ccomn_codigo_contabilista + ", código de retorno: " + ((int)resposta.StatusCode()).ToString() + ".", 1, 0, SolutionCodes.None);
                    return GeneralReturns.Error;
                }
                else
                {
                    Loggers.WriteLog("Erro ao Atualizar o Certificado Código: " + codigoCertificado.ToString() + " do estabelecimento " + ccomn_codigo_contabilista + ", código de retorno: " + (resposta != null ? ((int)resposta.StatusCode()).ToString() : "SEM RESPOSTA") + ".", 1, 0, SolutionCodes.None);

                    // Any other failure sets the connection error flag on the shared
                    // multi-repository object before asking for a retry.
                    if (MultiRepositoryMessage != null)
                    {
                        MultiRepositoryMessage.SetConnectionError(true);
                    }

                    return GeneralReturns.RetryRequest;
                }
            }
            catch (Exception ex)
            {
                // An exception inside the try leaves the row untouched and asks for a retry.
                Loggers.WriteLog("Erro ao Atualizar o Certificado Código: " + codigoCertificado.ToString() + " do estabelecimento " + ccomn_codigo_contabilista + "." + ex.Message, 1, 0, SolutionCodes.None);
                return GeneralReturns.RetryRequest;
            }
        }

        /// <summary>
        /// Processa o lote das requisições de atualização de certificado
        /// </summary>
        /// <returns></returns>
        private GeneralReturns ProcessCredentialUpdating()
        {
            GeneralReturns retorno = GeneralReturns.Success;

            try
            {
                MultiConexaoSybase conexaoSybase = DbConnection;

                Util odb = new Util();
                odb.CommandModel = ConvertStatusCredentialToJson();
                odb.TableName = TablesOriginDatabase.ger_certificado_ncontri;

                // The DataTable is disposed after the loop. Rows are handled one at a time in
                // query order.
                using (DataTable dtbTable = conexaoSybase.GetDataTable(odb, false))
                {
                    foreach (DataRow resultado in dtbTable.Rows)
                    {
                        // Cancellation is checked before each row, so the current row finishes but
                        // no later row starts.
                        if (PlatformDataSingleton.UserCancelationToken)
                        {
                            retorno = GeneralReturns.Error;

                            break;
                        }

                        // The per-row result is ignored. The method returns Success unless the
                        // batch is cancelled or the query throws.
                        this.RequestUpdateCredential(resultado);
                    }
                }
            }
            catch (Exception ex)
            {
                Loggers.WriteLog("ERROR || ProcessCredentialUpdating || E: " + ex.Message, 1, 0, SolutionCodes.None);
                retorno = GeneralReturns.RetryRequest;
            }

            return retorno;
        }

        #endregion

        #region Mensagens de Contabilistas e Apuração Assistida

        /// <summary>
        /// Monta a query de Apuração Assistida
        /// </summary>
        /// <returns></returns>
        private string ConvertApuracaoAssistidaAcaoToJson()
        {
            // Returns SQL text for up to 1000 assisted-assessment rows with status 1 and no
            // control number, ordered by sequence and then by installment. A row leaves this
            // selection once a control number is written or its status changes.
            StringBuilder sql = new StringBuilder();

            sql.Append("SELECT TOP " + 1000.ToString() + "\n");
            sql.Append("contb_apur_assist_acao_nmr_seq, contb_apur_assist_acao_parcela,\n");
            sql.Append("contb_apur_assist_acao_dat_atu, contb_apur_assist_acao_cnpj_clnt\n");
            sql.Append("FROM dbserviconline.gec_contab_apur_assist_acao WITH (NOLOCK)\n");
            sql.Append("WHERE contb_apur_assist_acao_cod_status = " + 1.ToString() + "\n");
            sql.Append("AND contb_apur_assist_acao_nmr_controle IS NULL\n");
            sql.Append("ORDER BY contb_apur_assist_acao_nmr_seq ASC,\n");
            sql.Append("contb_apur_assist_acao_parcela ASC\n");

            return sql.ToString();
        }

        #region Apuração Assistida

        /// <summary>
        /// Atualiza o status do processamento da requisição de apuração assistida na tabela especificada
        /// </summary>
        /// <param name="sequence">Sequencial</param>
        /// <param name="parcela">Parcela</param>
        /// <param name="dateTime">Data de atualização</param>
        /// <param name="status">status</param>
        /// <param name="controlNumber">Código da requisição</param>
        /// <param name="jsonCenso">Json do censo</param>
        private void UpdateStatusApuracaoAssistida(int sequence, int parcela, DateTime dateTime, int status, string controlNumber, string jsonCenso)
        {
            try
            {
                // The row is matched on sequence, installment and update date together. A row
                // whose date changed after it was read is therefore not updated.
                Util odb = new Util
                {
                    CommandModel = "UPDATE dbserviconline.gec_contab_apur_assist_acao SET contb_apur_assist_acao_cod_status = @Status, contb_apur_assist_acao_nmr_controle = @ControlNumber, contb_apur_assist_acao_jsn_resp_censo = @JsonCenso WHERE contb_apur_assist_acao_nmr_seq = @Sequence AND contb_apur_assist_acao_parcela = @Parcela AND contb_apur_assist_acao_dat_atu = @DataAtualizacao",
                    TableName = TablesOriginDatabase.gec_contab_apur_assist_acao
                };
                odb.AddArgumentsValue("@Status", status);

                // A null control number or census JSON is written as DBNull. Callers pair nulls
                // with status 2, which removes the row from the selection.
                if (controlNumber == null) {
                    odb.AddArgumentsValue("@ControlNumber", System.DBNull.Value);
                } else {
                    odb.AddArgumentsValue("@ControlNumber", controlNumber);
                }

                if (jsonCenso == null) {
                    odb.AddArgumentsValue("@JsonCenso", System.DBNull.Value);
                } else {
                    odb.AddArgumentsValue("@JsonCenso", jsonCenso);
                }

                odb.AddArgumentsValue("@Sequence", sequence);
                odb.AddArgumentsValue("@Parcela", parcela);
                odb.AddArgumentsValue("@DataAtualizacao", dateTime);

                this.DbConnection.ExecuteCommand(odb, false);
            }
            catch (Exception ex)
            {
                // Errors are only logged, so the row keeps its current status and may be selected
                // again.
                Loggers.WriteLog("ERRO AO ATUALIZAR O STATUS DA APURAÇÃO ASSISTIDA COM SEQUENCIAL: " + sequence.ToString() + " E PARCELA: " + parcela.ToString() + " || EXCEÇÃO: " + ex.Message, 1, 0, SolutionCodes.None);
            }
        }

        /// <summary>
        /// Atualiza a data da requisição de apuração assistida para reprocessamento
        /// </summary>
        /// <param name="sequence">Sequencial</param>
        /// <param name="parcela">Parcela</param>
        /// <param name="dateTime">Data de atualização</param>
        private void UpdateStatusApuracaoAssistida(int sequence, int parcela, DateTime dateTime)
        {
            try
            {
                // Only the date moves to the current time. Status and control number stay
                // unchanged, so the row remains selectable in a later batch.
                Util odb = new Util
                {
                    CommandModel = "UPDATE dbserviconline.gec_contab_apur_assist_acao SET contb_apur_assist_acao_dat_atu = GETDATE() WHERE contb_apur_assist_acao_nmr_seq = @Sequence AND contb_apur_assist_acao_parcela = @Parcela AND contb_apur_assist_acao_dat_atu = @DataAtualizacao",
                    TableName = TablesOriginDatabase.gec_contab_apur_assist_acao
                };
                odb.AddArgumentsValue("@Sequence", sequence);
                odb.AddArgumentsValue("@Parcela", parcela);
                odb.AddArgumentsValue("@DataAtualizacao", dateTime);

                this.DbConnection.ExecuteCommand(odb, false);
            }
            catch (Exception ex)
            {
                // Errors are only logged, so the date stays unchanged.
                Loggers.WriteLog("ERRO AO ATUALIZAR A DATA DA APURAÇÃO ASSISTIDA COM SEQUENCIAL: " + sequence.ToString() + " E PARCELA: " + parcela.ToString() + " || EXCEÇÃO: " + ex.Message, 1, 0, SolutionCodes.None);
            }
        }

        /// <summary>
        /// Inclui requisições de controle para 202 da apuração assistida
        /// </summary>
        /// <param name="sequence">Sequencial</param>
        /// <param name="parcela">Parcela</param>
        /// <param name="dateTime">Data de atualização</param>
        private void InsertRequestApuracaoAssistida(int sequence, int parcela, DateTime dateTime)
        {
            try
            {
                string destinationType = Helpers.DefineDestinationType(DestinationType.ReceitaIntegra);
                // Falls back to 1 when no dispatch is available. This value goes to COMMITVERSION.
                int loteId =
                    InfoOrchestration != null && InfoOrchestration.InformationDispatch() != null
                    ? InfoOrchestration.InformationDispatch().LoteId()
                    : 1;
                // The follow-up query embeds the update date to the millisecond, so a stored date
                // with milliseconds still matches this text.
                string mensagem = "SELECT TOP 1 contb_apur_assist_acao_nmr_seq, contb_apur_assist_acao_parcela, contb_apur_assist_acao_nmr_controle, contb_apur_assist_acao_jsn_resp_censo FROM gec_contab_apur_assist_acao WHERE contb_apur_assist_acao_nmr_seq = " + sequence.ToString() + " AND contb_apur_assist_acao_parcela = " + parcela.ToString() + " AND contb_apur_assist_acao_dat_atu = '" + dateTime.ToString("yyyy-MM-dd HH:mm:ss.fff") + "'";

                Util odb = new Util
                {
                    CommandModel = "INSERT INTO " + destinationType + " WITH (ROWLOCK) (LOTEID, MESSAGE, MESSAGESTATUS, PROCESSINGSTATUS, COMMITVERSION) VALUES (@LoteID, @Mensagem, @MensagemStatus, @ProcessamentoStatus, @VersaoCommit)",
                    TableName = destinationType
                };
                // LOTEID is 202 here, while certificate follow-ups use 201.
                odb.AddArgumentsValue("@LoteID", 202);
                odb.AddArgumentsValue("@Mensagem", mensagem);
                odb.AddArgumentsValue("@MensagemStatus", 1);
                odb.AddArgumentsValue("@ProcessamentoStatus", 1);
                odb.AddArgumentsValue("@VersaoCommit", loteId);

                this.DbConnection.ExecuteCommand(odb, false);
            }
            catch (Exception ex)
            {
                // Insert errors are only logged, so the caller still reports Success.
                this.Loggers.WriteLog("ERRO AO GERAR REQUISIÇÃO DA APURAÇÃO ASSISTIDA COM SEQUENCIAL: " + sequence.ToString() + " E PARCELA: " + parcela.ToString() + " || EXCEÇÃO: " + ex.Message, 1, 0, SolutionCodes.None);
            }
        }

        /// <summary>
        /// Envia a requisição de apuração assistida e atualiza o seu status
        /// </summary>
        /// <param name="resultado">Linha da consulta</param>
        /// <returns></returns>
        private GeneralReturns RequestApuracaoAssistida(DataRow resultado)
        {
            // These conversions run outside the try. A null sequence, installment or date throws
            // into ProcessAssistedAssessment and ends the whole batch.
            int sequence = Convert.ToInt32(resultado["contb_apur_assist_acao_nmr_seq"]);
            int parcela = Convert.ToInt32(resultado["contb_apur_assist_acao_parcela"]);
            // This date read from the row is reused as part of the key in every later update and
            // in the follow-up message.
            DateTime dateTime = Convert.ToDateTime(resultado["contb_apur_assist_acao_dat_atu"]);
            string cnpjCliente = resultado["contb_apur_assist_acao_cnpj_clnt"] == DBNull.Value ? string.Empty : Convert.ToString(resultado["contb_apur_assist_acao_cnpj_clnt"]);
            string logDetails = "APURAÇÃO ASSISTIDA COM SEQUENCIAL: " + sequence.ToString() + " E PARCELA: " + parcela.ToString();

            try
            {
                // The client column passes through the Json helper, and an empty result closes the
                // row with status 2 without calling the API.
                if (string.IsNullOrEmpty(Json.ConvertApuracaoAssistidaJSONToValorCpfCnpjCliente(cnpjCliente)))
                {
                    Loggers.WriteLog("CNPJ NÃO INFORMADO NA " + logDetails + ".", 1, 0, SolutionCodes.None);
                    UpdateStatusApuracaoAssistida(sequence, parcela, dateTime, 2, null, null);

                    return GeneralReturns.Success;
                }

                string controlNumber;
                string jsonCenso;
                string mensagem = Json.ApuracaoAssistida(cnpjCliente);

                // Renewal is enabled, so one 401 triggers a token renewal and a single retry
                // inside the service.
                ReceitaIntegraHttpResult retorno = ReceitaIntegraLgpdApiService.ApiService(Endpoints.APURACAO_ASSISTIDA, mensagem, CallReceitaIntegraApiRequest.EMethod.POST, true);
                CallReceitaIntegraApiResponse resposta = retorno.Content as CallReceitaIntegraApiResponse;

                if (retorno.Result)
                {
                    // Success requires a response that is not 400 and a body that the Json helper
                    // parses into both the census JSON and the control number.
                    if (resposta != null && resposta.StatusCode() != HttpStatusCode.BadRequest && Json.ConvertApuracaoAssistidaResponse(resposta.ResponseBody(), out jsonCenso, out controlNumber))
                    {
                        // Writing a control number removes the row from the selection, because the
                        // query requires the control number to be null.
                        UpdateStatusApuracaoAssistida(sequence, parcela, dateTime, 1, controlNumber, jsonCenso);
                        InsertRequestApuracaoAssistida(sequence, parcela, dateTime);
                        Loggers.WriteLog("SUCESSO AO ENVIAR " + logDetails + ", código de retorno: " + ((int)resposta.StatusCode()).ToString() + ".", 1, 0, SolutionCodes.None);

                        return GeneralReturns.Success;
                    }

                    Loggers.WriteLog("RETORNO SEM DADOS AO ENVIAR " + logDetails + ", código de retorno: " + (resposta != null ? ((int)resposta.StatusCode()).ToString() : "SEM RESPOSTA") + ".", 1, 0, SolutionCodes.None);
                    // A success without parseable data closes the row with status 2 and still
                    // inserts the follow-up message.
                    UpdateStatusApuracaoAssistida(sequence, parcela, dateTime, 2, null, null);
                    InsertRequestApuracaoAssistida(sequence, parcela, dateTime);

                    return GeneralReturns.Success;
                }

                // A 401 or 403 closes the row with status 2 and reports Error, whereas the
                // certificate flow leaves such rows pending.
                if (resposta != null && (resposta.StatusCode() == HttpStatusCode.Unauthorized || resposta.StatusCode() == HttpStatusCode.Forbidden))
                {
                    Loggers.WriteLog("ERRO DE USUÁRIO AO ENVIAR " + logDetails + ", código de retorno: " + ((int)resposta.StatusCode()).ToString() + ".", 1, 0, SolutionCodes.None);
                    UpdateStatusApuracaoAssistida(sequence, parcela, dateTime, 2, null, null);

                    return GeneralReturns.Error;
                }

                Loggers.WriteLog("ERRO AO ENVIAR " + logDetails + ", código de retorno: " + (resposta != null ? ((int)resposta.StatusCode()).ToString() : "SEM RESPOSTA") + ".", 1, 0, SolutionCodes.None);
                // Any other failure only refreshes the date, keeping status 1 and a null control
                // number, so a later batch tries the row again.
                UpdateStatusApuracaoAssistida(sequence, parcela, dateTime);

                if (MultiRepositoryMessage != null)
                {
                    MultiRepositoryMessage.SetConnectionError(true);
                }

                return GeneralReturns.RetryRequest;
            }
            catch (Exception ex)
            {
                // An exception inside the try leaves the row untouched and asks for a retry.
                Loggers.WriteLog("ERRO AO ENVIAR " + logDetails + ".||EXCEÇÃO: " + ex.Message, 1, 0, SolutionCodes.None);
                return GeneralReturns.RetryRequest;
            }
        }

        /// <summary>
        /// Processa o lote das requisições da Apuração Assistida.
        /// </summary>
        /// <returns>GeneralReturns</returns>
        private GeneralReturns ProcessAssistedAssessment()
        {
            GeneralReturns retorno = GeneralReturns.Success;

            try
            {
                MultiConexaoSybase conexaoSybase = DbConnection;

                Util odb = new Util();
                odb.CommandModel = ConvertApuracaoAssistidaAcaoToJson();
                odb.TableName = TablesOriginDatabase.gec_contab_apur_assist_acao;

                using (DataTable dtbTable = conexaoSybase.GetDataTable(odb, false))
                {
                    foreach (DataRow resultado in dtbTable.Rows)
                    {
                        // Cancellation is checked before each row, so a row already started always
                        // finishes.
                        if (PlatformDataSingleton.UserCancelationToken)
                        {
                            retorno = GeneralReturns.Error;

                            break;
                        }

                        // The per-row result is ignored. The batch reports Success unless it is
                        // cancelled or the query throws.
                        this.RequestApuracaoAssistida(resultado);
                    }
                }
            }
            catch (Exception ex)
            {
                Loggers.WriteLog("ERROR || ProcessAssistedAssessment || E: " + ex.Message, 1, 0, SolutionCodes.None);
                retorno = GeneralReturns.RetryRequest;
            }

            return retorno;
        }

        #endregion
        #endregion
    }
}
