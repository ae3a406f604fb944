/*
 * Runs as a background worker that, on each pass, reads pending send rows from the database and
 * matches each one to its request record. It posts each record through funcoesWeb. For backup
 * records in status 5 it also uploads the local result file in parts through a resumable multipart
 * upload, then checks the hash and finalizes the backup. OnStart supplies the connection settings,
 * and depoisConexao must build the repository before Execute calls SendQueue. The send sequence,
 * the cancel flag and the active uploader are shared between the queue loop, the upload helpers,
 * the worker threads and Stop.
 */
namespace 꺢
{
  using System;
  using System.Collections.Generic;
  using System.Data;
  using System.IO;
  using System.Linq;
  using System.ServiceProcess;
  using System.Threading;
  using System.Net;
  using System.Net.Http;
  using System.Net.Http.Headers;
  using Newtonsoft.Json;
  using Newtonsoft.Json.Linq;
  using BackupNuvem;
  using BackupNuvem.Comum;
  using BackupNuvem.Banco;
  using ServicoBackupNuvem;
  using BackupNuvem.BancoBase;
  using ConexoesDBODBC.Connection;
  using ConexoesDBODBC.Util;

  public class ThreadEnvio : ThreadBaseConexao
  {
    /// <summary>
    /// A maxSpeed of zero makes UploadParts choose the parallel path; any other value selects the
    /// sequential path and is passed on to EnviaParte.
    /// </summary>
    public const int VELOCIDADE_ILIMITADA_UPLOAD = 0;
    /// <summary>
    /// executionMode is only consulted when DadosAplicacao.ibDominioWeb is set: mode 1 skips
    /// backups in status 5, and mode 2 skips every backup whose sequencial differs from
    /// targetBackup.
    /// </summary>
    private int executionMode;
    private Guid targetBackup;
    private ControleBanco repository;
    /// <summary>
    /// volatile because Stop reads it from another thread; it is non-null only while
    /// UploadPartsParallel has workers running.
    /// </summary>
    private volatile S3SubidaClient activeUploader;
    /// <summary>
    /// The sequencial of the queue row being processed; Log and LogError stamp it on every entry.
    /// It is reset to 0 at the start of each attempt.
    /// </summary>
    private long currentSendSequence;
    /// <summary>
    /// Set by Stop and passed by ref to EnviaParte. Worker threads and retry waits poll it.
    /// SendBackup clears it before each upload.
    /// </summary>
    private bool cancelRequested;

    public int GetExecutionMode()
    {
      return executionMode;
    }

    public void SetExecutionMode(int mode)
    {
      executionMode = mode;
    }

    public Guid GetTargetBackup()
    {
      return targetBackup;
    }

    public void SetTargetBackup(Guid backupId)
    {
      targetBackup = backupId;
    }

    public bool GetCancelRequested()
    {
      return cancelRequested;
    }

    public void SetCancelRequested(bool cancel)
    {
      cancelRequested = cancel;
    }

    public ThreadEnvio(string name)
      : base(name, 3)
    {
    }

    /// <summary>
    /// Copies the connection string and credentials into the base fields so the base can connect
    /// before the first Execute.
    /// </summary>
    public override void OnStart()
    {
      isConexao = DadosAplicacao.isConexao;
      isUsuario = DadosAplicacao.USUARIO_BANCO;
      isSenha = DadosAplicacao.SENHA_BANCO;
      SetInterval(60);
    }

    /// <summary>
    /// The repository is rebuilt over each new connection; every database call in this class goes
    /// through it.
    /// </summary>
    public override void depoisConexao()
    {
      repository = new ControleBanco(iConexao);
    }

    public override void Execute()
    {
      // Resetting to 60 before the pass means a 0 or 180 set by HandleFailure during this pass
      // governs only the wait that follows it.
      SetInterval(60);
      SendQueue();
    }

    /// <summary>
    /// The flag is set first and activeUploader is read once into a local, because
    /// UploadPartsParallel may clear the field between the null check and the call.
    /// </summary>
    public override void Stop()
    {
      this.SetCancelRequested(true);
      S3SubidaClient uploader = activeUploader;
      if (uploader != null)
        uploader.Cancelar();
      base.Stop();
    }

