namespace Conexao {
    using System;
    using System.Data.Odbc;
    using System.Diagnostics;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Conexão ODBC persistente ao SQL Anywhere, com reconexão automática e
    /// espera progressiva entre tentativas de conexão que falham.
    /// </summary>
    internal class ConexaoBanco : Cadastro.VerificadorBanco {

        // Query mínima de keep-alive. SQL Anywhere expõe SYS.DUMMY como tabela
        // de teste padrão.
        private const string ConsultaKeepAlive = "SELECT 1 FROM SYS.DUMMY";

        // Snapshot de saúde do banco: conexões totais e bloqueadas.
        // BlockedOn <> 0 indica espera em lock.
        private const string ConsultaSaude = "SELECT COUNT(*) AS TOTAL, SUM(CASE WHEN BlockedOn <> 0 THEN 1 ELSE 0 END) AS BLOQUEADAS FROM sa_conn_info() WHERE DBNumber = DB_ID()";

        internal static readonly TimeSpan TempoComando = TimeSpan.FromSeconds(10);
        internal static readonly TimeSpan TempoTestePorta = TimeSpan.FromSeconds(3);

        // Limiar para considerar a sondagem "lenta".
        internal static readonly TimeSpan LimiarLentidao = TimeSpan.FromSeconds(5);

        // Teto da espera exponencial entre tentativas sucessivas de conexão: 5
        // minutos. Sem teto o intervalo cresceria indefinidamente (2^k).
        internal static readonly TimeSpan EsperaMaxima = TimeSpan.FromMinutes(5);

        private readonly string            _dsn;
        private readonly Func<string>      _usuario;
        private readonly Func<string>      _senha;
        private readonly Func<string>      _senhaReserva;
        private readonly string            _host;
        private readonly int               _porta;

        private OdbcConnection _conexao;

        // Marcado no encerramento para vetar a publicação de uma conexão que
        // termine de abrir depois dele.
        private volatile bool _encerrado;

        private readonly object _trava = new object();

        private DateTime _esperaAte = DateTime.MinValue;

        /// <summary>
        /// This is true whenever a connection object is held, even if the driver has since closed
        /// it.
        /// </summary>
        internal bool Conectado {
            get {
                return _conexao != null;
            }
        }

        /// <summary>
        /// Conexões físicas com um Close+Dispose ainda em andamento em segundo plano.
        /// </summary>
        private static int conexoesFechando;

        internal static int ConexoesEmFechamento {
            get {
                return Volatile.Read(ref conexoesFechando);
            }
        }

        // Espera exponencial entre tentativas de conexão que falham: 1 min antes
        // da 3ª tentativa, dobrando a cada falha consecutiva (2, 4, 8…) até o teto.
        // _esperaAte: UTC do fim da janela; até lá não há conexão nova — devolve-se
        //             a última falha registrada. DateTime.MinValue = sem espera.
        // _falhasConsecutivas: zera ao conectar com sucesso.
        private int      _falhasConsecutivas;

        private Cadastro.ResultadoSondagem _ultimaFalha;

        internal Func<string, OdbcConnection> abrirConexao = AbrirOdbc;
        internal Func<Exception, bool> ehTemporaria = EhIndisponibilidadeTemporaria;
        internal Func<Exception, bool> ehFalhaDeLogin = EhFalhaDeLogin;

        internal Func<string, object> executarConsulta;

        /// <summary>
        /// The user and password are read through delegates on every connection attempt, so a
        /// change takes effect at the next reconnect.
        /// </summary>
        public ConexaoBanco(string dsn, Func<string> usuario, Func<string> senha, string host, int porta, Func<string> senhaReserva = null) {
            _dsn = dsn;
            _usuario = usuario;
            _senha = senha;
            _senhaReserva = senhaReserva;
            executarConsulta = this.ExecutarEscalar;
            _host = host;
            _porta = porta;
        }

