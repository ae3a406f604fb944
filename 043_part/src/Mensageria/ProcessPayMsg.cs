/*
 * Runs lookups for one processing id over a connection held from construction. ObterDataSchedule
 * fetches that processing's schedule date. VerificarArquivo and ObterProcessNotify call it first
 * and bind the result, formatted with FormatoDataSchedule, next to the id, so each of them costs
 * two queries. VerificarArquivo checks a stored file column against a given prefix,
 * ObterProcessNotify copies one row into a caller's object, and EnviadoProximaFase reads a sent
 * flag. Every query runs with the connection's debug flag set to true.
 */
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using Recursos;
using System;
using System.Data;
using System.Text;

namespace Mensageria
{
    /// <summary>
    /// Classe de manipulação das consultas
    /// </summary>
    public class ProcessPayMsg
    {
        /// <summary>
        /// Id do processamento
        /// </summary>
        private long idProcessamento;
        /// <summary>
        /// Objeto de conexão do processamento
        /// </summary>
        private MultiConexaoSybase conMulti;

        /// <summary>
        /// Adiciona o processamento e a conexão
        /// </summary>
        /// <param name="idProcessamento">Processamento a ser manuseado</param>
        /// <param name="conMulti">Conexão para manuseio da tabela</param>
        public ProcessPayMsg(long idProcessamento, MultiConexaoSybase conMulti)
        {
            // Both values are kept as given and are used by every query this instance runs.
            this.idProcessamento = idProcessamento;
            this.conMulti = conMulti;
        }

        /// <summary>
        /// captura a data de schelude do processamento
        /// </summary> 
        /// <returns>Retorna a data do schelude</returns>
        public DateTime ObterDataSchedule()
        {
            // new DateTime() is DateTime.MinValue. It is returned when no row is found, and the
            // callers then filter by that value.
            DateTime dataSchedule = new DateTime();

            ODBCManager cmdSchedule = new ODBCManager()
            {
                CommandModel = Textos.SqlConsultaDataSchedule(),
                TableName = Textos.TabelaInvoicePrcs()
            };

            // The id is bound as text, as in every query of this class.
            cmdSchedule.AddArgumentsValue(Textos.ParametroIdProcessamento(), this.idProcessamento.ToString());

            using (DataTable dt = this.conMulti.GetDataTable(cmdSchedule, true))
            {
                if (dt.Rows.Count > 0)
                {
                    // Only the first row is read when several match.
                    dataSchedule = Convert.ToDateTime(dt.Rows[0][Textos.CampoDataSchedule()]);
                }
            }
            return dataSchedule;
        }

