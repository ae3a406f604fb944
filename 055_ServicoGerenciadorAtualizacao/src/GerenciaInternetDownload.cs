/*
 * Runs one file download through Internet.Download and blocks until it finishes, fails, is aborted
 * or is paused. IniciarDownload configures the downloader, starts it toward the temporary path
 * with a watcher thread, then polls once a second. The watcher copies the SQLite pause state from
 * ControleDownloads into Aguardar and PararServico into Abortar, which is how a pause or service
 * stop reaches the transfer; IniciarDownload sets _pararThreadVerificacaoDownload afterwards to
 * end it. The result only says whether a paused download was resumed; callers read the
 * downloader's Status through IsArquivoBaixado and getStatusInternetDownload.
 */
using System;
using System.Text;
using System.Threading;

namespace ServicoGerenciadorAtualizacao
{
    class GerenciaInternetDownload
    {
        private AtualizacoesDownloadProcessoRepository _atualizacoesDownloadProcessoRepository;
        private AtualizacoesDownloadVelocidadeRepository _atualizacoesDownloadVelocidadeRepository;
        private AtualizacoesDownloadMensagensRepository _atualizacoesDownloadMensagensRepository;
        private AtualizacoesControleRepository _atualizacoesControleRepository;
        private int _nrTentativaDownload;
        private DadosDownload _arquivoDownload;
        private Internet.Download _internetDownload;
        /// <summary>
        /// Writes the downloading flag through the control repository as 1 or 0; there is no
        /// getter.
        /// </summary>
        private bool RealizandoDownload { set => _atualizacoesControleRepository.SetStatusRealizandoDownload(value ? 1 : 0); }
        private bool _pararThreadVerificacaoDownload = false;

        public GerenciaInternetDownload()
        {
            _internetDownload = new Internet.Download();
            _atualizacoesDownloadProcessoRepository = new AtualizacoesDownloadProcessoRepository();
            _atualizacoesDownloadVelocidadeRepository = new AtualizacoesDownloadVelocidadeRepository();
            _atualizacoesDownloadMensagensRepository = new AtualizacoesDownloadMensagensRepository();
            _atualizacoesControleRepository = new AtualizacoesControleRepository();
        }

        public SituacaoProcessoDownloadArquivo.Status IniciarDownload(DadosDownload arquivoDownload, int nrTentativaDownload)
        {
            _arquivoDownload = arquivoDownload;

            /*
             *  0 => Download ainda esta realizando
             *  1 => Download foi realizado com sucesso
             *  2 => Download nao foi realizado com sucesso
            */
            _nrTentativaDownload = nrTentativaDownload;
            // Cleared before the watcher starts so a flag left by a previous call does not stop
            // the new thread at once.
            _pararThreadVerificacaoDownload = false;

            ConfigurarInternetDownload();

            IniciarDownloadDoArquivo();

            var situacaoDownload = AguardarDownloadDoArquivo();

            _pararThreadVerificacaoDownload = true;

            return situacaoDownload;
        }

        private void ConfigurarInternetDownload()
        {
            _internetDownload.reiniciaVariaveis();
            _internetDownload.calculaVelocidade = true;

            if (DadosAplicacao.DadosProxy.Proxy != null)
                if (DadosAplicacao.DadosProxy.UsaProxy) _internetDownload.Proxy = DadosAplicacao.DadosProxy.Proxy;

            // Loads into the downloader the percentage already stored by the progress repository.
            _internetDownload.Porcentagem = _atualizacoesDownloadProcessoRepository.GetPorcentagemJaBaixado();

            _internetDownload.ibFazResquestTamanhoArquivo = true;

            _internetDownload.userAgent = DadosAplicacao.UserAgent;
        }

        private void IniciarDownloadDoArquivo()
        {
            // When the final file already exists nothing is fetched: the status is set to BAIXADO,
            // and neither the watcher thread nor the downloading flag is started.
            if (!System.IO.File.Exists(_arquivoDownload.GetPath()))
            {
                // caminho temporario para verificar downloads que ainda não foram finalizados e que poderão ser retomados
                _internetDownload.IniciaDownloadComRetentativa(_arquivoDownload.Link, _arquivoDownload.GetTempPath(), _atualizacoesDownloadProcessoRepository.AtualizaPorcentagemDownload, _atualizacoesDownloadVelocidadeRepository.AtualizaVelocidadeDownload, MensagemErroLogMensagem);

                IniciaThreadVerificacaoParar();

                RealizandoDownload = true; // Indica que o gerenciador esta realizando download 
            }
            else
                _internetDownload.Status = Internet.Download.BAIXADO;
        }

