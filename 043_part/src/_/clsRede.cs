using System;
using System.Data;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꼨
{
    /// <summary>
    /// Date of the last controleAPI event received (꼨꼝 moves it forward with each event, inside
    /// the event's transaction). Written from that caller in the form of 꼨꽊: one stored date, kept
    /// in the control-dates table under its own key; the third argument also logs the change.
    /// </summary>
    public class clsRede
    {
        private const string Chave = "CONTROLEAPI_EVENTOS";

        public void AtualizarDataEvento(DateTime data, MultiConexaoSybase conexao, bool gravarLog)
        {
            ODBCManager consulta = new ODBCManager
            {
                CommandModel = "SELECT DATA FROM BETHADBA.GEATENDIMENTO_DATAS_CONTROLE WHERE CHAVE = ?",
                TableName = "GEATENDIMENTO_DATAS_CONTROLE"
            };
            consulta.AddArgumentsValue("CHAVE", Chave);
            DateTime? atual = null;
            bool existe;
            using (DataTable tabela = conexao.GetDataTable(consulta, true))
            {
                existe = tabela.Rows.Count > 0;
                if (existe && tabela.Rows[0]["DATA"] != DBNull.Value)
                {
                    atual = Convert.ToDateTime(tabela.Rows[0]["DATA"]);
                }
            }
            if (atual.HasValue && data <= atual.Value)
            {
                return;
            }

            ODBCManager comando = new ODBCManager
            {
                CommandModel = existe
                    ? "UPDATE BETHADBA.GEATENDIMENTO_DATAS_CONTROLE SET DATA = ? WHERE CHAVE = ?"
                    : "INSERT INTO BETHADBA.GEATENDIMENTO_DATAS_CONTROLE (DATA, CHAVE) VALUES (?, ?)",
                TableName = "GEATENDIMENTO_DATAS_CONTROLE"
            };
            comando.AddArgumentsValue("DATA", data);
            comando.AddArgumentsValue("CHAVE", Chave);
            conexao.ExecuteCommand(comando, true);
            if (gravarLog)
            {
                global::꽀.꼟.꽀(Chave + ": " + data.ToString("yyyy-MM-dd HH:mm:ss"), System.Threading.Thread.CurrentThread.Name, Chave, a.gv.꼢(), conexao);
            }
        }
    }
}
