using System;
using System.Data;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace Services
{
    /// <summary>
    /// The client linked to a client (its attached client): 0 when it has none. Its SQL is in
    /// TextosIceberg, which the project does not have.
    /// </summary>
    public class IcebergClienteVinculoService
    {
        public long SearchClienteVinculado(long clienteId, MultiConexaoSybase cx)
        {
            ODBCManager consulta = new ODBCManager
            {
                CommandModel = TextosIceberg.SelectClienteVinculado(),
                TableName = TextosIceberg.TabelaVinculo()
            };
            consulta.AddArgumentsValue(TextosIceberg.ParamClienteId(), clienteId);
            using (DataTable tabela = cx.GetDataTable(consulta, false))
            {
                if (tabela.Rows.Count == 0 || tabela.Rows[0][0] == DBNull.Value)
                {
                    return 0;
                }
                return Convert.ToInt64(tabela.Rows[0][0]);
            }
        }
    }
}