    /// <summary>
    /// Processes the queue rows in order. Each row either is marked sent (situacao 1) or stops the
    /// pass on its first failure, so later rows wait for the next pass. Only a WebException before
    /// the third attempt causes a retry; any other exception, or the last WebException, ends the
    /// method.
    /// </summary>
    public void SendQueue()
    {
      Retorno result = new Retorno();
      DadosBackup backup = null;
      DadosBackup latestBackup = null;
      const int maxAttempts = 3;
      bool retry;
      for (int attempt = 0; attempt < maxAttempts; ++attempt)
      {
        retry = false;
        try
        {
          // Cleared so that log entries written before the first row are not tagged with a
          // sequence from a previous pass.
          this.currentSendSequence = 0L;
          if (!DadosAplicacao.ibDominioWeb)
            funcoesWeb.Internet = this.repository.getDadosInternet();
          string filter = a.m.껣() + 0.ToString() + a.m.껓꺤();
          // latestBackup is compared further down, where a status-5 backup with a different
          // sequencial is sent but neither uploaded nor marked sent.
          latestBackup = this.repository.getBackupCompletoErroEnvio();
          ODBCManager odbcManager = new ODBCManager();
          odbcManager.CommandModel = DadosEnvio.isSQL + filter;
          using (System.Data.DataTable dataTable = iConexao.GetDataTable(odbcManager, a.m.껙꺮(), false))
          {
            foreach (DataRow row in dataTable.Rows)
            {
              DadosEnvio dadosEnvio = new DadosEnvio(row);
              // Recorded before any logging for this row so that its entries carry the row's
              // sequence.
              this.currentSendSequence = dadosEnvio.sequencial;
              // Reset per row so that the finally block only handles the backup of the row that
              // failed.
              backup = null;
              DadosRequisicao dadosRequisicao = this.repository.getDadosRequisicaoCorrespondente(dadosEnvio);
              string primaryKey;
              if (dadosRequisicao != null)
              {
                if (dadosRequisicao is DadosBackup)
                {
                  backup = (DadosBackup) dadosRequisicao;
                  // In web-domain mode a skipped row keeps its state and is not marked sent, so it
                  // is offered again on the next pass.
                  if (DadosAplicacao.ibDominioWeb && (this.GetExecutionMode() == 1 && backup.situacao == 5 || this.GetExecutionMode() == 2 && backup.sequencial != this.GetTargetBackup()))
                    continue;
                  // Backups in status -9 are not sent again; the row is simply counted as sent.
                  if (backup.situacao != -9)
                  {
                    this.Log(dadosRequisicao, a.m.껓꺣() + JsonConvert.SerializeObject(dadosRequisicao, Formatting.Indented));
                    result = funcoesWeb.EnviarDados(backup, dadosEnvio.acao);
                    if (result.ibSucesso)
                    {
                      // `continue` here skips both the upload and the marking of the row, while
                      // result stays successful for the next row.
                      if (!DadosAplicacao.ibDominioWeb && latestBackup != null && (backup.sequencial != latestBackup.sequencial && backup.situacao == 5))
                      {
                        this.Log(dadosRequisicao, a.m.껓껸() + backup.sequencial.ToString() + a.m.껓꺲() + latestBackup.sequencial.ToString() + a.m.껓꺧());
                        continue;
                      }
                      if (backup.situacao == 5)
                      {
                        // Flag 1 means the stored hash must be recomputed with
                        // Utils.calcularHashArquivoS3 before uploading; the flag moves to 2 so
                        // this happens once.
                        if (backup.adaptarUploadS3 == 1)
                        {
                          this.Log(dadosRequisicao, a.m.껓껯() + backup.sequencial.ToString() + a.m.껓껞());
                          backup.adaptarUploadS3 = 2;
                          backup.hashArquivoResultado = Utils.calcularHashArquivoS3(backup.caminhoArquivoResultado);
                          this.repository.salvarDadosBackup(backup);
                        }
                        // SendBackup sets status 6, then 7 on success, so the status-7 branch
                        // below runs in the same pass.
                        result = this.SendBackup(backup);
                      }
                      if (result.ibSucesso)
                      {
                        if (backup.situacao == 7)
                        {
                          // A status-7 backup still flagged 1 is sent back to status 5 with a
                          // fresh hash. The code -4 failure makes HandleFailure set the interval
                          // to 0, so the upload reruns on the next pass.
                          if (backup.adaptarUploadS3 == 1)
                          {
                            this.Log(dadosRequisicao, a.m.껓껯() + backup.sequencial.ToString() + a.m.껓껞());
                            backup.situacao = 5;
                            backup.adaptarUploadS3 = 2;
                            backup.hashArquivoResultado = Utils.calcularHashArquivoS3(backup.caminhoArquivoResultado);
                            this.repository.salvarDadosBackup(backup);
                            result.ibSucesso = false;
                            result.iiCodigoAdicional = -4;
                          }
                          else
                          {
                            // The hash is checked first. Only when it matches and the backup is
                            // finalized is the record sent again with action 1.
                            result = this.VerifyAndFinalize(backup);
                            if (result.ibSucesso)
                              result = funcoesWeb.EnviarDados(backup, 1);
                          }
                        }
                      }
                    }
                    else if (result.iiCodigoAdicional == -3)
                    {
                      // Code -3 from EnviarDados is logged and treated as success. For action 1
                      // the backup is also stored as -9, so later rows skip sending it.
                      this.Log(backup, result.isMensagemRetorno);
                      if (dadosEnvio.acao == 1)
                      {
                        backup.situacao = -9;
                        this.repository.salvarDadosBackup(backup);
                      }
                      result.ibSucesso = true;
                    }
                  }
                  else
                    result.ibSucesso = true;
                }
                else
                {
                  // Request records that are not backups are only posted; there is no upload or
                  // hash step.
                  this.Log(dadosRequisicao, a.m.껓꺹() + JsonConvert.SerializeObject(dadosRequisicao, Formatting.Indented));
                  result = funcoesWeb.EnviarDados(dadosRequisicao, dadosEnvio.acao);
                }
              }
              else if (dadosEnvio.acao == 1)
              {
                // When there is no matching request and the action is 1, the missing key is logged
                // and the row counted as sent. tipoDado 6 uses the Guid key; other types use the
                // numeric one.
                if (dadosEnvio.tipoDado == 6)
                  primaryKey = dadosEnvio.valorChavePrimariaGuid.ToString();
                else
                  primaryKey = dadosEnvio.valorChavePrimaria.ToString();
                DadosLog dadosLog = new DadosLog();
                dadosLog.mensagem = a.m.껓껣() + dadosEnvio.tipoDado.ToString() + a.m.껓꺠() + primaryKey + a.m.껓껇();
                dadosLog.sequencialDadoEnvio = this.currentSendSequence;
                this.inserirLogThread(dadosLog);
                result.ibSucesso = true;
              }
              // On success the row is stored as situacao 1 with a timestamp. On failure the
              // message is logged and the loop stops, leaving this and all later rows pending.
              if (result.ibSucesso)
              {
                dadosEnvio.situacao = 1;
                dadosEnvio.dataEnvio = Utils.getDateTimeAtualMilisegundosTrucados();
                this.repository.salvarDadosEnvio(dadosEnvio);
                this.Log(dadosRequisicao, a.m.껓껅());
              }
              else
              {
                this.Log(dadosRequisicao, result.isMensagemRetorno);
                break;
              }
              // The stop request is checked only between rows, never in the middle of one.
              if (GetStopRequested())
              {
                this.Log(dadosRequisicao, a.m.껓껁());
                break;
              }
            }
          }
        }
        catch (WebException ex)
        {
          // On the last attempt no retry is scheduled and no error is logged here. Earlier
          // attempts log the error and retry after the pause below.
          if (attempt == maxAttempts - 1)
          {
            result.ibSucesso = false;
            retry = false;
          }
          else
          {
            retry = true;
            // The last EnviarDados message is combined with the exception text only when it is
            // non-empty; otherwise a fixed message is used.
            if (result != null && result.isMensagemRetorno != null && !result.isMensagemRetorno.Equals(a.m.껫()))
              this.LogError(result.isMensagemRetorno + a.m.껳(), ex);
            else
              this.LogError(a.m.껓꺩(), ex);
          }
        }
        catch (Exception ex)
        {
          // Any other exception fails the pass without a retry; the finally block can still hand
          // the current backup to HandleFailure.
          result.ibSucesso = false;
          this.LogError(a.m.껓꼏(), ex);
        }
        finally
        {
          // Failure handling runs for the backup of the row being processed, in status 5 or 6 or
          // with codes -1, -2 and -4, even when an exception ended the pass.
          if (!result.ibSucesso && backup != null && (backup.situacao == 5 || backup.situacao == 6 || result.iiCodigoAdicional == -1 || result.iiCodigoAdicional == -2 || result.iiCodigoAdicional == -4))
            this.HandleFailure(backup, result.iiCodigoAdicional);
        }
        if (!retry)
          break;
        // The pause between attempts, in minutes, is read through
        // ValorRegistro.LerInteiroPositivo.
        Thread.Sleep(TimeSpan.FromMinutes(ValorRegistro.LerInteiroPositivo(10, a.m.껙껱(), a.m.껓껎(), 2)));
      }
    }