        /// <summary>
        /// Captura o arquivo de auditTrail das invoice_prcs
        /// </summary>
        /// <param name="tipoArquivo">Tipo do arquivo a ser verificado</param>
        /// <param name="auditTrail">auditTrail do processamento</param>
        /// <returns>Retorna se o arquivo do processamento começa com o informado</returns>
        public bool VerificarArquivo(long tipoArquivo, string auditTrail)
        {
            string sColuna, sArquivo;

            DateTime dataSchedule = this.ObterDataSchedule();
            StringBuilder sbQuery = new StringBuilder();
            sbQuery.Length = 0;
            // A tipoArquivo of 1 picks the audit trail column, and any other value, 0 or 2 alike,
            // picks the XML file column. The chosen name is joined into the SQL text and then
            // reused to read the result.
            sColuna = tipoArquivo == 1 ? Textos.CampoAuditTrail() : Textos.CampoArquivoXml();
            sbQuery.Append(Textos.SqlSelectColuna() + sColuna + Textos.SqlFromInvoicePrcsPorData());
            ODBCManager cmdArquivo = new ODBCManager()
            {
                CommandModel = sbQuery.ToString(),
                TableName = Textos.TabelaInvoicePrcs()
            };

            cmdArquivo.AddArgumentsValue(Textos.ParametroIdProcessamento(), this.idProcessamento.ToString());
            // The parameter name is the schedule column constant, and the date is bound as text in
            // the schedule format.
            cmdArquivo.AddArgumentsValue(Textos.CampoDataSchedule(), dataSchedule.ToString(Textos.FormatoDataSchedule()));
            using (DataTable dtArquivo = conMulti.GetDataTable(cmdArquivo, true))
            {
                if (dtArquivo.Rows.Count > 0)
                {

                    // The column is read by the same name it was selected under.
                    sArquivo = Convert.ToString(dtArquivo.Rows[0][sColuna]);
                    if (sArquivo.Length > 0)
                    {
                        // Lengths are compared after trimming both sides, so a shorter stored
                        // value returns false here before Substring could be asked for more
                        // characters than it has. Example: auditTrail "ABC" against stored "AB"
                        // gives 3 > 2, so the result is false.
                        if (auditTrail.Trim().Length > sArquivo.Trim().Length)
                        {
                            return false;
                        }

                        // This is a case-sensitive prefix test. For example, auditTrail " ABC " is
                        // trimmed to "ABC" and compared with the first three characters of the
                        // stored "ABCDEF", which gives true.
                        if (auditTrail.Trim().Equals(sArquivo.Substring(0, auditTrail.Trim().Length)))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Captura o arquivo de processNotify das invoice_prcs
        /// </summary>
        /// <param name="infoProcToNotify">Info de conexões do processNotify </param>
        /// <returns>Retorna o processNotify do processamento</returns>
        public bool ObterProcessNotify(ProcessNotifyInfo infoProcToNotify)
        {
            DateTime dataSchedule = this.ObterDataSchedule();
            StringBuilder sbQuery = new StringBuilder();
            // The twelve fragments are appended in this order to form a single statement, so
            // reordering them changes the SQL.
            sbQuery.Append(Textos.SqlProcessNotifyParte01());
            sbQuery.Append(Textos.SqlProcessNotifyParte02());
            sbQuery.Append(Textos.SqlProcessNotifyParte03());
            sbQuery.Append(Textos.SqlProcessNotifyParte04());
            sbQuery.Append(Textos.SqlProcessNotifyParte05());
            sbQuery.Append(Textos.SqlProcessNotifyParte06());
            sbQuery.Append(Textos.SqlProcessNotifyParte07());
            sbQuery.Append(Textos.SqlProcessNotifyParte08());
            sbQuery.Append(Textos.SqlProcessNotifyParte09());
            sbQuery.Append(Textos.SqlProcessNotifyParte10());
            sbQuery.Append(Textos.SqlProcessNotifyParte11());
            sbQuery.Append(Textos.SqlProcessNotifyParte12());
            ODBCManager cmdNotify = new ODBCManager()
            {
                CommandModel = sbQuery.ToString(),
                TableName = Textos.TabelaInvoicePrcs()
            };

            cmdNotify.AddArgumentsValue(Textos.ParametroIdProcessamento(), this.idProcessamento.ToString());
            cmdNotify.AddArgumentsValue(Textos.CampoDataSchedule(), dataSchedule.ToString(Textos.FormatoDataSchedule()));
            using (DataTable dtNotify = this.conMulti.GetDataTable(cmdNotify, true))
            {
                if (dtNotify.Rows.Count > 0)
                {
                    // Only the first row is used. Its nine columns are copied into the caller's
                    // object, and Convert.ToString turns a database null into an empty string.
                    infoProcToNotify.Identificador = Convert.ToString(dtNotify.Rows[0][Textos.CampoIdentificador()]);
                    infoProcToNotify.ArquivoXml = Convert.ToString(dtNotify.Rows[0][Textos.CampoArquivoXml()]);
                    infoProcToNotify.Servidor = Convert.ToString(dtNotify.Rows[0][Textos.CampoServidor()]);
                    infoProcToNotify.Porta = Convert.ToString(dtNotify.Rows[0][Textos.CampoPorta()]);
                    infoProcToNotify.Usuario = Convert.ToString(dtNotify.Rows[0][Textos.CampoUsuario()]);
                    infoProcToNotify.ArquivoAuditTrail = Convert.ToString(dtNotify.Rows[0][Textos.CampoAuditTrail()]);
                    infoProcToNotify.BaseDados = Convert.ToString(dtNotify.Rows[0][Textos.CampoBaseDados()]);
                    infoProcToNotify.Fila = Convert.ToString(dtNotify.Rows[0][Textos.CampoFila()]);
                    infoProcToNotify.Destino = Convert.ToString(dtNotify.Rows[0][Textos.CampoDestino()]);
                    return true;
                }
            }
            // With no row, the object passed in is left unchanged.
            return false;
        }

        /// <summary>
        /// Captura o arquivo de enviado para próxima fase das invoice_prcs
        /// </summary>
        /// <returns>Retorna o processamento</returns>
        public bool EnviadoProximaFase()
        {
            // The flag stays false when the query returns no row.
            bool bEnviado = false;

            ODBCManager cmdEnvio = new ODBCManager()
            {
                CommandModel = Textos.SqlConsultaEnvioProximaFase(),
                TableName = Textos.TabelaEnvioProximaFase()
            };

            cmdEnvio.AddArgumentsValue(Textos.ParametroIdProcessamento(), this.idProcessamento.ToString());
            using (DataTable dtEnvio = this.conMulti.GetDataTable(cmdEnvio, true))
            {
                if (dtEnvio.Rows.Count > 0)
                {
                    // Only a value of exactly 1 counts as sent, so 0 and 2 both give false.
                    bEnviado = Convert.ToInt64(dtEnvio.Rows[0][Textos.CampoEnviadoProximaFase()]) == 1;
                }
            }
            return bEnviado;
        }
    }
}
