/*
 * Polls the auditor's REST API for each process in GEINFORMATIVOS_AUDITOR whose STATUS_ARQUIVO is
 * not one of five final statuses, and copies the outcome into the database. consultar selects
 * those process codes and passes each one to consultarProcesso. That method reads the remote
 * status and diagnostic counters and saves the status. For a finished process it also downloads
 * the result and each audit before writing the summary row. Because a final status removes a
 * process from the next selection, CONCLUIDO is written last, after every other write for that
 * process has succeeded.
 */
using System;
using atendimento.Enums;

namespace atendimento
{
    /// <summary>
    /// Uses iConexao, iGravaLogGeral and adicionarHeadersRequisicao from AuditorAsis; each remote
    /// call here adds its headers through that method before it runs.
    /// </summary>
    public class AuditorConsultaProcesso : AuditorAsis
    {
        public AuditorConsultaProcesso(ConexoesDBODBC.MultiConexaoSybase aConexao, GravaLog aLogGeral)
            : base(aConexao, aLogGeral)
        {
        }

        /// <summary>
        /// Runs one polling cycle. The return value is only the result of the last process handled,
        /// so earlier errors are not reported; with no pending rows it stays Error. For example,
        /// three pending processes giving Success, Error and IgnoreAction return IgnoreAction.
        /// </summary>
        public Enums.GeneralReturns consultar()
        {
            Enums.GeneralReturns result = Enums.GeneralReturns.Error;
            long llCodigoProcesso = 0L;

            System.Text.StringBuilder strSql = new System.Text.StringBuilder();

            strSql.Length = 0;
            strSql.Append("select codigo_processo as codigo_processo");
            strSql.Append("  from bethadba.geinformativos_auditor");
            // Once consultarProcesso saves any of these five statuses, the process is no longer
            // selected. ERRO_INTERNO has no case of its own in consultarProcesso, but it is still
            // saved by the update that runs before that switch.
            strSql.Append(" where status_arquivo not in (");
            strSql.Append(((int)STATUS_PROCESSO.CONCLUIDO).ToString() + ",");
            strSql.Append(((int)STATUS_PROCESSO.ARQUIVO_INVALIDO).ToString() + ",");
            strSql.Append(((int)STATUS_PROCESSO.ERRO_AO_PROCESSAR_AUDITORIA).ToString() + ",");
            strSql.Append(((int)STATUS_PROCESSO.ERRO_INTERNO).ToString() + ",");
            strSql.Append(((int)STATUS_PROCESSO.ERRO_NO_PROCESSAMENTO).ToString());
            strSql.Append(")");

            using (System.Data.DataTable dtb = this.iConexao.getDadosSelect(strSql.ToString(), "GEINFORMATIVOS_AUDITOR"))
            {
                if (dtb.Rows.Count > 0)
                {
                    for (int i = 0; i < dtb.Rows.Count; i++)
                    {
                        // Each row is handled independently, and the method result is overwritten
                        // on every iteration.
                        llCodigoProcesso = Convert.ToInt64(dtb.Rows[i]["codigo_processo"]);
                        result = this.consultarProcesso(llCodigoProcesso);
                    }
                    iGravaLogGeral.gravarLog("Concluída a consulta de arquivos.", 1L);
                }
                else 
                {
                    iGravaLogGeral.gravarLog("Concluída a consulta de arquivos. Nenhum arquivo para consultar.", 1L);
                }
            }
            return result;
        }