        private SituacaoProcessoDownloadArquivo.Status AguardarDownloadDoArquivo()
        {
            // Status NAO_BAIXADO means the transfer is still running; the loop also stops on
            // Abortar or Aguardar, both set by the watcher.
            while (!_internetDownload.Abortar && !_internetDownload.Aguardar && _internetDownload.Status == Internet.Download.NAO_BAIXADO)
                Thread.Sleep(1000);

            // Pause path: status 2 is stored, then the loop waits until the watcher clears
            // Aguardar, which happens once the stored status is neither 1 nor 2, or until
            // PararServico is set.
            if (_internetDownload.Aguardar)
            {
                Notificacao.Aviso("Download pausado.");
                ControleDownloads.StatusDownload = ControleDownloads.StatusDownloadParado;
                while (_internetDownload.Aguardar && !ControleDownloads.PararServico)
                    Thread.Sleep(1000);

                // Any other status after the wait, for example when PararServico ended it, falls
                // through to DownloadEfetuado below.
                if (ControleDownloads.StatusDownload == ControleDownloads.StatusRetomandoDownload) // usuário despausou o download que esta parado
                {
                    ControleDownloads.StatusDownload = ControleDownloads.StatusDownloadEmProgresso; // Seta o valor para StatusDownloadEmProgresso que esta pausado
                    _internetDownload.reiniciaVariaveis(); // inizializa as variaveis da aplicacao para a o download retomar novamente do ponto onde ele parou
                    return SituacaoProcessoDownloadArquivo.Status.DownloadPausadoERetomado;
                }
            }

            // Reached after completion, failure, abort or a pause that ended without a resume, so
            // DownloadEfetuado does not by itself mean the file was fetched.
            RealizandoDownload = false; // Indica que o gerenciador nao esta mais realizando download 

            return SituacaoProcessoDownloadArquivo.Status.DownloadEfetuado;
        }

        public bool IsDownloadPausadoERetomado(SituacaoProcessoDownloadArquivo.Status situacaoDownload)
        {
            return situacaoDownload == SituacaoProcessoDownloadArquivo.Status.DownloadPausadoERetomado;
        }

        public bool IsArquivoBaixado()
        {
            // True for both 1 and 2, so a failed transfer also counts; ProcessarArquivo then tells
            // them apart.
            return _internetDownload.Status != 0;
        }

        public int getStatusInternetDownload()
        {
            return _internetDownload.Status;
        }

        /// <summary>
        /// Callback handed to the downloader: TipoLog is always logged; errors and warnings are
        /// dropped when MensagemJaExisteEmUmaHora reports the same text, and errors are written as
        /// log entries rather than as errors.
        /// </summary>
        private void MensagemErroLogMensagem(string mensagemLog, int tipo)
        {
            switch (tipo)
            {
                case Notificacao.TipoLog:
                    Notificacao.Log(mensagemLog);
                    break;
                case Notificacao.TipoErro:
                    if (!_atualizacoesDownloadMensagensRepository.MensagemJaExisteEmUmaHora(mensagemLog))
                    {
                        Notificacao.Log(mensagemLog);
                    }
                    break;
                case Notificacao.TipoAviso:
                    if (!_atualizacoesDownloadMensagensRepository.MensagemJaExisteEmUmaHora(mensagemLog))
                        Notificacao.Aviso(mensagemLog);
                    break;
                case Notificacao.TipoInformacao:
                    // Only the DOWNLOAD_INICIADO marker produces a message; other information
                    // texts are discarded.
                    if (mensagemLog.Equals("DOWNLOAD_INICIADO"))
                    {
                        StringBuilder strb = new StringBuilder();
                        strb.Append(_arquivoDownload.NomeSistema + " versão " + _arquivoDownload.Versao + _arquivoDownload.GetMensagemAtualizacao() + " - Início do download");

                        // The attempt number is shown only from the second attempt on: 3 gives ' -
                        // Tentativa: 3.', while 1 gives just '.'.
                        strb.Append(_nrTentativaDownload > 1 ? " - Tentativa: " + _nrTentativaDownload + "." : ".");

                        Notificacao.Informacao(strb.ToString());
                    }
                    break;
            }
        }

        private void IniciaThreadVerificacaoParar()
        {
            Thread verificaParar = new Thread(VerificacaoParar);
            verificaParar.Start();
        }

        /// <summary>
        /// Polls once a second until Abortar is set or IniciarDownload raises
        /// _pararThreadVerificacaoDownload; a stored status of 1 or 2 sets Aguardar, and 0 or 3
        /// clears it.
        /// </summary>
        private void VerificacaoParar()
        {
            while (!_internetDownload.Abortar)
            {
                try
                {
                    if (_pararThreadVerificacaoDownload)
                        return;

                    _internetDownload.Aguardar = ControleDownloads.StatusDownload == ControleDownloads.StatusParandoDownload || ControleDownloads.StatusDownload == ControleDownloads.StatusDownloadParado;
                    _internetDownload.Abortar = ControleDownloads.PararServico;
                    Thread.Sleep(1000);
                }
                catch (Exception ex)
                {
                    // The exception is reported and the loop goes round again.
                    Notificacao.Erro("Erro ao verificar status Parar download");
                    Notificacao.Log("GerenciaDownloads->ThreadVerificacaoParar() : " + ex.Message);
                }
            }
        }
    }
}
