using System;
using System.Data;
using ConexoesDBODBC.ConexoesDBBase;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꽇
{
    /// <summary>
    /// The control of ColetaAtendimento, written from that caller: whether the month was already
    /// collected (Verificar), whether a set was already sent this month (Registrar(objeto, data)) and
    /// the record of a send (Registrar(objeto, data, enviado)), the record of the month or of a
    /// backup (VerificarPendencia(data)), and the backup status (ObterNome) and its reset
    /// (VerificarPendencia()). Its control table is in the stand-in schema (091-torretro-banking.sql).
    /// </summary>
    public class 꽇꼮 : atendimento.Compartilhados.Interfaces.IAcompanhadorAtendimento
    {
        private readonly MultiConexaoSybase conexao;

        public 꽇꼮(MultiConexaoSybase conexao)
        {
            this.conexao = conexao;
        }

        public string ObterNome()
        {
            using (DataTable tabela = this.Consultar("SELECT SITUACAO FROM BETHADBA.TORRETRO_COLETA_CONTROLE WHERE OBJETO = 'BACKUP'", null, null))
            {
                return tabela.Rows.Count > 0 ? Convert.ToString(tabela.Rows[0]["SITUACAO"]) : string.Empty;
            }
        }

        public bool Verificar(DateTime dataHora)
        {
            using (DataTable tabela = this.Consultar("SELECT 1 FROM BETHADBA.TORRETRO_COLETA_CONTROLE WHERE MES = ? AND OBJETO = 'MES'", dataHora, null))
            {
                return tabela.Rows.Count > 0;
            }
        }

        public bool Registrar(꽒.ObjetoColeta informacoes, DateTime dataHora)
        {
            using (DataTable tabela = this.Consultar("SELECT ENVIADO FROM BETHADBA.TORRETRO_COLETA_CONTROLE WHERE MES = ? AND OBJETO = ?", dataHora, informacoes.Identificador))
            {
                return tabela.Rows.Count > 0 && Convert.ToBoolean(tabela.Rows[0]["ENVIADO"]);
            }
        }

        public bool Registrar(꽒.ObjetoColeta informacoes, DateTime dataHora, bool forcar)
        {
            return this.Executar("INSERT INTO BETHADBA.TORRETRO_COLETA_CONTROLE (MES, OBJETO, ENVIADO) VALUES (?, ?, ?)", dataHora, informacoes.Identificador, forcar);
        }

        public bool VerificarPendencia(DateTime dataHora)
        {
            return this.Executar("INSERT INTO BETHADBA.TORRETRO_COLETA_CONTROLE (MES, OBJETO, ENVIADO) VALUES (?, 'MES', ?)", dataHora, null, true);
        }

        public bool VerificarPendencia()
        {
            return this.Executar("UPDATE BETHADBA.TORRETRO_COLETA_CONTROLE SET SITUACAO = NULL WHERE OBJETO = 'BACKUP' AND ENVIADO = ?", null, null, false);
        }

        private DataTable Consultar(string comando, DateTime? data, string objeto)
        {
            ODBCManager gerenciador = this.Montar(comando, data, objeto);
            return this.conexao.GetDataTable(gerenciador, false);
        }

        private bool Executar(string comando, DateTime? data, string objeto, bool enviado)
        {
            try
            {
                ODBCManager gerenciador = this.Montar(comando, data, objeto);
                gerenciador.AddArgumentsValue("ENVIADO", enviado);
                return ((ConexaoDBODBC)this.conexao).ExecuteCommand(gerenciador, false) > 0;
            }
            catch (Exception ex)
            {
                global::꽀.꼟.꽀("Controle da coleta não gravado: " + ex.Message, System.Threading.Thread.CurrentThread.Name, "TORRETRO_COLETA_CONTROLE", a.gv.꼣(), this.conexao);
                return false;
            }
        }

        private ODBCManager Montar(string comando, DateTime? data, string objeto)
        {
            ODBCManager gerenciador = new ODBCManager { CommandModel = comando, TableName = "TORRETRO_COLETA_CONTROLE" };
            if (data.HasValue)
            {
                gerenciador.AddArgumentsValue("MES", new DateTime(data.Value.Year, data.Value.Month, 1));
            }

            if (objeto != null)
            {
                gerenciador.AddArgumentsValue("OBJETO", objeto);
            }

            return gerenciador;
        }
    }
}
