/*
 * Keeps a stored last date for receipts. GetLastDate reads it and UpdateLastDate writes a later
 * date, both through the caller's MultiConexaoSybase. Unlike the contract version, it is created
 * for each use rather than handed out as a shared instance, and it binds the date only once.
 */
using System;
using System.Data;
using System.Text;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꼨
{
    public class ReceiptLastDateRepository
    {
        public void UpdateLastDate(DateTime dateTime, MultiConexaoSybase multiConexaoSybase, bool useUow = false)
        {
            var maxDateTime = GetLastDate(multiConexaoSybase, useUow);

            // A null stored date lets any date through; otherwise only a strictly later date is
            // written, so an equal or earlier date leaves the stored value as it is.
            if (dateTime > maxDateTime || maxDateTime == null)
            {
                StringBuilder stringBuilder = new StringBuilder();
                stringBuilder.Length = 0;

                stringBuilder.Append(a.gv.꼫꽝());

                // Inicializando o ODBCManager com o comando construído
                ODBCManager odbcManager = new ODBCManager();
                odbcManager.CommandModel = stringBuilder.ToString();
                odbcManager.TableName = a.gv.꼫꼜();

                // Adicionando o parâmetro da data
                odbcManager.AddArgumentsValue(a.gv.꽆꽈(), dateTime.ToString(a.gv.꼥꾅()));

                // Executando o comando
                multiConexaoSybase.ExecuteCommand(odbcManager, useUow);
            }
        }

        public DateTime? GetLastDate(MultiConexaoSybase multiConexaoSybase, bool useUow = false)
        {
            DateTime? result = null;

            StringBuilder selectCommand = new StringBuilder();
            selectCommand = selectCommand.Append(a.gv.꼫꽠());

            // Inicializando o ODBCManager com o comando construído
            ODBCManager odbcManager = new ODBCManager();
            odbcManager.CommandModel = selectCommand.ToString();
            odbcManager.TableName = a.gv.꼫꼜();

            using DataTable dataTableConsulta = multiConexaoSybase.GetDataTable(odbcManager, useUow);

            // The same key names both the parameter bound in UpdateLastDate and the column read
            // here. An empty result or an empty value yields null, and date text that can't be
            // parsed throws.
            if (dataTableConsulta.Rows.Count > 0
                && !string.IsNullOrEmpty(dataTableConsulta.Rows[0][a.gv.꽆꽈()].ToString()))
            {
                result = DateTime.Parse(dataTableConsulta.Rows[0][a.gv.꽆꽈()].ToString());
            }

            return result;
        }
    }
}
