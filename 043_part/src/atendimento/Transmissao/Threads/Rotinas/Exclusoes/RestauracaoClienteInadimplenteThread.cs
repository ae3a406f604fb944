/*
 * Runs a background loop that, after a one-minute sleep on each pass, checks whether the schedule
 * allows work, picks the next client restoration job by status and restores each client returned
 * as pending, logging progress per client. A monitor thread built by MonitorAgendamento is kept
 * alive by the loop. The two coordinate through its waiting, paused and current-job flags, so the
 * monitor can ask the loop to pause between clients. Restoration work runs inside a transaction on
 * the exclusions connection, which is committed on success and rolled back on pause, cancellation
 * or error. Job status is saved at start, at finish, on error and when cancellation stops the
 * agent mid-run.
 */
using Newtonsoft.Json;
using atendimento.Transmissao.Threads.Empresas.Exclusoes.Domain.Entities;
using atendimento.Transmissao.Threads.Empresas.Exclusoes.Models;
using atendimento.Transmissao.Threads.Empresas.Exclusoes.Persistence.Repositories;
using ConexoesDBODBC.Connection;
using ConexoesDBODBC.Sybase;
using Platform;
using System;
using System.Diagnostics;
using System.Threading;

namespace atendimento.Transmissao.Threads.Rotinas.Exclusoes
{
    public class RestauracaoClienteInadimplenteThread
    {
        private const int IntervaloVerificacao = 60000; // 1 minuto
        private readonly CancellationTokenSource _cancellationTokenSource;
        private readonly MultiConexaoSybase _conexao;
        /// <summary>
        /// Separate connection to the exclusions database; the transaction opened in Executar is
        /// begun, committed and rolled back only on this connection.
        /// </summary>
        private readonly MultiConexaoSybase _conexaoExclusoes;
        private readonly bool _executarContinuamente;
        private readonly AgendamentoRestauracaoRepository _agendamentoRepository;
        private readonly ClienteInadimplenteRepository _clienteInadimplenteRepository;
        private readonly RestauracaoRepository _restauracaoRepository;
        private readonly HistoricoExclusaoRepository _historicoExclusaoRepository;
        private readonly RestauradorCliente _restauradorCliente;
        private readonly MonitorAgendamento _monitorAgendamento;
        /// <summary>
        /// Not readonly because VerificarThreadMonitor replaces it once the previous thread has
        /// stopped, since a stopped Thread cannot be started again.
        /// </summary>
        private Thread _threadMonitor;
        /// <summary>
        /// Shared with AoCancelar, which runs from the cancellation callback rather than the loop,
        /// so it sees whichever job the loop last loaded.
        /// </summary>
        private RestauracaoCliente _restauracaoAtual;

        /// <summary>
        /// Null connections are replaced by new ones built from the service data source, one for
        /// the Atendimento database and one for the Exclusoes database; nothing connects here, and
        /// the monitor thread is created but not started.
        /// </summary>
        public RestauracaoClienteInadimplenteThread(CancellationTokenSource cancellationTokenSource, MultiConexaoSybase conexaoValeTransporte = null, bool executarContinuamente = true, MultiConexaoSybase conexaoExclusoes = null)
        {
            Debug.AutoFlush = true;

            _cancellationTokenSource = cancellationTokenSource;
            _conexao = conexaoValeTransporte ?? new MultiConexaoSybase(new ConnectionString(global::꽀.FonteDadosServico.NomeConexao(), global::꼻.꼻꼟.꽀(), global::꼻.꼻꼟.꽫(), Resources.Atendimento.BancoAtendimento));
            _conexaoExclusoes = conexaoExclusoes ?? new MultiConexaoSybase(new ConnectionString(global::꽀.FonteDadosServico.NomeConexao(), global::꼻.꼻꼟.꽀(), global::꼻.꼻꼟.꽫(), Resources.Atendimento.BancoExclusoes));
            _executarContinuamente = executarContinuamente;
            _agendamentoRepository = new AgendamentoRestauracaoRepository(_conexao);
            _clienteInadimplenteRepository = new ClienteInadimplenteRepository(_conexao);
            _restauracaoRepository = new RestauracaoRepository(_conexao);
            _historicoExclusaoRepository = new HistoricoExclusaoRepository(_conexaoExclusoes);
            _restauradorCliente = new RestauradorCliente(_conexao);
            _monitorAgendamento = new MonitorAgendamento(_cancellationTokenSource, _conexao, _agendamentoRepository, _restauracaoRepository);
            _threadMonitor = _monitorAgendamento.CriarThread();
        }

