/*
 * Runs one command-line backup job against a cloud service. The constructor checks the first
 * argument against a call key, ValidarParametros parses name/value arguments into instance fields
 * and static configuration, and Processar dispatches on the parsed action, so the calls must come
 * in that order. Action 1 reads a weekly schedule from an INI file, inserts scheduled backup
 * request rows up to ten days ahead, marks overdue rows and starts a generation run. Action 2
 * checks a backup file, moves the matching request to a sendable situation and uploads it.
 * Outcomes travel as Resultado objects whose negative codes are the Erro constants declared here.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using BackupNuvem.Banco;
using ConexoesDBODBC.Util;
using Newtonsoft.Json;

namespace BackupNuvem.Processo
{
    public partial class ProcessoBackup
    {
        #region Propriedades / Atributos

        /// <summary>
        /// Public names for the recognised parameters. ValidarParametros matches argument names
        /// against the Textos.Atual values instead, so changing these strings alone does not change
        /// parsing.
        /// </summary>
        public const string ParametroDatacenter = "datacenter";
        public const string ParametroCliente = "cliente";
        public const string ParametroConexao = "conexao";
        public const string ParametroAcao = "acao";
        public const string ParametroArquivoAgenda = "arquivo_agenda";
        public const string ParametroArquivoBanco = "arquivo_banco";
        public const string ParametroSenhaArquivoBanco = "senha_arquivo_banco";
        public const string ParametroGerarLog = "gerar_log";
        public const string ParametroSaidaDiagnostico = "saida_diagnostico";

        /// <summary>
        /// Upper bound on a diagnostic line. A 2500-character line is cut to its first 2000
        /// characters, and then the truncation suffix is appended.
        /// </summary>
        private const int TamanhoMaximoDiagnostico = 2000;

        /// <summary>
        /// Negative result codes stored through Resultado.DefinirCodigo. Each failure point gets
        /// its own value, so a caller can tell from the code alone where the run stopped.
        /// </summary>
        public const int ErroParametros = -1;
        public const int ErroAcao = -2;
        public const int ErroArquivoAusente = -3;
        public const int ErroLeitura = -4;
        public const int ErroEnvio = -5;
        public const int ErroSolicitacaoNaoEncontrada = -6;
        public const int ErroSolicitacaoEnviada = -7;
        public const int ErroSituacaoSolicitacao = -8;

        public const int ErroAutenticacao = -9;
        public const int ErroCliente = -10;
        public const int ErroArquivoInexistente = -11;
        public const int ErroArquivoEmUso = -12;
        public const int ErroRegistroEnvio = -13;
        public const int ErroSolicitacaoExpirada = -14;
        public const int ErroEnvioAvulso = -15;

        #region ChamadaValida

        /// <summary>
        /// Set only by the constructor, from argument 0.
        /// </summary>
        private bool chamadaValida;
        public bool ChamadaValida() { return chamadaValida; }
        public void DefinirChamadaValida(bool valor) { chamadaValida = valor; }

        #endregion

        #region Acao

        /// <summary>
        /// Stays 0 until ValidarParametros parses an action argument. Processar handles only 1 and
        /// 2 and treats any other value as an error.
        /// </summary>
        private int acao;
        public int Acao() { return acao; }
        public void DefinirAcao(int valor) { acao = valor; }

        #endregion

        #region ArquivoAgenda

        /// <summary>
        /// Path of the INI schedule. LerAgenda opens a new ArquivoIni on this path for every key it
        /// reads.
        /// </summary>
        private string arquivoAgenda;
        public string ArquivoAgenda() { return arquivoAgenda; }
        public void DefinirArquivoAgenda(string valor) { arquivoAgenda = valor; }

        #endregion

        #region ArquivoBanco

        /// <summary>
        /// Path of the backup file to send. EnviarBackup takes the client code from the start of
        /// its file name.
        /// </summary>
        private string arquivoBanco;
        public string ArquivoBanco() { return arquivoBanco; }
        public void DefinirArquivoBanco(string valor) { arquivoBanco = valor; }

        #endregion

        #region SenhaArquivoBanco

        /// <summary>
        /// Stored on the request as the password of the compressed file when EnviarBackup accepts a
        /// new file.
        /// </summary>
        private string senhaArquivoBanco;
        public string SenhaArquivoBanco() { return senhaArquivoBanco; }
        public void DefinirSenhaArquivoBanco(string valor) { senhaArquivoBanco = valor; }

        #endregion

        #region SaidaDiagnostico

        /// <summary>
        /// When false, EscreverDiagnostico returns without writing anything.
        /// </summary>
        private bool saidaDiagnostico;
        public bool SaidaDiagnostico() { return saidaDiagnostico; }
        public void DefinirSaidaDiagnostico(bool valor) { saidaDiagnostico = valor; }

        #endregion

        /// <summary>
        /// Supplies the ODBC connection (Conexao) and the record store (Dados) that every database
        /// step in this class goes through.
        /// </summary>
        private ContextoExecucao contexto;

        /// <summary>
        /// Raw command-line arguments. Index 0 is the call key, and the full array is scanned again
        /// by ValidarParametros.
        /// </summary>
        private string[] argumentos;

        #endregion

        #region Construtores

        /// <summary>
        /// Only stores the inputs and checks the call key. Parameters are not parsed until
        /// ValidarParametros is called.
        /// </summary>
        public ProcessoBackup(ContextoExecucao contextoExecucao, string[] parametros)
        {
            contexto = contextoExecucao;
            argumentos = parametros;
            ValidarChamada();
        }

        #endregion

        #region Metodos Internos

        private void ValidarChamada()
        {
            // With an empty argument array there is no key to compare, so the call is marked
            // invalid. Otherwise it is valid when Comparar returns 0 against the expected key.
            if ((argumentos.Length > 0))
            {
                this.DefinirChamadaValida((Ferramentas.Comparar(argumentos[0], Textos.Atual.ChaveChamada()) == 0));
            }
            else
            {
                this.DefinirChamadaValida(false);
            }
        }

        #endregion

        #region Validação
        
        /// <summary>
        /// Each argument is split at the separator into a name and a value. Unknown names are
        /// ignored. Conversion failures add a message, but success depends only on three values: a
        /// non-zero client code, a non-empty connection and a non-zero action. The client code and
        /// connection are written into the static ConfiguracaoCliente, so they are shared across
        /// the process.
        /// </summary>
        public Resultado ValidarParametros()
        {
            Resultado resultado = new Resultado();
            string nome;
            string valor = Textos.Atual.ValorPadrao();
            // The call key at index 0 passes through this loop as well. It has no effect unless it
            // happens to equal one of the parameter names.
            foreach (string argumento in argumentos)
            {
                if (argumento.Contains(Textos.Atual.SeparadorParametro()))
                {
                    // Only the first two pieces are used. An argument with two separators keeps
                    // just the text between them as its value, and anything after the second
                    // separator is dropped.
                    string[] partes = argumento.Split(new string[] { Textos.Atual.SeparadorParametro() }, StringSplitOptions.None);
                    nome = partes[0];
                    valor = partes[1];
                }
                else
                {
                    // A bare name leaves valor as it was, meaning the previous argument's value or
                    // the default. The flag cases below do not read valor, so this does not affect
                    // them.
                    nome = argumento;
                }
                switch (nome)
                {
                    case var @case when @case == Textos.Atual.ParametroCliente():
                        {
                            // Código do cliente
                            try
                            {
                                // Convert.ToInt32 throws on non-numeric or out-of-range text. The
                                // client code then keeps its earlier value, which is 0 unless set
                                // before, and the final check fails.
                                ConfiguracaoCliente.DefinirCodigoCliente(Convert.ToInt32(valor));
                            }
                            catch
                            {
                                resultado.AdicionarMensagem(Textos.Atual.MensagemCodigoClienteInvalido());
                            }

                            break;
                        }

                    case var case1 when case1 == Textos.Atual.ParametroConexao():
                        {
                            ConfiguracaoCliente.DefinirConexao(valor);
                            // The log file name is rebuilt from the connection as prefix +
                            // connection + suffix, so each connection writes to its own log.
                            RegistroLog.NomeArquivo = Textos.Atual.PrefixoArquivoLog() + ConfiguracaoCliente.Conexao() + Textos.Atual.SufixoArquivoLog();
                            break;
                        }

                    case var case2 when case2 == Textos.Atual.ParametroAcao():
                        {
                            try
                            {
                                // A non-numeric action leaves acao at its previous value, normally
                                // 0, which also makes the final check fail.
                                this.DefinirAcao(Convert.ToInt32(valor));
                            }
                            catch
                            {
                                resultado.AdicionarMensagem(Textos.Atual.MensagemAcaoInvalidaParametro());
                            }

                            break;
                        }

                    case var case3 when case3 == Textos.Atual.ParametroArquivoAgenda():
                        {
                            // Caminho do arquivo de agenda
                            this.DefinirArquivoAgenda(valor);
                            break;
                        }

                    case var case4 when case4 == Textos.Atual.ParametroArquivoBanco():
                        {
                            // Caminho do arquivo de backup
                            this.DefinirArquivoBanco(valor);
                            break;
                        }

                    case var case5 when case5 == Textos.Atual.ParametroSenhaArquivoBanco():
                        {
                            // Senha do arquivo de backup
                            DefinirSenhaArquivoBanco(valor);
                            break;
                        }

                    case var case6 when case6 == Textos.Atual.ParametroGerarLog():
                        {
                            // The presence of the name alone turns logging on. Any value given
                            // with it is ignored.
                            RegistroLog.GerarLog = true;
                            break;
                        }

                    case var case7 when case7 == Textos.Atual.ParametroSaidaDiagnostico():
                        {
                            this.DefinirSaidaDiagnostico(true);
                            break;
                        }
                }
            }

            // For example, key, client 5, a connection and action 2 give success. Leaving out the
            // action keeps acao at 0, so the result fails with ErroParametros and the generic
            // message.
            resultado.DefinirSucesso(((ConfiguracaoCliente.CodigoCliente() != 0) && !string.IsNullOrEmpty(ConfiguracaoCliente.Conexao()) && (this.Acao() != 0)));
            if ((!resultado.Sucesso()))
            {
                resultado.DefinirCodigo((ErroParametros));
                resultado.AdicionarMensagem(Textos.Atual.MensagemParametrosInvalidos());
            }

            return resultado;
        }

        #endregion

        #region Processo

        /// <summary>
        /// Notification counters are reset and old requests are purged before the dispatch, even
        /// for an invalid action. RemoverSolicitacoesAntigas sits outside any try, so its
        /// exceptions reach the caller of Processar.
        /// </summary>
        public Resultado Processar()
        {
            Resultado resultado = new Resultado();
            ZerarNotificacoes();
            RemoverSolicitacoesAntigas();
            switch (this.Acao())
            {
                case 1:
                    {
                        // Gerar Backups
                        resultado = GerarBackups();
                        break;
                    }
                case 2:
                    {
                        // Enviar Backups
                        resultado = this.EnviarBackup();
                        break;
                    }
                default:
                    {
                        // This also catches acao 0, which is what remains if ValidarParametros was
                        // not called first.
                        resultado = RegistroLog.RegistrarErro(contexto.Conexao(), Textos.Atual.MensagemAcaoInvalida());
                        resultado.DefinirCodigo(ErroParametros);
                        break;
                    }
            }

            return resultado;
        }

        #region Geração

        /// <summary>
        /// Starts generation with no specific identifier by passing Guid.Empty.
        /// </summary>
        private Resultado IniciarGeracao()
        {
            return this.IniciarGeracao(Guid.Empty);
        }

        /// <summary>
        /// Records this machine's name on the linked station and authenticates. Overdue requests
        /// are then marked whatever the authentication outcome, and the generation run starts only
        /// if authentication succeeded. Any exception turns into the generic generation error.
        /// </summary>
        private Resultado IniciarGeracao(Guid identificador)
        {
            Resultado resultado = new Resultado();
            try { 
	            DadosEstacaoVinculada estacao = contexto.Dados().ObterEstacaoVinculada();
	
	            if (estacao == null)
	            {
		            estacao = new DadosEstacaoVinculada();
	            }
	
	            estacao.nomeEstacao = Environment.MachineName;
	
	            contexto.Dados().Salvar(estacao);
	
	            System.Threading.Thread.Sleep(1000);
	
	            resultado = AutenticarCliente();
	
	            // Removendo as solicitações inválidas antes de gerar o backup
	
	            CancelarSolicitacoesVencidas();
	
	            if (resultado.Sucesso())
	            {
		            ExecucaoGeracao execucao = new ExecucaoGeracao(Textos.Atual.NomeExecucaoGeracao());
		            // With waiting enabled plus AguardarTermino, the method returns only after the
		            // run ends. The returned result still comes from authentication, not from the
		            // run itself.
		            execucao.DefinirAguardarTermino(true);
		            execucao.DefinirAcao(this.Acao());
		            execucao.DefinirIdentificador(identificador);
		            execucao.Iniciar();
		            execucao.AguardarTermino();
	            }
            } catch
	        {
		        resultado = RegistroLog.RegistrarErro(contexto.Conexao(), Textos.Atual.MensagemErroGeracaoBackup());
            }

            return resultado;
        }

        /// <summary>
        /// A failed authentication keeps the service's result and adds ErroAutenticacao. After a
        /// successful one, the client query result is turned into success even when it fails, after
        /// being logged, so generation can go on without refreshed client data.
        /// </summary>
        private Resultado AutenticarCliente()
        {
			
			Resultado resultado = ServicoNuvem.Autenticar();
			
			if ((resultado.Sucesso()))
			{
				resultado = new ConsultaCliente(contexto.Conexao()).Consultar();
			
				if (resultado.Sucesso())
				{
					// On success the query result's message carries the client record as JSON.
					DadosCliente cliente = JsonConvert.DeserializeObject<DadosCliente>(resultado.Mensagem());
					contexto.Dados().Salvar(cliente);
					// A client code that differs from the configured one is only logged and does
					// not stop the run.
					if ((cliente.codigoCliente != ConfiguracaoCliente.CodigoCliente()))
					{
						RegistroLog.Registrar(contexto.Conexao(), Textos.Atual.MensagemClienteDivergente() + cliente.codigoCliente.ToString() + Textos.Atual.ConectorDivergencia() + ConfiguracaoCliente.CodigoCliente().ToString());
					}
				}
				else
				{
					RegistroLog.Registrar(contexto.Conexao(), resultado.Mensagem());
					resultado.DefinirSucesso(true);
				}
			
			}
			else
			{
				resultado.DefinirCodigo(ErroAutenticacao);
			}
			
            return resultado;
        }

        /// <summary>
        /// Reads the schedule only when the file exists. Any parse failure, such as a bad day
        /// number or time, lands in the catch with the schedule-reading error. Request generation
        /// must succeed before IniciarGeracao runs.
        /// </summary>
        private Resultado GerarBackups()
        {
            Resultado resultado = new Resultado();

            RegistroLog.Registrar(contexto.Conexao(), Textos.Atual.MensagemInicioGeracaoAgenda());

            if (System.IO.File.Exists(ArquivoAgenda()))
            {
                try
                {
                    var agenda = new ProcessoBackup.Agenda();

                    // The INI day is 1-based, while DayOfWeek numbering starts at Sunday = 0. A
                    // stored 1 becomes 0 (Sunday) and a 7 becomes 6 (Saturday).
                    agenda.DiaBackupCompleto = (Convert.ToInt16(this.LerAgenda(Textos.Atual.SecaoBackupCompleto(), Textos.Atual.ChaveDiaSemana())) - 1);
                    {
                        agenda.HorarioBackupCompleto = TimeSpan.Parse(this.LerAgenda(Textos.Atual.SecaoBackupCompleto(), Textos.Atual.ChaveHorario()));
                        // Each day key holds a separated list of times for that weekday's
                        // incremental backups.
                        agenda.Domingo = LerHorarios(Textos.Atual.ChaveDomingo());
                        agenda.Segunda = LerHorarios(Textos.Atual.ChaveSegunda());
                        agenda.Terca = LerHorarios(Textos.Atual.ChaveTerca());
                        agenda.Quarta = LerHorarios(Textos.Atual.ChaveQuarta());
                        agenda.Quinta = LerHorarios(Textos.Atual.ChaveQuinta());
                        agenda.Sexta = LerHorarios(Textos.Atual.ChaveSexta());
                        agenda.Sabado = LerHorarios(Textos.Atual.ChaveSabado());
                    }
                    
                    resultado = this.GerarSolicitacoes(agenda);

                    if ((resultado.Sucesso()))
                    {
                        resultado = IniciarGeracao();
                    }
                }
                catch
                {
                    resultado = RegistroLog.RegistrarErro(contexto.Conexao(), Textos.Atual.MensagemErroLeituraAgenda());
                }
            }
            else
            {
                resultado = RegistroLog.RegistrarErro(contexto.Conexao(), Textos.Atual.MensagemAgendaInexistente());
                resultado.DefinirCodigo(ErroArquivoAusente);
            }

            return resultado;
        }

        /// <summary>
        /// A missing key, an empty value or any error while reading gives the default value rather
        /// than an exception. As a result, callers only fail later, when they parse that value.
        /// </summary>
        private string LerAgenda(string secao, string chave)
        {
            string valor = string.Empty;
            try
            {
                valor = new ArquivoIni(ArquivoAgenda()).LerValor(secao, chave);

                if ((string.IsNullOrEmpty(valor)))
                {
                    valor = Textos.Atual.ValorPadrao();
                }
            }
            catch
            {
                valor = Textos.Atual.ValorPadrao();
            }
            return valor;
        }

        /// <summary>
        /// Empty pieces between consecutive separators are dropped. Each remaining piece must parse
        /// as a TimeSpan, for example "08:00" gives eight hours; otherwise the exception propagates
        /// to GerarBackups' catch.
        /// </summary>
        private List<TimeSpan> LerHorarios(string chave)
        {
            List<TimeSpan> horarios = new List<TimeSpan>();
            foreach (string horario in this.LerAgenda(Textos.Atual.SecaoIncrementais(), chave).Split(new string[] { Textos.Atual.SeparadorHorarios() }, StringSplitOptions.RemoveEmptyEntries))
            {
                horarios.Add(TimeSpan.Parse(horario));
            }

            return horarios;
        }
		
        #endregion

        #region Solicitações

        /// <summary>
        /// Builds requests from the day after the first row returned by the ordered query up to the
        /// end of the day ten days from now. For example, if that row is scheduled on day D+3 and
        /// today is D, requests are built for D+4 through D+10. With no rows, generation starts at
        /// the current minute.
        /// </summary>
        public Resultado GerarSolicitacoes(ProcessoBackup.Agenda agenda)
        {
            Resultado resultado = new Resultado();
            // The client filter is completed with a literal 0 rather than the configured client
            // code.
            string filtro = (Textos.Atual.FiltroCliente() + 0.ToString() + Textos.Atual.OrdenacaoUltimaAgenda());
            DateTime limite = Ferramentas.FimDoDia(DateTime.Now.AddDays(10));
            ODBCManager comando = new ODBCManager();
            comando.CommandModel = DadosBackup.isSQL + filtro;
            using (DataTable tabela = contexto.Conexao().GetDataTable(comando, Textos.Atual.NomeTabelaBackup(), false))
            {
	            // Pegar a ultima agenda de geração de backups e usar ela de base para a geração de backups da semana
	            if ((tabela.Rows.Count > 0))
	            {
		            // The row's time is dropped first, so the next start is always midnight of the
		            // following day.
		            DateTime ultimaData = Ferramentas.InicioDoDia(new DadosBackup(tabela.Rows[0]).dataHoraAgendada);
		            DateTime inicio = ultimaData.AddDays(1);
                    if ((limite.Date >= inicio.Date))
                    {
                        resultado = this.GerarSolicitacoes(inicio, limite, agenda);
                    }
                    else
                    {
                        // The window is already covered up to the limit, so nothing is inserted
                        // and the result is still a success.
                        resultado.DefinirSucesso(true);
                    }
                }
                else
                {
		            resultado = this.GerarSolicitacoes(Ferramentas.TruncarMinuto(DateTime.Now), limite, agenda);
                }
            }

            return resultado;
        }

        /// <summary>
        /// Walks every day in the range and adds one type-2 row when the weekday matches the
        /// full-backup day, plus one type-1 row per incremental time. Only times strictly after
        /// inicio are kept, and the added rows are pushed in one update at the end. Any exception
        /// returns the request-generation error, and no rows are written.
        /// </summary>
        public Resultado GerarSolicitacoes(DateTime inicio, DateTime fim, ProcessoBackup.Agenda agenda)
        {
            Resultado resultado = new Resultado(true);
            try
            {
                string filtro = Textos.Atual.FiltroCliente() + 0.ToString();
                string consulta = DadosBackup.isSQL + filtro;
                ODBCManager comando = new ODBCManager();
                comando.CommandModel = consulta;
                using (DataTable tabela = contexto.Conexao().GetDataTable(comando, Textos.Atual.NomeTabelaBackup(), false))
                {
                    DadosBackup completo = null;

                    // If inicio is 10:17 today and today's times are 08:00 and 12:00, only 12:00
                    // is inserted today. When inicio is a midnight start, a 00:00 entry on that
                    // first day equals inicio and is skipped.
                    foreach (DateTime dia in Ferramentas.DiasEntre(inicio, fim))
                    {
                        // Converting DayOfWeek gives 0 to 6, the same numbering as
                        // DiaBackupCompleto after the minus-one shift in GerarBackups.
                        if ((agenda.DiaBackupCompleto == (Convert.ToInt16(dia.DayOfWeek))))
                        {
	                        // Adiciona o backup completo
	                        completo = new DadosBackup();
	                        completo.tipo = 2;
	                        {
	                            // New rows get 3 here. EnviarBackup checks for 1 on this field and
	                            // sets it to 2.
	                            completo.adaptarUploadS3 = 3;
	                            completo.dataHoraAgendada = (dia + agenda.HorarioBackupCompleto);
	                            if ((completo.dataHoraAgendada > inicio))
	                            {
	                                completo.criaDataRow(tabela);
	                            }
	                        }
                        }


                        // Adiciona os backups incrementais
                        foreach (TimeSpan horario in agenda.HorariosIncrementais(dia.DayOfWeek))
                        {
                            // Incremental rows are added on any day that has times, including the
                            // full-backup day.
                            var incremental = new DadosBackup();
                            incremental.tipo = 1;
                            {
                                incremental.adaptarUploadS3 = 3;
                                incremental.dataHoraAgendada = (dia + horario);
                                if ((incremental.dataHoraAgendada > inicio))
                                {
	                                incremental.criaDataRow(tabela);
                                }
                            }

                        }
                    }

                    // GetChanges returns null when no row was added. In that case the database
                    // update is skipped.
                    using (var alteracoes = tabela.GetChanges())
                    {
                        if ((alteracoes != null))
                        {
	                        ODBCManager comandoAtualizacao = new ODBCManager();
	                        comandoAtualizacao.CommandModel = DadosBackup.isSQL;
	                        contexto.Conexao().UpdateDataTable(alteracoes.GetChanges(), comandoAtualizacao, false);
                        }
                    }
                }

            }
            catch
            {
                resultado = RegistroLog.RegistrarErro(contexto.Conexao(), Textos.Atual.MensagemErroGerarSolicitacoes());
            }

            return resultado;
        }

        #endregion

        #region Arquivo

        /// <summary>
        /// Succeeds only if the file exists and can be opened for reading. The open uses the
        /// default FileShare.Read, so it fails while another handle holds the file for writing. Any
        /// exception from the open, permission errors included, is reported as ErroArquivoEmUso.
        /// </summary>
        private Resultado ValidarArquivoBanco()
        {
            Resultado resultado;
            string mensagem;
            if ((File.Exists(ArquivoBanco())))
            {
                try
                {
                    using (new FileStream(ArquivoBanco(), FileMode.Open, FileAccess.Read))
                    {
                    }

                    resultado = new Resultado(true);
                }
                catch (Exception ex)
                {
                    mensagem = Textos.Atual.MensagemArquivoEmUso() + MensagensArquivo.Descrever(ArquivoBanco(), ex);
                    resultado = RegistroLog.RegistrarErro(contexto.Conexao(), mensagem, ex);
                    resultado.DefinirCodigo(ErroArquivoEmUso);
                    this.EscreverDiagnostico(resultado.Codigo(), mensagem);
                }
            }
            else
            {
                mensagem = Textos.Atual.MensagemArquivoInexistente() + MensagensArquivo.Descrever(ArquivoBanco());
                resultado = RegistroLog.RegistrarErro(contexto.Conexao(), mensagem);
                resultado.DefinirCodigo(ErroArquivoInexistente);
                this.EscreverDiagnostico(resultado.Codigo(), mensagem);
            }

            return resultado;
        }

        /// <summary>
        /// Writes one line in the form prefix + code + separator + message to standard error. An
        /// IOException on a closed or broken stream is swallowed, so diagnostics cannot change the
        /// job's result.
        /// </summary>
        private void EscreverDiagnostico(int codigo, string mensagem)
        {
            if ((!this.SaidaDiagnostico()))
            {
                return;
            }
            string linha = (Textos.Atual.PrefixoDiagnostico() + codigo.ToString() + Textos.Atual.SeparadorDiagnostico() + mensagem);


            if ((linha.Length > TamanhoMaximoDiagnostico))
            {
                linha = (linha.Substring(0, TamanhoMaximoDiagnostico) + Textos.Atual.SufixoTruncado());
            }

            try
            {
                Console.Error.WriteLine(linha);
                Console.Error.Flush();
            }
            catch (IOException)
            {
            }
        }

        #endregion

        #region Envio
        /// <summary>
        /// Runs in two phases. The first validates the file and moves the matching request to an
        /// uploadable situation. The second runs only if the first succeeded: it uploads by the
        /// request's sequential number and then checks the stored situation. Each phase has its own
        /// catch and error code.
        /// </summary>
        private Resultado EnviarBackup()
        {
            Resultado resultado = new Resultado(true);
            DadosBackup solicitacao = null;
            try
            {
                // Valida o arquivo a ser enviado
                resultado = ValidarArquivoBanco();
                if ((resultado.Sucesso()))
                {
                    // The client code is the part of the file name before the first separator. A
                    // non-numeric part makes Convert.ToInt32 throw, which ends up as
                    // ErroRegistroEnvio.
                    string codigoArquivo = (Path.GetFileName(ArquivoBanco()).Split(new string[] { Textos.Atual.SeparadorNomeArquivo() }, StringSplitOptions.RemoveEmptyEntries)[0]);
                    if ((Convert.ToInt32(codigoArquivo) != ConfiguracaoCliente.CodigoCliente()))
                    {
                        RegistroLog.Registrar(contexto.Conexao(), Textos.Atual.MensagemClienteArquivoDivergente() + codigoArquivo + Textos.Atual.ConectorDivergencia() + ConfiguracaoCliente.CodigoCliente().ToString());
                    }

                    DadosBackup dadosArquivo = this.ObterDadosArquivo();

                    // Looks up the stored request by a key built from the file's scheduled time
                    // and type. If none is stored, the file's own metadata is used as the request.
                    solicitacao = contexto.Dados().ObterBackup(this.ChaveBackup(dadosArquivo));
                    if ((solicitacao == null))
                    {
                        solicitacao = dadosArquivo;
                    }

                    // After the fallback, this is null only if reading the file's metadata
                    // returned null.
                    if ((solicitacao != null))
                    {
                        // Requests older than 90 days, the same cutoff used by
                        // RemoverSolicitacoesAntigas, get ErroSolicitacaoExpirada without a log
                        // entry.
                        if ((solicitacao.dataHoraAgendada >= DateTime.Now.AddDays(-90)))
                        {
                            switch (solicitacao.situacao)
                            {
                                // These situations, including -5 set by
                                // CancelarSolicitacoesVencidas, accept the new file. Its path,
                                // password, size and hash are recorded and the situation becomes
                                // 5.
                                case -7:
                                case -5:
                                case 0:
                                    {
                                        solicitacao.situacao = 5;
                                        solicitacao.caminhoArquivoResultado = ArquivoBanco();
                                        solicitacao.senhaArquivoCompactado = SenhaArquivoBanco();
                                        solicitacao.tamanhoArquivo = new FileInfo(ArquivoBanco()).Length;
                                        solicitacao.hashArquivoResultado = Ferramentas.CalcularHash(ArquivoBanco());
                                        contexto.Dados().Salvar(solicitacao);
                                        break;
                                    }

                                // Situation 7 stays as it is unless the upload flag is 1. With
                                // flag 1 it moves to 5 with flag 2, and the hash is recomputed
                                // from the path already stored on the request rather than from the
                                // new file.
                                case 7:
                                    {
                                        solicitacao.situacao = 7;
                                        if ((solicitacao.adaptarUploadS3 == 1))
                                        {
                                            RegistroLog.Registrar(contexto.Conexao(), Textos.Atual.PrefixoReenvio() + solicitacao.sequencial.ToString() + Textos.Atual.SufixoReenvio());
                                            solicitacao.situacao = 5;
                                            solicitacao.adaptarUploadS3 = 2;
                                            solicitacao.hashArquivoResultado = Ferramentas.CalcularHash(solicitacao.caminhoArquivoResultado);
                                        }

                                        contexto.Dados().Salvar(solicitacao);
                                        break;
                                    }

                                // Situation 8 is the state the upload phase checks for after a
                                // completed upload, so a request in situation 8 or -9 is refused
                                // with ErroSolicitacaoEnviada.
                                case -9:
                                case 8:
                                    {
                                        resultado = RegistroLog.RegistrarErro(contexto.Conexao(), Textos.Atual.MensagemSolicitacaoJaEnviada());
                                        resultado.DefinirCodigo(ErroSolicitacaoEnviada);
                                        break;
                                    }

                                // These go back to 5 but keep the stored file path, so the new
                                // file's path, size and password are not recorded here.
                                case -6:
                                case 5:
                                case 6:
                                    {
                                        solicitacao.situacao = 5;
                                        if ((solicitacao.adaptarUploadS3 == 1))
                                        {
                                            RegistroLog.Registrar(contexto.Conexao(), Textos.Atual.PrefixoReenvio() + solicitacao.sequencial.ToString() + Textos.Atual.SufixoReenvio());
                                            solicitacao.situacao = 5;
                                            solicitacao.adaptarUploadS3 = 2;
                                            solicitacao.hashArquivoResultado = Ferramentas.CalcularHash(solicitacao.caminhoArquivoResultado);
                                        }

                                        contexto.Dados().Salvar(solicitacao);
                                        break;
                                    }

                                // Any situation not listed above stops the process before the
                                // upload phase.
                                default:
                                    {
                                        resultado = RegistroLog.RegistrarErro(contexto.Conexao(), Textos.Atual.MensagemSituacaoInvalida());
                                        resultado.DefinirCodigo(ErroSituacaoSolicitacao);
                                        break;
                                    }
                            }
                        }
                        else
                        {
                            resultado.DefinirSucesso(false);
                            resultado.DefinirCodigo(ErroSolicitacaoExpirada);
                        }
                    }
                    else
                    {
                        resultado = RegistroLog.RegistrarErro(contexto.Conexao(), Textos.Atual.MensagemSolicitacaoNaoEncontrada());
                        resultado.DefinirCodigo(ErroSolicitacaoNaoEncontrada);
                    }
                }
            }
            catch
            {
                resultado = RegistroLog.RegistrarErro(contexto.Conexao(), Textos.Atual.MensagemErroRegistroEnvio());
                resultado.DefinirCodigo(ErroRegistroEnvio);
            }

            try
            {
                // Enviar o arquivo se foi registrado como válido
                if ((resultado.Sucesso()))
                {
                    // Reloaded by key so the upload uses the sequential number of the saved
                    // record. A request left in situation 7 still reaches this upload, because the
                    // first phase reported success.
                    solicitacao = contexto.Dados().ObterBackup(this.ChaveBackup(solicitacao));
                    resultado = this.EnviarArquivoBackup(solicitacao.sequencial);
                    if ((resultado.Sucesso()))
                    {
                        // Reloaded after the upload. A situation other than 8 sets ErroEnvio; only
                        // the code changes, and the upload's success flag is left as it is.
                        solicitacao = contexto.Dados().ObterBackup(this.ChaveBackup(solicitacao));
                        if ((solicitacao.situacao != 8))
                        {
                            resultado.DefinirCodigo(ErroEnvio);
                        }
                    }
                }
            }
            catch
            {
                resultado = RegistroLog.RegistrarErro(contexto.Conexao(), Textos.Atual.MensagemErroEnvioArquivo());
                resultado.DefinirCodigo(ErroEnvio);
            }

            return resultado;
        }

        /// <summary>
        /// The scheduled time, type and other request data come from the backup file itself through
        /// ArquivoBackup.LerDados.
        /// </summary>
        private DadosBackup ObterDadosArquivo()
        {
            return ArquivoBackup.LerDados(ArquivoBanco());
        }

        #endregion


        #region Envio avulso

        /// <summary>
        /// Sends a file without looking up a local request. The request is first updated on the
        /// service with the file's details, then the file is uploaded, and on success the service
        /// is updated again with situation 8. Log calls pass null instead of the connection.
        /// </summary>
        public Resultado EnviarArquivoAvulso()
        {
            Resultado resultado = new Resultado(true);
            if (!System.IO.File.Exists(ArquivoBanco()))
            {
                RegistroLog.Registrar(null, Textos.Atual.MensagemArquivoNaoEncontrado() + ArquivoBanco());
                return resultado;
            }

            try
            {
                DadosBackup backup = MontarDadosBackup(ArquivoBanco());

                // A failed service update whose code is ErroArquivoAusente is logged and reported
                // back with status -3, and the result is then turned into success.
                resultado = ServicoNuvem.AtualizarRequisicao(backup, 1);
                if ((resultado.Sucesso()))
                {
                    resultado = ArquivoBackup.Enviar(ArquivoBanco(), backup.sequencial, ErroEnvioAvulso);
                    // Situation 8 is set only when the upload succeeded, and the code is then
                    // overwritten with ErroArquivoAusente.
                    if ((resultado.Sucesso()))
                    {
                        backup.situacao = 8;
                        resultado.DefinirCodigo(ErroArquivoAusente);
                        ServicoNuvem.AtualizarRequisicao(backup, 1);
                    }
                }
                else if ((resultado.Codigo() == ErroArquivoAusente))
                {
                    RegistroLog.Registrar(null, resultado.Mensagem());
                    resultado.DefinirSucesso(true);
                    ServicoNuvem.AtualizarRequisicao(backup, -3);
                }
            }
            catch (Exception ex)
            {
                resultado = RegistroLog.RegistrarErro(null, Textos.Atual.MensagemErroEnvioAvulso(), ex);
                resultado.DefinirCodigo(ErroEnvioAvulso);
            }
            

            return resultado;
        }

        /// <summary>
        /// Starts from the file's own metadata and sets situation 5, path, byte size and hash, so
        /// the service receives a ready-to-upload request.
        /// </summary>
        private DadosBackup MontarDadosBackup(string caminho)
        {
            DadosBackup backup = this.ObterDadosArquivo();
            backup.situacao = 5;
            backup.caminhoArquivoResultado = caminho;
            backup.tamanhoArquivo = new FileInfo(caminho).Length;
            backup.hashArquivoResultado = Ferramentas.CalcularHash(caminho);

            return backup;
        }

        /// <summary>
        /// The key combines the formatted scheduled time with the type. A full backup and an
        /// incremental at the same time therefore get different keys.
        /// </summary>
        private string ChaveBackup(DadosBackup backup)
        {
            return (Textos.Atual.PrefixoChave() + Ferramentas.FormatarData(backup.dataHoraAgendada) + Textos.Atual.SeparadorChave() + backup.tipo.ToString());
        }

        #endregion

        #region Manutenção

        /// <summary>
        /// Sets situation -5 on each loaded row scheduled more than a minute before the current
        /// minute. At 10:15:40 the cutoff is 10:14, so a row at 10:14 is kept and one at 10:13 is
        /// changed. Errors are only logged.
        /// </summary>
        private void CancelarSolicitacoesVencidas()
        {
            DateTime agora = Ferramentas.TruncarMinuto(DateTime.Now);
            string filtro = Textos.Atual.FiltroCliente() + 0.ToString();
            string consulta = DadosBackup.isSQL + filtro;
            ODBCManager comando = new ODBCManager();
            comando.CommandModel = consulta;
            RegistroLog.Registrar(contexto.Conexao(), Textos.Atual.MensagemInicioCancelamentoVencidas());
            try
            {
                using (DataTable tabela = contexto.Conexao().GetDataTable(comando, Textos.Atual.NomeTabelaBackup(), false))
                {
                    foreach (DataRow linha in tabela.Rows)
                    {
                        DadosBackup backup = new DadosBackup(linha);
                        if (backup.dataHoraAgendada < agora.AddMinutes(-1))
                        {
                            backup.situacao = -5;
                            backup.alteraDataRow(linha);
                        }
                    }

                    using (DataTable alteracoes = tabela.GetChanges())
                    {
                        if (alteracoes != null)
                        {
                            // The update reuses the same select that loaded the rows as its
                            // command model.
                            contexto.Conexao().UpdateDataTable(alteracoes.GetChanges(), comando, false);
                        }
                    }
                }
            }
            catch
            {
                RegistroLog.Registrar(contexto.Conexao(), Textos.Atual.MensagemErroCancelamentoVencidas());
            }
        }

        /// <summary>
        /// Saves the configuration only if one of the three counters is non-zero, which avoids a
        /// write when they are already reset. A missing configuration is skipped, and errors are
        /// only logged.
        /// </summary>
        private void ZerarNotificacoes()
        {
            try
            {
                DadosConfiguracaoNotificacoes configuracao = contexto.Dados().ObterConfiguracaoNotificacoes();
                if (configuracao != null)
                {
                    if (configuracao.backupErro != 0 || configuracao.backupSucesso != 0 || configuracao.envioErro != 0)
                    {
                        configuracao.backupErro = 0;
                        configuracao.backupSucesso = 0;
                        configuracao.envioErro = 0;
                        contexto.Dados().Salvar(configuracao);
                    }
                }
            }
            catch
            {
                RegistroLog.Registrar(contexto.Conexao(), Textos.Atual.MensagemErroZerarNotificacoes());
            }
        }

        /// <summary>
        /// The command text is completed with the formatted date of 90 days ago. The statement runs
        /// with no error handling here.
        /// </summary>
        private void RemoverSolicitacoesAntigas()
        {
            ODBCManager comando = new ODBCManager();
            comando.CommandModel = Textos.Atual.ComandoRemoverAntigas() + Ferramentas.FormatarData(DateTime.Now.AddDays(-90));
            contexto.Conexao().ExecuteCommand(comando, false);
        }

        #endregion

        #endregion
        /// <summary>
        /// Weekly schedule used by GerarSolicitacoes. DiaBackupCompleto follows DayOfWeek numbering
        /// (0 = Sunday). Every day list starts empty, so a day with no configured times adds no
        /// incremental requests.
        /// </summary>
        public class Agenda
        {
            #region Propriedades / Atributos

            public int DiaBackupCompleto;
            public TimeSpan HorarioBackupCompleto;
            public List<TimeSpan> Domingo = new List<TimeSpan>();
            public List<TimeSpan> Segunda = new List<TimeSpan>();
            public List<TimeSpan> Terca = new List<TimeSpan>();
            public List<TimeSpan> Quarta = new List<TimeSpan>();
            public List<TimeSpan> Quinta = new List<TimeSpan>();
            public List<TimeSpan> Sexta = new List<TimeSpan>();
            public List<TimeSpan> Sabado = new List<TimeSpan>();

            /// <summary>
            /// Returns the day's list itself, not a copy, so changes made by a caller affect the
            /// schedule. Null comes back only for a value outside the seven defined days.
            /// </summary>
            public List<TimeSpan> HorariosIncrementais(DayOfWeek dia)
            {
                List<TimeSpan> horarios = null;
                switch (dia)
                {
                    case DayOfWeek.Sunday:
                        {
                            horarios = Domingo;
                            break;
                        }
                    case DayOfWeek.Monday:
                        {
                            horarios = Segunda;
                            break;
                        }

                    case DayOfWeek.Tuesday:
                        {
                            horarios = Terca;
                            break;
                        }

                    case DayOfWeek.Wednesday:
                        {
                            horarios = Quarta;
                            break;
                        }

                    case DayOfWeek.Thursday:
                        {
                            horarios = Quinta;
                            break;
                        }

                    case DayOfWeek.Friday:
                        {
                            horarios = Sexta;
                            break;
                        }

                    case DayOfWeek.Saturday:
                        {
                            horarios = Sabado;
                            break;
                        }
                }

                return horarios;
            }

            #endregion
        }
    }
}
