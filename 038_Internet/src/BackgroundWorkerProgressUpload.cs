/*
 * Runs a multipart POST upload of one file on a BackgroundWorker thread while a FormProgress
 * window shows how far it has got. The constructor opens the window with the file's length in
 * bytes as its total. DoWork passes this worker into requisicao.ExecutaUploadMultiPart and keeps
 * the reply in resposta. Each ProgressChanged report is added to the window, and a cancel chosen
 * in the window becomes CancelAsync.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using static Internet.Download;

namespace Internet
{
    public class BackgroundWorkerProgressUpload : BackgroundWorker
    {
        public RequisicaoResposta resposta { get; set; }
        private int iiVelocidadeUpload;
        private string isArquivo;
        private Requisicao requisicao;
        private FormProgress formProgress;
        public bool pausar { get; set; }
        private string isHeaderConteudo;

        /// <summary>
        /// Creates and shows the form, so it must run on the UI thread. The file must exist,
        /// because FileInfo.Length throws for a missing file.
        /// </summary>
        public BackgroundWorkerProgressUpload(Requisicao requisicao, string asArquivo, int aiVelocidadeUpload, string asHeaderConteudo = "")
        {
            WorkerSupportsCancellation = true;
            WorkerReportsProgress = true;
            this.requisicao = requisicao;
            this.isArquivo = asArquivo;
            this.iiVelocidadeUpload = aiVelocidadeUpload;
            this.isHeaderConteudo = asHeaderConteudo;

            FileInfo f = new FileInfo(isArquivo);
            this.formProgress = new FormProgress(f.Length);
            this.formProgress.Show();
            this.DoWork += new DoWorkEventHandler(BackgroundWorkerProgressUpload_DoWork);
            this.ProgressChanged += new ProgressChangedEventHandler(BackgroundWorkerProgressUpload_ProgressChanged);
        }

        private void BackgroundWorkerProgressUpload_DoWork(object sender, DoWorkEventArgs e)
        {
            resposta = requisicao.ExecutaUploadMultiPart(isArquivo, iiVelocidadeUpload, true, this, isHeaderConteudo, "", "us-ascii", "POST");
        }

        /// <summary>
        /// UserState must convert to a double and is added to the running position, so each report
        /// must carry an increment, not a total. While the form's pausar flag is set (its cancel
        /// dialog is open), the increment is dropped. A confirmed cancel is only acted on at the
        /// next report.
        /// </summary>
        private void BackgroundWorkerProgressUpload_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            bool cancelar = false;

            pausar = formProgress.getPausar();

            if (!pausar)
            {
                cancelar = formProgress.adicionarPosicao(Convert.ToDouble(e.UserState));
            }

            if (cancelar)
            {
                this.CancelAsync();
            }
        }


        public FormProgress getFormProgress()
        {
            return formProgress;
        }
    }
}
