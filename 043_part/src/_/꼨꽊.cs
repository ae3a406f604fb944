using System;
using System.Data;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꼨
{
    /// <summary>
    /// Date of the last integrations publication (꽇꽢 and the SMS campaign). Written from its callers in the form of ReceiptLastDateRepository: one stored date,
    /// kept in the control-dates table under its own key.
    /// </summary>
    public class 꼨꽊
    {
        private const string Chave = "PUBLICACAO_INTEGRACOES";

        /// <summary>
        /// The stored date, or null when there is no row or the value is empty.
        /// </summary>
        public DateTime? 꽀(MultiConexaoSybase conexao, bool usarTransacao)
        {
            ODBCManager comando = new ODBCManager
            {
                CommandModel = "SELECT DATA FROM BETHADBA.GEATENDIMENTO_DATAS_CONTROLE WHERE CHAVE = ?",
                TableName = "GEATENDIMENTO_DATAS_CONTROLE"
            };
            comando.AddArgumentsValue("CHAVE", Chave);

            using (DataTable tabela = conexao.GetDataTable(comando, usarTransacao))
            {
                if (tabela.Rows.Count > 0 && tabela.Rows[0]["DATA"] != DBNull.Value)
                {
                    return Convert.ToDateTime(tabela.Rows[0]["DATA"]);
                }
            }

            return null;
        }

        /// <summary>
        /// Stores the date when it is later than the stored one (or none is stored); gravarLog
        /// also records the change in the service log.
        /// </summary>
        public void 꽀(DateTime data, MultiConexaoSybase conexao, bool gravarLog)
        {
            DateTime? atual = this.꽀(conexao, false);
            if (atual.HasValue && data <= atual.Value)
            {
                return;
            }

            ODBCManager comando = new ODBCManager
            {
                CommandModel = atual.HasValue
                    ? "UPDATE BETHADBA.GEATENDIMENTO_DATAS_CONTROLE SET DATA = ? WHERE CHAVE = ?"
                    : "INSERT INTO BETHADBA.GEATENDIMENTO_DATAS_CONTROLE (DATA, CHAVE) VALUES (?, ?)",
                TableName = "GEATENDIMENTO_DATAS_CONTROLE"
            };
            comando.AddArgumentsValue("DATA", data);
            comando.AddArgumentsValue("CHAVE", Chave);
            conexao.ExecuteCommand(comando, false);
            if (gravarLog)
            {
                global::꽀.꼟.꽀(Chave + ": " + data.ToString("yyyy-MM-dd HH:mm:ss"), System.Threading.Thread.CurrentThread.Name, Chave, a.gv.꼢(), conexao);
            }
        }
    }
}
