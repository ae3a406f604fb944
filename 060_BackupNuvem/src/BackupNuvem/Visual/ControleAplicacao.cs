using System;
using System.IO;
using System.Windows.Forms;
using System.Reflection;
using System.Diagnostics;
using System.Data.Odbc;
using ConexoesDBODBC;
using BackupNuvem.Comum;
using BackupNuvem.Banco;
using Criptografia;
using InterfaceAtualizacaoAutomatica;
using Microsoft.Win32;
using ServicoBackupNuvem;


namespace BackupNuvem.Visual
{
    /// <summary>
    /// Controle das propriedades e funções da aplicação do Agente
    /// </summary>
    public class ControleAplicacao
    {
        #region Propriedades

        /// <summary>
        /// Objeto para controle da conexão com o banco de dados
        /// </summary>
        public MultiConexaoSybase iConexao { get; set; }
        /// <summary>
        /// Controla as operações do Banco de Dados
        /// </summary>
        public ControleBanco iControleBanco { get; set; }

        /// <summary>
        /// Controla a tela de conectar no Agente
        /// </summary>
        public ControleTelaConectar iControleTelaConectar;
        /// <summary>
        /// Controla a tela principal do Agente
        /// </summary>
        public ControleTelaPrincipal iControleTelaPrincipal;
        /// <summary>
        /// Controla as operações do diálogo oculto do Domínio Web
        /// </summary>
        public ControleDW iControleDW;
        /// <summary>
        /// Índica se o Agente foi iniciado de forma automática
        /// Caso positivo, a aplicação não exibe a tela de conectar, inicializando no System Tray
        /// </summary>
        private bool ibIniciadoAutomaticamente;
        /// <summary>
        /// Lista de argumentos passados na inicialização automática do agente
        /// </summary>
        private string[] isArgumentos;
        /// <summary>
        /// Índica se o Agente foi iniciado de forma automática
        /// Caso positivo, a aplicação não exibe a tela de conectar, inicializando no System Tray
        /// </summary>
        public bool ibIniciadoAutomatico
        {
            // Setting this also toggles the connection combo, so it must not be assigned before
            // iControleTelaConectar exists, which in web mode is never.
            get { return ibIniciadoAutomaticamente; }
            set
            {
                ibIniciadoAutomaticamente = value;
                // Se o programa foi inicializado nas configurações de inicialização automática, desabilita combo de conexões da tela conexões
                iControleTelaConectar.habilitaComboConexoes(!value);
            }
        }
        /// <summary>
        /// Índica se o usuário realizou o login
        /// </summary>
        public bool ibLogado { get; set; }

        /// <summary>
        /// Índica se o agente está em processo de encerramento
        /// </summary>
        public bool ibEncerrandoAplicacao { get; set; }

        /// <summary>
        /// Índica se o agente está em processo de encerramento por atualização automática
        /// </summary>
        public bool ibEncerrarAplicacao { get; set; }

        /// <summary>
        /// Última resposta da verificação de conexão à internet
        /// </summary>
        private bool conexaoInternetAtiva;
        /// <summary>
        /// Índica se a estação possui conexão com a internet
        /// </summary>
        public bool ibConexaoInternetAtiva
        {
            get { return conexaoInternetAtiva; }
            set
            {
                // The setter drives the main screen tabs, so it needs iControleTelaPrincipal,
                // which is only created outside web mode.
                conexaoInternetAtiva = value;
                // Habilita/desabilita abas que possuem dependência de acesso a internet
                iControleTelaPrincipal.habilitarAbasConexaoInternet(value);
            }
        }
        #endregion Propriedades
        /// <summary>
        /// Construtor da classe
        /// </summary>
        public ControleAplicacao(string[] asArgumentos)
        {
            isArgumentos = asArgumentos;
            // ControleDW is built first because its ibDominioWeb decides whether any screen
            // objects get created below.
            iControleDW = new ControleDW(this, asArgumentos);
            DadosAplicacao.ibDominioWeb = iControleDW.ibDominioWeb;
            
            // Caso não esteja em modo Domínio Web, cria os objetos de tela
            if (!DadosAplicacao.ibDominioWeb)
            {
                // In web mode these stay null, so every member that touches a screen controller is
                // only usable in the normal agent.
                iControleTelaConectar = new ControleTelaConectar(this);
                iControleTelaPrincipal = new ControleTelaPrincipal(this);
            }            
        }
        /// <summary>
        /// Responsável por inicializar o agente, verificando argumentos de execução e etc.
        /// </summary>
        public Retorno inicializarAplicacao()
        {
            // The directory is resolved before either start path runs, because the installer path
            // and update parameters are built from it.
            DadosAplicacao.isDiretorioAplicacao = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);

