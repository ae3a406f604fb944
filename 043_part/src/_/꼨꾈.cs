using System;
using System.Collections.Generic;
using System.Data;
using ConexoesDBODBC.ConexoesDBBase;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using Newtonsoft.Json;

namespace 꼨
{
    /// <summary>
    /// The notifications of the accounting-notifications channel, written from its callers (꽇.꽇꽦
    /// and TorreTro.Comunicacao.TarefasPeriodicasWebSocket): it stores each notification or message
    /// received (꽀), gives the id of the last one stored (꽷, the channel's "since" id), the read
    /// states still to be sent back (꼨), marks them sent after the send routine (꾈) and drops
    /// notifications past their keeping time (꽫). Its tables are in the stand-in schema
    /// (091-torretro-banking.sql).
    /// </summary>
    public class 꼨꾈
    {
        private const int DiasGuarda = 30;

        private readonly MultiConexaoSybase conexao;

        public 꼨꾈(MultiConexaoSybase conexao)
        {
            this.conexao = conexao;
        }

        public void 꽀(string mensagem)
        {
            ODBCManager comando = new ODBCManager
            {
                CommandModel = "INSERT INTO BETHADBA.TORRETRO_NOTIFICACOES (CONTEUDO, DATA_RECEBIMENTO) VALUES (?, ?)",
                TableName = "TORRETRO_NOTIFICACOES"
            };
            comando.AddArgumentsValue("CONTEUDO", mensagem);
            comando.AddArgumentsValue("DATA_RECEBIMENTO", DateTime.Now);
            ((ConexaoDBODBC)this.conexao).ExecuteCommand(comando, false);
        }

        public void 꽀(object mensagem)
        {
            this.꽀(mensagem as string ?? JsonConvert.SerializeObject(mensagem));
        }

        public int 꽷()
        {
            ODBCManager comando = new ODBCManager
            {
                CommandModel = "SELECT MAX(CODIGO) FROM BETHADBA.TORRETRO_NOTIFICACOES",
                TableName = "TORRETRO_NOTIFICACOES"
            };
            using (DataTable tabela = this.conexao.GetDataTable(comando, false))
            {
                return tabela.Rows.Count > 0 && tabela.Rows[0][0] != DBNull.Value ? Convert.ToInt32(tabela.Rows[0][0]) : 0;
            }
        }

        public List<꼨꽰> 꼨()
        {
            var pendentes = new List<꼨꽰>();
            ODBCManager comando = new ODBCManager
            {
                CommandModel = "SELECT ID_NOTIFICACAO, ID_USUARIO, ID_STATUS FROM BETHADBA.TORRETRO_NOTIFICACOES_STATUS WHERE ENVIADO = 0 ORDER BY CODIGO",
                TableName = "TORRETRO_NOTIFICACOES_STATUS"
            };
            using (DataTable tabela = this.conexao.GetDataTable(comando, false))
            {
                foreach (DataRow linha in tabela.Rows)
                {
                    pendentes.Add(new 꼨꽰(Convert.ToInt32(linha["ID_NOTIFICACAO"]), Convert.ToInt32(linha["ID_USUARIO"]), Convert.ToInt32(linha["ID_STATUS"])));
                }
            }

            return pendentes;
        }

        public void 꾈()
        {
            ODBCManager comando = new ODBCManager
            {
                CommandModel = "UPDATE BETHADBA.TORRETRO_NOTIFICACOES_STATUS SET ENVIADO = 1 WHERE ENVIADO = 0",
                TableName = "TORRETRO_NOTIFICACOES_STATUS"
            };
            ((ConexaoDBODBC)this.conexao).ExecuteCommand(comando, false);
        }

        public void 꽫()
        {
            ODBCManager comando = new ODBCManager
            {
                CommandModel = "DELETE FROM BETHADBA.TORRETRO_NOTIFICACOES WHERE DATA_RECEBIMENTO < ?",
                TableName = "TORRETRO_NOTIFICACOES"
            };
            comando.AddArgumentsValue("DATA_RECEBIMENTO", DateTime.Now.AddDays(-DiasGuarda));
            ((ConexaoDBODBC)this.conexao).ExecuteCommand(comando, false);
        }
    }
}
