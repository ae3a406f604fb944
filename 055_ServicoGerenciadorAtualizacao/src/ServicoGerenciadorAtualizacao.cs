/*
 * Windows service that checks for and runs downloads. The constructor opens the SQLite database
 * beside the executable and fails if it cannot. OnStart clears old queue messages and starts two
 * threads: one that, each time IsIniciarVerificacaoDownload allows it, removes old downloaded
 * files, looks for new downloads and runs them, then waits about a minute or until verificar_agora
 * is set; and one that deletes messages older than a week every two hours. The flags
 * ExecutaThread, Executando and IniciandoServico are shared between these threads and
 * OnStart/OnStop, which ends both loops by clearing ExecutaThread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.ServiceProcess;
using System.Threading;
using System.Timers;
using ServicoGerenciadorAtualizacao.Email;

namespace ServicoGerenciadorAtualizacao
{
    public partial class ServicoGerenciadorAtualizacao : ServiceBase
    {
        /// <summary>
        /// Registry key under HKEY_LOCAL_MACHINE read by GetAplicativo for the "Programa" value.
        /// </summary>
        private const string Path = "SOFTWARE\\Domínio Sistemas Ltda.\\DomínioTools\\Atualizacao";
        private const int _situacaoPausa = 0;

        /// <summary>
        /// While true the two worker threads keep looping; OnStop sets it false and each loop exits
        /// within about a second.
        /// </summary>
        public bool ExecutaThread { get; set; }
        /// <summary>
        /// True while a download pass runs, so IsIniciarVerificacaoDownload refuses to start
        /// another.
        /// </summary>
        public bool Executando { get; set; }
        /// <summary>
        /// True only for the first check after OnStart, which lets DownloadIniciar trigger one
        /// immediate pass.
        /// </summary>
        public bool IniciandoServico { get; set; }

        GerenciaDownloads _gerenciaDownloads;

        public ServicoGerenciadorAtualizacao()
        {
            InitializeComponent();
            // The database file is looked up in the application base folder, not the current
            // directory, because a service's working directory is not its own folder.
            if (ConexaoSQLite.Conecta(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DadosUtilitarios.db3")))
            {
                bgwDownload.WorkerReportsProgress = true;
                bgwDownload.WorkerSupportsCancellation = true;
                _gerenciaDownloads = new GerenciaDownloads();
                DadosAplicacao.CriaClassesDados();
            }
            else
            {
                // Throwing from the constructor stops the service from being created; Program.Main
                // logs the message.
                throw new Exception("Não foi possível conectar o serviço ao banco de dados.");
            }
        }

        protected override void OnStart(string[] args)
        {
            ExecutaThread = true;
            Executando = false;
            IniciandoServico = true;
            ControleDownloads.PararServico = false;

            Notificacao.Aviso("Serviço iniciado!");

            //Apaga as mensagens da fila de downloads com mais de uma semana a contar da data/hora atual
            ApagaMensagensMaisDeUmaSemana();

            Thread Task1 = new Thread(ThreadVerificacaoDownload);
            Task1.Start();

            Thread Task2 = new Thread(ThreadApagaMensagensMaisDeUmaSemana);
            Task2.Start();
        }

        private void ThreadVerificacaoDownload()
        {
            int segundosEspera = 0;
            while (ExecutaThread)
            {
                if (IsIniciarVerificacaoDownload())
                {
                    Executando = true;

                    RemovedorArquivosAntigos.RemoverArquivosAntigosComStatusBaixado();
                    _gerenciaDownloads.GerenciaInformacoesNovosDownloads.VerificaNovosDownloads();
                    _gerenciaDownloads.RealizaDownload();

                    Executando = false;
                }

                // Waits at most 61 one-second steps (0 to 60 inclusive), leaving early when
                // verificar_agora is 1 or the service is stopping.
                while (!IsVerificarAgora() && segundosEspera <= 60 && ExecutaThread)
                {
                    segundosEspera++;
                    Thread.Sleep(1000);
                }
                segundosEspera = 0;
            }
        }

        private void ThreadApagaMensagensMaisDeUmaSemana()
        {
            int segundosEspera = 0;
            while (ExecutaThread)
            {
                // 7201 one-second steps, about two hours, between cleanups; it still checks
                // ExecutaThread each second so stopping is not delayed.
                while (segundosEspera <= 7200 && ExecutaThread) //2 hrs para apagar antigos
                {
                    segundosEspera++;
                    Thread.Sleep(1000);
                }
                ApagaMensagensMaisDeUmaSemana();
                segundosEspera = 0;
            }
        }

        /// <summary>
        /// Only sets flags: a download in progress learns of the stop through
        /// ControleDownloads.PararServico, and the threads end on their next check.
        /// </summary>
        protected override void OnStop()
        {
            ExecutaThread = false;
            ControleDownloads.PararServico = true;
            Executando = false;
            
            Notificacao.Aviso("Serviço parado!");
        }

        /// <summary>
        /// Edita a situação de controle dos arquivos
        /// </summary>
        public void UpdateNaoVerificarAgora()
        {
            try
            {

                // The UPDATE has no WHERE clause, so verificar_agora is set to 0 in every row of
                // atualizacoes_controle.
                var sqlControle = new SqliteBuilderCommand(SqliteBuilderCommand.Method.UPDATE);
                sqlControle.Table.Add("atualizacoes_controle");
                sqlControle.Values = new List<ColumnValues>()
                {
                    new ColumnValues { Column = "verificar_agora", Value = 0 }
                };
                ConexaoSQLite.ExecuteSQL(sqlControle);

            }
            catch (Exception)
            {
                Notificacao.Erro("Erro ao atualizar registro verificar_agora");
            }
        }

        public bool IsVerificarAgora()
        {
            bool bverificarAgora = false;
            try
            {
                string sql = "select verificar_agora from atualizacoes_controle";
                var result = ConexaoSQLite.SelectSQL(sql);
                // Only the text "1" counts as set; a missing row throws, which is logged and
                // leaves the result false.
                bverificarAgora = result.Rows[0]["verificar_agora"].ToString().Equals("1");
            }
            catch (Exception)
            {
                Notificacao.Erro("Erro ao verificar registro 'verificar_agora'");
            }
            return bverificarAgora;
        }

        /// <summary>
        /// Decides whether a download pass may start now. Nothing starts while Executando is true;
        /// otherwise it starts on the first check after OnStart when DownloadIniciar is on, or
        /// inside the configured time window, or when verificar_agora is set. Every call, allowed
        /// or not, then clears verificar_agora and IniciandoServico.
        /// </summary>
        public bool IsIniciarVerificacaoDownload()
        {
            bool retorno = false;
            string agora;
            DateTime dataAgora;
            DateTime horarioInicio = DateTime.Now;
            DateTime horarioFim = DateTime.Now;
            bool isRealizarDownload = false;
            try
            {
                dataAgora = DateTime.Now;
                agora = DateTime.Now.ToString("HH:mm");
                if (DadosAplicacao.DadosConfiguracao.DownloadHorario)
                {
                    // Time-only text converts to that time on today's date; with start "08:00",
                    // end "18:00" and now 12:30 the window test below is true.
                    horarioInicio = Convert.ToDateTime(DadosAplicacao.DadosConfiguracao.HorarioInicio);
                    horarioFim = Convert.ToDateTime(DadosAplicacao.DadosConfiguracao.HorarioFinal);
                }

                isRealizarDownload = DadosAplicacao.DadosConfiguracao.DownloadIniciar;

                if (!Executando)
                {
                    if (isRealizarDownload)
                    {
                        if (IniciandoServico)
                        {
                            retorno = true;
                        }
                    }
                    if (!retorno)
                    {
                        if (DadosAplicacao.DadosConfiguracao.DownloadHorario)
                        {
                            if (dataAgora >= horarioInicio && dataAgora <= horarioFim)
                            {
                                retorno = true;
                            }
                        }
                    }
                    if (!retorno)
                    {
                        if (IsVerificarAgora())
                        {
                            retorno = true;
                            Executando = false;
                        }
                    }
                }

                // Clearing the flag here means a "check now" request is used up even when a pass
                // was already running and none started.
                UpdateNaoVerificarAgora();
                IniciandoServico = false;
            }
            catch (Exception ex)
            {
                Notificacao.Log("ServicoGerenciadorAtualizacao->isIniciarVerificacaoDownload(): " + ex.Message);
                Notificacao.Erro("Erro ao verificar se deve realizar processo do Servico");
            }
            return retorno;
        }

        private string GetAplicativo()
        {
            string Programa = GetValorRegistro(Path, "Programa");

            return Programa;
        }
        
        private string GetValorRegistro(string chave, string campo)
        {
            // OpenSubKey returns null for a missing key, so GetValue would then throw
            // NullReferenceException.
            Microsoft.Win32.RegistryKey objeto = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(chave);
            string retorno = (string)objeto.GetValue(campo);
            return retorno;
        }
        
        /// <summary>
        /// Permite iniciar o serviço durante o processo de debug
        /// </summary>
        /// <example>
        /// <code>
        /// // Inclui a chamada do método no evento Main do programa
        /// static void Main(string[] args)
        /// {
        ///		Service1 service = new Service1();
        ///		service.TestStartupAndStop(args);
        /// }
        /// </code>
        /// </example>
        /// <param name="args">Parâmetros a serem passados para o serviço durante teste</param>
        internal void TestStartupAndStop(string[] args)
        {
            // Runs the same start sequence as the service and blocks on Console.ReadLine; the
            // threads keep working meanwhile and OnStop is not called afterwards.
            this.OnStart(args);
            Console.ReadLine();
        }

        private void bgwDownload_DoWork(object sender, DoWorkEventArgs e)
        {
            int i = 0;
            while (ExecutaThread)
            {
                while (true)
                {
                    i++;
                    Thread.Sleep(1000);
                }
            }
        }

        /// <summary>
        /// Apaga todas as mensagens gravadas na tabela utilitarios.atualizacoes_download_mensagens com mais
        /// de 7 dias da data/hora atual
        /// </summary>        
        private void ApagaMensagensMaisDeUmaSemana()
        {
            // CURRENT_TIMESTAMP is UTC; seven days are subtracted and the result turned into local
            // time before comparing with data_mensagem.
            string sql = @"delete from atualizacoes_download_mensagens where data_mensagem < datetime( datetime( CURRENT_TIMESTAMP, '-7 day' ), 'localtime' )";

            try
            {
                ConexaoSQLite.ExecutaSQL(sql);
            }
            catch (Exception ex)
            {
                Notificacao.Log("ServicoGerenciadorAtualizacao->apagaMensagensMaisDeUmaSemana(): " + ex.Message);
            }
        }
    }
}
