/*
 * Keeps one scheduling record in the scheduling table. IncrementarTentativas inserts it when
 * ExisteAgendamento finds no row and otherwise updates it, while ObterUltimoAgendamento reads its
 * date back. ExisteAgendamento and ObterUltimoAgendamento run the same query, which takes no
 * arguments, so the check is whether the table has any row at all, not whether one exists for the
 * given date. Every call creates its own ODBCManager and passes the debug flag through to the
 * connection.
 */
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using Recursos;
using System;
using System.Data;

namespace Mensageria
{
    public class ConHelpers
    {
        /// <summary>
        /// Incrementa a quantidade de tentativas de agendamento de um processamento
        /// </summary>
        /// <param name="dataRessarci">Data de agendamento da fatura</param>
        /// <param name="multi">Conexão</param>
        public void IncrementarTentativas(DateTime dataRessarci, MultiConexaoSybase multi, bool debug = false)
        {
            // The date travels as text in the FormatoDataRessarci format, so the insert and the
            // update both store the same string.
            string sDataFormatada = dataRessarci.ToString(Textos.FormatoDataRessarci());

            // The existence check is a separate round trip before the write, so each call costs
            // two statements.
            if (!ExisteAgendamento(multi, debug))
            {
                ODBCManager cmdSelect = new ODBCManager()
                {
                    CommandModel = Textos.SqlInsereAgendamento(),
                    TableName = Textos.TabelaAgendamento()
                };
                cmdSelect.AddArgumentsValue(Textos.CampoDataRessarci(), sDataFormatada);
                multi.ExecuteCommand(cmdSelect, debug);
                return;
            }
            ODBCManager cmd = new ODBCManager()
            {
                CommandModel = Textos.SqlAtualizaAgendamento(),
                TableName = Textos.TabelaAgendamento()
            };
            cmd.AddArgumentsValue(Textos.CampoDataRessarci(), sDataFormatada);
            // The same formatted date is bound twice, once as the field value and once as the
            // update-date parameter.
            cmd.AddArgumentsValue(Textos.ParametroDataAtualizacao(), sDataFormatada);
            multi.ExecuteCommand(cmd, debug);
        }

        /// <summary>
        /// Verifica a data do último agendamento
        /// </summary>
        /// <param name="multi">Conexão</param>
        public DateTime? ObterUltimoAgendamento(MultiConexaoSybase multi, bool debug = false)
        {

            string sComandoSql = Textos.SqlConsultaAgendamento();
            ODBCManager comandoODBC = new ODBCManager()
            {
                CommandModel = sComandoSql.ToString(),
                TableName = Textos.TabelaAgendamento()
            };
            using (DataTable dtResultado = multi.GetDataTable(comandoODBC, debug))
            {
                // A database null converts to an empty string, so a row with no date yields null,
                // just as an empty table does.
                if (dtResultado.Rows.Count > 0 && !string.IsNullOrEmpty(dtResultado.Rows[0][Textos.CampoDataRessarci()].ToString()))
                {
                    // DateTime.Parse reads the text with the current culture and throws if the
                    // text is not a date.
                    return DateTime.Parse(dtResultado.Rows[0][Textos.CampoDataRessarci()].ToString());
                }    
            }

            return null;
        }

        public bool ExisteAgendamento(MultiConexaoSybase multi, bool debug = false)
        {

            string sComandoSql = Textos.SqlConsultaAgendamento();
            ODBCManager comandoODBC = new ODBCManager()
            {
                CommandModel = sComandoSql.ToString(),
                TableName = Textos.TabelaAgendamento()
            };
            using (DataTable dtResultado = multi.GetDataTable(comandoODBC, debug))
            {
                if (dtResultado.Rows.Count > 0)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
