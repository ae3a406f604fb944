/*
 * A background worker drains the local queue of pending send actions in order and pushes each one
 * to the server through ControleInternet. Backup records also pass through an upload state
 * machine: 5 waiting, 6 uploading to Amazon S3 as a resumable multipart upload, 7 uploaded, 8
 * checksum confirmed, with negative states for a missing file, a rejected record and exhausted
 * retries. Each pass stops at the first failed row, and the finally block of enviarDados hands the
 * failing backup to atualizarTentativasUpload, which counts retries and sets iiSegundosAguardar.
 * sequencialDadoEnvio ties every log entry to the queue row in progress, and ibinterromperUpload
 * lets a stop request break a running upload.
 */
using System;
using System.Data;
using System.IO;
using Newtonsoft.Json;
using BackupNuvem.Comum;
using BackupNuvem.Banco;
using BackupNuvem.BancoBase;
using BackupNuvem.Amazon.Services.S3;

namespace BackupNuvem.Threads
{
    public class ThreadEnvio : ThreadBaseConexao
    {
        /// <summary>
        /// Zero passed as the speed to ExecutarRequestUploadPart means no rate limit.
        /// </summary>
        public const int VELOCIDADE_ILIMITADA_UPLOAD = 0;

        private ControleBanco iControleBanco;
        /// <summary>
        /// Sequence of the queue row being processed, copied into every DadosLog this class writes;
        /// it is 0 before the first row of a pass.
        /// </summary>
        private long sequencialDadoEnvio;
        /// <summary>
        /// Backing field of ibInterromperUpload, passed by ref to ExecutarRequestUploadPart so a
        /// stop request raised during a part transfer is visible to it.
        /// </summary>
        private bool ibinterromperUpload;

        /// <summary>
        /// Web-domain filter read by enviarDados: 1 skips backups in state 5, and 2 processes only
        /// the backup whose sequence equals sequencialBackupUploadDW.
        /// </summary>
        public int iiAcaoDw { get; set; }

        public Guid sequencialBackupUploadDW { get; set; }

        public bool ibInterromperUpload
        {
            get { return ibinterromperUpload; }
            set { ibinterromperUpload = value; }
        }

        public ThreadEnvio(string asNomeThread) : base(asNomeThread, 3)
        {
        }

        /// <summary>
        /// Fills the inherited connection fields and sets iiSegundosAguardar to its default of 60
        /// seconds.
        /// </summary>
        public override void antesProcessaThread()
        {
            isConexao = DadosAplicacao.isConexao;
            isUsuario = "USUARIO_BACKUP_NUVEM";
            isSenha = "SENHA_BANCO_PLACEHOLDER";
            iiSegundosAguardar = 60;
        }

        /// <summary>
        /// ControleBanco is built on the open connection here; enviarDados and every persistence
        /// step below depend on it.
        /// </summary>
        public override void depoisConexao()
        {
            iControleBanco = new ControleBanco(iConexao);
        }

        public override void processoThread()
        {
            // The wait is reset on each pass because atualizarTentativasUpload may have changed it
            // to 0 or 180 during the previous pass.
            iiSegundosAguardar = 60;
            enviarDados();
        }

        public override void pararThreadAguardarFinalizacao()
        {
            // The flag is raised before the base call so an upload in progress can abort its
            // current part instead of running to completion while the thread is awaited.
            ibInterromperUpload = true;
            base.pararThreadAguardarFinalizacao();
        }