        public Cadastro.ResultadoSondagem Sondar(bool coletarSaude) {
            Stopwatch sw = Stopwatch.StartNew();
            var dados = new Cadastro.ResultadoSondagem();

            try {
                // The State check also reconnects when the driver reports that the held connection
                // is no longer open.
                if (_conexao == null || _conexao.State != System.Data.ConnectionState.Open) {
                    var falha = this.TentarConectar();
                    if (falha != null) {
                        return falha;
                    }
                }

                // The scalar result is ignored. Only an exception, including the 10 s command
                // timeout, marks the probe as failed.
                executarConsulta.Invoke(Recursos.Textos.ConsultaSondagem());

                if (coletarSaude) {
                    this.ColetarSaude(dados);
                }

                sw.Stop();
                dados.DefinirDuracao(sw.ElapsedMilliseconds);

                // The elapsed time includes any reconnect done in this call. A probe of exactly 5
                // s still counts as available.
                dados.DefinirEstado(sw.Elapsed <= LimiarLentidao
                    ? atendimento.EstadoBanco.Disponivel
                    : atendimento.EstadoBanco.Lento);
            } catch (Exception ex) {
                sw.Stop();
                dados.DefinirDuracao(sw.ElapsedMilliseconds);
                dados.DefinirErro(ex);
                dados.DefinirEstado(ehTemporaria(ex)
                    ? atendimento.EstadoBanco.IndisponivelTemporario
                    : atendimento.EstadoBanco.Indisponivel);
                // The connection is dropped before the wait is armed. The next Sondar then sees
                // _conexao null and goes through TentarConectar and its wait window.
                this.DescartarConexaoAtual();
                this.ArmarEspera();
            }

            return dados;
        }

        public void Encerrar() {
            OdbcConnection conexao;
            lock (_trava) {
                _encerrado = true;
                conexao = _conexao;
                _conexao = null;
            }
            // On shutdown the close runs on the caller's thread, so it can block for the length of
            // the server round-trips.
            Fechar(conexao, false);
        }

        private Cadastro.ResultadoSondagem TentarConectar() {
            // The wait window only blocks when a connection failure was cached. A failure in
            // Sondar arms _esperaAte without setting _ultimaFalha, so the next call still tries to
            // connect.
            if (DateTime.UtcNow < _esperaAte && _ultimaFalha != null) {
                return _ultimaFalha;
            }

            Stopwatch sw = Stopwatch.StartNew();
            // The TCP probe runs only when both a host and a positive port are known. It fails
            // fast within 3 s, which avoids waiting on the driver's own connect timeout.
            if (!string.IsNullOrEmpty(_host) && _porta > 0
                && !PortaAcessivel(_host, _porta, TempoTestePorta)) {
                var falha = new Cadastro.ResultadoSondagem();
                falha.DefinirEstado(atendimento.EstadoBanco.Indisponivel);
                falha.DefinirDuracao(sw.ElapsedMilliseconds);
                // This failure is not an OdbcException, so the port path always reports
                // Indisponivel and never the temporary state.
                falha.DefinirErro(new System.Net.Sockets.SocketException(10060));
                return this.RegistrarFalha(falha);
            }

            // Descarta a conexão deixada pela tentativa anterior antes de abrir a nova.
            this.DescartarConexaoAtual();

            try {
                OdbcConnection conexao = this.AbrirConexao();

                // Se o encerramento começou durante a abertura, descarta a conexão
                // recém-aberta em vez de publicá-la: senão ela vazaria.
                lock (_trava) {
                    if (_encerrado) {
                        FecharEmSegundoPlano(conexao);

                        var falha = new Cadastro.ResultadoSondagem();
                        falha.DefinirEstado(atendimento.EstadoBanco.Indisponivel);
                        falha.DefinirDuracao(sw.ElapsedMilliseconds);
                        falha.DefinirErro(new System.ObjectDisposedException(Recursos.Textos.MensagemConexaoEncerrada()));
                        // This returns without RegistrarFalha, so a shutdown never arms the wait
                        // or replaces the cached failure.
                        return falha;
                    }
                    _conexao = conexao;
                }

                // Espera encerrada por conexão bem-sucedida: a próxima falha
                // volta a tentar de imediato (1ª falha da nova sequência).
                _falhasConsecutivas   = 0;
                _ultimaFalha = null;
                _esperaAte    = DateTime.MinValue;

                return null;
            } catch (Exception ex) {
                var falha = new Cadastro.ResultadoSondagem();
                falha.DefinirEstado(ehTemporaria(ex)
                    ? atendimento.EstadoBanco.IndisponivelTemporario
                    : atendimento.EstadoBanco.Indisponivel);
                falha.DefinirDuracao(sw.ElapsedMilliseconds);
                falha.DefinirErro(ex);
                return this.RegistrarFalha(falha);
            }
        }

        internal OdbcConnection AbrirConexao() {
            try {
                return abrirConexao(this.MontarStringConexao(_senha()));
            } catch (Exception exPrincipal) when (_senhaReserva != null && ehFalhaDeLogin(exPrincipal)) {
                return abrirConexao(this.MontarStringConexao(_senhaReserva()));
            }
        }

        private static OdbcConnection AbrirOdbc(string stringConexao) {
            var conexao = new OdbcConnection(stringConexao);

            try {
                conexao.Open();
                return conexao;
            } catch {
                // Se o Open falhar no meio do handshake, Dispose libera
                // os recursos nativos do ODBC.
                conexao.Dispose();
                throw;
            }
        }

