/*
 * Shows the state of the update downloader by polling a SQLite database from five background
 * workers that iniciaThreads starts. Each worker loops while GerenciaStatus.ExecutaThread is true:
 * it queries a table, calls ReportProgress and sleeps, so its ProgressChanged handler updates the
 * bar, grids, labels or speed box on the UI thread. Percentage and speed pass through the static
 * ConfigBarra, while the download queue and the message list pass through the public DataTable
 * fields. The buttons write flags into atualizacoes_controle. The verify button also sets
 * VerificarAgora, which cuts short the minute-long wait of the verification worker.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;

namespace wfa_gerenciador_atualizacoes
{  
    public partial class ucDownload : ucBase
    {
        private const int BARRA_STATUS_NORMAL = 1;
        private const int BARRA_STATUS_ERROR = 2;
        private const int BARRA_STATUS_PAUSADO = 3;

        /// <summary>
        /// Written by bgwProximosDownloads on its worker thread and read on the UI thread in its
        /// ProgressChanged handler. It stays null until that worker's first query, so
        /// verificaStatusBotoes needs it to have been filled first.
        /// </summary>
        public DataTable resultadoNovosDownloads;
        /// <summary>
        /// Same handoff as above for the message grid. The clear-messages button also replaces it
        /// directly on the UI thread.
        /// </summary>
        public DataTable resultadoMensagens;
        /// <summary>
        /// Last verification time shown in lblHorarioVerificacao. The verification worker compares
        /// each new reading with it and reports only when the two differ.
        /// </summary>
        private String Horario = null;
        /// <summary>
        /// Set by the verify button on the UI thread and read in the verification worker's wait
        /// loop, where it ends the one-second sleeps early. The worker clears it once a new
        /// verification time arrives.
        /// </summary>
        private bool VerificarAgora = false;

        public ucDownload()
        {
            this.InitializeComponent();
            // ReportProgress throws InvalidOperationException unless WorkerReportsProgress is
            // true, and every worker here reports progress.
            this.bgwBarra.WorkerReportsProgress = true;
            this.bgwProximosDownloads.WorkerReportsProgress = true;
            this.bgwMensagens.WorkerReportsProgress = true;
            this.bgwVelocidadeDownload.WorkerReportsProgress = true;
            this.bgwVerificacaoNovosDownloads.WorkerReportsProgress = true;
            // Centres the percentage label over the bar. With the designer values (width 470, X
            // 22) this gives X = 470 / 2 + 22 = 257, which is the label's left edge.
            this.lbPorcentual.Location = new Point(pbDownload.Size.Width / 2 + pbDownload.Location.X,lbPorcentual.Location.Y );
        }

        public override void carregaDados()
        {
            base.carregaDados();
        }

        public override void iniciaThreads()
        {
            base.iniciaThreads();
            // Must be set before the workers start, because each DoWork loop exits at once while
            // it is false. RunWorkerAsync throws if a worker is still busy, so this method should
            // not run again while the loops are alive.
            GerenciaStatus.ExecutaThread = true;
            this.bgwBarra.RunWorkerAsync();
            this.bgwProximosDownloads.RunWorkerAsync();
            this.bgwMensagens.RunWorkerAsync();
            this.bgwVelocidadeDownload.RunWorkerAsync();
            this.bgwVerificacaoNovosDownloads.RunWorkerAsync();
            // Sets which of the pause and continue buttons starts out visible. Both sit at the
            // same position, so only one of them shows at a time.
            this.verificaStatusPausarContinuarDownload();
        }

        // Se não existe pasta a ser baixada as opções de Continuar e Pausar
        // são desabilitadas e a de verificar agora é habilitada
        public void verificaStatusBotoes()
        {
            // The queue counts as non-empty only when the latest poll returned rows. Verification
            // can then be started only while the queue is empty, and pause or continue only while
            // it has entries.
            bool temPasta = resultadoNovosDownloads.Rows.Count > 0;
            btnVerificarAgora.Enabled = !temPasta && GerenciaStatus.ServicoIniciado;
            btnContinuarDownload.Enabled = temPasta && GerenciaStatus.ServicoIniciado;
            btnPausarDownload.Enabled = temPasta && GerenciaStatus.ServicoIniciado;
        }



        #region Download

        public void modificaNomeSistemaDownload()
        {
            DataTable resultado;
            String sql = "select nome_sistema_download from atualizacoes_download_processo";

            resultado = ConexaoSQLite.SelectSQL(sql);
            // Expects the process table to hold at least one row, and shows only its first row.
            String nomeSistema = resultado.Rows[0]["nome_sistema_download"].ToString();
            this.lblSistema.Text = nomeSistema;
        }

        public void atualizaInformacoesPorcentagemDownload()
        {
            // Reads the bar's value, not ConfigBarra, so the text always matches what the bar
            // shows, including 0 when no download is running.
            this.lbPorcentual.Text = pbDownload.Value.ToString() + "%";
            this.modificaNomeSistemaDownload();
        }

        

        private void verificaStatusPausarContinuarDownload()
        {
            DataTable resultado;
            bool pausarDownload = false;
            resultado = ConexaoSQLite.SelectSQL("select parar_download from atualizacoes_controle");
            String status = resultado.Rows[0]["parar_download"].ToString();
            // The download counts as paused when parar_download holds either PARADO_SISTEMA or
            // PARADO_USUARIO. Any other value shows the pause button instead.
            pausarDownload = status.Equals(((int)TIPOS_STATUS_FILA.PARADO_SISTEMA).ToString()) || status.Equals(((int)TIPOS_STATUS_FILA.PARADO_USUARIO).ToString());
            this.btnContinuarDownload.Visible = pausarDownload;
            this.btnPausarDownload.Visible = !pausarDownload;
        }



        private void bgwBarra_DoWork(object sender, DoWorkEventArgs e)
        {
            int porcentagem=0;
            DataTable resultado;
            // A latch set once a download has been seen. It is cleared only after
            // MostrarMensagemAutomacao returns true, so the completion check repeats every second
            // until then.
            bool foiBaixado = false;
            while (GerenciaStatus.ExecutaThread)
            {
                if (GerenciaStatus.RealizandoDownload)
                {
                    foiBaixado = true;
                    resultado = ConexaoSQLite.SelectSQL("select porcentagem from atualizacoes_download_processo");
                    // If parsing fails, TryParse sets porcentagem to 0.
                    int.TryParse(resultado.Rows[0]["porcentagem"].ToString(), out porcentagem);

                    // Clamps to the 0–100 range of the progress bar, which throws on values
                    // outside its range: 130 becomes 100 and -5 becomes 0.
                    if (porcentagem > 100)
                    {
                        porcentagem = 100;
                    }

                    if (porcentagem < 0)
                    {
                        porcentagem = 0;
                    }

                    ConfigBarra.Porcentagem = porcentagem;
                    this.bgwBarra.ReportProgress(ConfigBarra.Porcentagem);                    
                }
                else
                {
                    // With no download running, the bar is reset to empty on every tick.
                    this.bgwBarra.ReportProgress(0);
                }
                
                Thread.Sleep(1000);

                if (foiBaixado)
                {
                    if (MostrarMensagemAutomacao())
                    {
                        foiBaixado = false;
                    }
                }
            }
        }

        private void bgwBarra_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // The value is already clamped in DoWork, so this assignment cannot go out of range.
            pbDownload.Value = e.ProgressPercentage;
            this.atualizaInformacoesPorcentagemDownload();
        }

        #endregion

        private bool MostrarMensagemAutomacao()
        {
            try
            {  
                DataTable resultado;
                // Only the row count is used: any entry still waiting means more downloads are
                // queued.
                String sql_PK = "select status from atualizacoes_download_prox_downloads where status in (" + ((int)TIPOS_STATUS_FILA.EM_ESPERA).ToString() + ") order by data_enfileiramento";
                resultado = ConexaoSQLite.SelectSQL(sql_PK);
                if (resultado.Rows.Count > 0)
                {
                    // Returning false keeps the caller's latch set, so the check runs again on the
                    // next one-second tick.
                    return false;
                }

                bool isModoAutomacao = this.GetIsModoAutomacao();

                if (isModoAutomacao)
                {
                    // Runs on a worker thread, so the message box is marshalled to the UI thread.
                    // Invoke blocks the worker until the user closes the box.
                    this.Invoke((MethodInvoker)delegate
                    {
                        MessageBox.Show(this, "Download concluído com sucesso.", "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    });
                }
            }
            catch (Exception e)
            {
                // A failure is logged to the Windows event log and the method still returns true.
                // It returns false only if writing the log entry also fails.
                try
                {
                    EventLog.WriteEntry("ServicoGerenciadorAtualizacao", "Falha ao tentar mostrar mensagem da automação: " + e.Message, EventLogEntryType.Error);
                }
                catch
                {
                    return false;
                }
            }

            return true;
        }

        // Verifica se o modo de automação esta parametrizado para mostrar mensagem
        private bool GetIsModoAutomacao()
        {
            try
            {
                // GetValue returns the default "não" when the value is missing and null when the
                // key is missing. The null-conditional calls turn null into a false result, and
                // lowercasing makes "SIM" match as well.
                String valor = Registry.GetValue(
                    "HKEY_CURRENT_USER\\Software\\Domínio Sistemas Ltda.\\Teste", "Automação", "não")?.ToString()?.ToLower();
                return valor == "sim";
            }
            catch
            {
                return false;
            }
        }

        private void bgwProximosDownloads_DoWork(object sender, DoWorkEventArgs e)
        {
            while (GerenciaStatus.ExecutaThread)
            {
                // Lists queued entries whose status is EM_ESPERA or 2, oldest first, and repeats
                // every five seconds.
                resultadoNovosDownloads = ConexaoSQLite.SelectSQL("select nome_sistema, versao, atualizacao from atualizacoes_download_prox_downloads where status in (" + 
                    ((int)TIPOS_STATUS_FILA.EM_ESPERA).ToString()+"," + "2" + ") order by data_enfileiramento");
                this.bgwProximosDownloads.ReportProgress(1);
                Thread.Sleep(5000);
            }

        }

        private void bgwProximosDownloads_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            this.dgwProxDownloads.DataSource = this.resultadoNovosDownloads;
            // Runs after each rebind so the button state follows the freshly loaded queue.
            verificaStatusBotoes();
        }

        private void bgwMensagens_DoWork(object sender, DoWorkEventArgs e)
        {
            while (GerenciaStatus.ExecutaThread)
            {
                // Loads the 100 newest messages whose tipo is not 1, newest first.
                resultadoMensagens = ConexaoSQLite.SelectSQL("select descricao, data_mensagem from atualizacoes_download_mensagens where tipo <> 1 order by data_mensagem desc limit 100");

                this.bgwMensagens.ReportProgress(1);

                Thread.Sleep(5000);
            }


        }

        private void bgwMensagens_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Saves the scroll position before rebinding and restores it afterwards. The index is
            // -1 when no row is shown, hence the check below.
            int posicao = dgwMensagens.FirstDisplayedScrollingRowIndex;
            this.dgwMensagens.DataSource = this.resultadoMensagens;
            // Clearing is offered only when there is something to clear.
            this.btnLimparMensagens.Enabled = resultadoMensagens.Rows.Count > 0;
            if (posicao >= 0) dgwMensagens.FirstDisplayedScrollingRowIndex = posicao;
        }

        private void bgwVelocidadeDownload_DoWork(object sender, DoWorkEventArgs e)
        {
            int velocidade = 0;
            while (GerenciaStatus.ExecutaThread)
            {            
                // Speed is read only while a download runs and the system has not paused it.
                // Otherwise it shows 0.
                if ((GerenciaStatus.RealizandoDownload) && (GerenciaStatus.StatusDownload != ((int)TIPOS_STATUS_FILA.PARADO_SISTEMA)))
                {
                    DataTable resultado = ConexaoSQLite.SelectSQL("select velocidade from atualizacoes_download_velocidade");
                    // As with the percentage, a value that does not parse becomes 0.
                    int.TryParse(resultado.Rows[0]["velocidade"].ToString(), out velocidade);
                    ConfigBarra.Velocidade = velocidade;
                }
                else
                {
                    ConfigBarra.Velocidade = 0;
                }
                
                bgwVelocidadeDownload.ReportProgress(1);
                Thread.Sleep(1000);
            }
        }

        private void bgwVelocidadeDownload_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            this.mtbVelocidadeDownload.Text = ConfigBarra.Velocidade.ToString();
        }

        private void bgwVerificacaoNovosDownloads_DoWork(object sender, DoWorkEventArgs e)
        {
            DataTable resultado;
            int contaTempo = 0;
            String horario = null;
            while (GerenciaStatus.ExecutaThread)
            {
                // When the table is empty, horario keeps its previous value, which therefore won't
                // differ from Horario.
                resultado = ConexaoSQLite.SelectSQL("select ultima_verificacao from atualizacoes_controle");
                if (resultado.Rows.Count > 0)
                {
                  horario = resultado.Rows[0]["ultima_verificacao"].ToString();
                }

                if (horario != null)
                {
                    if (horario != this.Horario)
                    {
                        Horario = horario;
                        // Clears the verify request only once a different verification time has
                        // been read. Until then the flag stays set, and the wait below ends after
                        // one second on each pass.
                        if (VerificarAgora)
                        {
                            this.VerificarAgora = false;
                        }
                        this.bgwVerificacaoNovosDownloads.ReportProgress(1);
                    }
                }

                // Waits up to 61 one-second ticks (contaTempo goes from 0 to 60 inclusive), so
                // times are re-read about once a minute. A pending verify request ends the wait
                // after the current tick.
                while ((GerenciaStatus.ExecutaThread) && (contaTempo <= 60))
                {
                    ++contaTempo;
                    Thread.Sleep(1000);
                    if (VerificarAgora)
                    {
                        break;
                    }

                }
                contaTempo = 0;

            }
        }

        private void bgwVerificacaoNovosDownloads_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            switch (e.ProgressPercentage)
            {
                // Case 1 comes from the worker when the time changes. Case 2 comes from the verify
                // button and stays shown until a new time arrives.
                case 1: if ( Horario != null)
                    {
                        this.lblHorarioVerificacao.Text = "Última verificação de novos downloads: " + Horario.ToString();
                    }
                break;
                case 2:
                    this.lblHorarioVerificacao.Text = "Verificando atualizações no site...";
                break;
            } 
        }

        private void btnVerificarAgora_Click(object sender, EventArgs e)
        {
            try
            {
                SqliteBuilderCommand comands = new SqliteBuilderCommand(SqliteBuilderCommand.Method.UPDATE);              
                comands.Table.Add("atualizacoes_controle");
                List<ColumnValues> values = new List<ColumnValues>(){
                        new ColumnValues{ Column = "verificar_agora", Value = 1}
                };
                comands.Values = values;
                // Asks for an immediate check by setting verificar_agora to 1 in the control
                // table. If the update throws, the label and flag below are skipped and the error
                // is shown.
                ConexaoSQLite.ExecuteSQL(comands);

                // Called on the UI thread, so the handler runs directly and shows the "checking"
                // text at once.
                bgwVerificacaoNovosDownloads.ReportProgress(2);
                VerificarAgora = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void btnLimparMensagens_Click(object sender, EventArgs e)
        {
            // Deletes only the three listed message types. The grid is then reloaded right away
            // rather than waiting up to five seconds for the worker.
            ConexaoSQLite.ExecutaSQL("delete from atualizacoes_download_mensagens where tipo in (" + 
                ((int)TIPOS_MENSAGENS.ERRO_DOWLOAD).ToString() + "," + ((int)TIPOS_MENSAGENS.MENSAGEM_DOWLOAD).ToString()
                + "," + ((int)TIPOS_MENSAGENS.AVISO_ATUALIZACAO).ToString() + ")");
            resultadoMensagens = ConexaoSQLite.SelectSQL("select tipo, descricao, data_mensagem from atualizacoes_download_mensagens where tipo <> 1");
            this.dgwMensagens.DataSource = this.resultadoMensagens;
            this.btnLimparMensagens.Enabled = resultadoMensagens.Rows.Count > 0;
        }

        private void btnPausarContinuarDownload_Click(object sender, EventArgs e)
        {
            // Both the pause and continue buttons use this handler and are told apart by their
            // Name.
            Button botao = (Button)sender;
            
            //Variável que irá conter os valores de status que irão para o banco de dados
             int valorStatus = 0;
             setCursorMouseAguardando();
             if (botao.Name.Equals("btnPausarDownload"))
             {
                 // Pause writes PARADO_USUARIO and continue writes FILA_ANDAMENTO.
                 valorStatus = ((int)TIPOS_STATUS_FILA.PARADO_USUARIO);
             }
             else
             {
                 valorStatus = ((int)TIPOS_STATUS_FILA.FILA_ANDAMENTO);
             }
            SqliteBuilderCommand comands = new SqliteBuilderCommand(SqliteBuilderCommand.Method.UPDATE);
            comands.Table.Add("atualizacoes_controle");
            List<ColumnValues> values = new List<ColumnValues>(){                    
                    new ColumnValues{ Column = "parar_download", Value = valorStatus.ToString()}
            };
            comands.Values = values;
            ConexaoSQLite.ExecuteSQL(comands);

             if ((GerenciaStatus.RealizandoDownload) && (GerenciaStatus.ServicoIniciado))
             {
                 // This wait runs on the UI thread and pumps its messages, so the window keeps
                 // repainting until the status leaves the user-paused and queue-in-progress values
                 // or the window closes.
                 while ((GerenciaStatus.ExecutaThread) && (GerenciaStatus.StatusDownload == ((int)TIPOS_STATUS_FILA.PARADO_USUARIO) || GerenciaStatus.StatusDownload == ((int)TIPOS_STATUS_FILA.FILA_ANDAMENTO)))
                 {
                     Application.DoEvents();
                     Thread.Sleep(500);
                 }
             }
             else// Se ele não esta atualizando arruma o status, caso ele não tenha pendenica para entrar em modo parado, ele volta para 0
             {
                 // With no active download, nothing will move the status onward. A pause becomes
                 // PARADO_SISTEMA, which makes "Continue" visible, and a resume writes EM_ESPERA.
                 valorStatus = valorStatus == ((int)TIPOS_STATUS_FILA.PARADO_USUARIO) ? ((int)TIPOS_STATUS_FILA.PARADO_SISTEMA) : ((int)TIPOS_STATUS_FILA.EM_ESPERA);
                 comands = new SqliteBuilderCommand(SqliteBuilderCommand.Method.UPDATE);
                 comands.Table.Add("atualizacoes_controle");
                 values = new List<ColumnValues>(){                    
                        new ColumnValues{ Column = "parar_download", Value = valorStatus.ToString()}
                 };
                 comands.Values = values;
                 ConexaoSQLite.ExecuteSQL(comands);
             }

             // Visibility is set from GerenciaStatus.StatusDownload, not from the value just
             // written, so it reflects whatever status that holds once the steps above have
             // finished.
             this.btnContinuarDownload.Visible = GerenciaStatus.StatusDownload == ((int)TIPOS_STATUS_FILA.PARADO_SISTEMA);// sim esta invertido, o modo parado sistema e que tem a opção de continuar
             this.btnPausarDownload.Visible = GerenciaStatus.StatusDownload == ((int)TIPOS_STATUS_FILA.EM_ESPERA);
             setCursorMouseNormal();
        }

        private void dgwMensagens_SelectionChanged(object sender, EventArgs e)
        {
            // Clears every selection, so no message row ever stays highlighted.
            this.dgwMensagens.ClearSelection();
        }

        private void ucDownload_Load(object sender, EventArgs e)
        {
            bool servicoInciaido = false;
            GerenciaServico geServico = new GerenciaServico();
            // The service check sets all three buttons at once. verificaStatusBotoes later refines
            // them from the queue contents.
            servicoInciaido = geServico.verificaServicoIniciado();
            btnContinuarDownload.Enabled = servicoInciaido;
            btnPausarDownload.Enabled = servicoInciaido;
            btnVerificarAgora.Enabled = servicoInciaido;
        }

        /// <summary>
        /// Static, so its values are shared by every instance of the control. The bar and speed
        /// workers write them, and the UI thread reads them.
        /// </summary>
        private static class ConfigBarra
        {
            public static int Porcentagem { get; set; }

            public static int Velocidade { get; set; }
        }
    }
}