        /// <summary>
        /// Sends each pending queue row and marks it as sent. The loop breaks at the first failure,
        /// so later rows keep their order and wait for a later pass; rows skipped with continue
        /// stay pending.
        /// </summary>
        public void enviarDados()
        {
            string lsFiltro;
            string lsChave;
            DadosEnvio lDadosEnvio;
            DadosRequisicao lDadosRequisicao;
            DadosBackup lBackupCompletoPendente = null;
            DadosBackup lDadosBackup = null;
            Retorno lRetorno = new Retorno();
            try
            {
                sequencialDadoEnvio = 0;
                // Outside web-domain mode the connection data used by ControleInternet is reloaded
                // from the database on every pass.
                if (!DadosAplicacao.ibDominioWeb)
                {
                    ControleInternet.iDadosInternet = iControleBanco.getDadosInternet();
                }
                // Only unsent rows (SITUACAO 0), rows flagged ENVIAR_ANTES first, then by
                // sequence.
                lsFiltro = " WHERE SITUACAO = 0 ORDER BY ENVIAR_ANTES DESC, SEQUENCIAL ASC";
                // A complete backup that failed to send; while one exists, other backups waiting
                // for upload are held back below.
                lBackupCompletoPendente = iControleBanco.getBackupCompletoErroEnvio();
                using (DataTable lTabela = iConexao.getDadosSelect(DadosEnvio.isSQL + lsFiltro, "Fila de dados para envio"))
                {
                    foreach (DataRow lLinha in lTabela.Rows)
                    {
                        lDadosEnvio = new DadosEnvio(lLinha);
                        sequencialDadoEnvio = lDadosEnvio.sequencial;
                        lDadosBackup = null;
                        // A null result means the referenced record no longer exists in the
                        // database.
                        lDadosRequisicao = iControleBanco.getDadosRequisicaoCorrespondente(lDadosEnvio);
                        if (lDadosRequisicao != null)
                        {
                            if (lDadosRequisicao is DadosBackup)
                            {
                                lDadosBackup = (DadosBackup)lDadosRequisicao;
                                // In web-domain mode the row is skipped rather than marked, so it
                                // stays pending for a run with a different iiAcaoDw.
                                if (DadosAplicacao.ibDominioWeb && ((iiAcaoDw == 1 && lDadosBackup.situacao == 5) || (iiAcaoDw == 2 && lDadosBackup.sequencial != sequencialBackupUploadDW)))
                                {
                                    continue;
                                }
                                // State -9 marks a backup the server already rejected; its rows
                                // are acknowledged without sending anything.
                                if (lDadosBackup.situacao != -9)
                                {
                                    inserirLogBanco(lDadosRequisicao, "Enviando ação de dados de backup: " + JsonConvert.SerializeObject(lDadosRequisicao, Formatting.Indented));
                                    // The backup record itself is sent first; the file upload runs
                                    // only after the server accepts it.
                                    lRetorno = ControleInternet.enviarRequisicaoDados(lDadosBackup, lDadosEnvio.acao);
                                    if (lRetorno.ibSucesso)
                                    {
                                        // Holds back the upload of any other backup while the
                                        // pending complete backup exists; the row stays pending,
                                        // and because lRetorno is still successful no retry is
                                        // counted for it.
                                        if (!DadosAplicacao.ibDominioWeb && lBackupCompletoPendente != null && lDadosBackup.sequencial != lBackupCompletoPendente.sequencial && lDadosBackup.situacao == 5)
                                        {
                                            inserirLogBanco(lDadosRequisicao, "Upload do backup de sequencial " + lDadosBackup.sequencial + " não realizado pois o backup completo de sequencial " + lBackupCompletoPendente.sequencial + " está pendente de envio.");
                                            continue;
                                        }
                                        if (lDadosBackup.situacao == 5)
                                        {
                                            // A backup flagged for adaptation gets its local hash
                                            // recomputed in the S3 multipart format and the flag
                                            // set to 2 before uploading, so the later checksum
                                            // comparison uses matching formats.
                                            if (lDadosBackup.adaptarUploadS3 == 1)
                                            {
                                                inserirLogBanco(lDadosRequisicao, "Adaptando Upload do backup de sequencial " + lDadosBackup.sequencial + "  para Amazon S3");
                                                lDadosBackup.adaptarUploadS3 = 2;
                                                lDadosBackup.hashArquivoResultado = Utils.calcularHashArquivoS3(lDadosBackup.caminhoArquivoResultado);
                                                iControleBanco.salvarDadosBackup(lDadosBackup);
                                            }
                                            lRetorno = realizarUpload(lDadosBackup);
                                        }
                                        // realizarUpload leaves a successful upload in state 7, so
                                        // the checksum step follows in the same pass; backups
                                        // already in 7 from an earlier pass also reach it.
                                        if (lRetorno.ibSucesso && lDadosBackup.situacao == 7)
                                        {
                                            // A backup uploaded before adaptation goes back to
                                            // state 5 with a new hash, and the -4 failure makes
                                            // atualizarTentativasUpload schedule an immediate
                                            // retry without counting it.
                                            if (lDadosBackup.adaptarUploadS3 == 1)
                                            {
                                                inserirLogBanco(lDadosRequisicao, "Adaptando Upload do backup de sequencial " + lDadosBackup.sequencial + "  para Amazon S3");
                                                lDadosBackup.situacao = 5;
                                                lDadosBackup.adaptarUploadS3 = 2;
                                                lDadosBackup.hashArquivoResultado = Utils.calcularHashArquivoS3(lDadosBackup.caminhoArquivoResultado);
                                                iControleBanco.salvarDadosBackup(lDadosBackup);
                                                lRetorno.ibSucesso = false;
                                                lRetorno.iiCodigoAdicional = -4;
                                            }
                                            else
                                            {
                                                // On a matching checksum the backup, now in state 8,
                                                // is sent again with action code 1.
                                                lRetorno = confirmarCheckSum(lDadosBackup);
                                                if (lRetorno.ibSucesso)
                                                {
                                                    lRetorno = ControleInternet.enviarRequisicaoDados(lDadosBackup, 1);
                                                }
                                            }
                                        }
                                    }
                                    else if (lRetorno.iiCodigoAdicional == -3)
                                    {
                                        // Code -3 is logged and treated as handled so the queue
                                        // moves on; for action 1 the backup goes to -9, so later
                                        // rows for it are acknowledged without sending.
                                        inserirLogBanco(lDadosBackup, lRetorno.isMensagemRetorno);
                                        if (lDadosEnvio.acao == 1)
                                        {
                                            lDadosBackup.situacao = -9;
                                            iControleBanco.salvarDadosBackup(lDadosBackup);
                                        }
                                        lRetorno.ibSucesso = true;
                                    }
                                }
                                else
                                {
                                    lRetorno.ibSucesso = true;
                                }
                            }
                            else
                            {
                                inserirLogBanco(lDadosRequisicao, "Enviando ação de dados: " + JsonConvert.SerializeObject(lDadosRequisicao, Formatting.Indented));
                                lRetorno = ControleInternet.enviarRequisicaoDados(lDadosRequisicao, lDadosEnvio.acao);
                            }
                        }
                        else if (lDadosEnvio.acao == 1)
                        {
                            // The record is gone and the action is 1: nothing is sent, a log entry
                            // explains why, and the row is closed as sent.
                            if (lDadosEnvio.tipoDado == 6)
                            {
                                lsChave = lDadosEnvio.valorChavePrimariaGuid.ToString();
                            }
                            else
                            {
                                lsChave = lDadosEnvio.valorChavePrimaria.ToString();
                            }
                            DadosLog lDadosLog = new DadosLog();
                            lDadosLog.mensagem = "Ação de envio de dados do tipo " + lDadosEnvio.tipoDado + " e chave primária " + lsChave + " não enviada ao servidor por já estar excluída do banco.";
                            lDadosLog.sequencialDadoEnvio = sequencialDadoEnvio;
                            inserirLogThread(lDadosLog);
                            lRetorno.ibSucesso = true;
                        }

                        if (lRetorno.ibSucesso)
                        {
                            // A successful row is closed with state 1 and a millisecond-truncated
                            // send time.
                            lDadosEnvio.situacao = 1;
                            lDadosEnvio.dataEnvio = Utils.getDateTimeAtualMilisegundosTrucados();
                            iControleBanco.salvarDadosEnvio(lDadosEnvio);
                            inserirLogBanco(lDadosRequisicao, "Ação enviada.");
                        }
                        else
                        {
                            inserirLogBanco(lDadosRequisicao, lRetorno.isMensagemRetorno);
                            // Breaking here keeps later rows from being sent ahead of this one.
                            break;
                        }

                        // Checked after each row, so a stop request ends the pass between rows.
                        if (ibPararThread)
                        {
                            inserirLogBanco(lDadosRequisicao, "Thread parada.");
                            break;
                        }
                    }
                }
            }
            catch (Exception lEx)
            {
                lRetorno.ibSucesso = false;
                inserirLogExcecao("Erro ao enviar dados pendentes.", lEx);
            }
            finally
            {
                if (!lRetorno.ibSucesso)
                {
                    // Retry accounting runs for backups in upload states or for checksum and
                    // adaptation codes. lDadosBackup is only set for the row being processed.
                    if (lDadosBackup != null && (lDadosBackup.situacao == 5 || lDadosBackup.situacao == 6 || lRetorno.iiCodigoAdicional == -1 || lRetorno.iiCodigoAdicional == -2 || lRetorno.iiCodigoAdicional == -4))
                    {
                        atualizarTentativasUpload(lDadosBackup, lRetorno.iiCodigoAdicional);
                    }
                }
            }
        }

