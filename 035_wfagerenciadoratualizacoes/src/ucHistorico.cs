/*
 * Shows the download history from the local SQLite table and lets the user queue a listed download
 * again. A BackgroundWorker re-queries the table every five seconds while
 * GerenciaStatus.ExecutaThread holds. Each result is handed to ProgressChanged, which rebinds the
 * grid and keeps the scroll position and the last clicked row. The repeat button first checks that
 * the link still answers and that the file is not already on disk, then asks the user. After that
 * it resets the row's status to 0 so it is queued again. resultadoHistorico and
 * UltimoSequencialSelecionado are the state shared between the worker refresh and the click
 * handlers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.Threading;
using System.IO;
using System.Net;
using System.Reflection;

namespace wfa_gerenciador_atualizacoes
{
    public partial class ucHistorico : ucBase
    {
        /// <summary>
        /// Replaced on each refresh by atualizaHistorico, which runs both on the worker thread and
        /// from the repeat click; read by ProgressChanged when rebinding.
        /// </summary>
        public DataTable resultadoHistorico;
        public GerenciaServico gerenciaServico { get; set; }
        public ucDownload uc_Download { get; set; }
        /// <summary>
        /// -1 means no row has been chosen. A cell click sets it to that row's i_sequencial, and a
        /// repeat sets it to 0.
        /// </summary>
        public int UltimoSequencialSelecionado { get; set; }

        public ucHistorico()
        {
            InitializeComponent();
            // ReportProgress throws InvalidOperationException unless this is true, and the whole
            // refresh path depends on it.
            bgwHistorico.WorkerReportsProgress = true;
        }

        public override void carregaDados()
        {
            base.carregaDados();
        }

        public override void iniciaThreads()
        {
            base.iniciaThreads();
            bgwHistorico.RunWorkerAsync();
            // Resets the choice so refreshes use the plain rebind branch until a row is clicked.
            UltimoSequencialSelecionado = -1;
        }

        /// <summary>
        /// Sets verificar_agora to 1 on every row of atualizacoes_controle, because no where clause
        /// is set; the repeat click calls this only when no download is running.
        /// </summary>
        public void updateVerificarAgora()
        {
            SqliteBuilderCommand Comando = new SqliteBuilderCommand(SqliteBuilderCommand.Method.UPDATE);
            Comando.Table.Add("atualizacoes_controle");
            Comando.Values = new List<ColumnValues>()
            {
                new ColumnValues() { Column = "verificar_agora", Value = 1 }
            };
            ConexaoSQLite.ExecuteSQL(Comando);
        }

        #region Conexão BD
        /// <summary>
        /// True only when the user answers Yes; the dialog has no owner window.
        /// </summary>
        public bool questionaRepetir(int ai_sequencial)
        {
            bool Resultado = false;
            Resultado = MessageBox.Show(null, "Deseja realmente repetir este download?", "Atenção", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
            return Resultado;
        }
        #endregion

        #region Db
        private void atualizaHistorico()
        {
            // Lists rows whose status is neither 0 nor 2, newest conclusion first, so a row reset
            // to status 0 drops out of the history.
            resultadoHistorico = ConexaoSQLite.SelectSQL("select nome_sistema, versao, atualizacao, data_conclusao, i_sequencial from atualizacoes_download_prox_downloads where status not in (0,2) order by data_conclusao desc");
            // Rows.Find in ProgressChanged looks rows up by this key; without a primary key it
            // would throw MissingPrimaryKeyException.
            resultadoHistorico.PrimaryKey = new DataColumn[] { resultadoHistorico.Columns["i_sequencial"] };
            // Rebinding the grid and enabling the repeat button happen in ProgressChanged, which
            // runs on the thread that started the worker, not here.
            bgwHistorico.ReportProgress(1);
        }

        /// <summary>
        /// Looks up the stored link for the sequence and sends a HEAD request to it; the result is
        /// true only when a response with status 200 arrives. A missing row, a bad URL, or an error
        /// status makes the request throw, and GetResponse throws WebException for 4xx and 5xx. The
        /// exception is reported and the result stays false.
        /// </summary>
        private bool verificaLinkDisponivel(int ai_sequencial)
        {
            string Arquivo = "";
            string SqlSelect = "";
            DataTable TabelaArquivo;
            WebProxy Proxy;
            HttpWebResponse Response = null;
            bool Resultado = false;

            try
            {
                SqlSelect = "select link from atualizacoes_download_prox_downloads where i_sequencial = " + ai_sequencial.ToString();

                TabelaArquivo = ConexaoSQLite.SelectSQL(SqlSelect);


                Arquivo = TabelaArquivo.Rows[0]["link"].ToString();

                HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(Arquivo);
                // HEAD fetches headers only, so availability is checked without downloading the
                // file.
                webRequest.Method = "HEAD";
                // When proxy use is off, getProxy returns an empty WebProxy with no address, and
                // the request then goes out directly.
                Proxy = getProxy();
                if (Proxy != null)
                {
                    webRequest.Proxy = Proxy;
                }

                webRequest.UserAgent = "GerenciadorAtualizacao/" + Assembly.GetEntryAssembly().GetName().Version.ToString().Substring(0, 5) + " (" + Environment.OSVersion.ToString() + ";" + Environment.MachineName + ")";

                // Get the response
                Response = (HttpWebResponse)webRequest.GetResponse();
            }
            catch (Exception ex)
            {
                Notificacao.Erro("Erro requisitando link de download: " + ex.Message);
                Notificacao.Log("ucHistorico->verificaLinkDisponivel");
            }
            finally
            {
                // A response exists only if GetResponse returned, so a failed request leaves the
                // result false.
                if (Response != null)
                {
                    Response.Close();
                    Resultado = Response.StatusCode == HttpStatusCode.OK;
                }
            }

            return Resultado;

        }

        /// <summary>
        /// Rebuilds the path the download would have been saved to and reports whether a file is
        /// there. For example, caminho_salvar_em "C:\Downloads", codigo_sistema 4, versao "2.1" and
        /// file "x.exe" give "C:\Downloads\Ponto\2.1\x.exe".
        /// </summary>
        private bool isArquivoRepetirJaExiste(int ai_sequencial)
        {
            int CodigoSistema, InicioBarra;
            string NomeSistema = "", SqlSelect = "";
            string Versao;
            string NomeArquivo;
            string CaminhoSalvar, CaminhoCompletoArquivo;

            InicioBarra = Convert.ToInt32(ai_sequencial);

            SqlSelect = "select codigo_sistema, versao, nome_arquivo_download from atualizacoes_download_prox_downloads where i_sequencial = " + InicioBarra.ToString();

            DataTable TabelaArquivo = ConexaoSQLite.SelectSQL(SqlSelect);

            // An unparseable code leaves 0, and codes other than 1, 4 and 5 match no case, so the
            // system folder segment stays empty.
            int.TryParse(TabelaArquivo.Rows[0]["codigo_sistema"].ToString(), out CodigoSistema);

            switch (CodigoSistema)
            {
                case 1:
                    NomeSistema = "Contabil";
                    break;
                case 5:
                    NomeSistema = "Cliente";
                    break;
                case 4:
                    NomeSistema = "Ponto";
                    break;
            }

            Versao = TabelaArquivo.Rows[0]["versao"].ToString();
            NomeArquivo = TabelaArquivo.Rows[0]["nome_arquivo_download"].ToString();

            SqlSelect = "select caminho_salvar_em from atualizacoes_configuracao";

            TabelaArquivo = ConexaoSQLite.SelectSQL(SqlSelect);

            // Only the first configuration row is used.
            CaminhoSalvar = TabelaArquivo.Rows[0]["caminho_salvar_em"].ToString();
            CaminhoCompletoArquivo = CaminhoSalvar + "\\" + NomeSistema + "\\" + Versao + "\\" + NomeArquivo;

            bool Resultado = File.Exists(CaminhoCompletoArquivo);

            return Resultado;
        }

        /// <summary>
        /// Builds the proxy from the first row of atualizacoes_conexao. When usa_proxy is 0 or
        /// unparseable, it returns a WebProxy with no address. Otherwise it uses the stored address
        /// and port, with the user and password decrypted through Criptografia.Senha as
        /// credentials.
        /// </summary>
        private WebProxy getProxy()
        {

            string SqlSelect = "";
            string Endereco = "";
            int Porta = 0;
            int UsaProxy = 0;
            string Usuario = "";
            string Senha = "";

            DataTable Dt;
            SqlSelect = "select usa_proxy, endereco, porta, usuario, senha from atualizacoes_conexao ";

            Dt = ConexaoSQLite.SelectSQL(SqlSelect);

            int.TryParse(Dt.Rows[0]["usa_proxy"].ToString(), out UsaProxy);

            if (UsaProxy.Equals(0)) return new WebProxy();

            Endereco = Dt.Rows[0]["endereco"].ToString();
            // An unparseable port leaves 0.
            int.TryParse(Dt.Rows[0]["porta"].ToString(), out Porta);
            Usuario = Dt.Rows[0]["usuario"].ToString();
            Senha = new Criptografia.Senha().Descriptografa(Dt.Rows[0]["senha"].ToString());
            ICredentials Credenciais = new NetworkCredential(Usuario, Senha); ;

            WebProxy Proxy = new WebProxy(Endereco, Porta);
            Proxy.Credentials = Credenciais;
            return Proxy;
        }
        #endregion

        #region Eventos Componentes

        #region BGW
        /// <summary>
        /// One query every 5000 ms; the loop ends only when GerenciaStatus.ExecutaThread turns
        /// false.
        /// </summary>
        private void bgwHistorico_DoWork(object sender, DoWorkEventArgs e)
        {
            while (GerenciaStatus.ExecutaThread)
            {
                atualizaHistorico();
                Thread.Sleep(5000);
            }
        }

        /// <summary>
        /// Runs on the thread that started the worker, so grid updates happen here. Assigning
        /// DataSource resets scrolling, so the first visible row is captured beforehand and
        /// restored afterwards.
        /// </summary>
        private void bgwHistorico_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            int LinhaSelecionada = 0;
            try
            {

                DataRow Row;

                btnRefazerDownload.Enabled = resultadoHistorico.Rows.Count > 0;

                int PosicaoPrimeiroItemDisplayed = dgwHistorico.FirstDisplayedScrollingRowIndex;

                //foi escolhido para repetir
                if (UltimoSequencialSelecionado >= 0)
                {
                    // Find returns null when the sequence is no longer listed, for example after a
                    // repeat reset its status; IndexOf(null) then gives -1 and the selection step
                    // is skipped.
                    Row = resultadoHistorico.Rows.Find(UltimoSequencialSelecionado);


                    LinhaSelecionada = resultadoHistorico.Rows.IndexOf(Row);

                    dgwHistorico.DataSource = resultadoHistorico;

                    if (LinhaSelecionada > -1)
                    {
                        this.dgwHistorico.CurrentCell = this.dgwHistorico.Rows[LinhaSelecionada].Cells["sistema"];
                        dgwHistorico.Rows[LinhaSelecionada].Selected = true;
                    }
                    // Setting an index past the new row count throws ArgumentOutOfRangeException,
                    // which the catch below reports.
                    if ((PosicaoPrimeiroItemDisplayed >= 0) && (dgwHistorico.Rows.Count > 0))
                        dgwHistorico.FirstDisplayedScrollingRowIndex = PosicaoPrimeiroItemDisplayed;

                }

                else //iniciando a tela
                {
                    dgwHistorico.DataSource = resultadoHistorico;
                    if (PosicaoPrimeiroItemDisplayed >= 0)
                        dgwHistorico.FirstDisplayedScrollingRowIndex = PosicaoPrimeiroItemDisplayed;
                }
            }
            catch (Exception ex)
            {
                Notificacao.Erro(" Erro ao verificar historico : " + ex.Message);
            }
        }
        #endregion
        /// <summary>
        /// Checks run in order, first link availability, then that the file is absent on disk, then
        /// user confirmation. Each failed check shows its own message and changes nothing.
        /// </summary>
        private void btnRefazerDownload_Click(object sender, EventArgs e)
        {

            int Sequencial = 0;
            int RowIndex = dgwHistorico.CurrentCell.RowIndex;
            int colIndex = dgwHistorico.CurrentCell.ColumnIndex;
            try
            {
                // Reads the hidden column bound to i_sequencial; an unparseable value leaves 0.
                int.TryParse(dgwHistorico.Rows[RowIndex].Cells["sequencial"].Value.ToString(), out Sequencial);

                if (verificaLinkDisponivel(Sequencial))
                {
                    if (!isArquivoRepetirJaExiste(Sequencial))
                    {
                        if (questionaRepetir(Sequencial))
                        {


                            SqliteBuilderCommand Comando = new SqliteBuilderCommand(SqliteBuilderCommand.Method.UPDATE);
                            Comando.Table.Add("atualizacoes_download_prox_downloads");

                            // Status 0 with a fresh enqueue time puts the row back in the queue,
                            // and the history query no longer lists it.
                            List<ColumnValues> Values = new List<ColumnValues>()
                            {
                                new ColumnValues() { Column = "status", Value = 0 },
                                new ColumnValues() { Column = "data_enfileiramento", Value = DateTime.Now }
                            };

                            Comando.Values = Values;

                            Comando.ClausulaWhere = " where i_sequencial = " + Sequencial.ToString();

                            ConexaoSQLite.ExecuteSQL(Comando);

                            // 0 keeps ProgressChanged in the selection branch; Find(0) finds no
                            // row unless some row has sequence 0, so only the scroll position is
                            // restored.
                            UltimoSequencialSelecionado = 0;

                            if (!GerenciaStatus.RealizandoDownload)
                            {//se não esta em download
                                updateVerificarAgora();
                            }


                            // Refreshes at once instead of waiting up to five seconds for the
                            // worker; the rebind still happens in ProgressChanged.
                            atualizaHistorico();
                        }
                    }

                    else
                    {
                        MessageBox.Show("Este arquivo já existe, para repetir, exclua o arquivo de seu computador no diretório de download", "Atenção", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
                else
                {
                    MessageBox.Show("O link para download deste arquivo não esta mais disponível", "Atenção", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            catch (Exception)
            {
                MessageBox.Show("Ocorreu um erro ao alterar os dados do registro selecionado!", "Atenção", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Remembers the clicked row's sequence so the next refresh can select the same record
        /// again after rebinding.
        /// </summary>
        private void dgwHistorico_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (dgwHistorico.Rows.Count > 0)
            {
                int Sequencial;
                int RowIndex = 0;

                RowIndex = dgwHistorico.CurrentCell.RowIndex;

                int.TryParse(dgwHistorico.Rows[RowIndex].Cells["sequencial"].Value.ToString(), out Sequencial);

                UltimoSequencialSelecionado = Sequencial;
            }
        }

        /// <summary>
        /// Counts the same rows the history query lists, so an empty history starts with the repeat
        /// button disabled.
        /// </summary>
        private void ucHistorico_Load(object sender, EventArgs e)
        {
            string TotalHistorico;
            int Total;
            DataTable Dt = ConexaoSQLite.SelectSQL("select count() as historico from atualizacoes_download_prox_downloads where status not in (0,2)");

            TotalHistorico = Dt.Rows[0]["historico"].ToString();

            int.TryParse(TotalHistorico, out Total);

            // The button is only ever turned off here; the progress handler turns it back on once
            // rows exist.
            if (Total == 0) btnRefazerDownload.Enabled = false;
        }

        #endregion
    }
}
