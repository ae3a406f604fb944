/*
 * Static helpers over Sybase connections and data rows: setting the session isolation level,
 * reading a company flag that gates the banking worker, and reading a column with a fallback
 * value.
 */
using System;
using System.Data;
using ConexoesDBODBC.Util;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.ConexoesDBBase;
using atendimento.Enums;
using a;
using atendimento.AtendimentoOnvio.Custos.Banco;

namespace 꽷
{
    public static class UtilitariosSybase
    {
        public static void SetIsolationLevel(SybaseIsolationLevel exemploIsolationLevel, MultiConexaoSybase multiConexaoSybase)
        {
            // The enum's numeric value is appended to a fixed command prefix, so enum values must
            // match levels the server accepts.
            var comandoIsolationLevel = gv.꼠꽧() + ((int)exemploIsolationLevel).ToString();
            var oODBCManager = new ODBCManager()
            {
                CommandModel = comandoIsolationLevel,
            };
            ((ConexaoDBODBC)multiConexaoSybase).ExecuteCommand(oODBCManager, false);
        }

        public static Boolean IsDataCenter(this MultiConexaoSybase oConnection)
        {
            var ret = false;

            try
            {
                var command = new DadosSessaoCompany()
                {
                    Id = 1
                }.BuildSelect(false);
                var oODBCManager = new ODBCManager()
                {
                    CommandModel = command,
                    TableName = gv.꾃꼵(),
                };
                using (var dtIsDataCenter = oConnection.GetDataTable(oODBCManager, false))
                {
                    if (dtIsDataCenter.Rows.Count > 0)
                    {
                        var isDataCenterModel = new DadosSessaoCompany();
                        isDataCenterModel.LoadFromRow(dtIsDataCenter.Rows[0]);
                        // Only the first row is read; a null flag counts as false.
                        ret = isDataCenterModel.PossuiModuloConsignado.GetValueOrDefault();
                    }
                }
            }
            catch
            {

            }

            // Any query or load error is swallowed, leaving false, so a failing connection reads
            // as the flag being off.
            return ret;
        }

        public static object GetCampo(this DataRow drLinha, String nomeCampo, object valorPadrao = null)
        {
            // Example: a missing column or a DBNull cell yields valorPadrao, null by default;
            // otherwise the stored value is returned.
            return drLinha.Table.Columns.Contains(nomeCampo) && drLinha[nomeCampo] != DBNull.Value ? drLinha[nomeCampo] : valorPadrao;
        }
    }
}
