/*
 * Keeps one ODBC session per instance and probes it. Each probe reopens the session when it is
 * missing or not open, runs a trivial health query and can then read diagnostic counts. It
 * classifies the outcome by elapsed time or by the exception caught. Failures widen a per-instance
 * backoff window, during which reopening is skipped and the last recorded failure is returned.
 * Connection strings are built from delegates called on every open, with a fallback provider tried
 * only for selected ODBC errors. A lock guards swapping the session together with the shutdown
 * flag, and a static counter tracks closes still in flight across all instances.
 */
namespace BancoDados {
    using System.Linq;
    using 꽫;

    internal class MonitorSessaoBanco : DatabaseProbe {
        /// <summary>
        /// Held while reading or swapping sessao and while setting or checking encerrada, so a
        /// shutdown and a concurrent reopen cannot both keep a connection.
        /// </summary>
        private readonly object sincronizacao = new object();

        /// <summary>
        /// Cast to whole seconds for CommandTimeout on both the health and the diagnostic command.
        /// </summary>
        internal static readonly System.TimeSpan TimeoutComando = System.TimeSpan.FromSeconds(10);

        internal static readonly System.TimeSpan TimeoutPreFlight = System.TimeSpan.FromSeconds(3);

        /// <summary>
        /// The comparison is strict: a probe taking 6000 ms, reopen included, is Lento, while one
        /// taking exactly 5000 ms stays Disponivel.
        /// </summary>
        internal static readonly System.TimeSpan LimiteLentidao = System.TimeSpan.FromSeconds(5);

        /// <summary>
        /// Upper bound applied by CalcularBackoff after the exponential growth.
        /// </summary>
        internal static readonly System.TimeSpan BackoffMaximo = System.TimeSpan.FromMinutes(5);

        private const string QueryHealth = "SELECT 1 FROM SYS.DUMMY"; // Query de health rápida: apenas confirma que a sessão responde

        private const string QueryDiagnostico = "SELECT COUNT(*) AS TOTAL, SUM(CASE WHEN BlockedOn <> 0 THEN 1 ELSE 0 END) AS BLOQUEADAS FROM sa_conn_info() WHERE DBNumber = DB_ID()"; // Usado para enriquecer o diagnóstico

        private readonly string identificador;

        private readonly System.Func<string> provedorCredencial;

        private readonly System.Func<string> provedorConexao;

        private readonly System.Func<string> provedorConexaoAlternativa;

        private readonly string hostServidor; // Host do servidor para o pre-flight

        private readonly int portaServidor; // Porta do servidor (0 = pre-flight desabilitado)

        private System.Data.Odbc.OdbcConnection sessao;

        private volatile bool encerrada; // Encerrada: nenhuma abertura posterior pode criar uma conexão nova

        /// <summary>
        /// Static, so closes from every instance are counted; it is incremented before a close
        /// starts and decremented in FecharConexao's finally.
        /// </summary>
        private static int fechamentosPendentes; // Fechamentos em andamento

        private int falhasConsecutivas; // Falhas consecutivas (gera a janela de backoff)

        private DatabaseProbeResult ultimoDiagnostico; // Último diagnóstico (não conecta novamente dentro da janela de backoff)

        private System.DateTime backoffAte = System.DateTime.MinValue; // Falhar rápido dentro da janela evita um novo ciclo de timeout por chamada

        /// <summary>
        /// Internal and writable, so code in the same assembly can replace how a connection is
        /// opened; the default disposes the connection when Open throws.
        /// </summary>
        internal System.Func<string, System.Data.Odbc.OdbcConnection> abridorConexao = AbrirOdbc;

        /// <summary>
        /// Set in the constructor because the default, ExecutarEscalar, is an instance method bound
        /// to this object's session.
        /// </summary>
        internal System.Func<string, object> executorConsulta;

        internal static int FechamentosPendentes => System.Threading.Volatile.Read(ref fechamentosPendentes);

        internal bool PossuiSessao => this.sessao != null;

        /// <summary>
        /// Replaceable rule deciding whether a caught exception is reported as Timeout rather than
        /// Indisponivel.
        /// </summary>
        internal System.Func<System.Exception, bool> classificadorTimeout = EhTimeout;

