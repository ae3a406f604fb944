using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using atendimento.Enums;

namespace 꾈
{
    /// <summary>
    /// Written from its caller (꽷.ProcessarAcaoOnvioServico SendOnvioMessenger in ProcessarAcaoOnvioServico.cs): hands the action's record (the
    /// select the action processor built for it) on to the Onvio messenger queue with the job's
    /// parameters: the record is queued for sending (Success) or, when the select finds nothing,
    /// None is returned. The queue's insert is not in the project, so queuing
    /// fails there.
    /// </summary>
    public class FilaOnvioMessenger
    {
        private readonly MultiConexaoSybase conexao;

        public FilaOnvioMessenger(MultiConexaoSybase conexao)
        {
            this.conexao = conexao;
        }

        public GeneralReturns 꽀(string select, 꽷.DadosAcaoOnvioServico parametros)
        {
            using (System.Data.DataTable registro = this.conexao.GetDataTable(new ODBCManager { CommandModel = select, TableName = "ONVIO_MESSENGER" }, false))
            {
                if (registro.Rows.Count == 0)
                {
                    return GeneralReturns.None;
                }
            }

            ODBCManager comando = new ODBCManager { CommandModel = Texto(0) };
            comando.AddArgumentsValue(Texto(1), parametros.CodigoUsuario());
            return this.conexao.ExecuteCommand(comando, false) >= 0 ? GeneralReturns.Success : GeneralReturns.Error;
        }

        /// <summary>
        /// This class's SQL and texts: values the project does not have (not one of the product's
        /// hidden tables), so reading an entry fails plainly.
        /// </summary>
        private static string Texto(int index)
        {
            throw new System.NotSupportedException("꾈.FilaOnvioMessenger: o valor " + index + " (SQL, endereço ou texto) não faz parte do projeto.");
        }
    }
}
