/*
 * Drives the download queue. GerenciaInformacoesNovosDownloads supplies each pending entry; for
 * each one, the system name goes to the progress table, the start notification is sent, and
 * ProcessoDownloadArquivo fetches the file. The completed-downloads list is loaded in the
 * constructor, shared with the new-downloads manager, and reloaded after each entry. The loop ends
 * on a stop result or an invalid hash.
 */
using System;

namespace ServicoGerenciadorAtualizacao
{
    internal class GerenciaDownloads
    {
        public GerenciaInformacoesNovosDownloads GerenciaInformacoesNovosDownloads = new GerenciaInformacoesNovosDownloads();
        private GerenciaInformacoesDownloadsRealizados _gerenciaInformacoesDownloadsRealizados = new GerenciaInformacoesDownloadsRealizados();
        private AtualizacoesDownloadProcessoRepository _atualizacoesDownloadProcessoRepository = new AtualizacoesDownloadProcessoRepository();
        private ProcessoDownloadArquivo _processoDownloadArquivo = new ProcessoDownloadArquivo();

        /// <summary>
        /// The manager receives the same instance that RealizaDownload reloads, not a copy.
        /// </summary>
        public GerenciaDownloads()
        {
            _gerenciaInformacoesDownloadsRealizados.PreencheListaArquivosRealizados();
            this.GerenciaInformacoesNovosDownloads.GerenciaDownloadsRealizados = _gerenciaInformacoesDownloadsRealizados;
        }

        /// <summary>
        /// Navega entre os proximos downloads a serem realizados
        /// </summary>
        public void RealizaDownload()
        {
            try
            {
                // Ends when no entry remains, on PararServico or HashInvalido, or on any
                // exception, which is logged and ends the whole run.
                while (this.GerenciaInformacoesNovosDownloads.IsExisteProximoDownload())
                {
                    DadosDownload arquivoAtual = this.GerenciaInformacoesNovosDownloads.GetProximoDownload();

                    _atualizacoesDownloadProcessoRepository.SetNomeSistemaDownload(arquivoAtual.NomeSistema);

                    EnviarEmailNotificacaoInicioDoDownload(arquivoAtual);

                    SituacaoProcessoDownloadArquivo.Status resultadoDownload = FazerDownloadDoArquivo(arquivoAtual);

                    if (resultadoDownload == SituacaoProcessoDownloadArquivo.Status.PararServico)
                    {
                        break;
                    }
                    else if (resultadoDownload == SituacaoProcessoDownloadArquivo.Status.HashInvalido)
                    {
                        break;
                    }

                    // Reloaded after every other result, so a finished entry is in the completed
                    // list before the next loop check.
                    _gerenciaInformacoesDownloadsRealizados.PreencheListaArquivosRealizados();
                }
            }
            catch (Exception e)
            {
                Notificacao.Erro("Erro no processo de download ");
                Notificacao.Log("Download->realizaDownload() : " + e.Message);
            }
        }

        private void EnviarEmailNotificacaoInicioDoDownload(DadosDownload arquivoFazerDownload)
        {
            Email.MailBeeCtrl.NotificacaoSeAtiva(1, Email.MailBeeCtrl.NOTIFICA.INICIAR, arquivoFazerDownload);
        }

        private SituacaoProcessoDownloadArquivo.Status FazerDownloadDoArquivo(DadosDownload arquivoFazerDownload)
        {
            // One attempt is passed here; FazerDownloadDoArquivo itself does not retry.
            int tentativas = 1;
            SituacaoProcessoDownloadArquivo.Status resultadoDownload = _processoDownloadArquivo.IniciarDownload(arquivoFazerDownload, tentativas);

            // Only HashInvalido is recorded here: the entry's status becomes Erro (2), and all its
            // fields are written back by i_sequencial.
            if (resultadoDownload == SituacaoProcessoDownloadArquivo.Status.HashInvalido)
            {
                Notificacao.Erro("Não foi possível realizar o download do arquivo. Verifique sua conexão com a internet.");
                arquivoFazerDownload.Status = DadosDownload.Erro;
                arquivoFazerDownload.UpdateDadosDB();
            }

            return resultadoDownload;
        }
    }
}