            Retorno loRetorno;

            if (!iControleDW.ibDominioWeb)
            {
                loRetorno = inicializarAplicacaoNormal();
            }
            else
            {
                loRetorno = inicializarAplicacaoDominioWeb();
            }

            return loRetorno;
        }
        /// <summary>
        /// Inicializar a aplicação no Agente normal
        /// </summary>
        /// <returns>Retorno true-false</returns>
        public Retorno inicializarAplicacaoNormal()
        {
            // Log generation is read from the registry before anything else, so later failures in
            // this start-up are already logged under the chosen mode.
            ControleLog.ibGerarLogTxt = RegistroSistema.LerValor("gerar_log", 1) == "1";

            // The single-instance check comes first, so a second copy stops before it fills the
            // combo or connects to the database.
            Retorno loRetorno = verificaProcessoRodando();
            // Preenche a combo com as conexões ODBC Sybase instaladas na máquina e a última conexão utilizada
            if (loRetorno.ibSucesso)
                loRetorno = iControleTelaConectar.lerConexoes();
            // Verifica se o agente foi inicializado de forma automática com parâmetros
            if (loRetorno.ibSucesso)
                loRetorno = verificaInicializacaoAutomatica();

            if (loRetorno.ibSucesso)
            {
                // ibOperacaoAbortada here means "not an automatic start to be resumed", so the
                // connect screen is shown instead of the tray.
                if (!loRetorno.ibOperacaoAbortada)
                {
                    // Assigning true also disables the connection combo, keeping the automatically
                    // chosen connection fixed.
                    ibIniciadoAutomatico = true;
                    // Se o programa foi inicializado na inicialização automática, inicializar tela principal e ocultar aplicação
                    loRetorno = inicializarTelaPrincipal();
                    if (loRetorno.ibSucesso)
                        iControleTelaPrincipal.minimizarBandeja();
                }
                else
                    iControleTelaConectar.abrirTela();
            }

            return loRetorno;
        }

        /// <summary>
        /// Inicializar a aplicação no Agente do Domínio Web
        /// </summary>
        /// <returns>Retorno true-false</returns>
        public Retorno inicializarAplicacaoDominioWeb()
        {
            Retorno loRetorno = new Retorno();

            // Web mode runs as the visual process, not the service.
            DadosAplicacao.ibModoServico = false;

            loRetorno = iControleDW.carregarArgumentos();

            if (loRetorno.ibSucesso)
                loRetorno = conectar();
           
            // When any earlier step failed, the additional code -2 marks the failure as a loading
            // or connection problem rather than a version or action failure.
            if (loRetorno.ibSucesso)
                loRetorno = ControleThreads.verificarVersoes();
            else
                loRetorno.iiCodigoAdicional = -2;

            // The hidden action only runs after connect and version checks both succeed.
            if (loRetorno.ibSucesso)
                loRetorno = iControleDW.processarAcao();

            // Desconecta
            desconectar();

            return loRetorno;
        }
        /// <summary>
        /// Finalizar a aplicação
        /// </summary>
        /// <returns>Retorno true-false</returns>
        public Retorno finalizarAplicacao()
        {
            // Índica que não pode mais carregar requests nas threads
            ibEncerrandoAplicacao = true;

            // Shutdown stops here if the main screen refuses to finish; the connect screen,
            // connection and message loop are then left untouched.
            Retorno loRetorno = iControleTelaPrincipal.finalizar();
            if (loRetorno.ibSucesso)
            {                          
                // Fecha as telas
                iControleTelaConectar.finalizar();
                // Desconecta
                desconectar();
                // Encerra o executável Agente de Backup
                System.Windows.Forms.Application.Exit();
            }

            return loRetorno;
        }