        /// <summary>
        /// Indica se a exceção traz o SQLSTATE que leva a tentar de novo
        /// com a senha reserva.
        /// </summary>
        internal static bool EhFalhaDeLogin(Exception ex) {
            var odbcEx = ex as OdbcException;
            if (odbcEx == null) { return false; }

            foreach (OdbcError erro in odbcEx.Errors) {
                if (erro.SQLState == Recursos.Textos.SqlStateLoginRecusado()) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Registra a falha para os chamadores, arma a espera e devolve o estado.
        /// </summary>
        private Cadastro.ResultadoSondagem RegistrarFalha(Cadastro.ResultadoSondagem falha) {
            this.ArmarEspera();
            _ultimaFalha = falha;
            return falha;
        }

        /// <summary>
        /// Registra uma tentativa falhada: arma a janela de espera, dobrando o
        /// tempo a cada falha consecutiva até o teto.
        /// </summary>
        private void ArmarEspera() {
            _falhasConsecutivas++;
            _esperaAte = DateTime.UtcNow.Add(CalcularEspera(_falhasConsecutivas));
        }

        /// <summary>
        /// Quanto esperar depois da falha número <paramref name="falhas"/> consecutiva
        /// de conexão, antes de tentar de novo: 0 na 1ª (a nova sequência tenta de
        /// imediato), depois dobra a cada falha — 1, 2, 4, 8… minutos — até o teto.
        /// </summary>
        internal static System.TimeSpan CalcularEspera(int falhas) {
            // Worked values: 1 failure gives 0, 2 gives 1 min, 3 gives 2, 4 gives 4, 5 gives 8
            // (capped to 5 min), and 6 or more gives 5 min.
            if (falhas <= 1) {
                return System.TimeSpan.Zero;
            }

            // Limiting the exponent to 10 keeps Pow at 1024 minutes at most. A very large failure
            // count therefore cannot make FromMinutes overflow before the cap is applied.
            var atraso = System.TimeSpan.FromMinutes(
                System.Math.Pow(2, System.Math.Min(falhas - 2, 10)));

            return atraso > EsperaMaxima ? EsperaMaxima : atraso;
        }

        private void DescartarConexaoAtual() {
            // Toma posse e zera. O Close+Dispose fica fora da trava: são
            // round-trips ao servidor e podem demorar.
            OdbcConnection conexao;
            lock (_trava) {
                conexao = _conexao;
                _conexao = null;
            }
            FecharEmSegundoPlano(conexao);
        }

        /// <summary>
        /// Fecha e descarta a conexão em segundo plano, contando-a em
        /// <see cref="ConexoesEmFechamento"/> até o fechamento terminar.
        /// </summary>
        private static void FecharEmSegundoPlano(System.Data.Odbc.OdbcConnection conexao) {
            if (conexao == null) {
                return;
            }

            // The count goes up before the task is queued. This means ConexoesEmFechamento never
            // misses a connection in the gap before the background close starts.
            System.Threading.Interlocked.Increment(ref conexoesFechando);
            System.Threading.Tasks.Task.Run(() => Fechar(conexao, true));
        }

        private static void Fechar(System.Data.Odbc.OdbcConnection conexao, bool jaContada = false) {
            if (conexao == null) {
                return;
            }

            if (!jaContada) {
                System.Threading.Interlocked.Increment(ref conexoesFechando);
            }

            try {
                conexao.Close();
                conexao.Dispose();
            } catch {
                // Falha ao fechar é ignorada; a contagem é desfeita no finally.
            } finally {
                System.Threading.Interlocked.Decrement(ref conexoesFechando);
            }
        }

        /// <summary>
        /// Detecta os SQLSTATEs que indicam indisponibilidade temporária do banco,
        /// e não falha material.
        /// </summary>
        internal static bool EhIndisponibilidadeTemporaria(System.Exception ex) {
            var odbcEx = ex as System.Data.Odbc.OdbcException;
            if (odbcEx == null) {
                return false;
            }

            foreach (System.Data.Odbc.OdbcError erro in odbcEx.Errors) {
                if (erro.SQLState == Recursos.Textos.SqlStateIndisponivel1()
                    || erro.SQLState == Recursos.Textos.SqlStateIndisponivel2()
                    || erro.SQLState == Recursos.Textos.SqlStateIndisponivel3()) {
                    return true;
                }
            }
            return false;
        }

        private object ExecutarEscalar(string consulta) {
            using (var comando = new OdbcCommand(consulta, _conexao)) {
                comando.CommandTimeout = (int)TempoComando.TotalSeconds;
                return comando.ExecuteScalar();
            }
        }

        private void ColetarSaude(Cadastro.ResultadoSondagem dados) {
            try {
                using (var comando = new OdbcCommand(Recursos.Textos.ConsultaSaudeConexoes(), _conexao)) {
                    comando.CommandTimeout = (int)TempoComando.TotalSeconds;
                    using (var leitor = comando.ExecuteReader()) {
                        if (leitor.Read()) {
                            // Either column can be NULL, for example the SUM when no row matches.
                            // In that case the field is stored as null instead of 0.
                            dados.DefinirTotalConexoes(leitor.IsDBNull(0) ? (int?)null : System.Convert.ToInt32(leitor.GetValue(0)));
                            dados.DefinirConexoesBloqueadas(leitor.IsDBNull(1) ? (int?)null : System.Convert.ToInt32(leitor.GetValue(1)));
                        }
                    }
                }
            } catch (OdbcException) {
                // A falha só na coleta de saúde é ignorada enquanto a conexão
                // seguir aberta.
                if (_conexao == null || _conexao.State != System.Data.ConnectionState.Open) {
                    throw;
                }
            }
        }

        /// <summary>
        /// Monta a connection string ODBC com DSN, usuário e senha.
        /// Senha nunca aparece em log.
        /// </summary>
        private string MontarStringConexao(string senha) {
            var sb = new System.Text.StringBuilder();
            sb.Append(Recursos.Textos.ChaveDsn()).Append(_dsn).Append(';');
            sb.Append(Recursos.Textos.ChaveUsuario()).Append(EscaparValor(_usuario())).Append(';');
            sb.Append(Recursos.Textos.ChaveSenha()).Append(EscaparValor(senha)).Append(';');
            sb.Append(Recursos.Textos.OpcoesConexao());
            return sb.ToString();
        }

        /// <summary>
        /// Escapa os caracteres reservados do padrão ODBC (<c>;</c>, <c>{</c>, <c>}</c>)
        /// em um valor de connection string. Valores que contenham espaço nas
        /// pontas também são envolvidos em chaves para preservar.
        /// </summary>
        internal static string EscaparValor(string valor) {
            // A null value is written as the empty text instead of throwing.
            valor = valor ?? Recursos.Textos.Vazio();
            // A value is left as is only when it has no ';', '{' or '}' and no leading or trailing
            // whitespace. Otherwise it is wrapped, and each closing brace inside is doubled.
            if (valor.IndexOfAny(new char[] { ';', '{', '}' }) < 0 && valor == valor.Trim()) {
                return valor;
            }
            return Recursos.Textos.AbreChave() + valor.Replace(Recursos.Textos.FechaChave(), Recursos.Textos.FechaChaveDupla()) + Recursos.Textos.FechaChave();
        }

        internal static bool PortaAcessivel(string host, int porta, System.TimeSpan tempo) {
            System.Net.IPAddress endereco;
            // A literal IP selects its own address family. A host name is always tried over IPv4.
            var familia = System.Net.IPAddress.TryParse(host, out endereco)
                ? endereco.AddressFamily
                : System.Net.Sockets.AddressFamily.InterNetwork;

            using (var cliente = new System.Net.Sockets.TcpClient(familia)) {
                try {
                    var tentativa = cliente.BeginConnect(host, porta, null, null);
                    // If the connect has not completed within the time limit, this returns false.
                    // Disposing the client then abandons the pending connect. A refused connect
                    // completes with Connected false.
                    return tentativa.AsyncWaitHandle.WaitOne(tempo) && cliente.Connected;
                } catch {
                    return false;
                }
            }
        }

        /// <summary>
        /// Decodifica a <see cref="System.Security.SecureString"/> em <c>string</c>
        /// e zera o buffer não gerenciado imediatamente após a extração.
        /// Nunca loga o resultado.
        /// </summary>
        internal static string ParaTexto(System.Security.SecureString valor) {
            if (valor == null) return Recursos.Textos.Vazio();
            System.IntPtr ponteiro = System.IntPtr.Zero;
            try {
                ponteiro = System.Runtime.InteropServices.Marshal.SecureStringToGlobalAllocUnicode(valor);
                return System.Runtime.InteropServices.Marshal.PtrToStringUni(ponteiro);
            } finally {
                // The buffer is freed only if the allocation succeeded. Otherwise there is nothing
                // to free.
                if (ponteiro != System.IntPtr.Zero) {
                    System.Runtime.InteropServices.Marshal.ZeroFreeGlobalAllocUnicode(ponteiro);
                }
            }
        }
    }
}