        /// <summary>
        /// Uploads the backup file to S3 as a multipart upload, resuming an earlier attempt when
        /// uploadID is set. It returns the completion result, whose message realizarUpload stores
        /// as the S3 hash.
        /// </summary>
        private Retorno UploadArquivo(DadosBackup aDadosBackup, int aiVelocidadeKbps = VELOCIDADE_ILIMITADA_UPLOAD)
        {
            Retorno lRetorno = new Retorno();
            long llBytesEnviados = 0;
            int liNumeroParte = 1;
            ControladorAmazonS3 lControladorS3 = new ControladorAmazonS3(aDadosBackup.caminhoArquivoResultado, aDadosBackup.sequencial);
            if (string.IsNullOrEmpty(aDadosBackup.uploadID))
            {
                // For a new upload the uploadID is saved at once, so a later pass or a restart
                // resumes the same multipart upload instead of starting over.
                lRetorno = lControladorS3.ExecutarRequestInitiateMultipartUpload();
                if (lRetorno.ibSucesso)
                {
                    aDadosBackup.uploadID = lRetorno.isMensagemRetorno;
                    iControleBanco.salvarDadosBackup(aDadosBackup);
                }
            }
            else
            {
                lControladorS3.isUploadID = aDadosBackup.uploadID;
                // On resume, S3 reports the bytes already stored and the last part number, and
                // sending continues with the next part.
                lRetorno = lControladorS3.GetInfoArquivo(out llBytesEnviados, out liNumeroParte);
                if (lRetorno.ibSucesso)
                {
                    liNumeroParte++;
                }
            }

            if (lRetorno.ibSucesso)
            {
                // This is the same part size calcularHashArquivoS3 uses, so the parts sent match
                // the parts hashed locally.
                int liTamanhoParte = Utils.getTamanhoPartes(aDadosBackup.tamanhoArquivo);
                long llTamanhoArquivo = aDadosBackup.tamanhoArquivo;
                using (FileStream lArquivo = new FileStream(aDadosBackup.caminhoArquivoResultado, FileMode.Open, FileAccess.Read))
                {
                    long llPosicao = 0;
                    if (llBytesEnviados != 0)
                    {
                        // Skips the bytes S3 already holds.
                        lArquivo.Seek(llBytesEnviados, SeekOrigin.Begin);
                        llPosicao = llBytesEnviados;
                    }
                    // The buffer holds one part, or the remainder if that is smaller. Example: a
                    // 12 MiB file with 5 MiB parts reads 5 MiB, 5 MiB, then 2 MiB into a
                    // reallocated buffer; after that the remainder is 0, the buffer is kept and
                    // the next Read returns 0. If S3 already holds the whole file, the buffer is
                    // empty, the loop does not run and only completion is requested.
                    int liTamanhoBuffer = (int)Math.Min((long)liTamanhoParte, llTamanhoArquivo - llPosicao);
                    byte[] lBuffer = new byte[liTamanhoBuffer];
                    int liParteAtual = liNumeroParte;
                    int liTamanhoBufferInicial = liTamanhoBuffer;
                    int liBytesLidos;
                    while ((liBytesLidos = lArquivo.Read(lBuffer, 0, lBuffer.Length)) != 0)
                    {
                        // The interrupt flag is passed by ref so the part upload sees a stop
                        // request raised during the transfer.
                        lRetorno = lControladorS3.ExecutarRequestUploadPart(liParteAtual, lBuffer, ref ibinterromperUpload, aiVelocidadeKbps);
                        if (!lRetorno.ibSucesso || ibInterromperUpload)
                        {
                            // A failed part or a stop request marks the upload as aborted, which
                            // skips the completion request; the uploadID stays, so a later pass
                            // resumes.
                            lRetorno.ibSucesso = false;
                            lRetorno.ibOperacaoAbortada = true;
                            break;
                        }
                        llPosicao += liBytesLidos;
                        liTamanhoBuffer = (int)Math.Min((long)liTamanhoParte, llTamanhoArquivo - llPosicao);
                        if (liTamanhoBuffer > 0 && liTamanhoBuffer != liTamanhoBufferInicial)
                        {
                            lBuffer = new byte[liTamanhoBuffer];
                        }
                        liParteAtual++;
                    }
                }

                if (lRetorno.ibSucesso && !lRetorno.ibOperacaoAbortada)
                {
                    lRetorno = lControladorS3.ExecutarRequestCompleteMultipartUpload();
                }
            }
            return lRetorno;
        }

