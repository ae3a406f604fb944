using System;
using System.Data;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꼨
{
    /// <summary>
    /// Where the WebSocket handlers written from their callers (꼨꽛, 꼨꼸, 꼨꽳) keep what they
    /// receive: each content is stored as it came, with its kind and the time it arrived, and the
    /// handler's control date (the date its service reports back as the last event, read by
    /// 꼨꽑, 꼨꾆, 꼨꽁 under the same key) moves forward. The other control dates of the table are
    /// read and moved forward here too.
    /// </summary>
    public static class RegistroMensagensRecebidas
    {
        public static void Gravar(string tipo, string conteudo, MultiConexaoSybase conexao)
        {
            ODBCManager comando = new ODBCManager
            {
                CommandModel = "INSERT INTO BETHADBA.TORRETRO_MENSAGENS_RECEBIDAS (TIPO, DATA_RECEBIMENTO, CONTEUDO) VALUES (?, ?, ?)",
                TableName = "TORRETRO_MENSAGENS_RECEBIDAS"
            };
            comando.AddArgumentsValue("TIPO", tipo);
            comando.AddArgumentsValue("DATA_RECEBIMENTO", DateTime.Now);
            comando.AddArgumentsValue("CONTEUDO", conteudo ?? string.Empty);
            conexao.ExecuteCommand(comando, false);
        }

        /// <summary>The date stored under the key, or null when there is no row or the value is empty.</summary>
        public static DateTime? LerData(string chave, MultiConexaoSybase conexao, bool transacao = false)
        {
            DateTime? atual;
            Ler(chave, conexao, transacao, out atual);
            return atual;
        }

        /// <summary>Stores the date under the key when it is later than the one stored (or none is),
        /// inside the connection's transaction when asked; whether it was stored.</summary>
        public static bool AvancarData(string chave, DateTime data, MultiConexaoSybase conexao, bool transacao = false)
        {
            DateTime? atual;
            bool existe = Ler(chave, conexao, transacao, out atual);
            if (atual.HasValue && data <= atual.Value)
            {
                return false;
            }

            ODBCManager comando = new ODBCManager
            {
                CommandModel = existe
                    ? "UPDATE BETHADBA.GEATENDIMENTO_DATAS_CONTROLE SET DATA = ? WHERE CHAVE = ?"
                    : "INSERT INTO BETHADBA.GEATENDIMENTO_DATAS_CONTROLE (DATA, CHAVE) VALUES (?, ?)",
                TableName = "GEATENDIMENTO_DATAS_CONTROLE"
            };
            comando.AddArgumentsValue("DATA", data);
            comando.AddArgumentsValue("CHAVE", chave);
            conexao.ExecuteCommand(comando, transacao);
            return true;
        }

        /// <summary>Whether the key has a row, and its date (null when there is none or it is empty).</summary>
        private static bool Ler(string chave, MultiConexaoSybase conexao, bool transacao, out DateTime? atual)
        {
            ODBCManager consulta = new ODBCManager
            {
                CommandModel = "SELECT DATA FROM BETHADBA.GEATENDIMENTO_DATAS_CONTROLE WHERE CHAVE = ?",
                TableName = "GEATENDIMENTO_DATAS_CONTROLE"
            };
            consulta.AddArgumentsValue("CHAVE", chave);
            atual = null;
            using (DataTable tabela = conexao.GetDataTable(consulta, transacao))
            {
                if (tabela.Rows.Count == 0)
                {
                    return false;
                }
                if (tabela.Rows[0]["DATA"] != DBNull.Value)
                {
                    atual = Convert.ToDateTime(tabela.Rows[0]["DATA"]);
                }
                return true;
            }
        }
    }
}