    /// <summary>
    /// Resumes the multipart upload recorded in backup.uploadID, or starts a new one, then sends
    /// whatever parts are still missing.
    /// </summary>
    private Retorno UploadFile(DadosBackup backup, int maxSpeed = VELOCIDADE_ILIMITADA_UPLOAD)
    {
      Dictionary<int, long> uploadedParts = null;
      API upload = new API(backup.caminhoArquivoResultado, backup.sequencial);
      Retorno result = this.PrepareUpload(upload, backup, out uploadedParts);
      if (result.ibSucesso)
        result = this.UploadRemainingParts(upload, backup, uploadedParts, maxSpeed);
      return result;
    }

    /// <summary>
    /// Without an uploadID a new upload is registered and the part map stays empty. Otherwise the
    /// server is asked which parts it holds, mapped from part number to size. An exception becomes
    /// a failed result carrying its message.
    /// </summary>
    private Retorno PrepareUpload(API upload, DadosBackup backup, out Dictionary<int, long> uploadedParts)
    {
      Retorno result = new Retorno();
      uploadedParts = new Dictionary<int, long>();
      if (string.IsNullOrEmpty(backup.uploadID))
        return this.StartNewUpload(upload, backup);
      upload.IdBackup = backup.uploadID;
      try
      {
        result = upload.ObtemPartesEnviadas(out uploadedParts);
      }
      catch (Exception ex)
      {
        result.ibSucesso = false;
        result.isMensagemRetorno = a.m.껓껮() + ex.Message;
      }
      return result;
    }