        /// <summary>
        /// Opens the main connection first, so if it throws the exclusions connection is never
        /// attempted; any exception is swallowed and reported only as false.
        /// </summary>
        private bool Conectar()
        {
            try
            {
                _conexao.Conectar();
                _conexao.IsDataCenter = global::꽀.EventLogServico.DataCenter;
                _conexaoExclusoes.Conectar();
                _conexaoExclusoes.IsDataCenter = global::꽀.EventLogServico.DataCenter;
                return true;
            }
            catch (Exception)
            {
            }

            return false;
        }

        /// <summary>
        /// Same pattern as Conectar: a failure closing the first connection skips the second and
        /// yields false.
        /// </summary>
        private bool Desconectar()
        {
            try
            {
                _conexao.Desconectar();
                _conexaoExclusoes.Desconectar();
                return true;
            }
            catch (Exception)
            {
            }

            return false;
        }

        /// <summary>
        /// The argument is cast to 꽷.ThreadNameRegistry, so any other type throws before the loop
        /// starts; the current thread id is registered under the monitor thread's name.
        /// </summary>
        public void Executar(object rotina)
        {
            // CancellationToken.Register runs AoCancelar when the token is cancelled, or
            // immediately if it already is.
            _cancellationTokenSource.Token.Register(AoCancelar);

            int code = 꽷.ThreadNameRegistry.GetCurrentThreadId();
            ((꽷.ThreadNameRegistry)rotina).TryRegister(code, _threadMonitor.Name);

            while (!_cancellationTokenSource.Token.IsCancellationRequested)
            {
                var emTransacao = false;

                try
                {
                    // Thread.Sleep is not interrupted by cancellation, so a shutdown can wait up
                    // to a full interval before the loop condition sees it.
                    System.Threading.Thread.Sleep(IntervaloVerificacao);

                    // Only the main connection is tested, but Conectar reopens both.
                    if (!_conexao.IsConexaoAberta())
                    {
                        Conectar();
                    }

                    VerificarThreadMonitor();

                    if (!_agendamentoRepository.PodeExecutar(DateTime.Now))
                        continue;

                    // Handshake with the monitor: mark it waiting, clear its job, then poll each
                    // second until it reports ready; this wait has no timeout and ignores
                    // cancellation.
                    _monitorAgendamento.DefinirAguardando(true);
                    _monitorAgendamento.DefinirRestauracao(null);
                    while (!_monitorAgendamento.EstaPronto())
                        System.Threading.Thread.Sleep(1000);

                    _restauracaoAtual = ObterProximaRestauracao();

                    if (_restauracaoAtual == null)
                        continue;

                    global::꽀.EventLogServico.IncluirLog(string.Format(Resources.Atendimento.RestauracaoClienteIniciada, _restauracaoAtual.Nome), Thread.CurrentThread.Name, Resources.Atendimento.OrigemInicioRestauracao, Resources.Atendimento.RotinaRestauracaoClienteInadimplente, _conexao);
                    // The job is saved as EmAndamento before any client is touched, so an
                    // interrupted run is found again by ObterProximaRestauracao.
                    _restauracaoAtual.DataInicio = DateTime.Now;
                    _restauracaoAtual.Situacao = SituacaoExclusao.EmAndamento;
                    _restauracaoRepository.Atualizar(_restauracaoAtual);
                    // The monitor receives the job and is told to resume only after the status is
                    // saved.
                    _monitorAgendamento.DefinirRestauracao(_restauracaoAtual);
                    _monitorAgendamento.DefinirAguardando(false);
                    _monitorAgendamento.DefinirPausado(false);

                    var lstExclusoes = _clienteInadimplenteRepository.ObterClientesParaRestaurar();

                    // The returned flag controls the history entries, the commit and every
                    // rollback; if no transaction starts, restoration still goes ahead without
                    // one.
                    emTransacao = _conexaoExclusoes.BeginTransaction();
                    if (emTransacao)
                    {
                        _historicoExclusaoRepository.Registrar(_restauracaoAtual.Nome, Resources.Atendimento.InicioTransacaoRestauracao);
                    }

                    var porcentagem = 0.0;
                    for (var index = 0; index < lstExclusoes.Count; index++)
                    {
                        var exclusao = lstExclusoes[index];
                        // Checked before each client, so a pause or cancellation takes effect
                        // between clients, never during one.
                        if (_monitorAgendamento.DevePausar() || _cancellationTokenSource.IsCancellationRequested)
                            break;

                        // With 4 clients, index 0 gives 25.0 and index 3 gives 100.0; with an
                        // empty list the loop is skipped and the job goes straight to finished.
                        porcentagem = (index + 1) / (double)lstExclusoes.Count * 100;
                        global::꽀.EventLogServico.IncluirLog(string.Format(Resources.Atendimento.ProgressoRestauracaoCliente, porcentagem, exclusao.ObterDescricao()), Thread.CurrentThread.Name, Resources.Atendimento.OrigemProgressoRestauracao, Resources.Atendimento.RotinaRestauracaoClienteInadimplente, _conexao);

                        // If this throws OperationCanceledException, the first catch rolls back
                        // without marking the job as an error.
                        _restauradorCliente.Restaurar(_restauracaoAtual, exclusao, _cancellationTokenSource.Token);

                        global::꽀.EventLogServico.IncluirLog(exclusao.ObterDescricao() + Resources.Atendimento.ClienteRestauradoComSucesso, Thread.CurrentThread.Name, Resources.Atendimento.OrigemClienteRestaurado, Resources.Atendimento.RotinaRestauracaoClienteInadimplente, _conexao);
                    }

                    // The job keeps its saved status, so the next pass can select it again and the
                    // client list is fetched anew.
                    if (_monitorAgendamento.DevePausar() || _cancellationTokenSource.IsCancellationRequested)
                    {
                        if (emTransacao)
                        {
                            _conexaoExclusoes.RollbackTransaction();
                        }

                        continue;
                    }

                    if (emTransacao)
                    {
                        // The end marker is written before the commit so it belongs to the same
                        // transaction as the start marker.
                        _historicoExclusaoRepository.Registrar(_restauracaoAtual.Nome, Resources.Atendimento.FimTransacaoRestauracao);
                        _conexaoExclusoes.CommitTransaction();
                    }

                    _restauracaoAtual.DataFim = DateTime.Now;
                    _restauracaoAtual.Situacao = SituacaoExclusao.Excluida;
                    _restauracaoRepository.Atualizar(_restauracaoAtual);

                    global::꽀.EventLogServico.IncluirLog(string.Format(Resources.Atendimento.RestauracaoFinalizada, _restauracaoAtual.Nome), Thread.CurrentThread.Name, Resources.Atendimento.OrigemFimRestauracao, Resources.Atendimento.RotinaRestauracaoClienteInadimplente, _conexao);
                }
                catch (OperationCanceledException)
                {
                    // Rollback failures are swallowed so the loop survives; cancellation does not
                    // set the error status.
                    if (emTransacao)
                    {
                        try
                        {
                            _conexaoExclusoes.RollbackTransaction();
                        }
                        catch (Exception) { }
                    }
                }
                catch (Exception ex)
                {
                    if (emTransacao)
                    {
                        try
                        {
                            _conexaoExclusoes.RollbackTransaction();
                        }
                        catch (Exception) { }
                    }

                    // A failure caused by shutdown closing the connections leaves the job paused.
                    if (!_cancellationTokenSource.IsCancellationRequested)
                        EmitirExcecao(_restauracaoAtual, ex);
                    continue;
                }

                // Only passes that reach the end get here; each continue path, including the
                // general exception path, goes round again even in single-run mode.
                if (!_executarContinuamente)
                    break;
            }
        }

