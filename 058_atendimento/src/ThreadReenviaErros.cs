/*
 * About every two minutes, the loop connects and collects error records older than 24 hours whose
 * execution group is active. For each one it deletes the error record and moves the matching
 * action and its group from error back to pending so they run again, then disconnects.
 * preencheListaErrosDevemReenviar fills listaErros, then processoThread passes each entry to
 * deletaErrosReenviar, so the two run in that order on the same connection. The loop scans only
 * the AtendimentoOnvio error table. Setting ibParar ends the loop, and it is checked once per
 * second during the wait.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ConexoesDBODBC;
using atendimento.Enums;
using System.Threading;
using System.Data;

namespace atendimento
{
    class ThreadReenviaErros
    {
        /// <summary>
        /// One connection object is reused for every connect and disconnect cycle of the loop.
        /// </summary>
        MultiConexaoSybase iConexao = new MultiConexaoSybase();
        public bool ibParar;
        public bool ibThreadIniciada;
        /// <summary>
        /// Rebuilt on every pass and shared between the collect step and the resend step.
        /// </summary>
        public List<DadosErro> listaErros = new List<DadosErro>();

        /// <summary>
        /// Key of one stale error: its group, table, action code and the group's destination type.
        /// </summary>
        public class DadosErro
        {
            public ExecutionGroup CodigoGrupo { get; set; }
            public TransferTables CodigoTabela { get; set; }
            public int CodigoAcao { get; set; }
            public DestinationType TipoDestino { get; set; }
        }
        
        //Busca pendencias que estao gerando erros a mais de 24 horas
        public void preencheListaErrosDevemReenviar(DestinationType aiTipoDestino)
        {
            // The destination argument only chooses which error table is read. Each entry's
            // TipoDestino comes from the group row, and that value later picks the tables to
            // change.
            StringBuilder query = new StringBuilder();

            try
            {
                //Busca a tabela de erros que devemos validar 
                string tabelaErros = Selects.getNomeTabelaErros(aiTipoDestino);

                //Busca apenas os grupos e codigos de acao que estão gerando erros a mais de 24 horas e que os grupos estão ativos
                query.Append(" SELECT CODIGO_GRUPO, CODIGO_TABELA, CODIGO_ACAO, GRUPO.TIPO_DESTINO AS TIPO_DESTINO FROM BETHADBA." + tabelaErros + " AS ACOES_ERRO ");
                query.Append(" INNER JOIN BETHADBA.GEATENDIMENTOGRUPOEXECUCAO AS GRUPO");
                query.Append(" ON (GRUPO.CODIGO = ACOES_ERRO.CODIGO_GRUPO)");
                query.Append(" WHERE DATEDIFF( HOUR, ACOES_ERRO.DATA_HORA_ERRO,  CURRENT TIMESTAMP) >= 24");
                query.Append("   AND GRUPO.ATIVO = 1");

                // The list is cleared before the query, so a failed query leaves it empty and a
                // bad row leaves only the rows parsed before it.
                this.listaErros.Clear();

                using (DataTable dt = this.iConexao.getDadosSelect(query.ToString(), "Erros_24h"))
                {
                    DadosErro dadosPendencias;
                    foreach (DataRow rowErro in dt.Rows)
                    {
                        dadosPendencias = new DadosErro();
                        // Each code is parsed from text and cast to its enum; a non-numeric value
                        // throws and ends the fill.
                        dadosPendencias.CodigoGrupo = (ExecutionGroup)Int32.Parse(rowErro["CODIGO_GRUPO"].ToString());
                        dadosPendencias.CodigoTabela = (TransferTables)Int32.Parse(rowErro["CODIGO_TABELA"].ToString());
                        dadosPendencias.CodigoAcao = Int32.Parse(rowErro["CODIGO_ACAO"].ToString());
                        dadosPendencias.TipoDestino = (DestinationType)Int32.Parse(rowErro["TIPO_DESTINO"].ToString());
                        this.listaErros.Add(dadosPendencias);
                    }

                }

            }
            catch (Exception exc)
            {
                ControleEventLog.of_incluir_log("Erro preencher lista com erros com mais de 24h : " + exc.Message, "Erro");
            }

        }
        
        //Deleta pendencias que esta gerando erros a mais de 24h e posteriormente reenvia para o agente
        public void deletaErrosReenviar(DadosErro aDadosErro)
        {

            try
            {
                // Runs three statements in order: delete the error record, set the action back
                // from ComErro to Pendente, then do the same for the group. If one statement
                // throws, the rest are skipped and the error is logged.
                StringBuilder queryDeleteErros = new StringBuilder();
                StringBuilder queryUpdateAcoes = new StringBuilder();
                StringBuilder queryUpdateGrupo = new StringBuilder();

                //Deleta acao da tabela de erros e SETA o status para 0 novamente
                string tabelaErros = Selects.getNomeTabelaErros(aDadosErro.TipoDestino);
                string tabelaAcoes = Selects.getNomeTabelaAcoes(aDadosErro.TipoDestino);
                queryDeleteErros.Append(" DELETE FROM BETHADBA." + tabelaErros + " ");
                queryDeleteErros.Append(" WHERE CODIGO_GRUPO = " + (int)aDadosErro.CodigoGrupo);
                queryDeleteErros.Append(" AND CODIGO_TABELA = " + (int)aDadosErro.CodigoTabela);
                queryDeleteErros.Append(" AND CODIGO_ACAO = " + aDadosErro.CodigoAcao);

                iConexao.executaSQL(queryDeleteErros.ToString());

                //SETA o status para 0 novamente para que as acoes sejam executadas novamente
                queryUpdateAcoes.Append(" UPDATE BETHADBA." + tabelaAcoes + " SET STATUS = " + (int)ExecutionStatus.Pendente);
                // Only actions still in ComErro are reset, so actions whose status has since
                // changed are left alone.
                queryUpdateAcoes.Append(" WHERE STATUS = " + (int)ExecutionStatus.ComErro);
                queryUpdateAcoes.Append(" AND CODIGO_TABELA = " + (int)aDadosErro.CodigoTabela);
                queryUpdateAcoes.Append(" AND CODIGO = " + aDadosErro.CodigoAcao);

                iConexao.executaSQL(queryUpdateAcoes.ToString());

                //SETA o status para 0 novamente para que o grupo seja executado novamente
                queryUpdateGrupo.Append(" UPDATE BETHADBA.GEATENDIMENTOGRUPOEXECUCAO SET STATUS = " + (int)ExecutionStatus.Pendente);
                // The group is reset only while it is still in ComErro.
                queryUpdateGrupo.Append(" WHERE STATUS = " + (int)ExecutionStatus.ComErro);
                queryUpdateGrupo.Append(" AND CODIGO = " + (int)aDadosErro.CodigoGrupo);

                iConexao.executaSQL(queryUpdateGrupo.ToString());
               
            }
            catch (Exception exc)
            {
                ControleEventLog.of_incluir_log("Erro ao excluir erros pendentes no Agente de Comunicação : " + exc.Message, "Erro");
            }

        }

        /// <summary>
        /// Returns false instead of throwing, and processoThread does not check the result, so
        /// after a failed connect the queries fail and their own catches log the errors.
        /// </summary>
        private bool conectarBanco()
        {
            try
            {
                iConexao.conectar(DadosConexao.isConexao, DadosConexao.isUsuario, DadosConexao.isSenha, "Thread-Reenvio-Erro");
                iConexao.ibDataCenter = ControleEventLog.ibDataCenter;

                return true;
            }
            catch (Exception)
            {              
                return false;
            }         
        }

        private bool desconectarBanco()
        {
            try
            {
                iConexao.desconectar();

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Thread entry point; ibThreadIniciada stays true for as long as the loop runs. A stop
        /// request is noticed only between passes or during the wait, not in the middle of the
        /// database work.
        /// </summary>
        public void processoThread()
        {
            ibThreadIniciada = true;

            while (!ibParar)
            {
                conectarBanco();
                preencheListaErrosDevemReenviar(DestinationType.AtendimentoOnvio);

                foreach (DadosErro dadosErrosReenviar in listaErros)
                {
                    deletaErrosReenviar(dadosErrosReenviar);
                }
                desconectarBanco();

                aguardar();
            }

            ibThreadIniciada = false;
        }

        private void aguardar()
        {
            // 120 sleeps of one second each, about two minutes, with ibParar checked before each
            // one.
            long QUANTIDADE_TICKS = 120;
            long ticks = 0;

            while (ticks < QUANTIDADE_TICKS)
            {
                if (ibParar)
                {
                    return;
                }

                ticks += 1;
                Thread.Sleep(1000);
            }
        }

    }
}
