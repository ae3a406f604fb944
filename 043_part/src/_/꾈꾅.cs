using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using atendimento.Enums;

namespace 꾈
{
    /// <summary>
    /// Written from its caller (꽷.꽷꾄 SendOnvioMessenger in _.6.cs): hands the action's record (the
    /// select the action processor built for it) on to the Onvio messenger queue with the job's
    /// parameters: the record is queued for sending (Success) or, when the select finds nothing,
    /// None is returned. The queue's insert is hidden like the project's other SQL, so queuing
    /// fails there.
    /// </summary>
    public class 꾈꾅
    {
        private readonly MultiConexaoSybase conexao;

        public 꾈꾅(MultiConexaoSybase conexao)
        {
            this.conexao = conexao;
        }

        public GeneralReturns 꽀(string select, 꽷.꽷꽁 parametros)
        {
            using (System.Data.DataTable registro = this.conexao.GetDataTable(new ODBCManager { CommandModel = select, TableName = "ONVIO_MESSENGER" }, false))
            {
                if (registro.Rows.Count == 0)
                {
                    return GeneralReturns.None;
                }
            }

            ODBCManager comando = new ODBCManager { CommandModel = Texto(0) };
            comando.AddArgumentsValue(Texto(1), parametros.꾈());
            return this.conexao.ExecuteCommand(comando, false) >= 0 ? GeneralReturns.Success : GeneralReturns.Error;
        }

        private static readonly string[] hc = new string[2];

        /// <summary>
        /// This class's SQL and texts, hidden like the project's other strings: the data resource
        /// is not part of the project, so reading an entry fails.
        /// </summary>
        private static string Texto(int index)
        {
            if (hc[index] != null)
                return hc[index];
            if (typeof(꾈꾅).Assembly.GetManifestResourceStream("꾈.꾈꾅") == null)
                throw new System.Resources.MissingManifestResourceException("Tabela 꾈.꾈꾅: o recurso de dados da entrada " + index + " não faz parte do projeto.");
            throw new System.NotSupportedException("Tabela 꾈.꾈꾅: a codificação do recurso não é conhecida.");
        }
    }
}
