using System;
using System.Data;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꽀
{
    /// <summary>
    /// The office's settings of the eSocial dismissal load (BETHADBA.GEINICIAL, section
    /// CargaDesligamentoEsocial): the release to run it at any hour, and the alternative sending
    /// mode.
    /// </summary>
    public static class 꽺
    {
        /// <summary>Whether the load may run outside the night window.</summary>
        public static bool 꽫(MultiConexaoSybase conexao)
        {
            return Ler(conexao, "LiberarForaDoHorario") == "1";
        }

        /// <summary>Whether the decisions go in the alternative sending mode.</summary>
        public static bool 꽀(MultiConexaoSybase conexao)
        {
            return Ler(conexao, "ModoEnvioAlternativo") == "1";
        }

        private static string Ler(MultiConexaoSybase conexao, string chave)
        {
            ODBCManager comando = new ODBCManager
            {
                CommandModel = "SELECT VALOR FROM BETHADBA.GEINICIAL WHERE CHAVE = ? AND SECAO = 'CargaDesligamentoEsocial'",
                TableName = "GEINICIAL"
            };
            comando.AddArgumentsValue("CHAVE", chave);
            using (DataTable tabela = conexao.GetDataTable(comando, false))
            {
                return tabela.Rows.Count > 0 ? Convert.ToString(tabela.Rows[0][0]).Trim() : string.Empty;
            }
        }
    }
}