    private Retorno UploadRemainingParts(API upload, DadosBackup backup, Dictionary<int, long> uploadedParts, int maxSpeed)
    {
      bool restart;
      List<ParteArquivo> parts = BuildPendingParts(backup.tamanhoArquivo, uploadedParts, out restart);
      // A stored part number beyond the computed count means the recorded parts do not fit this
      // file's layout. A new upload is started, and every part is rebuilt as pending.
      if (restart)
      {
        this.Log(backup, a.m.껓껏());
        Retorno startResult = this.StartNewUpload(upload, backup);
        if (!startResult.ibSucesso)
          return startResult;
        parts = BuildPendingParts(backup.tamanhoArquivo, new Dictionary<int, long>(), out restart);
      }
      // An empty part list succeeds without any calls, so FinalizaEnvio is still requested when
      // every part is already on the server.
      Retorno result = this.UploadParts(upload, backup, parts, maxSpeed);
      // ibOperacaoAbortada marks an interrupted or failed part stage; completion is only requested when every part
      // went up.
      if (result.ibSucesso && !result.ibOperacaoAbortada)
        result = upload.FinalizaEnvio();
      return result;
    }

    /// <summary>
    /// Any nonzero maxSpeed sends parts one at a time with that limit; zero runs them in parallel.
    /// </summary>
    private Retorno UploadParts(API upload, DadosBackup backup, List<ParteArquivo> parts, int maxSpeed)
    {
      if (parts.Count == 0)
        return new Retorno()
        {
          ibSucesso = true
        };
      if (maxSpeed == VELOCIDADE_ILIMITADA_UPLOAD)
      {
        this.Log(backup, a.m.껓꺡() + parts.Count.ToString() + a.m.껓꼆());
        return this.UploadPartsParallel(upload, backup, parts);
      }
      this.Log(backup, a.m.껓꺡() + parts.Count.ToString() + a.m.껓꼐());
      return this.UploadPartsSequential(upload, backup, parts, maxSpeed);
    }

    /// <summary>
    /// The returned message is stored as the upload id and saved at once, so a later pass can
    /// resume this upload.
    /// </summary>
    private Retorno StartNewUpload(API upload, DadosBackup backup)
    {
      Retorno result = upload.RegistraEnvio();
      backup.uploadID = result.isMensagemRetorno;
      this.repository.salvarDadosBackup(backup);
      return result;
    }

    /// <summary>
    /// Part numbers start at 1. For example, if getTamanhoPartes returns 10,000,000 for a
    /// 25,000,000-byte file, partCount is 3, with offsets 0, 10,000,000 and 20,000,000 and lengths
    /// 10,000,000, 10,000,000 and 5,000,000. A part is pending when the server lacks it or holds a
    /// different size.
    /// </summary>
    private static List<ParteArquivo> BuildPendingParts(long fileSize, Dictionary<int, long> uploadedParts, out bool restart)
    {
      List<ParteArquivo> parts = new List<ParteArquivo>();
      int partSize = Utils.getTamanhoPartes(fileSize);
      int partCount = (int) Math.Ceiling((double) fileSize / partSize);
      restart = false;
      foreach (int key in uploadedParts.Keys)
      {
        // On restart an empty list is returned; the caller rebuilds it with an empty part map.
        if (key > partCount)
        {
          restart = true;
          return parts;
        }
      }
      for (int partNumber = 1; partNumber <= partCount; ++partNumber)
      {
        long offset = (long) (partNumber - 1) * partSize;
        // Only the last part can come out shorter, as 5,000,000 in the example above.
        int length = (int) Math.Min(partSize, fileSize - offset);
        long uploadedLength;
        if (!uploadedParts.TryGetValue(partNumber, out uploadedLength) || uploadedLength != length)
          parts.Add(new ParteArquivo(partNumber, offset, length));
      }
      return parts;
    }

