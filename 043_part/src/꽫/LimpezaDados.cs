using System;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꽫
{
    /// <summary>
    /// Written from its caller (MultiBasesMaintenance): writes the cleanup row (TB_LIMPEZA_DADOS)
    /// back, status and cleanup date, by its key.
    /// </summary>
    public class LimpezaDados
    {
        private readonly MultiConexaoSybase conexao;

        public LimpezaDados(MultiConexaoSybase conexao)
        {
            this.conexao = conexao;
        }

        public void Update(TB_LIMPEZA_DADOS registro)
        {
            ODBCManager comando = new ODBCManager
            {
                CommandModel = "UPDATE " + TB_LIMPEZA_DADOS.TABELA
                    + " SET STATUS_LIMPEZA_DADOS = ?, DATA_SOLICITACAO_LIMPEZA = ?, DATA_ULTIMA_LIMPEZA = ? WHERE CHAVE = ?"
            };
            comando.AddArgumentsValue("STATUS_LIMPEZA_DADOS", registro.PARAM_VALOR.HasValue ? (object)(int)registro.PARAM_VALOR.Value : DBNull.Value);
            comando.AddArgumentsValue("DATA_SOLICITACAO_LIMPEZA", registro.PARAM_ULT_DT.HasValue ? (object)registro.PARAM_ULT_DT.Value : DBNull.Value);
            comando.AddArgumentsValue("DATA_ULTIMA_LIMPEZA", registro.PARAM_DT_LIMPEZA.HasValue ? (object)registro.PARAM_DT_LIMPEZA.Value : DBNull.Value);
            comando.AddArgumentsValue("CHAVE", registro.PARAM_COD.GetValueOrDefault(1));
            this.conexao.ExecuteCommand(comando, false);
        }
    }
}