        internal System.Func<System.Exception, bool> classificadorAlternativa = DeveUsarConexaoAlternativa;

        /// <summary>
        /// An empty host or a port of zero or less turns the TCP pre-flight off; without an
        /// alternative provider, AbrirConexao never retries.
        /// </summary>
        public MonitorSessaoBanco(string identificador, System.Func<string> provedorCredencial, System.Func<string> provedorConexao, string hostServidor, int portaServidor, System.Func<string> provedorConexaoAlternativa = null) {
            this.identificador = identificador;
            this.provedorCredencial = provedorCredencial;
            this.provedorConexao = provedorConexao;
            this.provedorConexaoAlternativa = provedorConexaoAlternativa;
            this.executorConsulta = this.ExecutarEscalar;
            this.hostServidor = hostServidor;
            this.portaServidor = portaServidor;
        }

        /// <summary>
        /// Runs one probe. The stopwatch starts before any reopen, so reopen time counts toward the
        /// slow threshold. Exceptions raised in the try end up in the returned result rather than
        /// reaching the caller.
        /// </summary>
        public DatabaseProbeResult 꽀(bool comDiagnostico) {
            System.Diagnostics.Stopwatch cronometro = System.Diagnostics.Stopwatch.StartNew();
            DatabaseProbeResult resultado = new DatabaseProbeResult();
            try {
                // Reabertura automática da sessão. Durante a janela de backoff o wrapper responde na hora com a última falha sem conectar de novo
                if (this.sessao == null || this.sessao.State != System.Data.ConnectionState.Open) {
                    // Non-null means the reopen failed or was skipped inside the backoff window;
                    // that result is returned as is, without running the health query.
                    DatabaseProbeResult falha = this.ReabrirSessao();
                    if (falha != null) {
                        return falha;
                    }
                }

                // Health check barato no caminho quente (apenas uma query trivial contra o servidor)
                this.executorConsulta(a.gv.꽹꽸());

                // O enriquecimento da telemetria não pode fazer uma sonda saudável virar indisponível
                if (comDiagnostico) {
                    // Reached only after the health query succeeded; PreencherDiagnostico decides
                    // which of its errors are absorbed.
                    this.PreencherDiagnostico(resultado);
                }

                cronometro.Stop();
                resultado.꽀(cronometro.ElapsedMilliseconds);
                resultado.꽀(cronometro.Elapsed > LimiteLentidao ? atendimento.EstadoBanco.Lento : atendimento.EstadoBanco.Disponivel);
            } catch (System.Exception ex) {
                cronometro.Stop();
                resultado.꽀(cronometro.ElapsedMilliseconds);
                resultado.꽀(ex);
                // Any exception the classifier rejects, non-ODBC ones included with the default
                // classifier, is reported as Indisponivel.
                resultado.꽀(this.classificadorTimeout(ex) ? atendimento.EstadoBanco.Timeout : atendimento.EstadoBanco.Indisponivel);
                // Dropping the session forces the next probe to reopen, and counting the failure
                // extends the backoff window.
                this.DescartarSessao();
                this.IncrementarFalhas();
            }

            return resultado;
        }

        /// <summary>
        /// Shuts the monitor down: under the lock it sets the flag and detaches the session, then
        /// closes that connection synchronously outside the lock. A reopen already in flight sees
        /// the flag and discards its new connection.
        /// </summary>
        public void 꽀() {
            System.Data.Odbc.OdbcConnection anterior;
            lock (this.sincronizacao) {
                this.encerrada = true;
                anterior = this.sessao;
                this.sessao = null;
            }

            // Not counted beforehand, so FecharConexao both increments and decrements the static
            // counter itself.
            FecharConexao(anterior, false);
        }