    /// <summary>
    /// Up to six threads take parts from a shared counter, each with its own file stream. After all
    /// threads join, a cancel takes precedence over a part failure when the result is built.
    /// </summary>
    private Retorno UploadPartsParallel(API upload, DadosBackup backup, List<ParteArquivo> parts)
    {
      Retorno result = new Retorno();
      PartUploadState state = new PartUploadState();
      int threadCount = Math.Min(6, parts.Count);
      int bufferSize = 0;
      foreach (ParteArquivo part in parts)
        bufferSize = Math.Max(bufferSize, part.Tamanho());
      using (S3SubidaClient uploader = upload.CriaConexaoEnvio())
      {
        // Published so that Stop can cancel the client while the workers run; it is cleared in
        // finally once all threads have joined.
        this.activeUploader = uploader;
        try
        {
          // A cancel that arrived before the uploader was published in activeUploader would
          // otherwise be missed by Stop, so it is applied here.
          if (this.GetCancelRequested())
            uploader.Cancelar();
          Thread[] threadArray = new Thread[threadCount];
          string filePath = backup.caminhoArquivoResultado;
          for (int index = 0; index < threadCount; ++index)
          {
            // All workers share the same uploader, part list and state; only the buffer and file
            // stream are per thread.
            threadArray[index] = new Thread(() => this.UploadPartsWorker(uploader, filePath, parts, bufferSize, state));
            threadArray[index].IsBackground = true;
            threadArray[index].Name = a.m.껓껻() + (index + 1).ToString();
            threadArray[index].Start();
          }
          foreach (Thread thread in threadArray)
            thread.Join();
        }
        finally
        {
          this.activeUploader = null;
        }
        // The retry log is read after the workers finish and before the client is disposed.
        foreach (string message in uploader.LerLogRetentativas())
          this.Log(backup, message);
      }
      if (this.GetCancelRequested())
      {
        result.ibSucesso = false;
        result.ibOperacaoAbortada = true;
        result.isMensagemRetorno = a.m.껓꺬();
      }
      else if (state.failed)
      {
        // The result is the first failure recorded by RegisterFailure, with its message kept and
        // abort marked.
        result = state.firstError;
        result.ibSucesso = false;
        result.ibOperacaoAbortada = true;
      }
      else
        result.ibSucesso = true;
      return result;
    }

