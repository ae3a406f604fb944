/*
 * Performs database-side maintenance for the integration service over a connection supplied by the
 * caller. The integration check reads the server configuration row with code 1 and reports its
 * enabled flag. Ticket cleanup first runs a legacy data query. Then, at most once per calendar day
 * per instance, it reads the cleanup record, deletes tickets when that record asks for it and more
 * than 30 days have passed, and marks the record as done. Query errors are logged or swallowed
 * instead of thrown.
 */
namespace 꽫 {
    using System;
    using ConexoesDBODBC.Sybase;
    using System.Collections.Generic;
    using System.Security.Policy;
    using System.Security.AccessControl;
using atendimento.Transmissao.OnvioMessenger.DAO;
using atendimento.Enums;
using ConexoesDBODBC.Util;

    using 꾈;
    using 꽀;
    using 꼻;

    public class MultiBasesMaintenance {
        /// <summary>
        /// Strict lower bound: cleanup is pending only when more than this many whole days have
        /// passed since the last one.
        /// </summary>
        private const int DIAS_MINIMOS_LIMPEZA_TICKETS = 30;

        private readonly MultiConexaoSybase CONEXAO_DB_ODBC;

        private readonly global::꽀.LogGrupo CONTROLE_LOG_EVENTOS;

        private LimpezaDados TB_LIMPEZA_BASE;

        private readonly AtendimentoServicoRelatorios ATENDIMENTO_SERVICO_RELATORIOS;

        /// <summary>
        /// Starts at DateTime.MinValue, so the first check after construction always runs;
        /// afterwards it holds the date of the last check.
        /// </summary>
        private DateTime ULTIMA_VERIFICACAO_LIMPEZA;



        /// <summary>
        /// The connection is shared with the caller that supplied it; this class never opens or
        /// closes it.
        /// </summary>
        public MultiBasesMaintenance(MultiConexaoSybase conexaoDBODBC) {
            CONEXAO_DB_ODBC = conexaoDBODBC;

            CONTROLE_LOG_EVENTOS = new global::꽀.LogGrupo();
            TB_LIMPEZA_BASE = new LimpezaDados(CONEXAO_DB_ODBC);
            ATENDIMENTO_SERVICO_RELATORIOS = new AtendimentoServicoRelatorios(CONEXAO_DB_ODBC);
        }

        /// <summary>
        /// Returns false when no configuration row exists, when its enabled flag is null, or when
        /// the query throws.
        /// </summary>
        public bool EstaHabilitadaIntegracao() {
            var integracaoHabilitada = false;

            try {
                var sqlText = new SP_CONSULTA_CONFIG_SERVIDOR_SELECT {
                    PARAM_COD = 1
                }.GenerateSqlQuery(false);
                var commandObject = new ODBCManager {
                    CommandModel = sqlText,
                    TableName = Constants.TABLE_NAME_SP_CONSULTA_CONFIG_SERVIDOR_SELECT
                };
                using (var dtConfiguracao = CONEXAO_DB_ODBC.GetDataTable(commandObject, false)) {
                    if (dtConfiguracao.Rows.Count > 0) {
                        var row = new SP_CONSULTA_CONFIG_SERVIDOR_SELECT();
                        row.FillFromDataRow(dtConfiguracao.Rows[0]);
                        integracaoHabilitada = row._HABILITADO.GetValueOrDefault();
                    }
                }
            } catch {
            }

            return integracaoHabilitada;
        }



        /// <summary>
        /// The legacy query runs first and its result is ignored, so the daily check proceeds even
        /// if it failed.
        /// </summary>
        public void LimparTicketsAtendimento() {
            BuscarDadosLimpezaCentralLegado();
            VerificarLimpezaTickets();
        }

        private bool BuscarDadosLimpezaCentralLegado() {
            try {
                var sqlText = strings.SQL_Recuperar_Limpeza_Dados_Central_Legado;
                var commandObject = new ODBCManager { CommandModel = sqlText };
                CONEXAO_DB_ODBC.ExecuteCommand(commandObject, false);
                return true;
            } catch (Exception exception) {
                CONTROLE_LOG_EVENTOS.GravarLog(message.MSG_Erro_Limpar_Tickets_Buscar_Dados_Limpeza_Legado + exception.Message, 1, 0, SolutionCodes.None);
                return false;
            }
        }

