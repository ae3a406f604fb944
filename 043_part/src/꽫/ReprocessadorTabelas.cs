/*
 * Every two minutes, connects, loads a list of entries from the actions table of one destination
 * and runs three parameterized commands for each entry using that entry's values, then
 * disconnects. Tabelas holds the loaded entries between CarregarTabelas and the LimparRegistros
 * calls and is rebuilt on each cycle. Errors while connecting, loading or running the commands are
 * swallowed or logged and do not end the loop; only the cancellation token does.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using atendimento.Enums;

namespace 꽫
{
    internal class ReprocessadorTabelas
    {
        /// <summary>
        /// Set only by Aguardar when the token is signaled.
        /// </summary>
        private bool cancelado;
        private ConexoesDBODBC.Sybase.MultiConexaoSybase conexao = new ConexoesDBODBC.Sybase.MultiConexaoSybase();
        /// <summary>
        /// True while Executar runs; reset in its finally block.
        /// </summary>
        public bool EmExecucao = false;
        private CancellationTokenSource cancelamento;
        /// <summary>
        /// Entries loaded by the last CarregarTabelas call.
        /// </summary>
        public List<TabelaReprocessamento> Tabelas = new List<TabelaReprocessamento>();

        public ReprocessadorTabelas(CancellationTokenSource cancelamento)
        {
            this.cancelamento = cancelamento;
        }

        /// <summary>
        /// estado must be the ThreadNameRegistry this thread registers with. The results of
        /// Conectar and Desconectar are ignored. If connecting fails, CarregarTabelas logs the
        /// query error, the list stays empty and the cycle only waits.
        /// </summary>
        public void Executar(object estado)
        {
            try
            {
                var identificador = global::꽷.ThreadNameRegistry.GetCurrentThreadId();
                ((global::꽷.ThreadNameRegistry)estado).TryRegister(identificador, Thread.CurrentThread.Name);
                this.EmExecucao = true;
                while (!this.cancelado)
                {
                    this.Conectar();
                    this.CarregarTabelas(DestinationType.AtendimentoOnvio);
                    foreach (var t in this.Tabelas)
                    {
                        this.LimparRegistros(t);
                    }

                    this.Desconectar();
                    this.Aguardar();
                }
            }
            finally
            {
                this.EmExecucao = false;
            }
        }

        /// <summary>
        /// Builds the query around the destination's actions table name, passes 24 and 1 as its two
        /// arguments and turns each returned row into a TabelaReprocessamento. Columns are read as
        /// text and parsed with int.Parse. The enum casts accept any integer without checking it. A
        /// parse error stops the loop and is logged, leaving in Tabelas only the rows read before
        /// it.
        /// </summary>
        public void CarregarTabelas(DestinationType destino)
        {
            var sql = new System.Text.StringBuilder();
            try
            {
                var tabelaDestino = global::꽀.SelectsServico.NomeTabelaAcoes(destino);
                sql.Length = 0;
                sql.Append(a.gv.꼠꼮() + tabelaDestino + a.gv.꼠꾗());
                sql.Append(a.gv.꼠꽯());
                sql.Append(a.gv.꼠꽻());
                sql.Append(a.gv.꼠꽥());
                sql.Append(a.gv.꼠꽸());
                // Cleared after the SQL is built and before the query runs, so a failed query
                // leaves the list empty for this cycle.
                this.Tabelas.Clear();

                ConexoesDBODBC.Util.ODBCManager comando = new ConexoesDBODBC.Util.ODBCManager();
                comando.CommandModel = sql.ToString();
                comando.TableName = a.gv.꼠꼚();
                comando.AddArgumentsValue(a.gv.꼠꽹(), 24);
                comando.AddArgumentsValue(a.gv.꽖(), 1);

                using (var tabela = this.conexao.GetDataTable(comando))
                {
                    foreach (DataRow linha in tabela.Rows)
                    {
                        var item = new TabelaReprocessamento();
                        item.GrupoExecucao = (ExecutionGroup)int.Parse(linha[a.gv.꽫꼣()].ToString());
                        item.Tabela = (TransferTables)int.Parse(linha[a.gv.꽫꽩()].ToString());
                        item.Codigo = int.Parse(linha[a.gv.꽫꽥()].ToString());
                        item.Destino = (DestinationType)int.Parse(linha[a.gv.꽒꼲()].ToString());
                        this.Tabelas.Add(item);
                    }
                }
            }
            catch (Exception ex)
            {
                global::꽀.EventLogServico.IncluirLog(a.gv.꼠꽜() + ex.Message, Thread.CurrentThread.Name, a.gv.꼠꽾(), a.gv.꼣(), this.conexao);
            }
        }

        /// <summary>
        /// Runs three commands in order for one entry. The first uses the destination's actions
        /// table with the group, table and code. The second uses its warnings table with 0, -1, the
        /// table and the code. The third uses 0, -1 and the group. If one throws, the later ones
        /// are skipped for this entry, the error is logged and the caller moves on to the next
        /// entry.
        /// </summary>
        public void LimparRegistros(TabelaReprocessamento tabela)
        {
            try
            {
                var sqlDestino = new System.Text.StringBuilder();
                var sqlControle = new System.Text.StringBuilder();
                var sqlLog = new System.Text.StringBuilder();
                var tabelaDestino = global::꽀.SelectsServico.NomeTabelaAcoes(tabela.Destino);
                var tabelaLog = global::꽀.SelectsServico.NomeTabelaAvisos(tabela.Destino);

                sqlDestino.Append(a.gv.꼠꾍() + tabelaDestino + a.gv.꼻꾕());
                sqlDestino.Append(a.gv.꽷꽺());
                sqlDestino.Append(a.gv.꼠꼳());
                sqlDestino.Append(a.gv.꼠꼙());
                ConexoesDBODBC.Util.ODBCManager comandoDestino = new ConexoesDBODBC.Util.ODBCManager();
                comandoDestino.CommandModel = sqlDestino.ToString();
                comandoDestino.AddArgumentsValue(a.gv.꽫꼣(), (int) tabela.GrupoExecucao);
                comandoDestino.AddArgumentsValue(a.gv.꽫꽩(), (int) tabela.Tabela);
                comandoDestino.AddArgumentsValue(a.gv.꽫꽥(), tabela.Codigo);
                this.conexao.ExecuteCommand(comandoDestino);

                sqlControle.Append(a.gv.꼠꽡() + tabelaLog + a.gv.꼠꽽());
                sqlControle.Append(a.gv.꼠꽘());
                sqlControle.Append(a.gv.꼠꼳());
                sqlControle.Append(a.gv.꼠꼝());
                ConexoesDBODBC.Util.ODBCManager comandoControle = new ConexoesDBODBC.Util.ODBCManager();
                comandoControle.CommandModel = sqlControle.ToString();
                comandoControle.AddArgumentsValue(a.gv.꽫꽍(), 0);
                comandoControle.AddArgumentsValue(a.gv.꽫꽍(), -1);
                comandoControle.AddArgumentsValue(a.gv.꽫꽩(), (int) tabela.Tabela);
                comandoControle.AddArgumentsValue(a.gv.꾔(), tabela.Codigo);
                this.conexao.ExecuteCommand(comandoControle);

                // Unlike the first two commands, this one has no table name inserted; it is built
                // only from fixed fragments.
                sqlLog.Append(a.gv.꼠꽶());
                sqlLog.Append(a.gv.꼠꽘());
                sqlLog.Append(a.gv.꼠꼝());
                ConexoesDBODBC.Util.ODBCManager comandoLog = new ConexoesDBODBC.Util.ODBCManager();
                comandoLog.CommandModel = sqlLog.ToString();
                comandoLog.AddArgumentsValue(a.gv.꽫꽍(), 0);
                comandoLog.AddArgumentsValue(a.gv.꽫꽍(), -1);
                comandoLog.AddArgumentsValue(a.gv.꾔(), (int) tabela.GrupoExecucao);
                this.conexao.ExecuteCommand(comandoLog);
            }
            catch (Exception ex)
            {
                global::꽀.EventLogServico.IncluirLog(a.gv.꼠꽊() + ex.Message, Thread.CurrentThread.Name, a.gv.꽩꽡(), a.gv.꼣(), this.conexao);
            }
        }

        /// <returns>True, conectou, False com Exceção</returns>
        private bool Conectar()
        {
            try
            {
                // The same connection object is reconnected on every cycle, and Desconectar closes
                // it again at the end of that cycle.
                this.conexao.Conectar(global::꽀.FonteDadosServico.NomeConexao(), global::꼻.꼻꼟.꽀(), global::꼻.꼻꼟.꽫(), a.gv.꼠꽲());
                this.conexao.IsDataCenter = global::꽀.EventLogServico.DataCenter;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <returns>True, desconectou, False com Exceção</returns>
        private bool Desconectar()
        {
            try
            {
                this.conexao.Desconectar();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Waits up to two minutes between cycles. WaitOne returns true only when the token is
        /// signaled, which sets cancelado and ends the loop after this pass.
        /// </summary>
        private void Aguardar()
        {
            if (this.cancelado)
            {
                return;
            }

            var intervalo = TimeSpan.FromMinutes(2);
            this.cancelado = this.cancelamento.Token.WaitHandle.WaitOne(intervalo);
        }

        /// <summary>
        /// Values from one row of the CarregarTabelas query. The group, table and code are the
        /// arguments LimparRegistros passes to its commands, and Destino selects which actions and
        /// warnings tables those commands use.
        /// </summary>
        public class TabelaReprocessamento
        {
            private ExecutionGroup grupoExecucao;

            public ExecutionGroup GrupoExecucao
            {
                get
                {
                    return grupoExecucao;
                }

                set
                {
                    grupoExecucao = value;
                }
            }

            private TransferTables tabela;

            public TransferTables Tabela
            {
                get
                {
                    return tabela;
                }

                set
                {
                    tabela = value;
                }
            }

            private int codigo;

            public int Codigo
            {
                get
                {
                    return codigo;
                }

                set
                {
                    codigo = value;
                }
            }

            private DestinationType destino;

            public DestinationType Destino
            {
                get
                {
                    return destino;
                }

                set
                {
                    destino = value;
                }
            }
        }
    }
}
