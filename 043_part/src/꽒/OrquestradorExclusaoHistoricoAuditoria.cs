using ConexoesDBODBC.Sybase;
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using 꾈;
using ConexoesDBODBC.Connection;

namespace 꽒
{
    /// <summary>
    /// Runs the deletion at most once per day. Before each run it checks the connection, the
    /// watchdog thread, the rules and the stored control data.
    /// </summary>
    public class OrquestradorExclusaoHistoricoAuditoria
    {
        /// <summary>
        /// Tempo de execução do loop infinito (60 seg.)
        /// </summary>
        private const int TempoEsperaLoop = 1000 * 60;

        /// <summary>
        /// Token para cancelar a Task.
        /// </summary>
        private readonly CancellationTokenSource _cancellationTokenSource;

        /// <summary>
        /// Conexão de Banco de Dados
        /// </summary>
        private readonly MultiConexaoSybase _conexao;

        /// <summary>
        /// Indicará se a tread será executada em Loop Infinito
        /// </summary>
        private readonly bool _loopInfinito;

        /// <summary>
        /// Classe responsável pelas consultas no banco de Dados a fim de realizar a lógica
        /// </summary>
        private readonly RegrasExclusaoHistoricoAuditoria _regrasExclusao;

        /// <summary>
        /// Classe responsável por manipular os dados da tabela de registro (Inserir, atualizar, finalizar, etc...)
        /// </summary>
        private readonly atendimento.Auditoria.ExcluirAuditorias.RepositorioHistoricoParametroExclusao _registroExclusao;

        /// <summary>
        /// Classe responsável por controlar a execução da exclusão.
        /// </summary>
        private readonly ControleExecucaoExclusaoAuditoria _controleExecucao;

        /// <summary>
        /// Thread responsável pelo controle da execução
        /// </summary>
        private Thread _threadControle;

        /// <summary>
        /// classe responsável por guardar e armazenar os parâmetros básicos para o funcionamento da exclusão
        /// </summary>
        private atendimento.Auditoria.ExcluirAuditorias.ExcluirAuditoriaParamNFV _parametros;

        /// <summary>
        /// Classe responsável por armazenar os dados do controle de execução
        /// </summary>
        private atendimento.Auditoria.ExcluirAuditorias.ModelAUHistoricoParametroExclusao _controle;


        /// <summary>
        /// Thread de controle
        /// </summary>
        /// <param name="cancellationTokenSource">Token para cancelar a thread</param>
        /// <param name="conexao">Conexão do Banco de Dados</param>
        /// <param name="loopInfinito">Indica se a thread é de loop infinito</param>
        public OrquestradorExclusaoHistoricoAuditoria(CancellationTokenSource cancellationTokenSource, MultiConexaoSybase conexao = null, bool loopInfinito = true)
        {
            // Debug output is written as soon as it is produced, not held in a buffer.
            Debug.AutoFlush = true;
            _cancellationTokenSource = cancellationTokenSource;
            // With no connection passed in, one is built here from the configured values.
            _conexao = conexao ?? new MultiConexaoSybase(new ConnectionString(global::꽀.FonteDadosServico.NomeConexao(), global::꼻.꼻꼟.꽀(), global::꼻.꼻꼟.꽫(), a.gv.꾔꽀()));
            _loopInfinito = loopInfinito;
            _regrasExclusao = new RegrasExclusaoHistoricoAuditoria(_conexao);
            _registroExclusao = new atendimento.Auditoria.ExcluirAuditorias.RepositorioHistoricoParametroExclusao(_conexao);
            _controleExecucao = new ControleExecucaoExclusaoAuditoria(_cancellationTokenSource, _conexao, _regrasExclusao);
            // The watchdog thread is only created here. VerificarThreadControle starts it on the
            // first pass of the loop.
            _threadControle = _controleExecucao.CriarThread();
        }

        /// <summary>
        /// Abre uma nova conexão com o Banco de Dados
        /// </summary>
        /// <returns></returns>
        private bool AbrirConexao()
        {
            try
            {
                _conexao.Conectar();
                _conexao.IsDataCenter = global::꽀.EventLogServico.DataCenter;
                return true;
            }
            catch (Exception)
            {
                // A failed connect is swallowed here. The loop checks the connection again on its
                // next pass.
                return false;
            }
        }

