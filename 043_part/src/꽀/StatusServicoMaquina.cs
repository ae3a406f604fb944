using System;
using System.Data;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꽀
{
    /// <summary>
    /// Writes the state of the service on this machine (BETHADBA.GEATENDIMENTO_STATUS_SERVICO, one
    /// row per machine, the row the window shows): each value goes to the column of its type, the
    /// state columns in the table's order (1 connected, 2 internet of the office service, 3
    /// internet of Integra, 4 login of the office service, 5 login of Integra, 6 pending, 7 login of
    /// the legacy service), with the time of the write.
    /// </summary>
    public class StatusServicoMaquina
    {
        private static readonly string[] Colunas =
        {
            "STATUS_CONECTADO", "STATUS_INTERNET_ATENDIMENTO", "STATUS_INTERNET_INTEGRA", "STATUS_LOGIN_ATENDIMENTO",
            "STATUS_LOGIN_INTEGRA", "PENDENTE_ATENDIMENTO", "STATUS_LOGIN_ATENDIMENTO_DA_LEGADO"
        };

        private readonly MultiConexaoSybase conexao;

        public StatusServicoMaquina(MultiConexaoSybase conexao)
        {
            this.conexao = conexao;
        }

        public void GravarStatus(int[] tipos, string[] valores, string maquina)
        {
            ODBCManager existe = new ODBCManager { CommandModel = "SELECT COUNT(1) FROM BETHADBA.GEATENDIMENTO_STATUS_SERVICO WHERE NOME_MAQUINA = ?", TableName = "STATUS" };
            existe.AddArgumentsValue("NOME_MAQUINA", maquina);
            using (DataTable tabela = this.conexao.GetDataTable(existe, false))
            {
                if (Convert.ToInt64(tabela.Rows[0][0]) == 0)
                {
                    ODBCManager inserir = new ODBCManager { CommandModel = "INSERT INTO BETHADBA.GEATENDIMENTO_STATUS_SERVICO (NOME_MAQUINA) VALUES (?)" };
                    inserir.AddArgumentsValue("NOME_MAQUINA", maquina);
                    this.conexao.ExecuteCommand(inserir);
                }
            }

            for (int i = 0; i < tipos.Length; i++)
            {
                ODBCManager gravar = new ODBCManager
                {
                    CommandModel = "UPDATE BETHADBA.GEATENDIMENTO_STATUS_SERVICO SET " + Colunas[tipos[i] - 1] + " = ?, STATUS_SERVICO = CURRENT TIMESTAMP WHERE NOME_MAQUINA = ?"
                };
                gravar.AddArgumentsValue("VALOR", Convert.ToInt32(valores[i]));
                gravar.AddArgumentsValue("NOME_MAQUINA", maquina);
                this.conexao.ExecuteCommand(gravar);
            }
        }
    }
}