        /// <summary>
        /// Applies the configured speed limit, moves the backup to state 6, runs UploadArquivo and
        /// moves the backup to state 7 on success; a missing local file sets state -7 instead.
        /// </summary>
        private Retorno realizarUpload(DadosBackup aDadosBackup)
        {
            int liVelocidadeKbps;
            Retorno lRetorno = new Retorno();
            if (File.Exists(aDadosBackup.caminhoArquivoResultado))
            {
                DadosConfiguracoes lConfiguracoes = iControleBanco.getDadosConfiguracoes();
                // The limit applies only when limitarVelocidadeEnvio is 1; otherwise the speed is
                // 0, which means unlimited.
                if (lConfiguracoes != null && lConfiguracoes.limitarVelocidadeEnvio == 1)
                {
                    liVelocidadeKbps = lConfiguracoes.velocidadeMaximaEnvio;
                }
                else
                {
                    liVelocidadeKbps = VELOCIDADE_ILIMITADA_UPLOAD;
                }
                // State 6 is saved before the transfer, so a failure during the upload leaves a
                // state that the retry accounting in enviarDados picks up.
                aDadosBackup.situacao = 6;
                iControleBanco.salvarDadosBackup(aDadosBackup);
                inserirLogBanco(aDadosBackup, "Iniciando upload...");
                // Clears a stop request left from an earlier upload so it does not abort this one.
                ibInterromperUpload = false;
                lRetorno = UploadArquivo(aDadosBackup, liVelocidadeKbps);
                if (lRetorno.ibSucesso)
                {
                    inserirLogBanco(aDadosBackup, "Upload finalizado.");
                    // Quotes are stripped from the completion message before it is stored as the
                    // S3 hash that confirmarCheckSum compares.
                    aDadosBackup.hashArquivoS3 = lRetorno.isMensagemRetorno.Replace("\"", "");
                    aDadosBackup.situacao = 7;
                    iControleBanco.salvarDadosBackup(aDadosBackup);
                }
            }
            else
            {
                aDadosBackup.situacao = -7;
                iControleBanco.salvarDadosBackup(aDadosBackup);
                lRetorno.isMensagemRetorno = "Arquivo " + aDadosBackup.caminhoArquivoResultado + " do backup de sequencial " + aDadosBackup.sequencial + " inexistente";
            }
            return lRetorno;
        }

