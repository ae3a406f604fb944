using System.Data;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꼨
{
    /// <summary>
    /// The stored state of a document's control transaction in ControleAPI (the schema ProcessadorEventosControleApi writes):
    /// GetStatus gives the WS return ("Sucesso", an error text, or empty) of the latest event of a
    /// type recorded for the transaction. Written from that caller, with its own SQL against the
    /// table ProcessadorEventosControleApi writes (ControleAPI.controleAPINFEvento).
    /// </summary>
    public class clsControleAPI
    {
        private readonly MultiConexaoSybase conexao;

        public clsControleAPI(MultiConexaoSybase conexao)
        {
            this.conexao = conexao;
        }

        public string GetStatus(long transactionId, string tipoEvento, MultiConexaoSybase conexao)
        {
            ODBCManager consulta = new ODBCManager
            {
                CommandModel = " SELECT retornoWS FROM ControleAPI.controleAPINFEvento WHERE transactionId = ? AND event = ? ORDER BY eventDateTime DESC ",
                TableName = "controleAPINFEvento"
            };
            consulta.AddArgumentsValue("transactionId", transactionId.ToString());
            consulta.AddArgumentsValue("event", tipoEvento ?? string.Empty);
            using (DataTable resultado = (conexao ?? this.conexao).GetDataTable(consulta, true))
            {
                if (resultado.Rows.Count == 0)
                {
                    return string.Empty;
                }
                return resultado.Rows[0]["retornoWS"].ToString();
            }
        }
    }
}