        /// <summary>
        /// Queries one process and maps its remote state onto the database. It returns IgnoreAction
        /// for a non-200 response or for RECEBIDO, IMPORTADO and UPLOAD_CONCLUIDO. It returns
        /// Success once a finished or failed process has been stored. It returns Error when the
        /// body has no status, when the status matches no case, or when a finished process could
        /// not be fully stored.
        /// </summary>
        private Enums.GeneralReturns consultarProcesso(long alCodigoProcesso)
        {
            Enums.GeneralReturns result = Enums.GeneralReturns.Error;

            RequisicaoRESTFul requisicao;
            RequisicaoRESTFulResposta resposta;

            long llStatus = 0L;
            long llErro = 0L;
            long llAdvertencia = 0L;
            long llBeneficio = 0L;
            long llRelatorio = 0L;
            string strResultado = "";

            // This prefix is used only for the log message written when the API answers with a
            // status other than 200.
            string strLogMessage = "ASIS - Processo " + alCodigoProcesso.ToString();
            requisicao = new RequisicaoRESTFul("http://core.asisprojetos.com.br/api/v1/processo");
            adicionarHeadersRequisicao(ref requisicao);

            // The process code is passed as the request argument; the base address carries no code
            // of its own.
            resposta = requisicao.ExecutaRequisicao(alCodigoProcesso.ToString());
            switch (resposta.StatusCode)
            {
                case System.Net.HttpStatusCode.OK:
                    {
                        // Parse throws on a body that is not a JSON object, and nothing here
                        // catches it, so the exception goes up through consultar.
                        Newtonsoft.Json.Linq.JObject o = Newtonsoft.Json.Linq.JObject.Parse(resposta.Conteudo);
                        // Without a status field nothing is saved and the result stays Error, so
                        // the process is polled again in the next cycle.
                        if ((o["status"] != null))
                        {
                            llStatus = Convert.ToInt64(o["status"]); // retorno recebido pelo auditor sobre o processamento do arquivo
                            llErro = Convert.ToInt64(o["diagnostico"]["erro"]);                            // quantidade de erros encontrada no processamento
                            llAdvertencia = Convert.ToInt64(o["diagnostico"]["advertencia"]);              // quantidade de advertências encontradas no processamento
                            llBeneficio = Convert.ToInt64(o["diagnostico"]["beneficio"]);                  // quantidade de benefícios encontrados no processamento
                            llRelatorio = Convert.ToInt64(o["diagnostico"]["relatorio"]);                  // quantidade de relatórios encontrados no processamento

                            // The status is saved before branching, so even a status no case below
                            // handles is recorded; CONCLUIDO is saved only after its result is stored.
                            if (llStatus != (long)STATUS_PROCESSO.CONCLUIDO)
                                atualizarStatusProcesso(alCodigoProcesso, llStatus);

                            // Statuses with no case here, such as PROCESSANDO_AUDITORIAS,
                            // ARQUIVO_SALVO or ERRO_INTERNO, were already saved above and leave
                            // the result Error.
                            switch (llStatus)
                            {
                                // These three statuses only record the new status, and the process
                                // stays pending.
                                case (long)STATUS_PROCESSO.RECEBIDO:
                                case (long)STATUS_PROCESSO.IMPORTADO:
                                case (long)STATUS_PROCESSO.UPLOAD_CONCLUIDO:
                                    result = Enums.GeneralReturns.IgnoreAction;
                                    break;

                                // CONCLUIDO is saved only after the result and every audit are
                                // stored, so a failed request is retried in the next cycle.
                                case (long)STATUS_PROCESSO.CONCLUIDO:
                                    {
                                        // If the result request returns anything but 200, nothing
                                        // is written and the stored status is left as it was, so
                                        // the process is picked up again in the next cycle.
                                        if (processarResultadoProcesso(alCodigoProcesso, ref strResultado) == Enums.GeneralReturns.Success)
                                        {
                                            // The summary row is written only after all audits
                                            // are stored.
                                            if (this.processarAuditorias(alCodigoProcesso, strResultado) == Enums.GeneralReturns.Success)
                                            {
                                                // The summary row holds the downloaded result text
                                                // and the four counters from the diagnostico object
                                                // of the status response.
                                                this.incluirProcessoBanco(alCodigoProcesso, strResultado, llErro, llAdvertencia, llBeneficio, llRelatorio);
                                                // Writing CONCLUIDO here removes the process from
                                                // the next selection in consultar.
                                                atualizarStatusProcesso(alCodigoProcesso, llStatus);
                                                result = Enums.GeneralReturns.Success;
                                            }
                                        }
                                        break;
                                    }

                                // For these failure statuses the status was already saved. The
                                // full status body is stored as the summary row with all four
                                // counters at their default of zero, and the process is not polled
                                // again.
                                case (long)STATUS_PROCESSO.ARQUIVO_INVALIDO:
                                case (long)STATUS_PROCESSO.ERRO_AO_PROCESSAR_AUDITORIA:
                                case (long)STATUS_PROCESSO.ERRO_NO_PROCESSAMENTO:
                                    incluirProcessoBanco(alCodigoProcesso, resposta.Conteudo);
                                    result = Enums.GeneralReturns.Success;
                                    break;
                            }
                        }
                        break;
                    }

                default:
                    // llStatus is only read from a 200 response, so here it still holds 0 and the
                    // description is built for that value.
                    strLogMessage = strLogMessage + getDescricaoStatus(llStatus) + " - API do Auditor gerou uma resposta inesperada. Irá consultar no próximo ciclo.";
                    iGravaLogGeral.gravarLog(strLogMessage, 1L);
                    result = Enums.GeneralReturns.IgnoreAction;
                    break;
            }

            return result;
        }
        /// <summary>
        /// Downloads each audit listed in the process result and stores it. It stops at the first
        /// non-OK response, and audits already inserted stay in the table and are skipped on the
        /// next attempt. With no audits listed it returns Success.
        /// </summary>
        private Enums.GeneralReturns processarAuditorias(long alCodigoProcesso, string asConteudoProcesso)
        {
            Enums.GeneralReturns result = Enums.GeneralReturns.Success;
            System.Collections.Generic.List<long> lstArquivosId = new System.Collections.Generic.List<long>();
            string strUrlAuditoria = "";
            RequisicaoRESTFul requisicao;
            RequisicaoRESTFulResposta resposta;

            lstArquivosId = getListaAuditorias(asConteudoProcesso);
            if (lstArquivosId.Count > 0)
            {
                int liLinha = 0;
                foreach (long llArquivo in lstArquivosId)
                {
                    liLinha++;
                    // Audits stored by an earlier attempt of this process are not downloaded again.
                    if (isAuditoriaGravada(alCodigoProcesso, llArquivo))
                        continue;
                    // Both placeholders in the audit address are replaced with the process code
                    // and the audit code, so each audit is fetched from its own address.
                    strUrlAuditoria = "http://resultado.asisprojetos.com.br/api/v1/resultado/processo/:codigoprocesso/auditoria/:codigoauditoria".Replace(":codigoprocesso", alCodigoProcesso.ToString()).Replace(":codigoauditoria", llArquivo.ToString());

                    requisicao = new RequisicaoRESTFul(strUrlAuditoria);
                    adicionarHeadersRequisicao(ref requisicao);

                    // Both codes are already in the address, so the request argument is empty.
                    resposta = requisicao.ExecutaRequisicao("");
                    switch (resposta.StatusCode)
                    {
                        case System.Net.HttpStatusCode.OK:
                            // Each audit body is stored as soon as it arrives, which is what lets
                            // isAuditoriaGravada skip it on a later attempt.
                            inserirAuditoriaBanco(alCodigoProcesso, llArquivo, resposta.Conteudo);
                            result = Enums.GeneralReturns.Success;
                            break;

                        default:
                            result = Enums.GeneralReturns.Error;
                            break;
                    }

                    // Stops at the first failed download. The remaining audits are fetched on the
                    // next attempt, and meanwhile the summary row is not written.
                    if (result == Enums.GeneralReturns.Error)
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// True when at least one row exists for this process and audit pair.
        /// </summary>
        private bool isAuditoriaGravada(long alProcesso, long alAuditoria)
        {
            string strSql = "SELECT CODIGO_AUDITORIA FROM BETHADBA.GERESULTADO_PROCESSO_AUDITOR WHERE CODIGO_PROCESSO = " + alProcesso.ToString() + " AND CODIGO_AUDITORIA = " + alAuditoria.ToString();
            using (System.Data.DataTable dtb = iConexao.getDadosSelect(strSql, "GERESULTADO_PROCESSO_AUDITOR"))
            {
                return dtb.Rows.Count > 0;
            }
        }

        /// <summary>
        /// Stores one audit body. Single quotes are doubled so the text fits inside the SQL string
        /// literal. A null body concatenates as an empty string, so that row gets empty content.
        /// </summary>
        private void inserirAuditoriaBanco(long alProcesso, long alAuditoria, string asConteudo)
        {
            System.Text.StringBuilder strSQL = new System.Text.StringBuilder();
            if (asConteudo != null)
                asConteudo = asConteudo.Replace("'", "''");
            strSQL.Length = 0;
            strSQL.Append("INSERT INTO BETHADBA.GERESULTADO_PROCESSO_AUDITOR (CODIGO_PROCESSO, CODIGO_AUDITORIA, CONTEUDO) VALUES (");
            strSQL.Append(alProcesso.ToString() + ",");
            strSQL.Append(alAuditoria.ToString() + ",");
            strSQL.Append("'" + asConteudo + "')");

            this.iConexao.executaSQL(strSQL.ToString());
        }

        /// <summary>
        /// Reads audit ids from the raw JSON text with a regex instead of parsing it. Each
        /// occurrence of auditoriaId": followed by digits yields one id, in order and with
        /// duplicates kept. For example, [{"auditoriaId":15},{"auditoriaId":16}] gives 15 and 16. A
        /// space after the colon is not matched, and a text with no such ids gives an empty list.
        /// </summary>
        private System.Collections.Generic.List<long> getListaAuditorias(string asConteudoProcesso)
        {
            string strIdAuditoria = "";
            System.Collections.Generic.List<long> listCodigoAuditorias = new System.Collections.Generic.List<long>();

            System.Text.RegularExpressions.MatchCollection matches = System.Text.RegularExpressions.Regex.Matches(asConteudoProcesso, "auditoriaId\\\":\\d+");

            for (int i = 0; i < matches.Count; i++)
            {
                strIdAuditoria = matches[i].ToString();
                // The matched text has no digits before the id, so the first digit run is the id;
                // a run too long for a long makes Convert.ToInt64 throw.
                strIdAuditoria = System.Text.RegularExpressions.Regex.Match(strIdAuditoria, @"\d+").ToString();
                listCodigoAuditorias.Add(Convert.ToInt64(strIdAuditoria));
            }

            return listCodigoAuditorias;
        }

        /// <summary>
        /// Downloads the full result of a finished process. Only a 200 response fills asResultado;
        /// any other status returns IgnoreAction and leaves asResultado unchanged.
        /// </summary>
        private Enums.GeneralReturns processarResultadoProcesso(long alCodigoProcesso, ref string asResultado)
        {
            Enums.GeneralReturns result = Enums.GeneralReturns.Error;
            RequisicaoRESTFul requisicao;
            RequisicaoRESTFulResposta resposta;

            requisicao = new RequisicaoRESTFul("http://resultado.asisprojetos.com.br/api/v1/resultado/processo");
            adicionarHeadersRequisicao(ref requisicao);
            resposta = requisicao.ExecutaRequisicao(alCodigoProcesso.ToString());

            switch (resposta.StatusCode)
            {
                case System.Net.HttpStatusCode.OK:
                    asResultado = resposta.Conteudo;
                    result = Enums.GeneralReturns.Success;
                    break;

                default:
                    result = Enums.GeneralReturns.IgnoreAction;
                    break;
            }

            return result;
        }
        /// <summary>
        /// Writes the status only when it differs from the stored one, so repeated polls of an
        /// unchanged status issue no UPDATE.
        /// </summary>
        private void atualizarStatusProcesso(long alCodigoProcesso, long alStatusProcesso)
        {
            if (isDeveAtualizarStatus(alCodigoProcesso, alStatusProcesso))
            {
                string strSql = "UPDATE BETHADBA.GEINFORMATIVOS_AUDITOR SET STATUS_ARQUIVO = " + alStatusProcesso.ToString() + " WHERE CODIGO_PROCESSO = " + alCodigoProcesso.ToString();
                this.iConexao.executaSQL(strSql);
            }
        }

        /// <summary>
        /// Returns false only when the first stored row already has this status. With no row it
        /// returns true, and the UPDATE that follows matches nothing.
        /// </summary>
        private bool isDeveAtualizarStatus(long alCodigoProcesso, long alStatusProcesso)
        {
            string strSql = "SELECT STATUS_ARQUIVO FROM BETHADBA.GEINFORMATIVOS_AUDITOR WHERE CODIGO_PROCESSO = " + alCodigoProcesso.ToString();

            //verifica o status atual do processo na base de dados
            using (System.Data.DataTable dtb = iConexao.getDadosSelect(strSql, "GEINFORMATIVOS_AUDITOR"))
            {
                if (dtb.Rows.Count > 0)
                {
                    if (Convert.ToInt64(dtb.Rows[0]["STATUS_ARQUIVO"]) == alStatusProcesso)
                        return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Inserts the summary row. asConteudo must not be null, since Replace is called on it
        /// directly; the counters default to zero for callers that have none.
        /// </summary>
        private void incluirProcessoBanco(long alCodigoProcesso, string asConteudo, long alTotalErros = 0L, long alTotalAdvertencias = 0L, long alTotalBeneficios = 0L, long alTotalRelatorios = 0L)
        {
            System.Text.StringBuilder strSQL = new System.Text.StringBuilder();
            asConteudo = asConteudo.Replace("'", "''");
            strSQL.Length = 0;
            strSQL.Append("INSERT INTO BETHADBA.GEPROCESSO_AUDITOR (CODIGO_PROCESSO, CONTEUDO, ERROS, ADVERTENCIAS, BENEFICIOS, RELATORIOS) VALUES (");
            strSQL.Append(alCodigoProcesso.ToString() + ",");
            strSQL.Append("'" + asConteudo + "',");
            strSQL.Append(alTotalErros.ToString() + ",");
            strSQL.Append(alTotalAdvertencias.ToString() + ",");
            strSQL.Append(alTotalBeneficios.ToString() + ",");
            strSQL.Append(alTotalRelatorios.ToString());
            strSQL.Append(")");

            this.iConexao.executaSQL(strSQL.ToString());
        }

        /// <summary>
        /// Builds a log fragment of the form " Retorno status N: " followed by a short text for the
        /// status. RECEBIDO and ARQUIVO_SALVO share the same text, and a value that matches no
        /// member gets "Retorno desconhecido.".
        /// </summary>
        private string getDescricaoStatus(long alStatusProcesso)
        {
            string strDescricaoStatus = " Retorno status " + alStatusProcesso.ToString() + ": ";
            switch (alStatusProcesso)
            {
                case (long)STATUS_PROCESSO.UPLOAD_CONCLUIDO:
                    strDescricaoStatus = strDescricaoStatus + "Upload concluído.";
                    break;

                case (long)STATUS_PROCESSO.RECEBIDO:
                    strDescricaoStatus = strDescricaoStatus + "Processando arquivo.";
                    break;

                case (long)STATUS_PROCESSO.IMPORTADO:
                    strDescricaoStatus = strDescricaoStatus + "Importação concluída.";
                    break;

                case (long)STATUS_PROCESSO.ERRO_AO_PROCESSAR_AUDITORIA:
                    strDescricaoStatus = strDescricaoStatus + "Erro na leitura/importação.";
                    break;

                case (long)STATUS_PROCESSO.PROCESSANDO_AUDITORIAS:
                    strDescricaoStatus = strDescricaoStatus + "Processando auditorias";
                    break;

                case (long)STATUS_PROCESSO.CONCLUIDO:
                    strDescricaoStatus = strDescricaoStatus + "Processamento concluído";
                    break;

                case (long)STATUS_PROCESSO.ERRO_NO_PROCESSAMENTO:
                    strDescricaoStatus = strDescricaoStatus + "Erro no processamento das auditorias.";
                    break;

                case (long)STATUS_PROCESSO.ARQUIVO_INVALIDO:
                    strDescricaoStatus = strDescricaoStatus + "Arquivo inválido/não lido pelo Auditor.";
                    break;

                case (long)STATUS_PROCESSO.ERRO_INTERNO:
                    strDescricaoStatus = strDescricaoStatus + "Erro interno.";
                    break;

                case (long)STATUS_PROCESSO.ARQUIVO_SALVO:
                    strDescricaoStatus = strDescricaoStatus + "Processando arquivo.";
                    break;

                default:
                    strDescricaoStatus = strDescricaoStatus + "Retorno desconhecido.";
                    break;
            }

            return strDescricaoStatus;
        }
    }

    
}
