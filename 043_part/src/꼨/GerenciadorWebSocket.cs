/*
 * Keeps one WebSocket client connection alive for a list of message handlers, parsing each
 * incoming JSON message as T. Executar runs one cycle at a time. Under a lock it decides whether a
 * start is allowed, then rebuilds the database connection, context, service and client on a pool
 * thread. It then connects and runs a receive loop alongside a delayed send of the handlers'
 * opening messages and responses. Failures end in ReiniciarAposAsync, which closes everything,
 * waits a backoff and calls Executar again, while PararAsync cancels any wait and runs a single
 * shutdown that completes _tcsParado. The _parando flag, _status and the serialized FecharAsync
 * shared by both paths keep restarts and shutdown from overlapping.
 */
using System;
using System.IO;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace 꼨
{
    // Gerencia a conexão WebSocket: conecta, despacha mensagens aos manipuladores e reconecta automaticamente.
    public class GerenciadorWebSocket<T> where T : 꽒.MensagemWebSocketBase
    {
        /// <summary>
        /// Backoff used while fewer than MaximoTentativas consecutive failures have been counted:
        /// 60000 ms is one minute.
        /// </summary>
        private const int AtrasoReconexaoMs = 60000;
        private const int AtrasoReconexaoMaximoMs = 1800000;  // 1800 segundos = máximo de 30 min entre tentativas
        /// <summary>
        /// Pause after connecting before the opening messages go out.
        /// </summary>
        private const int AtrasoEnvioInicialMs = 2000;
        /// <summary>
        /// Number of failed cycles that get the short delay; with 3, attempts counted 0, 1 and 2
        /// wait one minute and the fourth onward waits thirty.
        /// </summary>
        private const int MaximoTentativas = 3;
        /// <summary>
        /// Upper bound for the graceful close handshake before the client is aborted instead.
        /// </summary>
        private const int TempoFechamentoMs = 5000;
        public const int TempoRecepcaoMs = 15000;

        // ---------- Config ----------
        private 꽒.IFabricaConfiguracaoWebSocket _fabrica;
        /// <summary>
        /// Rebuilt on every start from the database connection and read later by ConectarAsync and
        /// response building.
        /// </summary>
        private 꽒.IConfiguracaoWebSocket _contexto;
        private 꽒.IFabricaClienteWebSocket _fabricaCliente;
        private 꽒.IValidadorConexaoWebSocket _servico;

        /// <summary>
        /// Source for TokenConexao; replaced on each start and cancelled by FecharAsync, which ends
        /// the pending connect, receives and sends.
        /// </summary>
        private CancellationTokenSource _ctsConexao;
        private CancellationToken _tokenConexao;

        /// <summary>
        /// Current client; set to null whenever it is closed or replaced, so senders see null
        /// instead of a disposed instance.
        /// </summary>
        private System.Net.WebSockets.Managed.ClientWebSocket _cliente;

        protected ConexoesDBODBC.Sybase.MultiConexaoSybase conexao;

        protected System.Collections.Generic.List<IManipuladorMensagensWebSocket> manipuladores;

        // Status do gerenciador
        private atendimento.Transmissao.WebSocket.WebSocketManagerStatus _status;

        // Flags de ciclo
        private volatile bool _parando;

        // Controle de reconexão e estado
        private int _tentativas;

        /// <summary>
        /// Captured once from _ctsEncerramento so the restart delay can still observe it after the
        /// source is disposed at shutdown.
        /// </summary>
        private readonly CancellationToken _tokenEncerramento;

        /// <summary>
        /// Used with Interlocked as a 0/1 flag so only the first stop request runs the shutdown.
        /// </summary>
        private int _encerrado;

        /// <summary>
        /// Set under _trava in Executar and read by AguardarMonitorAsync during shutdown; volatile
        /// so that read sees the latest start.
        /// </summary>
        private volatile Task _tarefaMonitor;

        /// <summary>
        /// Last logged generic error message; an error repeating it is not logged again, which
        /// keeps a retry loop from flooding the log.
        /// </summary>
        private string _ultimoErro = a.gv.꽵();

        /// <summary>
        /// Allows one FecharAsync at a time, since a restart and a shutdown can both close the
        /// connection.
        /// </summary>
        private readonly SemaphoreSlim _semaforoFechamento = new SemaphoreSlim(1, 1);
        private readonly CancellationTokenSource _ctsEncerramento = new CancellationTokenSource();
        /// <summary>
        /// Completed once shutdown finishes; continuations run asynchronously so awaiting callers
        /// do not resume inline inside EncerrarAsync.
        /// </summary>
        private readonly TaskCompletionSource<bool> _tcsParado = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
        /// <summary>
        /// Guards the start decision in Executar and the setting of _parando, so a stop cannot slip
        /// between the check and the start.
        /// </summary>
        private readonly object _trava = new object();

        private 꽒.IConfiguracaoWebSocket Contexto { get { return _contexto; } set { _contexto = value; } }

        private 꽒.IFabricaClienteWebSocket FabricaCliente { get { return _fabricaCliente; } set { _fabricaCliente = value; } }

        private 꽒.IValidadorConexaoWebSocket Servico { get { return _servico; } set { _servico = value; } }

        private CancellationTokenSource CtsConexao { get { return _ctsConexao; } set { _ctsConexao = value; } }

        private CancellationToken TokenConexao { get { return _tokenConexao; } set { _tokenConexao = value; } }

        private System.Net.WebSockets.Managed.ClientWebSocket Cliente { get { return _cliente; } set { _cliente = value; } }

        // Construtor
        public GerenciadorWebSocket(System.Collections.Generic.List<IManipuladorMensagensWebSocket> manipuladores, 꽒.IFabricaConfiguracaoWebSocket fabrica, 꽒.IFabricaClienteWebSocket fabricaCliente, 꽒.IValidadorConexaoWebSocket servico)
        {
            // The list is kept by reference; its order decides which handler wins when several
            // match an incoming message.
            this.manipuladores = manipuladores;
            _fabrica = fabrica;
            FabricaCliente = fabricaCliente;
            Servico = servico;
            // Token taken now while the source is alive.
            _tokenEncerramento = _ctsEncerramento.Token;
        }

        #region Host

        // Ciclo principal com reconexão automática
        public async void Executar()
        {
            // Executar is async void, so every failure must be handled here; an unhandled one
            // would not reach any caller.
            try
            {
                Task tarefa;
                lock (_trava)
                {
                    // Returns quietly when stopping or when a cycle is already running, which
                    // blocks a second concurrent start.
                    if (!PodeIniciar())
                        return;

                    // Only the first synchronous part runs under the lock; the rebuild itself runs
                    // on a pool thread and is awaited outside it.
                    tarefa = IniciarMonitoramentoAsync();
                    _tarefaMonitor = tarefa;
                }

                await tarefa;

                // A stop requested during the rebuild would otherwise connect a client that
                // nothing will close.
                if (_parando)
                {
                    await FecharAsync();
                    return;
                }

                await ConectarAsync();
            }
            catch (꽒.ExcecaoConexaoRecusada ex)
            {
                // A refused connection is treated as final: the manager stops instead of retrying.
                global::꽀.EventLogServico.IncluirLog(string.Concat(_fabrica.꽀(), a.gv.꼻꾕(), ex.Message), Thread.CurrentThread.Name, a.gv.꽡꽉(), a.gv.꼣(), conexao);
                await PararAsync();
            }
            catch (꽒.ExcecaoFalhaWebSocket ex)
            {
                global::꽀.EventLogServico.IncluirLog(string.Concat(a.gv.꽡꼷(), _fabrica.꽀(), a.gv.꼻꽊(), ex.Message), Thread.CurrentThread.Name, a.gv.꽡꼼(), a.gv.꼣(), conexao);
                // Fixed five-minute wait, unlike the growing backoff of the general case.
                await AguardarReconexaoFalhaAsync();
            }
            catch (Exception ex)
            {
                // Errors caused by shutdown tearing the connection down are not logged or retried.
                if (_parando)
                    return;

                if (!_ultimoErro.Equals(ex.Message))
                {
                    _ultimoErro = ex.Message;
                    global::꽀.EventLogServico.IncluirLog(string.Concat(a.gv.꽡꼷(), _fabrica.꽀(), a.gv.꼻꽊(), ex.Message), Thread.CurrentThread.Name, a.gv.꽡꽚(), a.gv.꼣(), conexao);
                }

                // The restart is already scheduled when this returns, so the count only affects
                // the next failure's delay, and a successful connect resets it to zero.
                await AguardarReconexaoAsync();
                _tentativas = _tentativas + 1;
            }
        }

        private async Task PararAsync()
        {
            // Later or concurrent callers skip the work and just wait for the first shutdown to
            // finish.
            if (Interlocked.Exchange(ref _encerrado, 1) == 1)
            {
                await _tcsParado.Task.ConfigureAwait(false);
                return;
            }

            lock (_trava)
            {
                _parando = true;
            }

            // Cancelling interrupts a restart delay in progress so shutdown does not wait up to
            // thirty minutes.
            _ctsEncerramento.Cancel();
            await Task.Run(new Func<Task>(ExecutarEncerramento)).ConfigureAwait(false);
        }

        private async Task EncerrarAsync()
        {
            try
            {
                // Lets a rebuild in progress finish first, so its new client and database
                // connection get closed too.
                await AguardarMonitorAsync().ConfigureAwait(false);
                await FecharAsync().ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                global::꽀.EventLogServico.IncluirLog(string.Concat(_fabrica.꽀(), a.gv.꽡꼸(), ex.Message), Thread.CurrentThread.Name, a.gv.꽡꾆(), a.gv.꼢(), null);
            }
            finally
            {
                // The finally block marks the manager Stopped and releases waiters even if waiting
                // or closing failed; Stopped also makes PodeIniciar refuse any further start.
                _status = atendimento.Transmissao.WebSocket.WebSocketManagerStatus.Stopped;
                _ctsEncerramento.Dispose();
                _tcsParado.TrySetResult(true);
                global::꽀.EventLogServico.IncluirLog(string.Concat(_fabrica.꽀(), a.gv.꽡꽁()), Thread.CurrentThread.Name, a.gv.꽡꽳(), a.gv.꽆꽊(), null);
            }
        }

        private async Task AguardarMonitorAsync()
        {
            var tarefa = _tarefaMonitor;
            if (tarefa == null)
                return;

            // WhenAny waits for completion without rethrowing the monitor task's fault, which
            // Executar already handled.
            await Task.WhenAny(tarefa).ConfigureAwait(false);
        }

        /// <summary>
        /// Example: with _tentativas at 2 the wait is 60000 ms; at 3 or more it becomes 1800000 ms.
        /// </summary>
        private async Task AguardarReconexaoAsync()
        {
            if (_tentativas < MaximoTentativas)
                await ReiniciarAposAsync(AtrasoReconexaoMs);
            else
                await ReiniciarAposAsync(AtrasoReconexaoMaximoMs);
        }

        private async Task AguardarReconexaoFalhaAsync()
        {
            await ReiniciarAposAsync(300000);
        }

        /// <summary>
        /// _parando is checked before closing, after closing and after the delay, so a stop
        /// arriving at any of these points ends the cycle.
        /// </summary>
        private async Task ReiniciarAposAsync(int atrasoMs)
        {
            if (_parando)
                return;

            // Restarting is one of the two states PodeIniciar accepts, so the Executar call below
            // is allowed.
            _status = atendimento.Transmissao.WebSocket.WebSocketManagerStatus.Restarting;
            await FecharAsync().ConfigureAwait(false);

            if (_parando)
                return;

            try
            {
                // Cancellation is swallowed; the _parando check after it decides whether to
                // continue.
                await Task.Delay(atrasoMs, _tokenEncerramento).ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
            }

            if (_parando)
                return;

            // Starts a new cycle; it runs until its first await and then returns here.
            Executar();
        }

        private bool PodeIniciar()
        {
            // Starts are allowed from the default status or Restarting; Running and Stopped both
            // refuse.
            return !_parando && (_status == default(atendimento.Transmissao.WebSocket.WebSocketManagerStatus) || _status == atendimento.Transmissao.WebSocket.WebSocketManagerStatus.Restarting);
        }

        private async Task IniciarMonitoramentoAsync()
        {
            // The previous connection token is cancelled before it is replaced, so leftover loops
            // from the old cycle stop.
            Cancelar(CtsConexao);
            CtsConexao?.Dispose();
            CtsConexao = new CancellationTokenSource();
            TokenConexao = CtsConexao.Token;
            await Task.Run(new Action(Reiniciar));
        }

        #endregion

        #region Conexão

        /// <summary>
        /// Any existing database connection is disconnected before a new one is opened, so each
        /// cycle holds one.
        /// </summary>
        protected virtual void ConectarBanco()
        {
            if (conexao != null)
                conexao.Desconectar();

            conexao = new ConexoesDBODBC.Sybase.MultiConexaoSybase();
            conexao.IsDataCenter = global::꽀.EventLogServico.DataCenter;
            conexao.Conectar(global::꽀.FonteDadosServico.NomeConexao(), global::꼻.꼻꼟.꽀(), global::꼻.꼻꼟.꽫(), a.gv.꼺꽯());
        }

        private void CriarContexto()
        {
            // Must follow ConectarBanco because it is given the new connection.
            Contexto = _fabrica.꽀(conexao);
        }

        private void ConfigurarServico()
        {
            Servico.꽀(Contexto, conexao);
        }

        /// <summary>
        /// The field is cleared before the old client is aborted, so no other code picks up an
        /// instance being disposed.
        /// </summary>
        private void CriarCliente()
        {
            var anterior = Cliente;
            if (anterior != null)
            {
                Cliente = null;
                global::꽀.EventLogServico.IncluirLog(_fabrica.꽀() + a.gv.꼺꽻(), Thread.CurrentThread.Name, a.gv.꼺꽥(), a.gv.꼢(), null);
                Abortar(anterior);
            }

            Cliente = FabricaCliente.꽀(Contexto);
        }

        /// <summary>
        /// Order matters: each step uses what the previous one created, from database connection to
        /// context to service to client.
        /// </summary>
        private void Reiniciar()
        {
            ConectarBanco();
            CriarContexto();
            ConfigurarServico();
            CriarCliente();
        }

        #endregion

        #region connect / receive / send

        private async Task ConectarAsync()
        {
            var cliente = Cliente;
            // The client may already have been cleared by a concurrent close.
            if (cliente == null)
                return;

            var wsUri = Contexto.꼵();
            global::꽀.EventLogServico.IncluirLog(string.Format(a.gv.꽡꽛(), _fabrica.꽀(), wsUri), Thread.CurrentThread.Name, a.gv.꽡꽑(), a.gv.꽆꽊(), conexao);

            await cliente.ConnectAsync(wsUri, TokenConexao);

            // Running means PodeIniciar refuses new starts until a failure sets Restarting again.
            _status = atendimento.Transmissao.WebSocket.WebSocketManagerStatus.Running;
            _tentativas = 0;
            global::꽀.EventLogServico.IncluirLog(string.Concat(a.gv.꽡꽂(), _fabrica.꽀(), a.gv.꽡꾄()), Thread.CurrentThread.Name, a.gv.꽡꼬(), a.gv.꽆꽊(), conexao);

            // Only handlers whose 꾈 check returns true receive the client and connection token.
            IniciarManipuladores(cliente);

            // Espera os loops finalizarem
            Task.WaitAll(new[] { ReceberAsync(cliente), IniciarEnvioAsync() });
        }

        private async Task IniciarEnvioAsync()
        {
            try
            {
                // After the 2000 ms delay, opening messages are sent before handler responses; a
                // cancellation of the connection token here ends up in the catch below and is
                // logged.
                await Task.Delay(AtrasoEnvioInicialMs, TokenConexao).ContinueWith<Task>(AposAtrasoEnvioAsync, TokenConexao);
            }
            catch (Exception ex)
            {
                global::꽀.EventLogServico.IncluirLog(string.Concat(a.gv.꽡꼞(), _fabrica.꽀(), a.gv.꼻꽊(), ex.Message), Thread.CurrentThread.Name, a.gv.꽡꼢(), a.gv.꼣(), conexao);
            }
        }

        private async Task AposAtrasoEnvioAsync(Task anterior)
        {
            await EnviarMensagensIniciaisAsync();
            await EnviarRespostasAsync();
        }

        /// <summary>
        /// Handlers of type 꽇.꽇꼾 supply a pair sent in order; any other handler supplies one
        /// message, skipped when null or empty.
        /// </summary>
        private async Task EnviarMensagensIniciaisAsync()
        {
            foreach (var manipulador in manipuladores)
            {
                var duplo = manipulador as 꽇.꽇꼾;
                if (duplo != null)
                {
                    var (primeira, segunda) = duplo.꽇();
                    await EnviarTextoAsync(primeira);
                    await EnviarTextoAsync(segunda);
                }
                else
                {
                    var mensagem = manipulador.꽒();
                    if (!string.IsNullOrEmpty(mensagem))
                        await EnviarTextoAsync(mensagem);
                }
            }
        }

        private async Task EnviarRespostasAsync()
        {
            foreach (var manipulador in manipuladores)
            {
                await EnviarRespostaManipuladorAsync(manipulador);
            }
        }

        private void IniciarManipuladores(System.Net.WebSockets.Managed.ClientWebSocket cliente)
        {
            foreach (var manipulador in manipuladores)
            {
                if (manipulador.꾈())
                    manipulador.꽀(conexao, cliente, TokenConexao);
            }
        }

        private async Task EnviarRespostaManipuladorAsync(IManipuladorMensagensWebSocket manipulador)
        {
            // An empty response means nothing to send.
            var resposta = manipulador.꽀(Contexto, conexao);
            if (string.IsNullOrEmpty(resposta))
                return;

            await EnviarTextoAsync(resposta);
        }

        /// <summary>
        /// Wraps the content in a 꽒.MensagemConfirmacao serialized as JSON before sending.
        /// </summary>
        private async Task EnviarRetornoAsync(string conteudo)
        {
            if (string.IsNullOrEmpty(conteudo))
                return;

            var resposta = JsonConvert.SerializeObject(new 꽒.MensagemConfirmacao(conteudo));
            if (string.IsNullOrEmpty(resposta))
                return;

            await EnviarTextoAsync(resposta);
        }

        /// <summary>
        /// Messages are dropped without error when there is no client or it is not Open; each is
        /// sent as one complete UTF-8 text frame.
        /// </summary>
        private Task EnviarTextoAsync(string mensagem)
        {
            var cliente = Cliente;
            if (cliente == null || cliente.State != WebSocketState.Open)
                return Task.CompletedTask;

            return cliente.SendAsync(ParaSegmento(mensagem), WebSocketMessageType.Text, true, TokenConexao);
        }

        private ArraySegment<byte> ParaSegmento(string mensagem)
        {
            return new ArraySegment<byte>(Encoding.UTF8.GetBytes(mensagem));
        }

        private async Task ReceberAsync(System.Net.WebSockets.Managed.ClientWebSocket cliente)
        {
            global::꽀.EventLogServico.IncluirLog(string.Concat(a.gv.꽡꽭(), _fabrica.꽀(), a.gv.꼻꽊()), Thread.CurrentThread.Name, a.gv.꽡꽱(), a.gv.꼢(), conexao);

            // The loop ends as soon as the state leaves Open, for example after a close frame
            // arrives.
            while (cliente.State == WebSocketState.Open)
            {
                if (cliente.CloseStatus.HasValue)
                {
                    global::꽀.EventLogServico.IncluirLog(string.Concat(_fabrica.꽀(), a.gv.꽡꾖()), Thread.CurrentThread.Name, a.gv.꽡꾎(), a.gv.꼢(), conexao);
                    break;
                }

                // A fresh 8192-byte buffer per message; a 20000-byte message is read as 8192 +
                // 8192 + 3616 bytes, each chunk copied into the stream before the next receive
                // overwrites the buffer.
                var buffer = new ArraySegment<byte>(new byte[8192]);
                using (var fluxo = new MemoryStream())
                {
                    try
                    {
                        WebSocketReceiveResult resultado;
                        do
                        {
                            resultado = await cliente.ReceiveAsync(buffer, TokenConexao);
                            fluxo.Write(buffer.Array, buffer.Offset, resultado.Count);
                        }
                        while (!resultado.EndOfMessage);

                        // Rewound so the handler reads from the first byte.
                        fluxo.Seek(0, SeekOrigin.Begin);

                        await TratarMensagemAsync(fluxo);
                    }
                    catch (WebSocketException ex)
                    {
                        global::꽀.EventLogServico.IncluirLog(string.Concat(a.gv.꽡꾌(), _fabrica.꽀(), a.gv.꽇꼠(), ex.Message), Thread.CurrentThread.Name, a.gv.꽡꼤(), a.gv.꼣(), conexao);
                        // A WebSocket error ends the loop because the connection is unusable;
                        // other errors only skip the current message.
                        break;
                    }
                    catch (Exception ex)
                    {
                        global::꽀.EventLogServico.IncluirLog(string.Concat(a.gv.꽡꽙(), _fabrica.꽀(), a.gv.꽇꼠(), ex.Message), Thread.CurrentThread.Name, a.gv.꽡꾀(), a.gv.꼣(), conexao);
                    }
                }
            }

            // Leaving the loop outside shutdown is reported as a failure so Executar reconnects.
            if (!_parando)
                throw new Exception(a.gv.꽡꽺());
        }

        protected virtual async Task TratarMensagemAsync(MemoryStream mensagem)
        {
            using (var leitor = new StreamReader(mensagem, Encoding.UTF8))
            {
                var json = leitor.ReadToEnd();
                try
                {
                    T aviso;
                    try
                    {
                        // A message that cannot be parsed as T is logged with its raw text and
                        // dropped.
                        aviso = JsonConvert.DeserializeObject<T>(json);
                    }
                    catch
                    {
                        global::꽀.EventLogServico.IncluirLog(string.Concat(a.gv.꽡꽝(), _fabrica.꽀(), a.gv.꽡꼜(), json), Thread.CurrentThread.Name, a.gv.꽡꽠(), a.gv.꼣(), conexao);
                        return;
                    }

                    int indice; // posição do manipulador
                    string tipo = aviso.꽯꼡;
                    // For the two special 꽯꼡 values the handler is chosen by 꽯꼯; otherwise by 꽯꼡,
                    // or a handler whose key is empty. FindIndex takes the first match in list
                    // order, so an empty-key handler listed earlier takes every message of the
                    // second kind.
                    if (tipo == a.gv.꼾꽤() || tipo == a.gv.꽡꼽())
                        indice = manipuladores.FindIndex(x => x.꽀().Equals(aviso.꽯꼯));
                    else
                        indice = manipuladores.FindIndex(x => x.꽀().Equals(aviso.꽯꼡) || x.꽀().Equals(string.Empty));

                    // Messages with no matching handler are ignored.
                    if (indice < 0)
                        return;

                    var manipulador = manipuladores[indice];
                    manipulador.꽀(json, conexao, out bool deveRetornar);

                    // The same two special 꽯꼡 values also get a confirmation carrying 꽯꼿 after the
                    // handler ran.
                    if (aviso.꽯꼡 == a.gv.꼾꽤() || aviso.꽯꼡 == a.gv.꽡꼽())
                        await EnviarRetornoAsync(aviso.꽯꼿);

                    if (deveRetornar)
                        await EnviarRespostaManipuladorAsync(manipulador);   // envia a msg de retorno
                }
                catch (Exception ex)
                {
                    global::꽀.EventLogServico.IncluirLog(string.Concat(new[] { a.gv.꽡꼡(), _fabrica.꽀(), a.gv.꽏꽓(), ex.Message, a.gv.꽡꼯(), ex.StackTrace, a.gv.꽡꼿(), json }), Thread.CurrentThread.Name, a.gv.꽡꽔(), a.gv.꼣(), conexao);
                }
            }
        }

        /// <summary>
        /// Returns null and an empty description when no client exists, which is the case after any
        /// close, since FecharAsync clears the field.
        /// </summary>
        public WebSocketCloseStatus? ObterStatusFechamento(out string descricao)
        {
            var cliente = Cliente;
            if (cliente == null)
            {
                descricao = string.Empty;
                return null;
            }

            descricao = cliente.CloseStatusDescription;
            return cliente.CloseStatus;
        }

        #endregion

        #region StopAsync/CloseAsync

        private async Task FecharAsync()
        {
            // Serializes closes; the finally block releases the semaphore even if a step throws.
            await _semaforoFechamento.WaitAsync().ConfigureAwait(false);
            try
            {
                var cliente = Cliente;
                // Fields are detached first, so concurrent senders and a second close see null
                // rather than the instance being torn down.
                Cliente = null;
                var cts = CtsConexao;
                CtsConexao = null;

                global::꽀.EventLogServico.IncluirLog(string.Concat(_fabrica.꽀(), a.gv.꽡꼪()), Thread.CurrentThread.Name, a.gv.꽡꽓(), a.gv.꽆꽊(), null);

                // The graceful close is attempted before the connection token is cancelled;
                // cancelling then ends receives and sends still waiting on it, and the client is
                // aborted and disposed after that.
                await FecharClienteAsync(cliente).ConfigureAwait(false);

                Cancelar(cts);
                Abortar(cliente);
                cts?.Dispose();
                DesconectarBanco();

                global::꽀.EventLogServico.IncluirLog(string.Concat(_fabrica.꽀(), a.gv.꽡꽨()), Thread.CurrentThread.Name, a.gv.꽡꽅(), a.gv.꽆꽊(), null);
            }
            finally
            {
                _semaforoFechamento.Release();
            }
        }

        // Limpar recursos da conexão com o banco
        protected virtual void DesconectarBanco()
        {
            // Failures are logged and not rethrown, so FecharAsync still finishes and releases its
            // semaphore.
            try
            {
                if (conexao != null)
                    conexao.Desconectar();
            }
            catch (Exception ex)
            {
                global::꽀.EventLogServico.IncluirLog(_fabrica.꽀() + a.gv.꼻꾕() + ex.Message, Thread.CurrentThread.Name, a.gv.꼺꽸(), a.gv.꼢(), null);
            }
        }

        private async Task FecharClienteAsync(System.Net.WebSockets.Managed.ClientWebSocket cliente)
        {
            if (cliente == null)
                return;

            try
            {
                // A close frame is only sent from Open or CloseReceived; in other states the
                // client is left to Abortar.
                if (cliente.State == WebSocketState.Open || cliente.State == WebSocketState.CloseReceived)
                {
                    // CloseOutputAsync sends the close frame without waiting for the peer's reply,
                    // raced against a 5000 ms delay.
                    using (var cts = new CancellationTokenSource(TempoFechamentoMs))
                    {
                        var closeTask = cliente.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, string.Empty, cts.Token);
                        var completed = await Task.WhenAny(closeTask, Task.Delay(TempoFechamentoMs)).ConfigureAwait(false);
                        if (completed != closeTask)
                        {
                            cts.Cancel();
                            // The timed-out close task is left running; this continuation observes
                            // its exception so the fault is not left unobserved.
                            _ = closeTask.ContinueWith(t => t.Exception, TaskContinuationOptions.OnlyOnFaulted);
                            global::꽀.EventLogServico.IncluirLog(_fabrica.꽀() + a.gv.꽡꽧(), Thread.CurrentThread.Name, a.gv.꽡꾁(), a.gv.꼢(), null);
                            return;
                        }

                        await closeTask.ConfigureAwait(false);
                    }
                }
            }
            catch (Exception ex)
            {
                global::꽀.EventLogServico.IncluirLog(_fabrica.꽀() + a.gv.꽡꼭() + ex.Message, Thread.CurrentThread.Name, a.gv.꽡꼛(), a.gv.꼢(), null);
            }
        }

        private void Abortar(System.Net.WebSockets.Managed.ClientWebSocket cliente)
        {
            if (cliente == null)
                return;

            // Abort and Dispose sit in separate try blocks so Dispose still runs when Abort
            // throws.
            try { cliente.Abort(); } catch (Exception ex) { global::꽀.EventLogServico.IncluirLog(_fabrica.꽀() + a.gv.꼺꼚() + ex.Message, Thread.CurrentThread.Name, a.gv.꼺꽹(), a.gv.꼢(), null); }
            try { cliente.Dispose(); } catch (Exception ex) { global::꽀.EventLogServico.IncluirLog(_fabrica.꽀() + a.gv.꼺꽜() + ex.Message, Thread.CurrentThread.Name, a.gv.꼺꽾(), a.gv.꼢(), null); }
        }

        private void Cancelar(CancellationTokenSource cts)
        {
            if (cts == null)
                return;

            // Cancel on an already disposed source throws ObjectDisposedException; that and any
            // other error here are logged and not rethrown.
            try { cts.Cancel(); } catch (Exception ex) { global::꽀.EventLogServico.IncluirLog(_fabrica.꽀() + a.gv.꼺꾍() + ex.Message, Thread.CurrentThread.Name, a.gv.꼺꼳(), a.gv.꼢(), null); }
        }

        public bool EstaParado()
        {
            // True only after the shutdown's finally block has run.
            return _tcsParado.Task.IsCompleted;
        }

        public void Parar()
        {
            // Fire-and-forget; callers observe completion through EstaParado or AguardarParada.
            _ = PararAsync();
        }

        public bool AguardarParada(int milissegundos)
        {
            // Returns false if shutdown has not finished within the given milliseconds.
            return _tcsParado.Task.Wait(milissegundos);
        }

        /// <summary>
        /// Adapter so EncerrarAsync can be handed to Task.Run as a Func&lt;Task&gt;, whose returned
        /// task Task.Run unwraps.
        /// </summary>
        private Task ExecutarEncerramento()
        {
            return EncerrarAsync();
        }

        #endregion
    }
}