        /// <summary>
        /// Returns null once a new session is stored, otherwise a failure result. The order is:
        /// backoff check first so the window costs no network work, then the TCP pre-flight, then
        /// closing the old session before opening a new one.
        /// </summary>
        private DatabaseProbeResult ReabrirSessao() {
            // Dentro da janela de backoff, devolve a última falha em vez de bloquear o consumidor com um novo timeout de conexão
            if (System.DateTime.UtcNow < this.backoffAte && this.ultimoDiagnostico != null) {
                return this.ultimoDiagnostico;
            }

            System.Diagnostics.Stopwatch cronometro = System.Diagnostics.Stopwatch.StartNew();

            // Pre-flight: sem o servidor respondendo na porta, não há o que esperar do driver ODBC
            if (!string.IsNullOrEmpty(this.hostServidor) && this.portaServidor > 0 && !PortaAcessivel(this.hostServidor, this.portaServidor, TimeoutPreFlight)) {
                DatabaseProbeResult falha = new DatabaseProbeResult();
                falha.꽀(atendimento.EstadoBanco.Indisponivel);
                falha.꽀(cronometro.ElapsedMilliseconds);
                falha.꽀(new System.Net.Sockets.SocketException(10060));
                // Recorded like an open failure, so it extends the backoff and becomes the result
                // returned inside the window.
                return this.RegistrarFalha(falha);
            }

            // The previous connection is closed in the background, so the probe does not wait on a
            // slow close before opening.
            this.DescartarSessao();

            try {
                // The open runs outside the lock so a slow driver does not hold up a concurrent
                // shutdown, which is why encerrada is checked again under the lock.
                System.Data.Odbc.OdbcConnection nova = this.AbrirConexao();
                lock (this.sincronizacao) {
                    // Uma operação que reabriu a sessão antes do shutdown terminar não pode deixar uma conexão ativa após o encerramento
                    if (this.encerrada) {
                        FecharEmBackground(nova);
                        DatabaseProbeResult falha = new DatabaseProbeResult();
                        falha.꽀(atendimento.EstadoBanco.Indisponivel);
                        falha.꽀(cronometro.ElapsedMilliseconds);
                        falha.꽀(new System.ObjectDisposedException(a.gv.꽹꼚()));
                        // Not passed through RegistrarFalha, so losing the race with shutdown
                        // neither counts as a failure nor extends the backoff.
                        return falha;
                    }

                    this.sessao = nova;
                }

                // A successful open clears the count and the window, so the next failure starts
                // again with zero wait.
                this.falhasConsecutivas = 0;
                this.ultimoDiagnostico = null;
                this.backoffAte = System.DateTime.MinValue;
                return null; // Abertura OK — o health check e o diagnóstico rodam no caller
            } catch (System.Exception ex) {
                DatabaseProbeResult falha = new DatabaseProbeResult();
                falha.꽀(atendimento.EstadoBanco.Indisponivel);
                falha.꽀(cronometro.ElapsedMilliseconds);
                falha.꽀(ex);
                return this.RegistrarFalha(falha);
            }
        }

        /// <summary>
        /// The filter is evaluated before unwinding and falls back only when an alternative
        /// provider exists and the classifier accepts the error. An unaccepted first error, or any
        /// failure of the fallback attempt, propagates to the caller.
        /// </summary>
        internal System.Data.Odbc.OdbcConnection AbrirConexao() {
            try {
                return this.abridorConexao(this.MontarStringConexao(this.provedorConexao()));
            } catch (System.Exception ex) when (this.provedorConexaoAlternativa != null && this.classificadorAlternativa(ex)) {
                return this.abridorConexao(this.MontarStringConexao(this.provedorConexaoAlternativa()));
            }
        }

        /// <summary>Abre a conexão e a descarta quando a abertura falha.</summary>
        private static System.Data.Odbc.OdbcConnection AbrirOdbc(string stringConexao) {
            System.Data.Odbc.OdbcConnection conexao = new System.Data.Odbc.OdbcConnection(stringConexao);
            try {
                conexao.Open();
                return conexao;
            } catch {
                conexao.Dispose();
                throw;
            }
        }

        /// <summary>
        /// True only for an OdbcException carrying at least one error with one specific SQLState;
        /// other exception types never trigger the fallback.
        /// </summary>
        internal static bool DeveUsarConexaoAlternativa(System.Exception ex) {
            return ex is System.Data.Odbc.OdbcException odbc && odbc.Errors.Cast<System.Data.Odbc.OdbcError>().Any(erro => erro.SQLState == a.gv.꽹꽹());
        }