        /// <summary>
        /// Acts only when the current job is saved as EmAndamento, marking it PausadoAgenteParado
        /// so it ranks second when the next job is chosen, then closes both connections; all
        /// exceptions are swallowed.
        /// </summary>
        private void AoCancelar()
        {
            try
            {
                if (_restauracaoAtual.Situacao != SituacaoExclusao.EmAndamento)
                    return;

                if (!_conexao.IsConexaoAberta())
                {
                    Conectar();
                }

                _restauracaoAtual.Situacao = SituacaoExclusao.PausadoAgenteParado;
                _restauracaoRepository.Atualizar(_restauracaoAtual);

                if (_conexao.IsConexaoAberta())
                {
                    Desconectar();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Running needs nothing, Unstarted is started and Stopped is replaced by a fresh thread;
        /// any other reported state is left alone.
        /// </summary>
        private void VerificarThreadMonitor()
        {
            if (_threadMonitor.ThreadState == System.Threading.ThreadState.Running)
                return;

            if (_threadMonitor.ThreadState == System.Threading.ThreadState.Unstarted)
            {
                _threadMonitor.Start();
            }

            if (_threadMonitor.ThreadState == System.Threading.ThreadState.Stopped)
            {
                _threadMonitor = _monitorAgendamento.CriarThread();
                _threadMonitor.Start();
            }
        }

        /// <summary>
        /// Resumes interrupted work before new work. The order is PausadoAgendamento, then
        /// PausadoAgenteParado, then EmAndamento, then Aguardando, and the first non-null result
        /// wins. For example, a job paused by the schedule is taken before a waiting one.
        /// </summary>
        private RestauracaoCliente ObterProximaRestauracao()
        {
            return _restauracaoRepository.ObterPorSituacao(SituacaoExclusao.PausadoAgendamento)
                ?? _restauracaoRepository.ObterPorSituacao(SituacaoExclusao.PausadoAgenteParado)
                ?? _restauracaoRepository.ObterPorSituacao(SituacaoExclusao.EmAndamento)
                ?? _restauracaoRepository.ObterPorSituacao(SituacaoExclusao.Aguardando);
        }

        /// <summary>
        /// Marks the job as Erro with the exception message and saves it. It records the full
        /// exception through RegistrarErro only when AplicarChavesTimeoutErroAlertaEmail returns
        /// false. The log entry is written even without a job, with a null name, and any failure
        /// here is swallowed.
        /// </summary>
        private void EmitirExcecao(RestauracaoCliente exclusaoEmpresa, Exception ex)
        {
            try
            {
                if (exclusaoEmpresa != null)
                {
                    exclusaoEmpresa.Situacao = SituacaoExclusao.Erro;
                    exclusaoEmpresa.MensagemErro = ex.Message;
                    _restauracaoRepository.Atualizar(exclusaoEmpresa);
                    if (!ex.AplicarChavesTimeoutErroAlertaEmail())
                    {
                        exclusaoEmpresa.Excecao = ex;
                        _restauracaoRepository.RegistrarErro(exclusaoEmpresa);
                    }
                }

                global::꽀.EventLogServico.IncluirLog(string.Format(Resources.Atendimento.ErroRestauracao, exclusaoEmpresa?.Nome, Environment.NewLine, ex.Message, Environment.NewLine, ex.StackTrace), Thread.CurrentThread.Name, Resources.Atendimento.OrigemErroRestauracao, Resources.Atendimento.RotinaRestauracaoClienteInadimplente, _conexao);
            }
            catch { }
        }
    }
}