        /// <summary>
        /// Compares the local hash with the one S3 returned. On a match the backup moves to state 8
        /// and, outside web-domain mode, the local file is deleted; on a mismatch the method
        /// returns -1 and clears uploadID so the retry starts a new multipart upload.
        /// </summary>
        private Retorno confirmarCheckSum(DadosBackup aDadosBackup)
        {
            Retorno lRetorno = new Retorno();
            if (aDadosBackup.hashArquivoResultado.Equals(aDadosBackup.hashArquivoS3))
            {
                lRetorno.ibSucesso = true;
                lRetorno.iiCodigoAdicional = 2;
            }
            else
            {
                lRetorno.ibSucesso = false;
                lRetorno.iiCodigoAdicional = -1;
                // The cleared uploadID is saved when atualizarTentativasUpload stores the backup
                // from the finally block of enviarDados.
                aDadosBackup.uploadID = "";
            }

            if (lRetorno.ibSucesso)
            {
                inserirLogBanco(aDadosBackup, "Checksum confirmado.");
                aDadosBackup.situacao = 8;
                iControleBanco.salvarDadosBackup(aDadosBackup);
                if (!DadosAplicacao.ibDominioWeb)
                {
                    // A failed deletion is only logged, because state 8 has already been saved.
                    Retorno lRetornoExclusao = Utils.excluiArquivo(aDadosBackup.caminhoArquivoResultado);
                    if (lRetornoExclusao.ibSucesso)
                    {
                        inserirLogBanco(aDadosBackup, "Arquivo temporário " + aDadosBackup.caminhoArquivoResultado + " excluído.");
                    }
                    else
                    {
                        inserirLogBanco(aDadosBackup, "Não foi possível excluir o arquivo temporário " + aDadosBackup.caminhoArquivoResultado + ". " + lRetornoExclusao.isMensagemRetorno);
                    }
                }
            }
            return lRetorno;
        }