        /// <summary>
        /// Stores the failure so later calls inside the backoff window return it without
        /// connecting.
        /// </summary>
        private DatabaseProbeResult RegistrarFalha(DatabaseProbeResult falha) {
            this.IncrementarFalhas();
            this.ultimoDiagnostico = falha;
            return falha;
        }

        private void IncrementarFalhas() {
            this.falhasConsecutivas++;
            this.backoffAte = System.DateTime.UtcNow.Add(CalcularBackoff(this.falhasConsecutivas));
        }

        /// <summary>
        /// Zero or one failure gives no wait; 2 gives 1 min, 3 gives 2, 4 gives 4, and 5 would give
        /// 8 but is capped at 5. Capping the exponent at 10 keeps Pow at 1024 minutes at most for
        /// any large count.
        /// </summary>
        internal static System.TimeSpan CalcularBackoff(int falhas) {
            if (falhas <= 1) {
                return System.TimeSpan.Zero;
            }

            System.TimeSpan espera = System.TimeSpan.FromMinutes(System.Math.Pow(2, System.Math.Min(falhas - 2, 10)));
            return espera > BackoffMaximo ? BackoffMaximo : espera;
        }

        /// <summary>
        /// Detaches under the lock so no other caller can reach the old connection, then closes it
        /// without holding the lock.
        /// </summary>
        private void DescartarSessao() {
            System.Data.Odbc.OdbcConnection anterior;
            lock (this.sincronizacao) {
                anterior = this.sessao;
                this.sessao = null;
            }

            FecharEmBackground(anterior);
        }

        /// <summary>Conta o fechamento antes de delegá-lo a uma tarefa em background, que faz o decremento.</summary>
        private static void FecharEmBackground(System.Data.Odbc.OdbcConnection conexao) {
            if (conexao == null) {
                return;
            }

            // Incremented before queuing, so FechamentosPendentes cannot read zero while a close
            // is queued but not yet started.
            System.Threading.Interlocked.Increment(ref fechamentosPendentes);
            _ = System.Threading.Tasks.Task.Run(() => FecharConexao(conexao, true));
        }

        /// <summary>
        /// Fecha a conexão ODBC suprimindo erros de fechamento.
        /// Quando <paramref name="jaContabilizado"/> é true, quem chama já incrementou o contador de fechamentos;
        /// o decremento ocorre no finally em ambos os caminhos.
        /// </summary>
        private static void FecharConexao(System.Data.Odbc.OdbcConnection conexao, bool jaContabilizado = false) {
            if (conexao == null) {
                return;
            }

            if (!jaContabilizado) {
                System.Threading.Interlocked.Increment(ref fechamentosPendentes);
            }

            try {
                conexao.Close();
                conexao.Dispose();
            } catch {
            } finally {
                // Runs whether Close or Dispose threw, keeping the counter balanced with the
                // earlier increment.
                System.Threading.Interlocked.Decrement(ref fechamentosPendentes);
            }
        }

        /// <summary>
        /// True when any ODBC error carries one of three specific SQLStates; any other exception
        /// type is never treated as a timeout.
        /// </summary>
        internal static bool EhTimeout(System.Exception ex) {
            return ex is System.Data.Odbc.OdbcException odbc
                && odbc.Errors.Cast<System.Data.Odbc.OdbcError>().Any(
                    erro => erro.SQLState == a.gv.꽹꽜() || erro.SQLState == a.gv.꽹꽾() || erro.SQLState == a.gv.꽹꾍()
                );
        }

        /// <summary>
        /// The probe ignores the returned scalar and only cares whether the call throws; the
        /// command is disposed either way.
        /// </summary>
        private object ExecutarEscalar(string sql) {
            using (System.Data.Odbc.OdbcCommand comando = new System.Data.Odbc.OdbcCommand(sql, this.sessao) { CommandTimeout = (int)TimeoutComando.TotalSeconds }) {
                return comando.ExecuteScalar();
            }
        }

