/*
 * Creates, reads and closes action rows in BETHADBA.GEATENDIMENTOACOES through the
 * MultiConexaoSybase connection given to the constructor. InsereAtendimentoAcoes adds a pending
 * row (STATUS 0) for CODIGO_TABELA 72. GetCodigoAcao reads the highest CODIGO among pending 72
 * rows, and MarcarAcaoConcluida then sets every pending 72 row to STATUS 1. So GetCodigoAcao has
 * to run before the marking, because afterwards no pending row is left for it to find.
 * transferenciaGrupoConcluida separately checks one company for pending rows with codes 76, 77 or
 * 78. Every method catches its own exceptions, logs them with SolbenorLog.GravarLogTabela and
 * returns a default instead of throwing.
 */
using atendimento.Solbenor;
using ConexoesDBODBC;
using System;
using System.Data;
using System.Text;

namespace atendimento.Solbenor.Contabil
{
    public class GarveLiaAtendimentoAcoes
    {
        /// <summary>
        /// Every query in the class runs on this one connection, and the class neither opens nor
        /// disposes it.
        /// </summary>
        private readonly MultiConexaoSybase conexao;
        public GarveLiaAtendimentoAcoes(MultiConexaoSybase conexao)
        {
            this.conexao = conexao;
        }
        public void InsereAtendimentoAcoes()
        {
            StringBuilder sql = new StringBuilder();
            // The row is written with fixed values, and STATUS 0 is the pending state that the
            // other queries here filter on. Each call adds another row, since nothing checks for
            // an existing pending one.
            sql.Append("INSERT BETHADBA.GEATENDIMENTOACOES (CODIGO_TABELA, CLAUSULA, ACAO, STATUS, ORDEM, ORIGEM_ACAO, EMPRESA_USA_DA) ");
            sql.Append("VALUES(72, 'CLAUSULA GARVELIA', 1, 0, 0, 0, 0) ");
            try
            {
                this.conexao.executaSQL(sql.ToString());
            }
            catch (Exception e)
            {
                // The caller gets no sign of the failure; the error only reaches the log table.
                SolbenorLog.GravarLogTabela("Erro ao inserir ação de registro de recebimento do GarveLia no banco de dados: " + e.Message, null, null);
            }
        }

        public void MarcarAcaoConcluida()
        {
            String sql = "";
            // This closes all pending rows for code 72, not only the one returned by
            // GetCodigoAcao, and with no pending rows it changes nothing.
            sql = " UPDATE BETHADBA.GEATENDIMENTOACOES SET STATUS = 1 WHERE CODIGO_TABELA = 72 AND STATUS =  0";
            try
            {
                conexao.executaSQL(sql);
            }
            catch (Exception e)
            {
                SolbenorLog.GravarLogTabela("Erro ao marcar ação de registro de recebimento do GarveLia no banco de dados para concluída: " + e.Message, null, null);
            }
        }

        /// <summary>
        /// Busca o número para poder atualizar a ação depois de entregar a tablea.
        /// </summary>
        public long GetCodigoAcao()
        {
            long iCodigoAcao = 0;
            String sql = "";

            try
            {
                // If several rows are pending, MAX returns only the highest CODIGO, for example 15
                // out of 12 and 15.
                sql = "SELECT MAX(CODIGO) AS CODIGO_MAXIMO FROM BETHADBA.GEATENDIMENTOACOES WHERE CODIGO_TABELA = 72 AND STATUS = 0";
                using (DataTable myTableToInsert = conexao.getDadosSelect(sql, "SELECT_MAX_CODIGO_ACOES"))
                {
                    // The aggregate always yields one row, but with no pending rows MAX is null
                    // and the parse throws; the catch then logs it and 0 is returned.
                    iCodigoAcao = Int64.Parse(myTableToInsert.Rows[0]["CODIGO_MAXIMO"].ToString());
                }
            }
            catch (Exception e)
            {
                SolbenorLog.GravarLogTabela("Erro ao buscar codigo da ação de registro de recebimento do GarveLia no banco de dados : " + e.Message, null, null);
            }
            return iCodigoAcao;
        }

        /// <summary>
        /// Indica se a transferência já foi para o atendiemnto e foi processado pelo o Gr0001
        /// </summary>
        public bool transferenciaGrupoConcluida(int? aiCodigoEmpresa)
        {
            long iCount = 0;
            bool liberado = false;
            String sql = "";

            try
            {
                // Counts pending rows (STATUS 0) with codes 76, 77 or 78 that belong only to the
                // given company.
                sql = "SELECT COUNT(1) AS QUANTIDADE FROM BETHADBA.GEATENDIMENTOACOES WHERE CODIGO_TABELA in (76,77,78) " +
                      "AND STATUS = 0 AND CODI_EMP = " + aiCodigoEmpresa;
                using (DataTable myTableToInsert = conexao.getDadosSelect(sql, "SELECT_COUNT_GARVELIA"))
                {
                    iCount = Int64.Parse(myTableToInsert.Rows[0]["QUANTIDADE"].ToString());
                    // The result is true only for a count of exactly zero, so a query or parse
                    // error leaves it false, the same answer as pending rows.
                    if (iCount == 0)
                        liberado = true;
                }
            }
            catch (Exception e)
            {
                SolbenorLog.GravarLogTabela("Erro ao buscar codigo da ação de registro de recebimento do GarveLia no banco de dados : " + e.Message, null, null);
            }
            return liberado;
        }

    }
}
