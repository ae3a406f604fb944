using System;
using System.Data;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꼨
{
    /// <summary>
    /// Date of the last signature-transfer update (DocumentoAssinaturaTransferencia). Written from its callers in the form of ReceiptLastDateRepository: one stored date,
    /// kept in the control-dates table under its own key.
    /// </summary>
    public class 꼨꾆
    {
        private const string Chave = "TRANSFERENCIA_ASSINATURA";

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
    }
}