        private void VerificarLimpezaTickets() {
            try {
                // The date is recorded before querying, so a failing query is not retried until
                // the next day.
                if (ULTIMA_VERIFICACAO_LIMPEZA < DateTime.Now.Date) {
                    ULTIMA_VERIFICACAO_LIMPEZA = DateTime.Now.Date;
                    var limpezaDados = new TB_LIMPEZA_DADOS {
                        PARAM_COD = 1
                    };

                    var sqlText = limpezaDados.GenerateSqlQuery(false);
                    var commandObject = new ODBCManager {
                        CommandModel = sqlText,
                        TableName = strings.TABLE_NAME_TB_LIMPEZA_DADOS
                    };
                    commandObject.AddArgumentsValue("CHAVE", limpezaDados.PARAM_COD);

                    using (var dtLimpeza = CONEXAO_DB_ODBC.GetDataTable(commandObject, false)) {
                        if (dtLimpeza.Rows.Count > 0) {
                            limpezaDados = new TB_LIMPEZA_DADOS {
                                PARAM_COD = 1
                            };
                            limpezaDados.FillFromDataRow(dtLimpeza.Rows[0]);
                            // Only a successful delete updates the record, setting it to concluded
                            // with today's date; a failed delete leaves it pending for a later
                            // day.
                            if (PossuiLimpezaPendente(limpezaDados)) {
                                CONTROLE_LOG_EVENTOS.GravarLog(message.MSG_Info_Limpar_Tickets_Inciada, 1, 0, SolutionCodes.None);

                                if (LimparTicketsAtendimentosASP()) {
                                    limpezaDados.PARAM_VALOR = StatusLimpezaDados.LimpezaConcluida;
                                    limpezaDados.PARAM_DT_LIMPEZA = DateTime.Now.Date;
                                    TB_LIMPEZA_BASE.Update(limpezaDados);
                                    CONTROLE_LOG_EVENTOS.GravarLog(message.MSG_Info_Limpar_Tickets_Concluida, 1, 0, SolutionCodes.None);
                                }
                            }
                        }
                    }
                }
            } catch (Exception exception) {
                CONTROLE_LOG_EVENTOS.GravarLog(message.MSG_Erro_Limpar_Tickets + exception.Message, 1, 0, SolutionCodes.None);
            }
        }

        /// <summary>
        /// Example: with the record status set to execute and a last date 31 days before the server
        /// date, 31 exceeds 30 and cleanup runs; at exactly 30 days it does not. A record without a
        /// last date is never pending.
        /// </summary>
        private bool PossuiLimpezaPendente(TB_LIMPEZA_DADOS limpezaDados) {
            if (!limpezaDados.PARAM_ULT_DT.HasValue) {
                return false;
            }

            var diasUltimaLimpeza = ATENDIMENTO_SERVICO_RELATORIOS.ObterDataServidor(0).Subtract(limpezaDados.PARAM_ULT_DT.Value).Days;
            return limpezaDados.PARAM_VALOR.GetValueOrDefault() == StatusLimpezaDados.ExecutarLimpeza && diasUltimaLimpeza > DIAS_MINIMOS_LIMPEZA_TICKETS;
        }

        /// <summary>
        /// Logs and returns false instead of throwing, which keeps the cleanup record pending.
        /// </summary>
        private bool LimparTicketsAtendimentosASP() {
            try {
                var sqlText = strings.SQL_Delete_LimpaMeio;
                var comandObject = new ODBCManager { CommandModel = sqlText };
                CONEXAO_DB_ODBC.ExecuteCommand(comandObject, false);
                return true;
            } catch (Exception exception) {
                CONTROLE_LOG_EVENTOS.GravarLog(message.MSG_Erro_Limpar_Tickets_Executar + exception.Message, 1, 0, SolutionCodes.None);
                return false;
            }
        }
    }
}