        /// <summary>
        /// Método responsável por verificar se já existe outro Agente de Backup em execução na estação.
        /// </summary>
        /// <returns>Retorno true-false</returns>
        private Retorno verificaProcessoRodando()
        {
            Retorno loRetorno = new Retorno();

            // Verifica se existe outro processo do Agente de Backup rodando na estação
            Process[] daoProcessos = Process.GetProcessesByName(Process.GetCurrentProcess().ProcessName);
            // GetProcessesByName includes the current process, so a count of exactly 1 means no
            // other agent with the same process name is running.
            if (daoProcessos.Length == 1)
                loRetorno.ibSucesso = true;
            else
                loRetorno.isMensagemRetorno = "Agente de Backup já está sendo executado nesta estação.";

            return loRetorno;
        }
        /// <summary>
        /// Método responsável por verificar se a aplicação foi iniciada automaticamente
        /// </summary>
        /// <returns>Retorno utilizado apenas quando da inicialização automática</returns>
        private Retorno verificaInicializacaoAutomatica()
        {
            // Starts as success; a normal start without the argument is reported through
            // ibOperacaoAbortada, not as an error.
            Retorno loRetorno = new Retorno(true);
            try
            {
                bool lbInicializadoAutomatico = false;
                // Verifica se o software foi iniciado atráves da inicialização automática
                foreach (string argumento in isArgumentos)
                {
                    // Only the "iniciarMinimizado" argument, which the update installer also
                    // passes back, marks an automatic start.
                    if (Utils.compararString(argumento, "iniciarMinimizado") == 0)
                    {
                        lbInicializadoAutomatico = true;
                        break;
                    }
                }

                if (lbInicializadoAutomatico)
                {
                    // Registry value 2 is the stored last connection; the selection result is
                    // checked before the connection is attempted.
                    loRetorno = iControleTelaConectar.selecionarConexao(RegistroSistema.LerValor("conexao", 2));
                    // The connection text is copied even if selection failed, because conectar
                    // reads DadosAplicacao.isConexao.
                    DadosAplicacao.isConexao = iControleTelaConectar.getConexaoSelecionada();
                    if (loRetorno.ibSucesso)
                        loRetorno = conectar();

                    if (loRetorno.ibSucesso)
                        loRetorno = validaConexao();
                  
                    if (loRetorno.ibSucesso)
                    {
                        ControleBanco loControleBanco = new ControleBanco(iConexao);

                        DadosVersao loDadosVersao = loControleBanco.getDadosVersao();

                        DadosEstacaoVinculada loDadosEstacaoVinculada = loControleBanco.getDadosEstacaoVinculada();
                        DadosCliente loDadosCliente = loControleBanco.getDadosCliente();

                        // Resuming only happens with an active contract (situacaoContrato 1) and a
                        // linked station; otherwise the normal connect screen opens.
                        if (loDadosCliente != null && loDadosCliente.situacaoContrato == 1 && loDadosEstacaoVinculada != null)
                        {
                            // Se a última atualização não terminou, faz as operações necessárias para a finalizar
                            if (loDadosVersao.executandoAtualizacao == 1)
                                loRetorno = resetarPropriedadesAtualizacaoAutomatica();
                            // Se não foram alteradas as opções de inicialização automática com o Windows, finalizar operação
                            else if (loDadosEstacaoVinculada.modoInicializacao == 0)
                                loRetorno.ibOperacaoAbortada = true;
                        }
                        else
                            loRetorno.ibOperacaoAbortada = true;
                    }
                }
                else
                    loRetorno.ibOperacaoAbortada = true;
            }
            catch (Exception e)
            {
                loRetorno = ControleLog.novoRetornoErroComLog(iConexao, "Ocorreu um erro ao verificar a inicialização automática.", e);
            }

            return loRetorno;
        }
        /// <summary>
        /// Método responsável por conectar ao banco de dados
        /// </summary>
        /// <returns>Retorno true-false</returns>
        public Retorno conectar()
        {
            Retorno loRetorno = new Retorno(true);
            try
            {
                // Any existing open connection is closed before a new one replaces it, so repeated
                // logins do not leave connections behind.
                if (iConexao != null && iConexao.ibConectada)
                    iConexao.desconectar();
                // Cria a conexão com o banco de dados
                iConexao = new MultiConexaoSybase();
                // Adiciona nova propriedade para reconexão automática
                iConexao.ibReconexaoAutomatica = true;
                // Automatic reconnection is limited to a single attempt.
                iConexao.iiModoReconexaoAutomatica = 1;
                iConexao.iiQuantidadeMaximaTentativasReconexao = 1;

                iConexao.conectar(DadosAplicacao.isConexao, "USUARIO_BACKUP_NUVEM", "<SENHA_BANCO>", "Conexão da aplicação visual do Backup na Nuvem");
                iControleBanco = new ControleBanco(iConexao);

                // The worker threads receive the new connection; this must follow the successful
                // connect so they never get an unconnected object.
                ControleThreads.inicializarConexao(iConexao);
            }
            catch (OdbcException loErroODBC)
            {
                // Native error -103 is singled out to tell the user the system and database must
                // be updated before the agent can connect.
                if (loErroODBC.Errors[0].NativeError == -103)
                    loRetorno = ControleLog.novoRetornoErroComLog(iConexao, "Para utilizar o Agente de Backup em Nuvem é necessário atualizar o sistema para a versão '10.0A-05' ou superior e realizar a atualização do banco de dados.");
                else
                    loRetorno = ControleLog.novoRetornoErroComLog(iConexao, "", loErroODBC);
            }
            catch (Exception e)
            {
                loRetorno = ControleLog.novoRetornoErroComLog(iConexao, "Erro desconhecido ao conectar.", e);
            }
            finally
            {
                // Se ocorrer qualquer erro, desconecta da base
                if (!loRetorno.ibSucesso)
                {
                    // On failure the field is cleared so later checks of iConexao see no
                    // connection.
                    iConexao.desconectar();
                    iConexao = null;
                }
            }

            return loRetorno;
        }
        /// <summary>
        /// Método responsável por desconectar do banco de dados
        /// </summary>
        /// <returns>Retorno true-false</returns>
        private Retorno desconectar()
        {
            Retorno loRetorno = new Retorno();
            try
            {
                if (iConexao != null)
                {
                    iConexao.desconectar();
                    // Clearing the reference makes a second call do nothing instead of
                    // disconnecting twice.
                    iConexao = null;
                }
                loRetorno.ibSucesso = true;
            }
            catch (Exception e)
            {
                loRetorno = ControleLog.novoRetornoErroComLog(iConexao, "Erro desconhecido ao desconectar.", e);
            }

            return loRetorno;
        }
        
