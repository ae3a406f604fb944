/*
 * Takes a queued update from transfer to a file ready for the user: GerenciaInternetDownload
 * fetches it into the temporary path, and on success the file is checked against its MD5 hash and
 * moved to its final path, then the row is saved with UpdateDadosDB. The returned status tells the
 * caller whether the download was paused and resumed, failed hash validation, stopped with the
 * service, or ended otherwise.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using ServicoGerenciadorAtualizacao.Email;

namespace ServicoGerenciadorAtualizacao
{
    class ProcessoDownloadArquivo
    {
        private AtualizacoesDownloadProcessoRepository _atualizacoesDownloadProcessoRepository;
        private AtualizacoesDownloadVelocidadeRepository _atualizacoesDownloadVelocidadeRepository;
        private AtualizacoesDownloadMensagensRepository _atualizacoesDownloadMensagensRepository;
        private AtualizacoesControleRepository _atualizacoesControleRepository;
        private GerenciaInternetDownload _gerenciaInternetDownload;
        private DadosDownload _arquivoDownload;
        private bool RealizandoDownload { set => _atualizacoesControleRepository.SetStatusRealizandoDownload(value ? 1 : 0); }

        public ProcessoDownloadArquivo()
        {
            _atualizacoesDownloadProcessoRepository = new AtualizacoesDownloadProcessoRepository();
            _atualizacoesDownloadVelocidadeRepository = new AtualizacoesDownloadVelocidadeRepository();
            _atualizacoesDownloadMensagensRepository = new AtualizacoesDownloadMensagensRepository();
            _atualizacoesControleRepository = new AtualizacoesControleRepository();

            _gerenciaInternetDownload = new GerenciaInternetDownload();
        }

        public SituacaoProcessoDownloadArquivo.Status IniciarDownload(DadosDownload arquivoDownload, int nrTentativaDownload)
        {
            _arquivoDownload = arquivoDownload;

            var situacaoDownload = _gerenciaInternetDownload.IniciarDownload(_arquivoDownload, nrTentativaDownload);
            // A resumed download returns before any file handling or database update.
            if (_gerenciaInternetDownload.IsDownloadPausadoERetomado(situacaoDownload))
                return SituacaoProcessoDownloadArquivo.Status.DownloadPausadoERetomado;

            // Runs for status 1 and 2; an aborted transfer still at 0 skips file handling and the
            // database update.
            if (_gerenciaInternetDownload.IsArquivoBaixado()) 
            {
                var situacaoArquivo = ProcessarArquivo();
                if (situacaoArquivo == SituacaoProcessoDownloadArquivo.Status.HashInvalido)
                    return SituacaoProcessoDownloadArquivo.Status.HashInvalido;
            }

            // Checked after file handling, so a file that completed just as the service stopped is
            // still moved and saved.
            if (ControleDownloads.PararServico)
                return SituacaoProcessoDownloadArquivo.Status.PararServico;

            // Also returned when the transfer failed (status 2), which ProcessarArquivo records as
            // Erro in the row.
            return SituacaoProcessoDownloadArquivo.Status.ArquivoDisponivelAoUsuario;
        }

        private SituacaoProcessoDownloadArquivo.Status ProcessarArquivo()
        {
            // A hash mismatch returns before UpdateDadosDB, so that row keeps the status it had;
            // every other outcome is saved.
            switch (_gerenciaInternetDownload.getStatusInternetDownload())
            {
                case 1:
                    var situacaoArquivoDisponivel = DisponibilizarArquivoParaUsuario();
                    if (situacaoArquivoDisponivel == SituacaoProcessoDownloadArquivo.Status.HashInvalido)
                        return SituacaoProcessoDownloadArquivo.Status.HashInvalido;
                    break;

                case 2:
                    NotificarErroAoFazerDownloadDoArquivo();
                    break;
            }
            _arquivoDownload.UpdateDadosDB();

            return SituacaoProcessoDownloadArquivo.Status.ArquivoDisponivelAoUsuario;
        }

        private SituacaoProcessoDownloadArquivo.Status DisponibilizarArquivoParaUsuario()
        {
            try
            {
                // When the final file already exists the hash is not checked and only a leftover
                // temporary file is removed.
                if (!File.Exists(_arquivoDownload.GetPath()))
                {
                    if (!IsHashValido())
                    {
                        // A mismatching file is deleted so it is not left at the temporary path.
                        File.Delete(_arquivoDownload.GetTempPath());
                        return SituacaoProcessoDownloadArquivo.Status.HashInvalido;
                    }

                    File.Move(_arquivoDownload.GetTempPath(), _arquivoDownload.GetPath());
                }
                else
                {
                    if (File.Exists(_arquivoDownload.GetTempPath()))
                        File.Delete(_arquivoDownload.GetTempPath());
                }
                _arquivoDownload.Status = DadosDownload.Baixado;
                Notificacao.Informacao(_arquivoDownload.NomeSistema + " versão " + _arquivoDownload.Versao + _arquivoDownload.GetMensagemAtualizacao() + " - Fim do download. Arquivo: " + _arquivoDownload.GetPath());
                
                MailBeeCtrl.NotificacaoSeAtiva(2, MailBeeCtrl.NOTIFICA.CONCLUIDO, _arquivoDownload);

            }
            catch (System.Exception ex)
            {
                // A failed move or delete marks the row Erro, yet the method still returns
                // ArquivoDisponivelAoUsuario.
                Notificacao.Log(_arquivoDownload.NomeSistema + " versão " + _arquivoDownload.Versao + _arquivoDownload.GetMensagemAtualizacao() + " - Erro ao renomear/remover arquivo TMP. Arquivo: " + _arquivoDownload.GetPath() + " ERRO:" + ex.Message);                
                _arquivoDownload.Status = DadosDownload.Erro;
            }

            return SituacaoProcessoDownloadArquivo.Status.ArquivoDisponivelAoUsuario;
        }

        private bool IsHashValido()
        {
            // Validation is skipped, counting as valid, when IsValidarHash is false or no hash was
            // published for the entry.
            if (!_arquivoDownload.IsValidarHash())
                return true;

            if (string.IsNullOrEmpty(_arquivoDownload.HashArquivo))
                return true;

            using (var md5 = MD5.Create())
            {
                using (var stream = File.OpenRead(_arquivoDownload.GetTempPath()))
                {
                    byte[] hash = md5.ComputeHash(stream);
                    // BitConverter gives text such as '0A-FF'; removing the dashes and lowering
                    // the case gives '0aff', and the comparison with HashArquivo is exact and
                    // case-sensitive.
                    var hashHexString = BitConverter.ToString(hash).Replace("-", "").ToLowerInvariant();
                    
                    if (hashHexString.Equals(_arquivoDownload.HashArquivo))
                        return true;

                    return false;
                }
            }
        }

        private void NotificarErroAoFazerDownloadDoArquivo()
        {
            // The Erro status is saved by the UpdateDadosDB call that ProcessarArquivo makes next.
            _arquivoDownload.Status = DadosDownload.Erro;
            MailBeeCtrl.NotificacaoSeAtiva(3, MailBeeCtrl.NOTIFICA.AVISO, _arquivoDownload);
        }
    }
}
