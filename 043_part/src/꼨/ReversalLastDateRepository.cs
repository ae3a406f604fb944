/*
 * Keeps a stored last date for reversals under the same rules as the receipt version. GetLastDate
 * reads it through the caller's MultiConexaoSybase, and UpdateLastDate writes a date only when it
 * is later than the stored one or nothing is stored.
 */
using System;
using System.Data;
using System.Text;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꼨
{
    public class ReversalLastDateRepository
    {
        public void UpdateLastDate(DateTime dateTime, MultiConexaoSybase multiConexaoSybase, bool useUow = false)
        {
            var maxDateTime = GetLastDate(multiConexaoSybase, useUow);

            // The null test lets the first date be written, because a comparison with a null
            // stored date is false.
            if (dateTime > maxDateTime || maxDateTime == null)
            {
                StringBuilder stringBuilder = new StringBuilder();
                stringBuilder.Length = 0;

                stringBuilder.Append(a.gv.꼫꽁());

                // Inicializando o ODBCManager com o comando construído
                ODBCManager odbcManager = new ODBCManager();
                odbcManager.CommandModel = stringBuilder.ToString();
                odbcManager.TableName = a.gv.꼫꽳();

                odbcManager.AddArgumentsValue(a.gv.꽆꽈(), dateTime.ToString(a.gv.꼥꾅()));

                // Executando o comando
                multiConexaoSybase.ExecuteCommand(odbcManager, useUow);
            }
        }

        public DateTime? GetLastDate(MultiConexaoSybase multiConexaoSybase, bool useUow = false)
        {
            DateTime? result = null;

            var selectCommand = a.gv.꼫꽛();

            // Inicializando o ODBCManager com o comando construído
            ODBCManager odbcManager = new ODBCManager();
            // ToString on the command string returns it unchanged. An empty result or an empty
            // value yields null, and date text that can't be parsed throws.
            odbcManager.CommandModel = selectCommand.ToString();
            odbcManager.TableName = a.gv.꼫꽳();

            using DataTable dataTableConsulta = multiConexaoSybase.GetDataTable(odbcManager, useUow);

            if (dataTableConsulta.Rows.Count > 0
                && !string.IsNullOrEmpty(dataTableConsulta.Rows[0][a.gv.꽆꽈()].ToString()))
            {
                result = DateTime.Parse(dataTableConsulta.Rows[0][a.gv.꽆꽈()].ToString());
            }

            return result;
        }
    }
}
