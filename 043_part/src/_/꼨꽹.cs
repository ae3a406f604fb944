using System;
using System.Data;
using ConexoesDBODBC.ConexoesDBBase;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꼨
{
    /// <summary>
    /// Date of the last accounting entry received (LancamentosContabeisDados), written from that
    /// caller in the form of ControleUltimaAtualizacao: a single stored date that only moves forward,
    /// kept in the control-dates table under its own key.
    /// </summary>
    public class 꼨꽹
    {
        private const string Chave = "LANCAMENTOS_CONTABEIS";

        /// <summary>
        /// Stores the date when it is later than the stored one, inserting the row the first time.
        /// </summary>
        public void 꽀(DateTime data, MultiConexaoSybase conexao)
        {
            DateTime atual = DateTime.MinValue;
            bool existe = this.Ler(conexao, ref atual);
            if (data <= atual)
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
            ((ConexaoDBODBC)conexao).ExecuteCommand(comando, false);
        }

        /// <summary>
        /// Replaces data with the stored date when there is one; otherwise data is left unchanged.
        /// </summary>
        public void 꽀(MultiConexaoSybase conexao, ref DateTime data)
        {
            this.Ler(conexao, ref data);
        }

        private bool Ler(MultiConexaoSybase conexao, ref DateTime data)
        {
            ODBCManager comando = new ODBCManager
            {
                CommandModel = "SELECT DATA FROM BETHADBA.GEATENDIMENTO_DATAS_CONTROLE WHERE CHAVE = ?",
                TableName = "GEATENDIMENTO_DATAS_CONTROLE"
            };
            comando.AddArgumentsValue("CHAVE", Chave);

            using (DataTable tabela = conexao.GetDataTable(comando, false))
            {
                if (tabela.Rows.Count == 0)
                {
                    return false;
                }

                if (tabela.Rows[0]["DATA"] != DBNull.Value)
                {
                    data = Convert.ToDateTime(tabela.Rows[0]["DATA"]);
                }

                return true;
            }
        }
    }
}