        /// <summary>
        /// Método utilizado para verificar se as versões do banco e seu conteúdo estão correspondendo e se a estação está vinculada ao BU Nuvem
        /// Caso alguma coisa não esteja correta, finaliza operação 
        /// </summary>
        /// <returns>Retorno true-false</returns>
        public Retorno validaConexao()
        {
            // Station linkage is only checked after the versions match.
            Retorno loRetorno = ControleThreads.verificarVersoes();

            if (loRetorno.ibSucesso)
                loRetorno = ControleThreads.verificarEstacaoVinculada();

            return loRetorno;
        }

        /// <summary>
        /// Caso a última atualização automática tenha ocorrido com falhas e não tenha sido resolvida, essa função realiza o processo de resetar as propriedades necessárias 
        /// para retomar o processo de forma correta
        /// </summary>
        /// <returns>Retorno True-False</returns>
        public Retorno resetarPropriedadesAtualizacaoAutomatica()
        {
            try
            {
                // A leftover installer from an unfinished update is removed before the database
                // flags are reset.
                string lsDirInstalador = DadosAplicacao.isDiretorioAplicacao + @"\InstalaAgenteBackup.exe";
                if (File.Exists(lsDirInstalador))
                    File.Delete(lsDirInstalador);

                DadosVersao loDadosVersao;
                ControleBanco loControleBanco = new ControleBanco(iConexao);

                loDadosVersao = loControleBanco.getDadosVersao();
                // Se o enviado resetar propriedade de atualização automática para 0
                if (loDadosVersao != null && loDadosVersao.executandoAtualizacao == 1)
                {
                    // Both flags go back to 0, so neither this start nor the service treats the
                    // old download as pending.
                    loDadosVersao.executandoAtualizacao = 0;
                    loDadosVersao.novaVersaoBaixada = 0;

                    loControleBanco.salvarDadosVersao(loDadosVersao);
                }

                return new Retorno(true);
            }
            catch (Exception e)
            {
                return ControleLog.novoRetornoErroComLog(iConexao, "Ocorreu ao resetar as propriedades da atualização automática.", e);
            }
        }

