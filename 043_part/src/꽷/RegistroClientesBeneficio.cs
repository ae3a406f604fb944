using System;
using System.Data;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꽷
{
    /// <summary>
    /// Written from its caller (TorreTro.Rotinas.MonitorBeneficiosBanking): the local register of
    /// the clients with benefits. 꽀(guid) tells whether a client is registered, 꽫(client)
    /// registers one, 꽀(guid, company) removes a client's company (true when it worked). Where the
    /// register is kept is not in the project, so each call fails there.
    /// </summary>
    public class RegistroClientesBeneficio
    {
        private readonly MultiConexaoSybase conexao;

        public RegistroClientesBeneficio(MultiConexaoSybase conexao)
        {
            this.conexao = conexao;
        }

        public bool 꽀(string guidCliente)
        {
            ODBCManager consulta = new ODBCManager { CommandModel = Texto(0), TableName = "CLIENTES_BENEFICIO" };
            consulta.AddArgumentsValue("GUID_CLIENTE", guidCliente);
            using (DataTable tabela = this.conexao.GetDataTable(consulta, false))
            {
                return tabela.Rows.Count > 0;
            }
        }

        public bool 꽫(ClienteBeneficio cliente)
        {
            ODBCManager comando = new ODBCManager { CommandModel = Texto(1) };
            comando.AddArgumentsValue("GUID_CLIENTE", cliente.꽾꼾);
            comando.AddArgumentsValue("NOME", (object)cliente.꽾꽐 ?? DBNull.Value);
            return this.conexao.ExecuteCommand(comando, false) > 0;
        }

        public bool 꽀(string guidCliente, long codigoEmpresa)
        {
            try
            {
                ODBCManager comando = new ODBCManager { CommandModel = Texto(2) };
                comando.AddArgumentsValue("GUID_CLIENTE", guidCliente);
                comando.AddArgumentsValue("CODI_EMP", codigoEmpresa);
                return this.conexao.ExecuteCommand(comando, false) >= 0;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// This class's SQL and texts: values the project does not have (not one of the product's
        /// hidden tables), so reading an entry fails plainly.
        /// </summary>
        private static string Texto(int index)
        {
            throw new System.NotSupportedException("꽷.RegistroClientesBeneficio: o valor " + index + " (SQL, endereço ou texto) não faz parte do projeto.");
        }
    }
}
