/*
 * Keeps a stored last date that the contract queue advances. GetLastDate reads it, and
 * UpdateLastDate writes a new date only when it is later than the stored one or nothing is stored.
 * Both run command text from 꼨꽱 through the caller's MultiConexaoSybase, and useUow is passed
 * through so the read and the write can share the caller's transaction. GetInstance hands out one
 * shared instance.
 */
using System;
using System.Data;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꼨
{
    public class ContractLastDateRepository
    {
        private static ContractLastDateRepository instance;

        public ContractLastDateRepository()
        {
        }

        public static ContractLastDateRepository GetInstance()
        {
            if (instance == null)
            {
                instance = new ContractLastDateRepository();
            }
            return instance;
        }
        public void UpdateLastDate(DateTime dateTime, MultiConexaoSybase multiConexaoSybase, bool useUow = false)
        {
            var maxDateTime = GetLastDate(multiConexaoSybase, useUow);

            // When nothing is stored, the lifted comparison with null is false, so the null test
            // alone lets the first date be written.
            if (dateTime > maxDateTime || maxDateTime == null)
            {
                ODBCManager odbcManager = new ODBCManager();
                odbcManager.CommandModel = 꼨꽱.꾉();
                odbcManager.TableName = 꼨꽱.꼠();

                odbcManager.AddArgumentsValue(a.gv.꽆꽈(), dateTime.ToString(a.gv.꼥꾅()));
                odbcManager.AddArgumentsValue(a.gv.꽆꽈(), dateTime.ToString(a.gv.꼥꾅()));

                multiConexaoSybase.ExecuteCommand(odbcManager, useUow);
            }
        }

        public DateTime? GetLastDate(MultiConexaoSybase multiConexaoSybase, bool useUow = false)
        {
            DateTime? result = null;

            ODBCManager odbcManager = new ODBCManager();
            odbcManager.CommandModel = 꼨꽱.꽿();
            odbcManager.TableName = 꼨꽱.꼠();

            using DataTable dataTableConsulta = multiConexaoSybase.GetDataTable(odbcManager, useUow);

            // An empty result or an empty value leaves the result null, and text that
            // DateTime.Parse can't read throws to the caller.
            if (dataTableConsulta.Rows.Count > 0
                && !string.IsNullOrEmpty(dataTableConsulta.Rows[0][꼨꽱.꾊()].ToString()))
            {
                result = DateTime.Parse(dataTableConsulta.Rows[0][꼨꽱.꾊()].ToString());
            }

            return result;
        }
    }
}