        /// <summary>
        /// Método responsável por inicializar a tela principal do Agente
        /// </summary>
        /// <returns>Retorno utilizado apenas quando da inicialização automática</returns>
        public Retorno inicializarTelaPrincipal()
        {
            return iControleTelaPrincipal.inicializar();
        }
        /// <summary>
        /// Abre a tela principal do Agente
        /// </summary>
        public void abrirTelaPrincipal()
        {
            iControleTelaPrincipal.abrirTela();
        }

        /// <summary>
        /// Método responsável por executar o programa de instalação
        /// </summary>
        public void executaProgramaInstalador()
        {
            // Cria gerenciador de atualização automática
            AtualizacaoAutomatica loGerenciador = new AtualizacaoAutomatica();

            // Passa parâmetros para nova aplicação
            if (ControleLog.ibGerarLogTxt)
            {
                Parametro loPar = new Parametro("GerarLog", "1");
                loGerenciador.AdicionarParametro(loPar);
            }

            Parametro loPar3 = new Parametro("AguardarEncerramento", "1");
            loGerenciador.AdicionarParametro(loPar3);

            Parametro loPar0 = new Parametro("DiretorioDestino", DadosAplicacao.isDiretorioAplicacao);
            loGerenciador.AdicionarParametro(loPar0);

            Parametro loPar4 = new Parametro("DiretorioInstalador", DadosAplicacao.isDiretorioAplicacao + @"\InstalaAgenteBackup.exe");
            loGerenciador.AdicionarParametro(loPar4);

            Parametro loPar1 = new Parametro("Executavel", AppDomain.CurrentDomain.FriendlyName);
            loGerenciador.AdicionarParametro(loPar1);

            Parametro loPar2 = new Parametro("ArgumentosExecutavel", "iniciarMinimizado");
            loGerenciador.AdicionarParametro(loPar2);

            Parametro loPar5 = new Parametro("NomeProcessoAguardar", Process.GetCurrentProcess().ProcessName);
            loGerenciador.AdicionarParametro(loPar5);

            Parametro loPar6 = new Parametro("NomeServicoAguardar", "ServicoBackupNuvem");
            loGerenciador.AdicionarParametro(loPar6);

            loGerenciador.DiretorioAtualizador = DadosAplicacao.isDiretorioAplicacao;

            //Executa atualização automática
            loGerenciador.Executar();
        }

        /// <summary>
        /// Método utilizado para alterar a senha do usuário BETHADBA conforme padrão definido
        /// </summary>
        /// <returns>Retorno</returns>
         public Retorno alterarSenhaUsuarioDorlanoDba()
         {
            Retorno loRetorno = new Retorno();

            string lsSenha = "<SENHA_PADRAO>";
            // This assigns the shared static key bytes of CriptografiaPB before the key is
            // derived, which also affects later CriptografiaPB calls.
            CriptografiaPB.ibytes = new byte[] { 0, 0, 0, 0, 0, 0, 0, 0 };
            string lsChave = CriptografiaPB.ajustaChaveUsuario(CriptografiaPB.ibytes);
            lsSenha = CriptografiaAES.criptografarAESBase64(lsSenha, lsChave, false);

            try
            {
                // The encrypted password is concatenated into the SQL text; it is produced by the
                // encryption call above, not typed by a user.
                iConexao.executaSQL("CALL DSDBA.ALTERAR_SENHA('BETHADBA','" + lsSenha + "')");
                // The user is marked as converted only after the password change succeeds; if the
                // first call throws, this update is skipped.
                iConexao.executaSQL("UPDATE BETHADBA.GECONVERSAO_SENHA_USUARIOS SET SENHA_CONVERTIDA = 1 WHERE I_SECUSUARIOS = (SELECT I_SECUSUARIOS FROM BETHADBA.GESECUSUARIOS WHERE NOME = 'BETHADBA')");

                loRetorno.ibSucesso = true;
            }
            catch (Exception e)
            {
                loRetorno = ControleLog.novoRetornoErroComLog(iConexao, "Erro ao alterar o usuário padrão do Backup.", e);
            }

            return loRetorno;
        }