        /// <summary>
        /// Tags the log entry with the current queue row and, for a backup, its sequence and
        /// current state.
        /// </summary>
        private void inserirLogBanco(DadosRequisicao aDadosRequisicao, string asMensagemRetorno)
        {
            DadosLog lDadosLog = new DadosLog();
            lDadosLog.sequencialDadoEnvio = sequencialDadoEnvio;
            lDadosLog.mensagem = asMensagemRetorno;
            if (aDadosRequisicao is DadosBackup)
            {
                DadosBackup lDadosBackup = (DadosBackup)aDadosRequisicao;
                lDadosLog.sequencialBackup = lDadosBackup.sequencial;
                lDadosLog.situacaoBackup = lDadosBackup.situacao;
            }
            inserirLogThread(lDadosLog);
        }

        /// <summary>
        /// Stores only the detail text produced by ControleLog.detalharMensagemFormal, tagged with
        /// the current queue row.
        /// </summary>
        private void inserirLogExcecao(string asMensagem, Exception aEx)
        {
            string lsMensagem = asMensagem;
            string lsDetalhe = "";
            DadosLog lDadosLog = new DadosLog();
            ControleLog.detalharMensagemFormal(aEx, ref lsMensagem, ref lsDetalhe);
            lDadosLog.sequencialDadoEnvio = sequencialDadoEnvio;
            lDadosLog.mensagem = lsDetalhe;
            inserirLogThread(lDadosLog);
        }

        /// <summary>
        /// Sets the backup's next state after a failed upload step and always saves it. Trace:
        /// quantidadeTentativaReenvio goes 0, 1, 2, 3 across counted failures, and the next
        /// failure, with the count at 3, sets state -6 and gives up.
        /// </summary>
        private void atualizarTentativasUpload(DadosBackup aDadosBackup, int aiCodigoRetornoAdicional)
        {
            if (!ibInterromperUpload)
            {
                if (aDadosBackup.quantidadeTentativaReenvio == 3)
                {
                    aDadosBackup.situacao = -6;
                }
                else
                {
                    aDadosBackup.situacao = 5;
                    switch (aiCodigoRetornoAdicional)
                    {
                        // -4 (adaptation) retries on the next pass with no wait and no count; -6
                        // waits 180 seconds without counting; any other code counts an attempt and
                        // waits 180 seconds.
                        case -4:
                            iiSegundosAguardar = 0;
                            break;
                        case -6:
                            iiSegundosAguardar = 180;
                            break;
                        default:
                            aDadosBackup.quantidadeTentativaReenvio += 1;
                            iiSegundosAguardar = 180;
                            break;
                    }
                }
            }
            else
            {
                // A stop request does not count as a failure: the backup returns to state 5
                // without using up an attempt.
                aDadosBackup.situacao = 5;
                inserirLogBanco(aDadosBackup, "Upload interrompido por parada do serviço.");
            }
            iControleBanco.salvarDadosBackup(aDadosBackup);
        }
    }
}