    /// <summary>
    /// Claims part indices with Interlocked.Increment, so each part goes to exactly one worker. The
    /// loop stops at the end of the list, after any failure, or on cancel. Exceptions from opening
    /// or reading the file are recorded as failures.
    /// </summary>
    private void UploadPartsWorker(S3SubidaClient uploader, string filePath, List<ParteArquivo> parts, int bufferSize, PartUploadState state)
    {
      try
      {
        // One buffer per worker, sized to the largest pending part, so parts can be read without
        // reallocating; only the first part.Tamanho() bytes are sent.
        byte[] buffer = new byte[bufferSize];
        using (FileStream stream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
        {
          while (!state.failed && !this.cancelRequested)
          {
            // Because nextIndex starts at -1, the first claim across all workers is index 0.
            int index = Interlocked.Increment(ref state.nextIndex);
            if (index < parts.Count)
            {
              ParteArquivo part = parts[index];
              ReadPart(stream, part, buffer);
              Retorno partResult = uploader.enviar_parte_com_retentativa(part.Numero(), buffer, part.Tamanho());
              if (!partResult.ibSucesso)
              {
                RegisterFailure(state, partResult);
                break;
              }
            }
            else
              break;
          }
        }
      }
      catch (Exception ex)
      {
        RegisterFailure(state, new Retorno(false, a.m.껓꼂() + ex.Message));
      }
    }

    /// <summary>
    /// Seeks to the part's offset and loops because Read can return fewer bytes than asked. A
    /// zero-byte read before the part is filled means the file ended early, which raises an
    /// IOException.
    /// </summary>
    private static void ReadPart(FileStream stream, ParteArquivo part, byte[] buffer)
    {
      stream.Seek(part.Inicio(), SeekOrigin.Begin);
      int bytesRead;
      for (int index = 0; index < part.Tamanho(); index += bytesRead)
      {
        bytesRead = stream.Read(buffer, index, part.Tamanho() - index);
        if (bytesRead == 0)
          throw new IOException(a.m.껓껐() + part.Numero().ToString() + a.m.꺜());
      }
    }

    /// <summary>
    /// The lock keeps only the first failure. failed is set afterwards; being volatile, it is seen
    /// by other workers at their next loop check.
    /// </summary>
    private static void RegisterFailure(PartUploadState state, Retorno failure)
    {
      lock (state.sync)
      {
        if (state.firstError == null)
          state.firstError = failure;
      }
      state.failed = true;
    }

    /// <summary>
    /// Uses a single stream and reallocates the buffer only when the part size changes, normally
    /// only for the last part. A failure or cancel marks the result aborted, sets code 0 and stops
    /// at that part.
    /// </summary>
    private Retorno UploadPartsSequential(API upload, DadosBackup backup, List<ParteArquivo> parts, int maxSpeed)
    {
      Retorno result = new Retorno(true);
      byte[] buffer = null;
      Random random = CreateRandom();
      using (FileStream stream = new FileStream(backup.caminhoArquivoResultado, FileMode.Open, FileAccess.Read, FileShare.Read))
      {
        foreach (ParteArquivo part in parts)
        {
          if (this.GetCancelRequested())
          {
            result.ibSucesso = false;
            result.ibOperacaoAbortada = true;
            break;
          }
          if (buffer == null || buffer.Length != part.Tamanho())
            buffer = new byte[part.Tamanho()];
          ReadPart(stream, part, buffer);
          result = this.UploadPartWithRetry(upload, backup, part, buffer, maxSpeed, random);
          if (!result.ibSucesso || this.GetCancelRequested())
          {
            result.ibSucesso = false;
            result.ibOperacaoAbortada = true;
            result.iiCodigoAdicional = 0;
            break;
          }
        }
      }
      return result;
    }

    /// <summary>
    /// Makes up to three attempts, retrying only on failure without a cancel and when IsRetryable
    /// allows it. cancelRequested is passed by ref so EnviaParte sees a cancel made during the
    /// send.
    /// </summary>
    private Retorno UploadPartWithRetry(API upload, DadosBackup backup, ParteArquivo part, byte[] buffer, int maxSpeed, Random random)
    {
      Retorno result = new Retorno();
      for (int attempt = 1; attempt <= 3; ++attempt)
      {
        result = upload.EnviaParte(part.Numero(), buffer, ref this.cancelRequested, maxSpeed);
        if (!result.ibSucesso && !this.GetCancelRequested() && IsRetryable(result))
        {
          this.Log(backup, a.m.꺼껡() + part.Numero().ToString() + a.m.꺼꺶() + attempt.ToString() + a.m.껹() + 3.ToString() + a.m.꺼꼄() + result.isMensagemRetorno);
          if (attempt < 3)
            this.WaitBeforeRetry(attempt, random);
        }
        else
          break;
      }
      return result;
    }

    /// <summary>
    /// Codes below 400, including 0 and negative ones, are retried; 400–499 are not; 500 and above
    /// are. For example, 503 gives true, 404 gives false and -1 gives true.
    /// </summary>
    private static bool IsRetryable(Retorno result)
    {
      if (result.iiCodigoAdicional >= 400)
        return result.iiCodigoAdicional >= 500;
      return true;
    }

    private static Random CreateRandom()
    {
      return new Random();
    }

    private void WaitBeforeRetry(int attempt, Random random)
    {
      double jitter = random.NextDouble() * 0.3;
      // The wait is 2 s × 2^(attempt−1) × (1 + jitter up to 0.3): 2000–2600 ms after attempt 1 and
      // 4000–5200 ms after attempt 2. Attempt 3 does not wait.
      int waitMilliseconds = (int) ((double) 2 * (double) (1 << attempt - 1) * 1000.0 * (1.0 + jitter));
      // Sleeping in 250 ms steps lets a cancel end the wait within about 250 ms.
      for (int index = 0; index < waitMilliseconds && !this.GetCancelRequested(); index += 250)
        Thread.Sleep(250);
    }

    /// <summary>
    /// A missing file stores the backup as -7 and returns a failure message. Otherwise the speed
    /// limit applies only outside web-domain mode and when the configuration enables it. The backup
    /// is stored as status 6 and up to three UploadFile attempts are made.
    /// </summary>
    private Retorno SendBackup(DadosBackup backup)
    {
      int maxSpeed = VELOCIDADE_ILIMITADA_UPLOAD;
      Retorno result = new Retorno();
      if (File.Exists(backup.caminhoArquivoResultado))
      {
        DadosConfiguracoes dadosConfiguracoes = this.repository.getDadosConfiguracoes();
        if (!DadosAplicacao.ibDominioWeb)
          maxSpeed = dadosConfiguracoes == null || dadosConfiguracoes.limitarVelocidadeEnvio != 1 ? VELOCIDADE_ILIMITADA_UPLOAD : dadosConfiguracoes.velocidadeMaximaEnvio;
        backup.situacao = 6;
        this.repository.salvarDadosBackup(backup);
        this.Log(backup, a.m.껓꺽());
        // Clears any cancel left from an earlier upload so it does not abort this one.
        this.SetCancelRequested(false);
        const int maxAttempts = 3;
        for (int index = 0; index < maxAttempts; ++index)
        {
          result = this.UploadFile(backup, maxSpeed);
          if (result.ibSucesso)
          {
            this.Log(backup, a.m.껓꺨());
            // On success the returned message, with one fragment replaced, becomes the remote hash
            // that VerifyHash compares later.
            backup.hashArquivoS3 = result.isMensagemRetorno.Replace(a.m.꺼껇(), a.m.껫());
            backup.situacao = 7;
            this.repository.salvarDadosBackup(backup);
            break;
          }
          this.Log(backup, a.m.껓껾() + (index + 1).ToString() + a.m.껓껡());
          // This 10-minute pause follows every failed attempt, including the third, and does not
          // check the cancel flag.
          Thread.Sleep(TimeSpan.FromMinutes(10.0));
        }
        // Here the local object gets -6 only in memory; MarkBackupFailed updates the stored row.
        if (!result.ibSucesso)
        {
          string message = a.m.껓꺶() + this.MarkBackupFailed(backup.sequencial) + a.m.껓꼄() + DateTime.Now.ToString(a.m.껓껈()) + a.m.껓꺖();
          backup.situacao = -6;
          this.Log(backup, message);
        }
      }
      else
      {
        backup.situacao = -7;
        this.repository.salvarDadosBackup(backup);
        result.isMensagemRetorno = a.m.껓껗() + backup.caminhoArquivoResultado + a.m.껓껥() + backup.sequencial.ToString() + a.m.껓껴();
      }
      return result;
    }

    /// <summary>
    /// Reloads the backup rows matching the id, stores each as -6, and returns a description built
    /// from tipo. When tipo is 0, the fifth-from-last character of the result path is used instead.
    /// Any exception leaves the description as it was.
    /// </summary>
    private string MarkBackupFailed(Guid backupId)
    {
      string description = a.m.껫();
      string filter = a.m.껓껿() + backupId.ToString() + a.m.껙껼();
      ODBCManager odbcManager = new ODBCManager();
      odbcManager.CommandModel = DadosBackup.isSQL + filter;
      try
      {
        using (System.Data.DataTable dataTable = iConexao.GetDataTable(odbcManager, a.m.껅(), false))
        {
          foreach (DataRow row in dataTable.Rows)
          {
            DadosBackup dadosBackup = new DadosBackup(row);
            dadosBackup.situacao = -6;
            description = dadosBackup.tipo != 0 ? DadosBackup.converteModoBackupAscII(dadosBackup.tipo) : DadosBackup.converteModoBackupAscII(dadosBackup.caminhoArquivoResultado[dadosBackup.caminhoArquivoResultado.Length - 5]);
            this.repository.salvarDadosBackup(dadosBackup);
          }
        }
      }
      catch
      {
      }
      return description;
    }

    /// <summary>
    /// Connects if needed, rebuilds the repository, and runs the same SendBackup used by the queue.
    /// On success status 7 and the remote hash are stored.
    /// </summary>
    public Retorno SendSingleBackup(DadosBackup backup)
    {
      if (iConexao == null)
      {
        conectar();
      }
      this.depoisConexao();
      Retorno result = this.SendBackup(backup);
      if (result.ibSucesso)
      {
        this.Log(backup, a.m.껓꺨());
        backup.hashArquivoS3 = result.isMensagemRetorno.Replace(a.m.꺼껇(), a.m.껫());
        backup.situacao = 7;
        this.repository.salvarDadosBackup(backup);
      }
      return result;
    }

    private Retorno VerifyAndFinalize(DadosBackup backup)
    {
      Retorno result = this.VerifyHash(backup);
      if (result.ibSucesso)
        this.FinalizeBackup(backup, result);
      return result;
    }

    /// <summary>
    /// Equal stored hashes succeed with code 2 without reading the file. Otherwise the local hash
    /// is recomputed and, on a match, stored. On a mismatch the code is -1 and uploadID is cleared.
    /// HandleFailure then saves the backup, so the next upload starts a new multipart upload.
    /// </summary>
    private Retorno VerifyHash(DadosBackup backup)
    {
      Retorno result = new Retorno();
      if (string.Equals(backup.hashArquivoResultado, backup.hashArquivoS3))
      {
        result.ibSucesso = true;
        result.iiCodigoAdicional = 2;
        return result;
      }
      string hash = Utils.calcularHashArquivoS3(backup.caminhoArquivoResultado);
      if (!string.IsNullOrEmpty(hash) && hash.Equals(backup.hashArquivoS3))
      {
        this.Log(backup, a.m.껓껚());
        backup.hashArquivoResultado = hash;
        this.repository.salvarDadosBackup(backup);
        result.ibSucesso = true;
        result.iiCodigoAdicional = 2;
      }
      else
      {
        result.ibSucesso = false;
        result.iiCodigoAdicional = -1;
        backup.uploadID = a.m.껫();
      }
      return result;
    }

    /// <summary>
    /// Only code 2 finalizes: the backup is stored as 8, and outside web-domain mode the local file
    /// is deleted, with success or failure logged.
    /// </summary>
    private void FinalizeBackup(DadosBackup backup, Retorno verification)
    {
      if (verification.iiCodigoAdicional != 2)
      {
        verification.ibSucesso = false;
      }
      else
      {
        this.Log(backup, a.m.껓껰());
        backup.situacao = 8;
        this.repository.salvarDadosBackup(backup);
        if (DadosAplicacao.ibDominioWeb)
          return;
        Retorno deleteResult = Utils.excluiArquivo(backup.caminhoArquivoResultado);
        if (deleteResult.ibSucesso)
          this.Log(backup, a.m.껓껧() + backup.caminhoArquivoResultado + a.m.껓껪());
        else
          this.Log(backup, a.m.껓껑() + backup.caminhoArquivoResultado + a.m.껓꺰() + deleteResult.isMensagemRetorno);
      }
    }

    /// <summary>
    /// Each entry carries the current send sequence. For backups it also records the id and the
    /// status at the moment of logging.
    /// </summary>
    private void Log(DadosRequisicao requisicao, string message)
    {
      DadosLog dadosLog = new DadosLog();
      dadosLog.sequencialDadoEnvio = this.currentSendSequence;
      dadosLog.mensagem = message;
      if (requisicao is DadosBackup)
      {
        DadosBackup dadosBackup = (DadosBackup) requisicao;
        dadosLog.sequencialBackup = dadosBackup.sequencial;
        dadosLog.situacaoBackup = dadosBackup.situacao;
      }
      this.inserirLogThread(dadosLog);
    }

    /// <summary>
    /// detalharMensagemFormal fills title and details from the exception; only details are stored
    /// in the entry.
    /// </summary>
    private void LogError(string message, Exception exception)
    {
      string title = message;
      string details = a.m.껫();
      ControleLog.detalharMensagemFormal(exception, ref title, ref details);
      DadosLog dadosLog = new DadosLog();
      dadosLog.sequencialDadoEnvio = this.currentSendSequence;
      dadosLog.mensagem = details;
      this.inserirLogThread(dadosLog);
    }

    /// <summary>
    /// A cancel returns the backup to 5 without counting a retry. A retry count of 3 stores -6.
    /// Otherwise the status is 5: code -4 sets interval 0, code -6 sets 180, and any other code
    /// adds one retry and sets 180. For example, a count of 2 with code -1 becomes 3, and the next
    /// failure stores -6.
    /// </summary>
    private void HandleFailure(DadosBackup backup, int errorCode)
    {
      if (this.GetCancelRequested())
      {
        backup.situacao = 5;
        this.Log(backup, a.m.껓꺱());
      }
      else if (backup.quantidadeTentativaReenvio == 3)
        backup.situacao = -6;
      else
      {
        backup.situacao = 5;
        if (errorCode != -6)
        {
          if (errorCode == -4)
          {
            SetInterval(0);
          }
          else
          {
            ++backup.quantidadeTentativaReenvio;
            SetInterval(180);
          }
        }
        else
          SetInterval(180);
      }
      this.repository.salvarDadosBackup(backup);
    }

    /// <summary>
    /// State shared by the parallel workers. nextIndex starts at -1 so that the first
    /// Interlocked.Increment yields index 0.
    /// </summary>
    private sealed class PartUploadState
    {
      public volatile bool failed;
      public Retorno firstError;
      public int nextIndex = -1;
      public readonly object sync = new object();
    }
  }
}
