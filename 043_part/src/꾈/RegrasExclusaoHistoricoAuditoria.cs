using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using System;
using System.Data;

namespace 꾈
{
    public class RegrasExclusaoHistoricoAuditoria
    {
        /// <summary>
        /// Conexão de Banco de Dados
        /// </summary>
        private readonly MultiConexaoSybase _conexao;

        public RegrasExclusaoHistoricoAuditoria(MultiConexaoSybase conexao)
        {
            _conexao = conexao;
        }

        /// <summary>
        /// Verifica no banco de dados se as regras para a exclusão estão atendidas
        /// </summary>
        /// <returns>Verdadeiro se a consulta retornar valor maior que zero</returns>
        public bool VerificarRegras()
        {
            ODBCManager consulta = new ODBCManager { TableName = a.gv.꼾꽎(), CommandModel = a.gv.꾂꾍() };
            DataTable tabela = _conexao.GetDataTable(consulta, false);
            if (tabela.Rows.Count == 0)
            {
                // An empty result counts as rules not met.
                return false;
            }
            // A DBNull value in the first column makes Convert.ToInt32 throw InvalidCastException.
            // The exception reaches the caller.
            return Convert.ToInt32(tabela.Rows[0][0]) > 0;
        }
    }
}