        /// <summary>
        /// Verifica se existe alguma nova versao já baixada e encerra a aplicação, assim o serviço pode prosseguir com a atualização
        /// </summary>
         public void verificarNovaVersaoBaixada()
         {
             try
             {
                 DadosVersao loDadosVersao = iControleBanco.getDadosVersao();
                 // Se a última atualização automática teve sucesso, encerra aplicação
                 if (loDadosVersao.novaVersaoBaixada == 1)
                 {
                     // The flag is set before cancelling the worker so the shutdown handling
                     // triggered by the cancellation sees it is an update shutdown.
                     ibEncerrarAplicacao = true;
                     ControleLog.inserirLogBanco(iConexao, "Marcando para encerrar a aplicação para atualização automática.");

                     // Cancela o processamento auxiliar, assim os tratamentos de encerramento da aplicação são realizados
                     iControleTelaPrincipal.iFormPrincipal.BackgroundWorker2.CancelAsync();
                 }
             }
             catch (Exception e)
             {
                 ControleLog.inserirLogBanco(iConexao, "Erro ao verificar versão nova baixada.", e);
             }
         }

         /// <summary>
         /// Método responsável por executar o programa de instalação
         /// </summary>
         public Retorno iniciarAtualizacaoAutomatica()
         {
             Retorno loRetorno = new Retorno();

             try
             {
                 DadosVersao loDadosVersao = iControleBanco.getDadosVersao();

                 // Aqui o software avisa que está rodando a atualização automática para que serviço não faça processamentos
                 // Assim há menor chance do serviço iniciar um processamento ao mesmo tempo que é realizada a atualização
                 // Em ultimo caso, apos uma falha no download, é feita uma verificação de atualização automática também na inicialização da aplicação visual
                 loDadosVersao.executandoAtualizacao = 1;
                 // The in-progress flag is saved before the installer starts; if the save throws,
                 // the installer is never launched.
                 iControleBanco.salvarDadosVersao(loDadosVersao);

                 executaProgramaInstalador();

                 loRetorno.ibSucesso = true;
             }
             catch (Exception e)
             {
                 loRetorno = ControleLog.novoRetornoErroComLog(iConexao, "Erro ao iniciar atualização automática.", e);
             }


             return loRetorno;
         }
        
        /// <summary>
        /// Verifica se os processos do banco e auditoria estão em execução
        /// </summary>
        /// <returns>Retorno</returns>
         public Retorno isProcessamentoBancoLiberado()
         {
             Retorno loRetorno = new Retorno();

             // BANCO ESTA SENDO ATUALIZADO
             if (iConexao.verificaUsuarioConectado("_userupdate"))
             {
                 loRetorno.ibSucesso = false;
                 loRetorno.isMensagemRetorno = "O banco de dados está sendo atualizado. Para abrir aplicação é necessário aguardar o término da atualização.";
             }
             // AUDITORIA INICIANDO OU PARANDO
             else if (iControleBanco.isAuditoriaProcessando())
             {
                 loRetorno.ibSucesso = false;
                 loRetorno.isMensagemRetorno = "A Auditoria está sendo inicializada ou parada. Para abrir aplicação é necessário aguardar o término do processo.";
             }
             else 
                loRetorno.ibSucesso = true;

             return loRetorno; 
         }
           
    }
}