        /// <summary>
        /// Reads only the first row, converting columns 0 and 1 to int and a database NULL to an
        /// empty int?; with no row, the result is left untouched.
        /// </summary>
        private void PreencherDiagnostico(DatabaseProbeResult diagnostico) {
            try {
                using (System.Data.Odbc.OdbcCommand comando = new System.Data.Odbc.OdbcCommand(a.gv.꽹꼳(), this.sessao) { CommandTimeout = (int)TimeoutComando.TotalSeconds })
                using (System.Data.Odbc.OdbcDataReader leitor = comando.ExecuteReader()) {
                    if (leitor.Read()) {
                        diagnostico.꽀(leitor.IsDBNull(0) ? new int?() : System.Convert.ToInt32(leitor.GetValue(0)));
                        diagnostico.꽫(leitor.IsDBNull(1) ? new int?() : System.Convert.ToInt32(leitor.GetValue(1)));
                    }
                }
            } catch (System.Data.Odbc.OdbcException) when (this.sessao != null && this.sessao.State == System.Data.ConnectionState.Open) {
                // O health check já confirmou o funcionamento da conexão; procedimento ausente/sem permissão não vira falso negativo
            }
        }

        /// <summary>
        /// Builds semicolon-terminated pairs and then a fixed suffix. The identifier goes in
        /// unescaped, the credential and base value are escaped, and the credential provider is
        /// called on every build.
        /// </summary>
        private string MontarStringConexao(string conexaoBase) {
            System.Text.StringBuilder construtor = new System.Text.StringBuilder();
            construtor.Append(a.gv.꽹꼙()).Append(this.identificador).Append(';');
            construtor.Append(a.gv.꽹꽡()).Append(EscaparValor(this.provedorCredencial())).Append(';');
            construtor.Append(a.gv.꽹꽽()).Append(EscaparValor(conexaoBase)).Append(';');
            construtor.Append(a.gv.꽹꽘());
            return construtor.ToString();
        }

        /// <summary>
        /// A value with no semicolon or brace and no surrounding whitespace is returned unchanged.
        /// Otherwise one delimiter sequence is replaced throughout and the value is wrapped, so it
        /// can sit inside the connection string. Null is first swapped for a fixed default.
        /// </summary>
        internal static string EscaparValor(string valor) {
            valor = valor ?? a.gv.꽵();
            if (valor.IndexOfAny(new[] { ';', '{', '}' }) < 0 && valor == valor.Trim()) {
                return valor;
            }

            return a.gv.꽷꽫() + valor.Replace(a.gv.꽇꽝(), a.gv.꽹꼝()) + a.gv.꽇꽝();
        }

        /// <summary>
        /// The socket family follows the host when it parses as an IP literal, else IPv4. Returns
        /// true only if the connect completes within the timeout and the client reports connected;
        /// a timeout or any exception gives false.
        /// </summary>
        internal static bool PortaAcessivel(string host, int porta, System.TimeSpan timeout) {
            using (System.Net.Sockets.TcpClient cliente = new System.Net.Sockets.TcpClient(System.Net.IPAddress.TryParse(host, out System.Net.IPAddress endereco) ? endereco.AddressFamily : System.Net.Sockets.AddressFamily.InterNetwork)) {
                try {
                    return cliente.BeginConnect(host, porta, null, null).AsyncWaitHandle.WaitOne(timeout) && cliente.Connected;
                } catch {
                    return false;
                }
            }
        }

        /// <summary>
        /// Copies the secret into an unmanaged Unicode buffer and builds a managed string from it.
        /// The finally zeroes and frees the buffer even if building fails; null returns a fixed
        /// default.
        /// </summary>
        internal static string ParaTextoSimples(System.Security.SecureString segredo) {
            if (segredo == null) {
                return a.gv.꽵();
            }

            System.IntPtr ponteiro = System.IntPtr.Zero;
            try {
                ponteiro = System.Runtime.InteropServices.Marshal.SecureStringToGlobalAllocUnicode(segredo);
                return System.Runtime.InteropServices.Marshal.PtrToStringUni(ponteiro);
            } finally {
                if (ponteiro != System.IntPtr.Zero) {
                    System.Runtime.InteropServices.Marshal.ZeroFreeGlobalAllocUnicode(ponteiro);
                }
            }
        }
    }
}