        /// <summary>
        /// Fecha a conexão com o banco de Dados
        /// </summary>
        /// <returns></returns>
        private bool FecharConexao()
        {
            try
            {
                _conexao.Desconectar();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Método que será executado para thread
        /// </summary>
        public void Executar(object estado)
        {
            // Cancel runs this callback on the thread that calls it, so the connection is closed
            // even while this loop is sleeping.
            _cancellationTokenSource.Token.Register(FinalizarConexao);

            while (!_cancellationTokenSource.Token.IsCancellationRequested)
            {
                try
                {
                    // Cancellation is not seen during this sleep. A stop request can take up to a
                    // minute, and every pass, including one after an error, waits at least this
                    // long.
                    Thread.Sleep(TempoEsperaLoop);

                    //Se a conexão do banco de dados estiver fechada, tenta reabri-la
                    if (!_conexao.IsConexaoAberta())
                    {
                        AbrirConexao();
                    }

                    //Se a thread de controle estiver parada, inicia ou recria a thread.
                    VerificarThreadControle(); 

                    //Se as regras da exclusão não estiverem corretas, não executa
                    if (!_regrasExclusao.VerificarRegras())
                    {
                        continue;
                    }

                    //Inicia o controle de execução
                    _controleExecucao.EmExecucao = true;

                    //Aguarda a regra do TESTE finalizar, caso ela esteja sendo executada
                    while (!_controleExecucao.RegraTesteFinalizada)
                    {
                        // Polls once per second. It ends right away if the watchdog already
                        // finished its check, or else when its current or next tick completes.
                        Thread.Sleep(1000);
                    }
                    global::꽀.EventLogServico.IncluirLog(a.gv.꼾꼠(), Thread.CurrentThread.Name, a.gv.꼾꽍(), a.gv.꼢(), _conexao);

                    //Finaliza o controle de execução
                    _controleExecucao.EmExecucao = false; 

                    //Reinicia a sinalização de cancelamento
                    _controleExecucao.Cancelado = false;

                    //Busca os parâmetros para o funcionamento da exclusão
                    _controle = _registroExclusao.ObterParametroAtual();

                    //Se não houver controle, se a periodicidade for manual, ou se já tiver executado hoje, não executa novamente
                    if ( _controle == null ||
                        (int)_controle.Periodo == 0 || _controle.Data.Date == DateTime.Now.Date)
                    {
                        global::꽀.EventLogServico.IncluirLog(a.gv.꼾꼴(), Thread.CurrentThread.Name, a.gv.꼾꽗(), a.gv.꼢(), _conexao);
                        continue;
                    }

                    //Atribui os dados obtidos para o funcionamento da exclusão    
                    _parametros = new atendimento.Auditoria.ExcluirAuditorias.ExcluirAuditoriaParamNFV();
                    _parametros.DataExecucao = DateTime.MinValue;
                    _parametros.ExcluirAnterioresA = _controle.DataCorte;

                    //Registra o início do processo
                    _registroExclusao.AtualizarPeriodoAtual(_parametros, _cancellationTokenSource.Token, ControlarTempoExecucao);
                    
                    //Executa a exclusão
                    _registroExclusao.ExcluirHistoricoNFReceita(_parametros, _cancellationTokenSource.Token, ControlarTempoExecucao);

                    //Se a exclusão tiver sido cancelada, finaliza o processo
                    if (_controleExecucao.Cancelado || _cancellationTokenSource.IsCancellationRequested)
                    {
                        _registroExclusao.RegistrarExclusao(new atendimento.Auditoria.ExcluirAuditorias.ModelHistoricoNFReceitaAutoExcluir()
                        {
                            Sequencial = _controle.Sequencial,
                            DataHora = DateTime.MinValue,
                            DataFinal = _parametros.ExcluirAnterioresA,
                            Quantidade = _parametros.Quantidade
                        });
                        continue;
                    }

                    global::꽀.EventLogServico.IncluirLog(a.gv.꼾꽮(), Thread.CurrentThread.Name, a.gv.꼾꽣(), a.gv.꼢(), _conexao);

                    //Finaliza o processo com sucesso
                    _registroExclusao.RegistrarExclusao(new atendimento.Auditoria.ExcluirAuditorias.ModelHistoricoNFReceitaAutoExcluir()
                    {
                        Sequencial = _controle.Sequencial,
                        DataHora = DateTime.MinValue,
                        DataFinal = _parametros.ExcluirAnterioresA,
                        Quantidade = _parametros.Quantidade
                    });
                }
                catch (OperationCanceledException)
                {
                    // A cancellation is logged and then falls through to the single-run check
                    // below.
                    global::꽀.EventLogServico.IncluirLog(a.gv.꼾꽃(), Thread.CurrentThread.Name, a.gv.꾔꼴(), a.gv.꼢(), _conexao);
                }
                catch (Exception e)
                {
                    //Erro fora de controle
                    FinalizarComErro(e);
                    // After any other error, the loop tries again on its next pass.
                    continue;
                }

                // Reached only after a successful run or an OperationCanceledException. The
                // continue paths skip it, so with _loopInfinito false the loop keeps going until
                // one of those happens or the token is cancelled.
                if (!_loopInfinito)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Fecha a conexão quando o token for cancelado
        /// </summary>
        private void FinalizarConexao()
        {
            // Runs inside Cancel. Exceptions are swallowed so they do not escape from the Cancel
            // call.
            try
            {
                if (!_conexao.IsConexaoAberta())
                {
                    AbrirConexao();
                }

                if (_conexao.IsConexaoAberta())
                {
                    FecharConexao();
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Método responsável pelo controle de tempo de execução da exclusão
        /// </summary>
        /// <param name="milisegundos">Milisegundos da execução</param>
        /// <returns></returns>
        private bool ControlarTempoExecucao(int milisegundos)
        {
            // Returning false tells the caller to stop. The cancel is logged once per call that
            // sees it.
            if (_controleExecucao.Cancelado || _cancellationTokenSource.IsCancellationRequested)
            {
                global::꽀.EventLogServico.IncluirLog(a.gv.꼾꽃(), Thread.CurrentThread.Name, a.gv.꼾꽦(), a.gv.꼢(), _conexao);
                return false;
            }

            // Adds the elapsed milliseconds to the running total. For example, 1500 added to 3000
            // gives 4500.
            _parametros.Quantidade = _parametros.Quantidade + milisegundos;

            return true;
        }

        /// <summary>
        /// Verifica se a thread de controle está sendo executada.
        /// Caso não esteja, inicia ou recria uma nova thread e inicia ela.
        /// </summary>
        private void VerificarThreadControle()
        {
            // ThreadState is a set of flags. A sleeping watchdog reports WaitSleepJoin, not
            // Running, so this branch is entered on most passes and only the two checks below
            // change anything.
            if (_threadControle.ThreadState != System.Threading.ThreadState.Running)
            {
                if (_threadControle.ThreadState == System.Threading.ThreadState.Unstarted)
                {
                    _threadControle.Start();
                }
                if (_threadControle.ThreadState == System.Threading.ThreadState.Stopped)
                {
                    // A stopped thread cannot be restarted, so a new one is created from the same
                    // watchdog object.
                    _threadControle = _controleExecucao.CriarThread();
                    _threadControle.Start();
                }
            }
        }

        /// <summary>
        /// Finaliza a tarefa com erro, caso tenha ocorrido algum erro não controlado, para executar novamente
        /// </summary>
        /// <param name="e">Exceção</param>
        private void FinalizarComErro(Exception e)
        {
            try
            {
                global::꽀.EventLogServico.IncluirLog(a.gv.꾔꽣() + Environment.NewLine + e.Message + Environment.NewLine + e.StackTrace, Thread.CurrentThread.Name, a.gv.꾔꽃(), a.gv.꼢(), _conexao);
                // The exception is stored on the control data before that data is saved.
                _controle.Excecao = e;
                _registroExclusao.EnviarNotificacao(_controle);
            }
            catch { }

        }
    }
}
