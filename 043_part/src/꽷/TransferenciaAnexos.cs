/*
 * Reads attachment rows with a caller-given ODBC command, writes each attachment's bytes to a
 * per-owner folder under a temporary directory, uploads the file through a REST request and
 * deletes the local copy. The public method 꽀 drives the loop, calling SetCurrentFile,
 * WriteTempFile and GetMimeType before SendFile. SendFile maps the HTTP status to a GeneralReturns
 * value, sets a wait value through fnControleDestino for retries, and on some responses records a
 * status via UpdateStatus, which reads the file SetCurrentFile stored last. The temporary
 * directory is built once in the constructor, and per-call state lives in instance fields set at
 * the start of 꽀.
 */
namespace 꽷
{
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.IO;
    using System.Text;
    using System.Text.RegularExpressions;
    using ConexoesDBODBC.Sybase;
    using ConexoesDBODBC.Util;
    using atendimento.Enums;

    /// <summary>
    /// Calls to 꽀 on one instance share currentFile, logDetails and attemptCount, so overlapping
    /// calls would overwrite each other's values; all batches of one instance also share the same
    /// temporary directory.
    /// </summary>
    public class TransferenciaAnexos : 꽀.RoteadorSolicitacoes
    {
        /// <summary>
        /// File being processed, set by SetCurrentFile before each upload and read by UpdateStatus;
        /// it holds only the latest row, so UpdateStatus must run while that row is still current.
        /// </summary>
        private 꽀.ArquivoUpload currentFile;
        /// <summary>
        /// Root folder for temporary copies, fixed once in the constructor; WriteTempFile adds one
        /// subfolder per owner id beneath it.
        /// </summary>
        private string tempDirectory;
        /// <summary>
        /// Status code that the default branch of SendFile compares as a plain int, since no named
        /// case in the switch covers it.
        /// </summary>
        private const int TooManyRequestsStatusCode = 509;
        /// <summary>
        /// Value passed to DefinirIdGrupoExecucao when a response carries
        /// TooManyRequestsStatusCode.
        /// </summary>
        private const int TooManyRequestsTimeout = 180;
        /// <summary>
        /// Attempt tiers for a 500 response: attempts up to 3 use FirstRetryTimeout, 4 to 6 use
        /// SecondRetryTimeout, and 7 or more use LastRetryTimeout.
        /// </summary>
        private const long FirstAttemptLimit = 3L;
        private const long SecondAttemptLimit = 6L;
        private const int FirstRetryTimeout = 60;
        private const int SecondRetryTimeout = 180;
        private const int LastRetryTimeout = 360;
        /// <summary>
        /// Value SendFile restores through DefinirIdGrupoExecucao after an OK response, so a raised
        /// retry value from an earlier failure does not persist.
        /// </summary>
        private const int DefaultTimeout = 30;
        /// <summary>
        /// Set per call of 꽀 from the attempt number (true from attempt 7) and read by SendFile to
        /// decide whether request and response details are logged.
        /// </summary>
        private bool logDetails;
        /// <summary>
        /// Attempt number copied in 꽀 so SendFile can pick the 500 retry tier without receiving it
        /// as a parameter.
        /// </summary>
        private long attemptCount;
        /// <summary>
        /// Repository used by UpdateStatus to write file and record statuses, and by the 401 branch
        /// of SendFile to clear company data.
        /// </summary>
        private readonly 꽀.RegistrosAuditoria statusRepository;

        /// <summary>
        /// The base constructor runs first; this body then creates the status repository on the
        /// same connection and builds the temporary directory, so both exist before 꽀 is first
        /// called.
        /// </summary>
        public TransferenciaAnexos(MultiConexaoSybase connection, 꽀.LogGrupo settings, 꽀.ControleDestino context) : base(connection, settings, context)
        {
            this.statusRepository = new 꽀.RegistrosAuditoria(connection);
            this.CreateTempDirectory();
        }

        #region Metodos Privados

        /// <summary>
        /// Replaces currentFile with a fresh object filled from the row values; the registration
        /// time is taken here, once, so both status writes in UpdateStatus for this file carry the
        /// same timestamp.
        /// </summary>
        private void SetCurrentFile(string tableName, long ownerId, long attachmentId, string fileName, long referenceId, long sourceId, DateTime fileDate, long? parentId)
        {
            this.currentFile = null;
            this.currentFile = new 꽀.ArquivoUpload();
            this.currentFile.DefinirTabela(tableName);
            this.currentFile.DefinirDono(ownerId);
            this.currentFile.DefinirAnexo(attachmentId);
            this.currentFile.DefinirNome(fileName);
            this.currentFile.DefinirReferencia(referenceId);
            this.currentFile.DefinirOrigem(sourceId);
            this.currentFile.DefinirDataArquivo(fileDate);
            this.currentFile.DefinirDataRegistro(DateTime.Now);
            this.currentFile.DefinirPai(parentId);
        }

        /// <summary>
        /// Transmite os arquivos
        /// </summary>
        /// <param name="command">Comando que seleciona os arquivos</param>
        /// <param name="tableName">Tabela consultada</param>
        /// <param name="attempt">Número da tentativa</param>
        public GeneralReturns 꽀(string command, string tableName, long attempt)
        {
            // Stays Error only when the command returns no rows; otherwise it holds the outcome of
            // the last row handled, so a caller sees, for example, IgnoreAction when the final row
            // had no content even if earlier rows were sent.
            GeneralReturns result = GeneralReturns.Error;
            long attachmentId, ownerId, referenceId, sourceId;
            string fileName;
            long? parentId;
            string filePath, displayName, mimeType;
            StringBuilder message = new StringBuilder();
            DateTime fileDate;
            // Set through ref by WriteTempFile and checked before each upload; it is initialised
            // once, here, before the loop.
            bool fileWritten = false;

            // Detailed logging starts at attempt 7, the same attempt at which a 500 response moves
            // to LastRetryTimeout.
            this.logDetails = attempt >= 7;
            this.attemptCount = attempt;

            ODBCManager manager = new ODBCManager();
            manager.CommandModel = command;
            manager.TableName = tableName;

            // Runs the caller's command; the table name travels with it and also decides below
            // where each row's bytes come from.
            using (DataTable table = fnBaseConexões.GetDataTable(manager, false))
            {
                if (table.Rows.Count > 0)
                {
                    for (int i = 0; i < table.Rows.Count; i++)
                    {
                        var row = table.Rows[i];
                        // Each column is read by a key from a.gv; Convert.ToInt64 throws on a
                        // database null, and nothing in this method catches it, so one row with an
                        // empty column ends the whole call before the remaining rows.
                        attachmentId = Convert.ToInt64(table.Rows[i][a.gv.꼠()]);
                        ownerId = Convert.ToInt64(table.Rows[i][a.gv.꽷()]);
                        fileName = table.Rows[i][a.gv.꽉()].ToString();
                        // The reference column is converted through its string form, so a value
                        // whose text is not a whole number throws FormatException.
                        referenceId = Convert.ToInt64(table.Rows[i][a.gv.꼥꼽()].ToString());
                        sourceId = Convert.ToInt64(table.Rows[i][a.gv.꾅꽊()]);
                        fileDate = Convert.ToDateTime(table.Rows[i][a.gv.꼥꽠()]);

                        // Reset per row so a parent id from a previous row never carries over to a
                        // row whose bytes come from LoadAttachment.
                        parentId = null;

                        byte[] content;
                        // For the table matched by a.gv.꾉(), bytes are fetched separately by
                        // attachment id and no parent id is read; for any other table the bytes
                        // and parent id come from the selected row itself.
                        if (tableName == a.gv.꾉())
                        {
                            content = this.LoadAttachment(attachmentId);
                        }
                        else
                        {
                            content = (byte[])table.Rows[i][a.gv.꼴꼲()];
                            // Because of Convert.ToInt64, rows from those other tables must carry
                            // a non-null parent id.
                            parentId = Convert.ToInt64(table.Rows[i][a.gv.꼣꽁()]);
                        }

                        // A missing attachment is not an error: the row is skipped with
                        // IgnoreAction and nothing is written or sent.
                        if (content == null)
                        {
                            result = GeneralReturns.IgnoreAction;
                        }
                        else
                        {
                            // Must come before SendFile, because UpdateStatus inside SendFile
                            // reads currentFile.
                            this.SetCurrentFile(tableName, ownerId, attachmentId, fileName, referenceId, sourceId, fileDate, parentId);

                            // WriteTempFile returns the path whether or not the write succeeded;
                            // fileWritten decides whether it is used.
                            filePath = this.WriteTempFile(ownerId, attachmentId, fileName, content, ref fileWritten);

                            // The display name is built from the same attachment id, file name and
                            // a.gv.꽷꽷()/a.gv.꾅꽢() pieces that WriteTempFile uses for the file on
                            // disk.
                            displayName = string.Format(a.gv.꼣꽳(), attachmentId.ToString(), a.gv.꽷꽷(), fileName, a.gv.꾅꽢());

                            // The StringBuilder is reused across rows, so it is cleared before
                            // each description is built.
                            message.Clear();
                            message.Append(a.gv.꼣꽛());
                            message.Append(displayName);
                            message.Append(Environment.NewLine);
                            message.Append(a.gv.꼣꽑());

                            // The MIME type comes from the extension at the end of the display
                            // name; the description then ends with a blank line.
                            mimeType = GetMimeType(displayName);
                            message.Append(mimeType);
                            message.Append(Environment.NewLine);
                            message.Append(Environment.NewLine);

                            if (fileWritten)
                            {
                                // The row is passed so SendFile can put the file name, owner and
                                // attachment id in its log messages.
                                result = this.SendFile(filePath, message.ToString(), row);

                                // The temporary copy is removed whatever the upload result and
                                // before the abort check, so an aborted batch leaves no file
                                // behind for this row.
                                this.DeleteFile(filePath);

                                // AbortRequest stops the batch and the remaining rows are not sent
                                // in this call; IgnoreAction, Success and None go on to the next
                                // row.
                                if (result == GeneralReturns.AbortRequest)
                                {
                                    break;
                                }
                            }
                        }

                        // Checked after every row, including skipped ones, so a stop request ends
                        // the loop once the current row is done.
                        if (fnControleDestino.Parado())
                        {
                            break;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Função responsável por excluir o arquivo
        /// </summary>
        /// <param name="filePath">Nome do arquivo que será excluído</param>
        private void DeleteFile(string filePath)
        {
            // A missing file is ignored and a failed delete is logged without rethrowing, so
            // cleanup never interrupts the upload loop.
            if (File.Exists(filePath))
            {
                try
                {
                    File.Delete(filePath);
                }
                catch (Exception ex)
                {
                    fnAmbiente.GravarLog(a.gv.꼣꽂() + filePath + a.gv.꼣꾄() + ex.Message, 1L, 0L, SolutionCodes.None);
                }
            }
        }

        /// <summary>
        /// Maps a path's extension to a MIME type through MimeTypes, falling back to the a.gv.꽖꾗()
        /// value when the extension is not listed; Path.GetExtension gives an empty string for a
        /// name without an extension, which then reaches the lookup as the a.gv.꼻꽊() value alone.
        /// </summary>
        private static string GetMimeType(string path)
        {
            string extension = Path.GetExtension(path);

            // Keys are searched with the a.gv.꼻꽊() value in front, so an extension lacking it has
            // it added before the lookup.
            if (!extension.StartsWith(a.gv.꼻꽊()))
            {
                extension = a.gv.꼻꽊() + extension;
            }

            string mimeType;
            // The table's comparer ignores case, so an upper-case extension finds the same entry
            // as its lower-case form.
            if (!MimeTypes.TryGetValue(extension, out mimeType))
            {
                mimeType = a.gv.꽖꾗();
            }

            return mimeType;
        }

        /// <summary>
        /// Creates the folder when absent and reports whether it exists afterwards; a creation
        /// error is logged rather than thrown, and callers act on the final Directory.Exists
        /// result.
        /// </summary>
        private bool EnsureDirectory(string path)
        {
            try
            {
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
            }
            catch (Exception ex)
            {
                fnAmbiente.GravarLog(a.gv.꼣꼬() + path + a.gv.꼣꾄() + ex.Message, 1L, 0L, SolutionCodes.None);
            }

            return Directory.Exists(path);
        }

        /// <summary>
        /// Monta o diretório temporário onde os arquivos serão gravados
        /// </summary>
        private void CreateTempDirectory()
        {
            // Starts from the a.gv.꽵() value and appends every regex match found in
            // sqnTokenPipefy, so the seed text depends on that token.
            string digits = a.gv.꽵();

            MatchCollection matches = Regex.Matches(sqnTokenPipefy, a.gv.꼣꼧());
            Random random;
            if (matches.Count > 0)
            {
                foreach (Match match in matches)
                {
                    digits += match.ToString();
                }
            }

            // Only the first nine characters are used; with fewer, Substring throws, and if they
            // do not parse as an Int32, Convert.ToInt32 throws, either way during construction.
            // Any nine decimal digits fit, since 999999999 is below Int32.MaxValue. A fixed seed
            // gives the same Random sequence, so the same token yields the same folder name each
            // time.
            random = new Random(Convert.ToInt32(digits.Substring(0, 9)));

            // Next(1, int.MaxValue) returns a number from 1 to int.MaxValue - 1, placed between
            // the a.gv.꼣꽭() and a.gv.꾉꼪() values under the system temp path.
            this.tempDirectory = Path.GetTempPath() + a.gv.꼣꽭() + random.Next(1, int.MaxValue).ToString() + a.gv.꾉꼪();

            // The result of EnsureDirectory is not checked here; WriteTempFile checks its own
            // owner subfolder before writing.
            this.EnsureDirectory(this.tempDirectory);
        }

        /// <summary>
        /// Estrutura o caminho do arquivo final no diretório temporário e grava o conteúdo
        /// </summary>
        /// <param name="ownerId"></param>
        /// <param name="attachmentId"></param>
        /// <param name="fileName"></param>
        /// <param name="content"></param>
        /// <param name="fileWritten"></param>
        /// <returns>Caminho do arquivo gravado</returns>
        private string WriteTempFile(long ownerId, long attachmentId, string fileName, byte[] content, ref bool fileWritten)
        {
            // Each owner gets its own subfolder, and the file name joins attachment id and
            // original name, so two attachments with the same name under one owner do not collide
            // as long as their ids differ.
            string directory = this.tempDirectory + a.gv.꽷꾅() + ownerId.ToString();
            string filePath = directory + a.gv.꽷꾅() + attachmentId.ToString() + a.gv.꽷꽷() + fileName + a.gv.꾅꽢();

            // If the folder cannot be made, nothing is written and fileWritten is left as it was,
            // but the path is still returned.
            if (this.EnsureDirectory(directory))
            {
                try
                {
                    if (Directory.Exists(directory))
                    {
                        // File.WriteAllBytes replaces any existing file at that path.
                        File.WriteAllBytes(filePath, content);
                    }

                    // Reached only when no exception was thrown; a write error is logged with the
                    // path and swallowed, leaving fileWritten untouched.
                    fileWritten = true;
                }
                catch (Exception ex)
                {
                    fnAmbiente.GravarLog(a.gv.꼣꽱() + filePath + a.gv.꼣꾄() + ex.Message, 1L, 0L, SolutionCodes.None);
                }
            }

            return filePath;
        }

        /// <summary>
        /// Envia o arquivo
        /// </summary>
        /// <param name="filePath">Caminho do arquivo a ser transmitido</param>
        /// <param name="description">Descrição do arquivo que será transmitido</param>
        /// <param name="row">Row da DataTable que será processado</param>
        /// <returns></returns>
        private GeneralReturns SendFile(string filePath, string description, DataRow row)
        {
            // Stays None when an OK response lists no errors, because that branch assigns Success
            // only when Erros has entries; 꽀 then continues as for any non-abort result.
            GeneralReturns result = GeneralReturns.None;
            꽀.RequisicaoRestServico credentials;
            꽀.RespostaRestServico response;
            int statusCode;
            꽀.RetornoAuditoria messages = new 꽀.RetornoAuditoria();

            messages.Erros = new List<꽀.ErroAuditoria>();
            messages.Avisos = new List<꽀.AvisoAuditoria>();
            StringBuilder log = new StringBuilder();
            System.Net.HttpStatusCode status;
            string warning;
            byte[] warningBytes;

            try
            {
                // The request object is created from the a.gv.꼣꾖() value and then completed by
                // SetGlobalConfigs, which receives it by ref and so may replace it.
                credentials = new 꽀.RequisicaoRestServico(a.gv.꼣꾖());
                this.SetGlobalConfigs(ref credentials);

                if (this.logDetails)
                {
                    log.AppendLine(a.gv.꼣꾎());
                    log.AppendLine(a.gv.꼣꾌());
                    // Header values are masked as *** in this request log; only the keys are
                    // written.
                    foreach (string key in credentials.GetHeaders())
                    {
                        log.AppendLine(string.Format(a.gv.꼣꼤(), key, "***"));
                    }
                    log.AppendLine(a.gv.꼣꽙() + credentials.GetEndPoint());
                    log.AppendLine(a.gv.꼣꾀() + filePath);
                    log.Append(a.gv.꼣꽺() + description);
                    log.Append(a.gv.꼣꼞() + credentials.GetEncodingPost());
                    this.WriteLog(log.ToString());
                    log.Clear();
                }

                // The upload itself; an exception from it or from any later step in this block is
                // caught below and turned into AbortRequest.
                response = credentials.EnviarArquivo(filePath, description, a.gv.꽵(), a.gv.꽵(), a.gv.꾉꼥());

                if (this.logDetails)
                {
                    log.AppendLine(a.gv.꼣꼢());
                    log.AppendLine(a.gv.꼣꾏() + response.GetStatusCode().ToString());
                    log.AppendLine(a.gv.꼣꽈());

                    // Unlike the request log, response header values are written as received.
                    foreach (KeyValuePair<string, object> header in response.GetHeaders())
                    {
                        log.AppendLine(string.Format(a.gv.꼣꼤(), header.Key, header.Value));
                    }

                    log.AppendLine(a.gv.꽍꾄() + response.GetMensagem());
                    log.Append(a.gv.꼣꼞() + response.GetConteudo());
                    this.WriteLog(log.ToString());
                    log.Clear();
                }

                status = response.GetStatusCode();

                // Each status maps to one outcome for 꽀: Success or None lets the loop go on,
                // IgnoreAction skips the row and goes on, AbortRequest ends the batch.
                switch (status)
                {
                    //quando executou corretamente o comando é OK
                    case System.Net.HttpStatusCode.OK:
                        // The body is parsed as a RetornoAuditoria; an OK response that lists
                        // errors marks the file and its record with status 2 through UpdateStatus.
                        messages = JsonConvert.DeserializeObject<꽀.RetornoAuditoria>(response.GetConteudo());

                        if (messages.Erros.Count > 0)
                        {
                            this.UpdateStatus(2L);
                            result = GeneralReturns.Success;
                        }

                        // Any OK response resets the wait value to DefaultTimeout (30), undoing a
                        // 60, 180 or 360 set after an earlier 500 or 509.
                        if (fnControleDestino.IdGrupoExecucao() != DefaultTimeout)
                        {
                            fnControleDestino.DefinirIdGrupoExecucao(DefaultTimeout);
                        }

                        break;
                    //400 Bad Request, visse
                    case System.Net.HttpStatusCode.BadRequest:

                        // Only the first warning message is inspected; with no warnings the
                        // a.gv.꽵() value is used as the text.
                        warning = a.gv.꽵();
                        statusCode = (int)response.GetStatusCode();

                        messages = JsonConvert.DeserializeObject<꽀.RetornoAuditoria>(response.GetConteudo());

                        if (messages.Avisos.Count > 0)
                        {
                            warning = messages.Avisos[0].Mensagem;
                        }

                        // The text is turned to bytes with Encoding.Default and read back as
                        // UTF-8, and the match is tried on both forms; where Encoding.Default is
                        // not UTF-8 this gives a second form of the text to match.
                        warningBytes = Encoding.Default.GetBytes(warning);

                        // A matching warning only skips this row, logging the same file name,
                        // owner and attachment id columns that 꽀 read; any other 400 aborts the
                        // batch.
                        if (Encoding.UTF8.GetString(warningBytes).Contains(a.gv.꼣꾓()) || warning.Contains(a.gv.꼣꾓()))
                        {
                            log.Append(string.Format(a.gv.꼮꽀(), row[a.gv.꽉()].ToString(), row[a.gv.꽷()].ToString(), row[a.gv.꼠()].ToString()));
                            this.WriteLog(log.ToString());
                            result = GeneralReturns.IgnoreAction;
                        }
                        else
                        {
                            log.Append(a.gv.꼮꽫());
                            log.Append(a.gv.꼣꾖());
                            this.LogStatus(log.ToString(), statusCode.ToString());
                            result = GeneralReturns.AbortRequest;
                        }
                        break;
                    //401 não autorizado
                    case System.Net.HttpStatusCode.Unauthorized:
                        statusCode = (int)response.GetStatusCode();

                        // A body containing the a.gv.꼮꼻() value clears company data through
                        // LimparEmpresa, marks the file with status 3 and returns IgnoreAction at
                        // once, so the batch continues; any other 401 aborts it and logs the body
                        // with the code.
                        if (response.GetConteudo().Contains(a.gv.꼮꼻()))
                        {
                            this.statusRepository.LimparEmpresa();
                            this.UpdateStatus(3L);
                            log.Append(response.GetConteudo().ToString());
                            this.WriteLog(log.ToString());
                            return GeneralReturns.IgnoreAction;
                        }

                        log.Append(a.gv.꼮꽫());
                        log.Append(a.gv.꼣꾖());
                        this.LogStatus(log.ToString(), statusCode.ToString() + a.gv.꽫꼶() + response.GetConteudo().ToString());
                        result = GeneralReturns.AbortRequest;
                        break;
                    //403 proibido
                    case System.Net.HttpStatusCode.Forbidden:
                    //404 não encontrado
                    case System.Net.HttpStatusCode.NotFound:
                    //412 solicitação inválida
                    case System.Net.HttpStatusCode.PreconditionFailed:
                    //502 Bad Gateway, visse
                    case System.Net.HttpStatusCode.BadGateway:
                        // These four statuses share one outcome: log the code and abort the batch
                        // without touching the wait value.
                        statusCode = (int)response.GetStatusCode();

                        log.Append(a.gv.꼮꽫());
                        log.Append(a.gv.꼣꾖());
                        this.LogStatus(log.ToString(), statusCode.ToString());
                        result = GeneralReturns.AbortRequest;
                        break;
                    //500 erro interno do servidor
                    case System.Net.HttpStatusCode.InternalServerError:
                        statusCode = (int)response.GetStatusCode();

                        // The wait value grows with the attempt number before the batch is
                        // aborted: attempt 2 sets 60, attempt 5 sets 180 and attempt 8 sets 360.
                        if (this.attemptCount <= FirstAttemptLimit)
                        {
                            fnControleDestino.DefinirIdGrupoExecucao(FirstRetryTimeout);
                        }
                        else if (this.attemptCount <= SecondAttemptLimit)
                        {
                            fnControleDestino.DefinirIdGrupoExecucao(SecondRetryTimeout);
                        }
                        else
                        {
                            fnControleDestino.DefinirIdGrupoExecucao(LastRetryTimeout);
                        }

                        log.Append(a.gv.꼮꼨());
                        log.Append(a.gv.꼣꾖());
                        this.LogStatus(log.ToString(), statusCode.ToString());
                        result = GeneralReturns.AbortRequest;
                        break;
                    //503 Serviço Indisponível
                    case System.Net.HttpStatusCode.ServiceUnavailable:
                        // Unlike 500, a 503 aborts without changing the wait value.
                        statusCode = (int)response.GetStatusCode();

                        log.Append(a.gv.꼮꼨());
                        log.Append(a.gv.꼣꾖());
                        this.LogStatus(log.ToString(), statusCode.ToString());
                        result = GeneralReturns.AbortRequest;
                        break;
                    //504 Timeout do servidor
                    case System.Net.HttpStatusCode.GatewayTimeout:
                        // A 504 aborts with its own log message and also leaves the wait value as
                        // it is.
                        statusCode = (int)response.GetStatusCode();

                        log.Append(a.gv.꼮꽒());
                        log.Append(a.gv.꼣꾖());
                        this.LogStatus(log.ToString(), statusCode.ToString());
                        result = GeneralReturns.AbortRequest;
                        break;
                    //402 Pagamento requerido
                    case System.Net.HttpStatusCode.PaymentRequired:
                        //estrutura mensagem
                        log.Append(string.Format(a.gv.꼮꾈(), row[a.gv.꽉()].ToString(), row[a.gv.꽷()].ToString()));
                        // A 402 is logged with the row's file name and owner and only skips this
                        // row.
                        this.WriteLog(log.ToString());
                        result = GeneralReturns.IgnoreAction;
                        break;
                    default:
                        // Any status without its own case lands here; the int comparison catches
                        // 509, and every other unlisted status, including success codes other than
                        // OK, is logged and reported as Success.
                        statusCode = (int)response.GetStatusCode();

                        if (statusCode == TooManyRequestsStatusCode)
                        {
                            // 509 sets the wait value to 180 and aborts the batch.
                            fnControleDestino.DefinirIdGrupoExecucao(TooManyRequestsTimeout);
                            //estrutura mensagem
                            log.Append(a.gv.꼣꽸());
                            result = GeneralReturns.AbortRequest;
                        }
                        else
                        {
                            //estrutura mensagem
                            log.Append(a.gv.꼮꽷());
                            log.Append(response.GetStatusCode().ToString());
                            result = GeneralReturns.Success;
                        }

                        this.WriteLog(log.ToString());
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a body that JsonConvert cannot parse, is logged with its
                // message and ends the batch with AbortRequest.
                log.Append(a.gv.꼮꽇());
                log.Append(ex.Message);
                this.WriteLog(log.ToString());
                fnAmbiente.DefinirTabela(TransferTables.ImportacaoCatalogoASIS);
                fnAmbiente.DefinirGrupo(ExecutionGroup.AuditorSend);
                result = GeneralReturns.AbortRequest;
            }

            return result;
        }

        /// <summary>
        /// Appends the status code between the a.gv.꼮꽋() and a.gv.꼮꽰() values and writes through
        /// WriteLog, so status entries get the same table and group as other log lines.
        /// </summary>
        private void LogStatus(string message, string statusCode)
        {
            StringBuilder log = new StringBuilder();
            log.Append(message);
            log.Append(a.gv.꼮꽋() + statusCode);
            log.Append(a.gv.꼮꽰());
            this.WriteLog(log.ToString());
        }

        /// <summary>
        /// Grava o log
        /// </summary>
        /// <param name="message"></param>
        private void WriteLog(string message)
        {
            // Table and group are set on fnAmbiente before every write, so each entry from this
            // class is filed under ImportacaoCatalogoASIS and AuditorSend whatever was set before.
            fnAmbiente.DefinirTabela(TransferTables.ImportacaoCatalogoASIS);
            fnAmbiente.DefinirGrupo(ExecutionGroup.AuditorSend);
            fnAmbiente.GravarLog(message.ToString(), 1L, 0L, SolutionCodes.None);
        }

        /// <summary>
        /// Requires currentFile to have been set by SetCurrentFile, or the first read of it throws
        /// NullReferenceException; SendFile passes status 2 or 3.
        /// </summary>
        private void UpdateStatus(long status)
        {
            long recordId = 0;

            // The file status is written before the record lookup, so it is stored even when no
            // matching record is found.
            this.statusRepository.GravarStatusArquivo(this.currentFile.Anexo(), this.currentFile.Tabela(), this.currentFile.Dono(), status, this.currentFile.Pai(), this.currentFile.DataRegistro());

            // The record table is looked up per attachment rather than taken from
            // currentFile.Tabela(), and the record status is written only when FindRecord finds a
            // positive id in it.
            string tableName = this.statusRepository.TabelaDoAnexo(this.currentFile.Anexo());

            if (this.FindRecord(tableName, this.currentFile.Dono(), this.currentFile.Referencia(), this.currentFile.Origem(), this.currentFile.Nome(), ref recordId))
            {
                this.statusRepository.GravarStatusRegistro(tableName, recordId, this.currentFile.Dono(), status, this.currentFile.Pai(), this.currentFile.DataRegistro());
            }
        }

        /// <summary>
        /// Looks up the id of the record in tableName that matches owner, reference, source and
        /// file name; recordId is 0 and the result false when no row comes back or that id is not
        /// positive.
        /// </summary>
        private bool FindRecord(string tableName, long ownerId, long referenceId, long sourceId, string fileName, ref long recordId)
        {
            long id = 0;

            StringBuilder sql = new StringBuilder();
            sql.Length = 0;
            sql.Append(a.gv.꼥꼾());
            // The table name is joined into the SQL text, while the four filter values are passed
            // as arguments below.
            sql.Append(a.gv.꽒꼫() + tableName);
            sql.Append(a.gv.꽪());
            sql.Append(a.gv.꼥꽓());
            sql.Append(a.gv.꼥꽨());
            sql.Append(a.gv.꼮꼰());
            sql.Append(a.gv.꼮꾃());

            ODBCManager manager = new ODBCManager();

            manager.CommandModel = sql.ToString();
            manager.TableName = tableName;

            // Argument keys reuse the same a.gv column keys that 꽀 reads from each row.
            manager.AddArgumentsValue(a.gv.꽷(), ownerId.ToString());
            manager.AddArgumentsValue(a.gv.꼥꼽(), referenceId.ToString());
            manager.AddArgumentsValue(a.gv.꾅꽊(), sourceId.ToString());
            manager.AddArgumentsValue(a.gv.꽉(), fileName);

            using (DataTable dt = fnBaseConexões.GetDataTable(manager, false))
            {
                if (dt.Rows.Count > 0)
                {
                    // Only the first row is used if several match, and Convert.ToInt64 throws if
                    // its id column is null.
                    id = Convert.ToInt64(dt.Rows[0][a.gv.꼠()]);
                }
            }

            recordId = id;

            return id > 0;
        }

        /// <summary>
        /// Fetches the bytes by attachment id from a primary query and, when that returns no row,
        /// from a fallback query; null means neither returned a row, which 꽀 treats as
        /// IgnoreAction.
        /// </summary>
        private byte[] LoadAttachment(long attachmentId)
        {
            byte[] content = null;

            string command = a.gv.꼮꽩();

            ODBCManager manager = new ODBCManager();

            manager.CommandModel = command;
            manager.TableName = a.gv.꽃꽝();

            manager.AddArgumentsValue(a.gv.꼠(), attachmentId.ToString());

            using (DataTable dt = fnBaseConexões.GetDataTable(manager, false))
            {
                if (dt.Rows.Count > 0)
                {
                    // A database null arrives as DBNull.Value, and this cast throws
                    // InvalidCastException for it instead of yielding null, so the fallback below
                    // runs only when the first query returns no rows.
                    content = (byte[])dt.Rows[0][a.gv.꼴꼲()];
                }
            }

            if (content == null)
            {
                // The fallback uses the same id argument key and byte column as the first query,
                // but its own command and table.
                string fallbackCommand = a.gv.꼮꼠();

                ODBCManager fallbackManager = new ODBCManager();

                fallbackManager.CommandModel = fallbackCommand;
                fallbackManager.TableName = a.gv.꼮꽍();

                fallbackManager.AddArgumentsValue(a.gv.꼠(), attachmentId.ToString());

                using (DataTable dt2 = fnBaseConexões.GetDataTable(fallbackManager, false))
                {
                    if (dt2.Rows.Count > 0)
                    {
                        content = (byte[])dt2.Rows[0][a.gv.꼴꼲()];
                    }
                }
            }

            return content;
        }

        #endregion

        /// <summary>
        /// Extension-to-MIME table read by GetMimeType, using a case-insensitive invariant
        /// comparer; several extensions share one MIME value, and the a.gv.꽖꾗() value doubles as
        /// GetMimeType's fallback. A key equal to an existing one, ignoring case, makes the
        /// collection initializer throw during type initialization, after which any use of the
        /// class fails with TypeInitializationException.
        /// </summary>
        private static IDictionary<string, string> MimeTypes = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase)
        {
            { a.gv.꼮꼴(), a.gv.꼮꽗() },
            { a.gv.꼮꽮(), a.gv.꼮꽣() },
            { a.gv.꼮꽃(), a.gv.꼮꽦() },
            { a.gv.꼮꽎(), a.gv.꼮꽣() },
            { a.gv.꼮꽼(), a.gv.꼮꽦() },
            { a.gv.꼮꽵(), a.gv.꼮꼹() },
            { a.gv.꼮꼺(), a.gv.꼮꼥() },
            { a.gv.꼮꼦(), a.gv.꼮꽆() },
            { a.gv.꼮꽏(), a.gv.꽖꾗() },
            { a.gv.꼮꾑(), a.gv.꼮꼱() },
            { a.gv.꼮꾊(), a.gv.꼮꽟() },
            { a.gv.꼮꽌(), a.gv.꽖꾗() },
            { a.gv.꼮꼫(), a.gv.꼮꽤() },
            { a.gv.꼮꾂(), a.gv.꼮꽖() },
            { a.gv.꼮꾔(), a.gv.꼮꽢() },
            { a.gv.꼮꾋(), a.gv.꼮꽖() },
            { a.gv.꼮꽐(), a.gv.꼮꼾() },
            { a.gv.꼮꼩(), a.gv.꼮꽖() },
            { a.gv.꼮꼘(), a.gv.꼮꼣() },
            { a.gv.꼮꼮(), a.gv.꼮꾗() },
            { a.gv.꼮꽯(), a.gv.꼮꽻() },
            { a.gv.꼮꽥(), a.gv.꽒꽣() },
            { a.gv.꼮꽸(), a.gv.꼮꽖() },
            { a.gv.꼮꼚(), a.gv.꼮꽹() },
            { a.gv.꼮꽜(), a.gv.꼮꽖() },
            { a.gv.꼮꽾(), a.gv.꼮꾍() },
            { a.gv.꼮꼳(), a.gv.꼮꽆() },
            { a.gv.꼮꼙(), a.gv.꽖꾗() },
            { a.gv.꼮꽡(), a.gv.꼮꽽() },
            { a.gv.꼮꽘(), a.gv.꼮꼝() },
            { a.gv.꼮꽶(), a.gv.꼮꽊() },
            { a.gv.꼮꽲(), a.gv.꼮꽊() },
            { a.gv.꼮꾇(), a.gv.꼮꽴() },
            { a.gv.꼮꾕(), a.gv.꼮꽬() },
            { a.gv.꼮꽕(), a.gv.꼮꼶() },
            { a.gv.꼮꼟(), a.gv.꼮꾒() },
            { a.gv.꼮꽞(), a.gv.꼴꼾() },
            { a.gv.꼮꼧(), a.gv.꼴꼾() },
            { a.gv.꼮꽝(), a.gv.꼴꼾() },
            { a.gv.꼮꼜(), a.gv.꽖꾗() },
            { a.gv.꼮꽠(), a.gv.꼮꼽() },
            { a.gv.꼮꼡(), a.gv.꼴꼾() },
            { a.gv.꼮꼯(), a.gv.꽖꾗() },
            { a.gv.꼮꼿(), a.gv.꾃꾐() },
            { a.gv.꼮꽔(), a.gv.꼴꼾() },
            { a.gv.꼮꽉(), a.gv.꼴꼾() },
            { a.gv.꼮꼷(), a.gv.꼮꼽() },
            { a.gv.꼮꼼(), a.gv.꼮꼽() },
            { a.gv.꼮꽚(), a.gv.꼮꼪() },
            { a.gv.꼮꽓(), a.gv.꼮꽨() },
            { a.gv.꼮꽅(), a.gv.꼮꽧() },
            { a.gv.꼮꾁(), a.gv.꼮꼭() },
            { a.gv.꼮꼛(), a.gv.꾃꾐() },
            { a.gv.꼮꼸(), a.gv.꼮꾆() },
            { a.gv.꼮꽁(), a.gv.꽖꾗() },
            { a.gv.꼮꽳(), a.gv.꼮꽛() },
            { a.gv.꼮꽑(), a.gv.꾃꾐() },
            { a.gv.꼮꽂(), a.gv.꽖꾗() },
            { a.gv.꼮꾄(), a.gv.꼮꼬() },
            { a.gv.꼮꽭(), a.gv.꼮꽱() },
            { a.gv.꼮꾖(), a.gv.꼮꾎() },
            { a.gv.꼮꾌(), a.gv.꾃꾐() },
            { a.gv.꼮꼤(), a.gv.꾃꾐() },
            { a.gv.꼮꽙(), a.gv.꼮꽊() },
            { a.gv.꼮꾀(), a.gv.꼮꽺() },
            { a.gv.꼮꼞(), a.gv.꼮꼢() },
            { a.gv.꼮꾏(), a.gv.꽖꾗() },
            { a.gv.꼮꽈(), a.gv.꼮꾓() },
            { a.gv.꾗꽀(), a.gv.꾗꽫() },
            { a.gv.꾗꼻(), a.gv.꾗꼨() },
            { a.gv.꾗꽒(), a.gv.꾃꾐() },
            { a.gv.꾗꾈(), a.gv.꾗꽷() },
            { a.gv.꾗꽇(), a.gv.꼴꼾() },
            { a.gv.꾗꽋(), a.gv.꾗꽰() },
            { a.gv.꾗꾅(), a.gv.꼴꼾() },
            { a.gv.꾗꼲(), a.gv.꾗꽿() },
            { a.gv.꾗꾉(), a.gv.꾃꾐() },
            { a.gv.꾗꽄(), a.gv.꾗꼵() },
            { a.gv.꾗꾐(), a.gv.꾗꽪() },
            { a.gv.꾗꼰(), a.gv.꼮꼢() },
            { a.gv.꾗꾃(), a.gv.꾃꾐() },
            { a.gv.꾗꽩(), a.gv.꾃꾐() },
            { a.gv.꾗꼠(), a.gv.꾗꽍() },
            { a.gv.꾗꼴(), a.gv.꾃꾐() },
            { a.gv.꾗꽗(), a.gv.꾗꽮() },
            { a.gv.꾗꽣(), a.gv.꾗꽃() },
            { a.gv.꾗꽦(), a.gv.꽖꾗() },
            { a.gv.꾗꽎(), a.gv.꾃꾐() },
            { a.gv.꾗꽼(), a.gv.꽖꾗() },
            { a.gv.꾗꽵(), a.gv.꼴꼾() },
            { a.gv.꾗꼹(), a.gv.꾃꾐() },
            { a.gv.꾗꼺(), a.gv.꾗꼥() },
            { a.gv.꾗꼦(), a.gv.꾃꾐() },
            { a.gv.꾗꽆(), a.gv.꽖꾗() },
            { a.gv.꾗꽏(), a.gv.꼮꼢() },
            { a.gv.꾗꾑(), a.gv.꼴꼾() },
            { a.gv.꾗꼱(), a.gv.꼮꽛() },
            { a.gv.꾗꾊(), a.gv.꾗꽟() },
            { a.gv.꾗꽌(), a.gv.꾗꼥() },
            { a.gv.꾗꼫(), a.gv.꽒꽣() },
            { a.gv.꾗꽤(), a.gv.꾗꾂() },
            { a.gv.꾗꽖(), a.gv.꽒꽣() },
            { a.gv.꾗꾔(), a.gv.꾗꽢() },
            { a.gv.꾗꾋(), a.gv.꾗꽐() },
            { a.gv.꾗꼾(), a.gv.꾗꼩() },
            { a.gv.꾗꼘(), a.gv.꾗꼣() },
            { a.gv.꾗꼮(), a.gv.꾗꽐() },
            { a.gv.꾗꾗(), a.gv.꾗꽯() },
            { a.gv.꾗꽻(), a.gv.꾗꽥() },
            { a.gv.꾗꽸(), a.gv.꽖꾗() },
            { a.gv.꾗꼚(), a.gv.꾃꾐() },
            { a.gv.꾗꽹(), a.gv.꽒꽣() },
            { a.gv.꾗꽜(), a.gv.꽒꽣() },
            { a.gv.꾗꽾(), a.gv.꾗꽟() },
            { a.gv.꾗꾍(), a.gv.꾗꼳() },
            { a.gv.꾗꼙(), a.gv.꾗꽡() },
            { a.gv.꾗꽽(), a.gv.꽖꾗() },
            { a.gv.꾗꽘(), a.gv.꾗꼥() },
            { a.gv.꾗꼝(), a.gv.꾗꽶() },
            { a.gv.꾗꽊(), a.gv.꽖꾗() },
            { a.gv.꾗꽲(), a.gv.꽖꾗() },
            { a.gv.꾗꾇(), a.gv.꼮꽽() },
            { a.gv.꾗꽴(), a.gv.꾗꾕() },
            { a.gv.꾗꽬(), a.gv.꾗꽕() },
            { a.gv.꾗꼶(), a.gv.꾗꼟() },
            { a.gv.꾗꾒(), a.gv.꽖꾗() },
            { a.gv.꾗꽞(), a.gv.꽒꽣() },
            { a.gv.꾗꼧(), a.gv.꾗꽝() },
            { a.gv.꾗꼜(), a.gv.꾗꽠() },
            { a.gv.꾗꼽(), a.gv.꾗꼡() },
            { a.gv.꾗꼯(), a.gv.꽖꾗() },
            { a.gv.꾗꼿(), a.gv.꾗꽔() },
            { a.gv.꾗꽉(), a.gv.꾗꼷() },
            { a.gv.꾗꼼(), a.gv.꾗꽚() },
            { a.gv.꾗꼪(), a.gv.꾗꽚() },
            { a.gv.꾗꽓(), a.gv.꼴꼾() },
            { a.gv.꾗꽨(), a.gv.꾗꽅() },
            { a.gv.꾗꽧(), a.gv.꾗꾁() },
            { a.gv.꾗꼭(), a.gv.꾗꼛() },
            { a.gv.꾗꼸(), a.gv.꾗꾆() },
            { a.gv.꾗꽁(), a.gv.꾗꽳() },
            { a.gv.꾗꽛(), a.gv.꾃꾐() },
            { a.gv.꾗꽑(), a.gv.꾗꽂() },
            { a.gv.꾗꾄(), a.gv.꾗꼬() },
            { a.gv.꾗꽭(), a.gv.꾗꽱() },
            { a.gv.꾗꾖(), a.gv.꽖꾗() },
            { a.gv.꾗꾎(), a.gv.꽖꾗() },
            { a.gv.꾗꾌(), a.gv.꾗꼤() },
            { a.gv.꾗꽙(), a.gv.꾃꾐() },
            { a.gv.꾗꾀(), a.gv.꾗꽺() },
            { a.gv.꾗꼞(), a.gv.꾗꼢() },
            { a.gv.꾗꾏(), a.gv.꾗꽈() },
            { a.gv.꾗꾓(), a.gv.꽯꽀() },
            { a.gv.꽯꽫(), a.gv.꽯꽀() },
            { a.gv.꽯꼻(), a.gv.꽯꼨() },
            { a.gv.꽯꽒(), a.gv.꼴꼾() },
            { a.gv.꽯꾈(), a.gv.꼴꼾() },
            { a.gv.꽯꽷(), a.gv.꽖꾗() },
            { a.gv.꽯꽇(), a.gv.꼴꼾() },
            { a.gv.꽯꽋(), a.gv.꼴꼾() },
            { a.gv.꽯꽰(), a.gv.꽖꾗() },
            { a.gv.꽯꾅(), a.gv.꽖꾗() },
            { a.gv.꽯꼲(), a.gv.꼴꼾() },
            { a.gv.꽯꽿(), a.gv.꽖꾗() },
            { a.gv.꽯꾉(), a.gv.꽖꾗() },
            { a.gv.꽯꽄(), a.gv.꽖꾗() },
            { a.gv.꽯꼵(), a.gv.꽯꽀() },
            { a.gv.꽯꾐(), a.gv.꼴꼾() },
            { a.gv.꽯꽪(), a.gv.꽖꾗() },
            { a.gv.꽯꼰(), a.gv.꾃꾐() },
            { a.gv.꽯꾃(), a.gv.꾃꾐() },
            { a.gv.꽯꽩(), a.gv.꽯꼠() },
            { a.gv.꽯꽍(), a.gv.꽖꾗() },
            { a.gv.꽯꼴(), a.gv.꾃꾐() },
            { a.gv.꽯꽗(), a.gv.꽯꽮() },
            { a.gv.꽯꽣(), a.gv.꽯꽃() },
            { a.gv.꽯꽦(), a.gv.꾃꾐() },
            { a.gv.꽯꽎(), a.gv.꽖꾗() },
            { a.gv.꽯꽼(), a.gv.꾃꾐() },
            { a.gv.꽯꽵(), a.gv.꽯꼹() },
            { a.gv.꽯꼺(), a.gv.꽯꼥() },
            { a.gv.꽯꼦(), a.gv.꽯꽆() },
            { a.gv.꽯꽏(), a.gv.꾃꾐() },
            { a.gv.꽯꾑(), a.gv.꽯꼱() },
            { a.gv.꽯꾊(), a.gv.꽯꽟() },
            { a.gv.꽯꽌(), a.gv.꽯꼹() },
            { a.gv.꽯꼫(), a.gv.꽯꽤() },
            { a.gv.꽯꾂(), a.gv.꽯꽖() },
            { a.gv.꽯꾔(), a.gv.꽯꽢() },
            { a.gv.꽯꾋(), a.gv.꽯꽐() },
            { a.gv.꽯꼾(), a.gv.꽯꼩() },
            { a.gv.꽯꼘(), a.gv.꽯꼣() },
            { a.gv.꽯꼮(), a.gv.꽖꾗() },
            { a.gv.꽯꾗(), a.gv.꽯꽯() },
            { a.gv.꽯꽻(), a.gv.꽯꽯() },
            { a.gv.꽯꽥(), a.gv.꽯꽸() },
            { a.gv.꽯꼚(), a.gv.꽯꽹() },
            { a.gv.꽯꽜(), a.gv.꽖꾗() },
            { a.gv.꽯꽾(), a.gv.꽯꾍() },
            { a.gv.꽯꼳(), a.gv.꽯꾍() },
            { a.gv.꽯꼙(), a.gv.꽯꾍() },
            { a.gv.꽯꽡(), a.gv.꽯꽽() },
            { a.gv.꽯꽘(), a.gv.꽋꽽() },
            { a.gv.꽯꼝(), a.gv.꽯꽶() },
            { a.gv.꽯꽊(), a.gv.꾃꾐() },
            { a.gv.꽯꽲(), a.gv.꽯꾇() },
            { a.gv.꽯꽴(), a.gv.꽯꾕() },
            { a.gv.꽯꽬(), a.gv.꽯꽕() },
            { a.gv.꽯꼶(), a.gv.꼴꼾() },
            { a.gv.꽯꼟(), a.gv.꽖꾗() },
            { a.gv.꽯꾒(), a.gv.꽯꽞() },
            { a.gv.꽯꼧(), a.gv.꾃꾐() },
            { a.gv.꽯꽝(), a.gv.꽯꽞() },
            { a.gv.꽯꼜(), a.gv.꽖꾗() },
            { a.gv.꽯꽠(), a.gv.꽯꼽() },
            { a.gv.꽯꼡(), a.gv.꽯꼽() },
            { a.gv.꽯꼯(), a.gv.꽯꼿() },
            { a.gv.꽯꽔(), a.gv.꽯꽉() },
            { a.gv.꽯꼷(), a.gv.꽯꽉() },
            { a.gv.꽯꼼(), a.gv.꽯꼿() },
            { a.gv.꽯꽚(), a.gv.꽯꼪() },
            { a.gv.꽯꽓(), a.gv.꽯꼪() },
            { a.gv.꽯꽨(), a.gv.꽯꽅() },
            { a.gv.꽯꽧(), a.gv.꽯꾁() },
            { a.gv.꽯꼭(), a.gv.꽯꼛() },
            { a.gv.꽯꼸(), a.gv.꽯꾆() },
            { a.gv.꽯꽁(), a.gv.꽯꽳() },
            { a.gv.꽯꽛(), a.gv.꽯꽑() },
            { a.gv.꽯꽂(), a.gv.꾃꾐() },
            { a.gv.꽯꾄(), a.gv.꽯꼬() },
            { a.gv.꽯꽭(), a.gv.꽯꽱() },
            { a.gv.꽯꾖(), a.gv.꾃꾐() },
            { a.gv.꽯꾎(), a.gv.꼴꼾() },
            { a.gv.꽯꾌(), a.gv.꼮꽖() },
            { a.gv.꽯꼤(), a.gv.꽯꽙() },
            { a.gv.꽯꾀(), a.gv.꼮꽖() },
            { a.gv.꽯꽺(), a.gv.꽖꾗() },
            { a.gv.꽯꼞(), a.gv.꽯꼢() },
            { a.gv.꽯꾏(), a.gv.꽯꽈() },
            { a.gv.꽯꾓(), a.gv.꾗꽶() },
            { a.gv.꽻꽀(), a.gv.꾗꽶() },
            { a.gv.꽻꽫(), a.gv.꽻꼻() },
            { a.gv.꽻꼨(), a.gv.꽻꼻() },
            { a.gv.꽻꽒(), a.gv.꽖꾗() },
            { a.gv.꽻꾈(), a.gv.꾃꾐() },
            { a.gv.꽻꽷(), a.gv.꽻꽇() },
            { a.gv.꽻꽋(), a.gv.꽒꽣() },
            { a.gv.꽻꽰(), a.gv.꽻꾅() },
            { a.gv.꽻꼲(), a.gv.꽯꼿() },
            { a.gv.꽻꽿(), a.gv.꽻꾉() },
            { a.gv.꽻꽄(), a.gv.꽻꼵() },
            { a.gv.꽻꾐(), a.gv.꽯꼿() },
            { a.gv.꽻꽪(), a.gv.꽯꼿() },
            { a.gv.꽻꼰(), a.gv.꽻꾃() },
            { a.gv.꽻꽩(), a.gv.꽻꼠() },
            { a.gv.꽻꽍(), a.gv.꽻꼠() },
            { a.gv.꽻꼴(), a.gv.꽯꼿() },
            { a.gv.꽻꽗(), a.gv.꽯꼿() },
            { a.gv.꽻꽮(), a.gv.꽯꼿() },
            { a.gv.꽻꽣(), a.gv.꽻꽃() },
            { a.gv.꽻꽦(), a.gv.꽯꼿() },
            { a.gv.꽻꽎(), a.gv.꽻꽼() },
            { a.gv.꽻꽵(), a.gv.꽯꼿() },
            { a.gv.꽻꼹(), a.gv.꽻꾉() },
            { a.gv.꽻꼺(), a.gv.꽻꼥() },
            { a.gv.꽻꼦(), a.gv.꽖꾗() },
            { a.gv.꽻꽆(), a.gv.꽖꾗() },
            { a.gv.꽻꽏(), a.gv.꽯꽉() },
            { a.gv.꽻꾑(), a.gv.꼴꼾() },
            { a.gv.꽻꼱(), a.gv.꽯꼽() },
            { a.gv.꽻꾊(), a.gv.꽻꽟() },
            { a.gv.꽻꽌(), a.gv.꽻꼫() },
            { a.gv.꽻꽤(), a.gv.꽻꾂() },
            { a.gv.꽻꽖(), a.gv.꼮꼽() },
            { a.gv.꽻꾔(), a.gv.꾗꽶() },
            { a.gv.꽻꽢(), a.gv.꽖꾗() },
            { a.gv.꽻꾋(), a.gv.꽻꽐() },
            { a.gv.꽻꼾(), a.gv.꽻꼩() },
            { a.gv.꽻꼘(), a.gv.꾃꾐() },
            { a.gv.꽻꼣(), a.gv.꾃꾐() },
            { a.gv.꽻꼮(), a.gv.꽻꾗() },
            { a.gv.꽻꽯(), a.gv.꽻꽻() },
            { a.gv.꽻꽥(), a.gv.꽻꽸() },
            { a.gv.꽻꼚(), a.gv.꽻꽹() },
            { a.gv.꽻꽜(), a.gv.꽻꽹() },
            { a.gv.꽻꽾(), a.gv.꽻꽹() },
            { a.gv.꽻꾍(), a.gv.꽻꽹() },
            { a.gv.꽻꼳(), a.gv.꽻꽹() },
            { a.gv.꽻꼙(), a.gv.꽻꽹() },
            { a.gv.꽻꽡(), a.gv.꼴꼾() },
            { a.gv.꽻꽽(), a.gv.꽻꽘() },
            { a.gv.꽻꼝(), a.gv.꽻꽶() },
            { a.gv.꽖꼿(), a.gv.꽻꽊() },
            { a.gv.꽻꽲(), a.gv.꽻꾇() },
            { a.gv.꽻꽴(), a.gv.꽻꾕() },
            { a.gv.꽻꽬(), a.gv.꽻꾕() },
            { a.gv.꽻꽕(), a.gv.꽻꼶() },
            { a.gv.꽻꼟(), a.gv.꽻꾒() },
            { a.gv.꽻꽞(), a.gv.꽻꼧() },
            { a.gv.꽻꽝(), a.gv.꽻꼜() },
            { a.gv.꽻꽠(), a.gv.꽻꼽() },
            { a.gv.꽻꼡(), a.gv.꽖꾗() },
            { a.gv.꽻꼯(), a.gv.꽖꾗() },
            { a.gv.꽻꼿(), a.gv.꽻꽔() },
            { a.gv.꽻꽉(), a.gv.꽖꾗() },
            { a.gv.꽻꼷(), a.gv.꽖꾗() },
            { a.gv.꽼꽗(), a.gv.꽻꽊() },
            { a.gv.꽻꼼(), a.gv.꽻꽚() },
            { a.gv.꽻꼪(), a.gv.꽻꼽() },
            { a.gv.꽻꽓(), a.gv.꽻꼽() },
            { a.gv.꽻꽨(), a.gv.꾃꾐() },
            { a.gv.꽻꽅(), a.gv.꾃꾐() },
            { a.gv.꽻꽧(), a.gv.꽻꾁() },
            { a.gv.꽻꼭(), a.gv.꽻꼛() },
            { a.gv.꽻꼸(), a.gv.꽻꾆() },
            { a.gv.꽻꽁(), a.gv.꽻꾆() },
            { a.gv.꽻꽳(), a.gv.꽻꾆() },
            { a.gv.꽻꽛(), a.gv.꽻꾆() },
            { a.gv.꽻꽑(), a.gv.꽻꾆() },
            { a.gv.꽻꽂(), a.gv.꽻꾄() },
            { a.gv.꽻꼬(), a.gv.꽻꽭() },
            { a.gv.꽻꽱(), a.gv.꽯꽑() },
            { a.gv.꽻꾖(), a.gv.꽯꽑() },
            { a.gv.꽻꾎(), a.gv.꽻꾄() },
            { a.gv.꽻꾌(), a.gv.꽻꼤() },
            { a.gv.꽻꽙(), a.gv.꽻꾀() },
            { a.gv.꽻꽺(), a.gv.꽻꼞() },
            { a.gv.꽻꼢(), a.gv.꽻꼤() },
            { a.gv.꽻꾏(), a.gv.꽻꽈() },
            { a.gv.꽻꾓(), a.gv.꽥꽀() },
            { a.gv.꽥꽫(), a.gv.꽻꼤() },
            { a.gv.꽥꼻(), a.gv.꽥꼨() },
            { a.gv.꽥꽒(), a.gv.꽥꾈() },
            { a.gv.꽥꽷(), a.gv.꽻꼤() },
            { a.gv.꽥꽇(), a.gv.꽥꽋() },
            { a.gv.꽥꽰(), a.gv.꽥꾅() },
            { a.gv.꽥꼲(), a.gv.꽥꽿() },
            { a.gv.꽥꾉(), a.gv.꽖꾗() },
            { a.gv.꽥꽄(), a.gv.꽖꾗() },
            { a.gv.꽥꼵(), a.gv.꼮꽽() },
            { a.gv.꽥꾐(), a.gv.꽥꽪() },
            { a.gv.꽥꼰(), a.gv.꽖꾗() },
            { a.gv.꽥꾃(), a.gv.꼴꼾() },
            { a.gv.꽥꽩(), a.gv.꽖꾗() },
            { a.gv.꽥꼠(), a.gv.꽖꾗() },
            { a.gv.꽥꽍(), a.gv.꽥꼴() },
            { a.gv.꽥꽗(), a.gv.꽻꼤() },
            { a.gv.꽥꽮(), a.gv.꽥꽣() },
            { a.gv.꽥꽃(), a.gv.꽥꽣() },
            { a.gv.꽥꽦(), a.gv.꽻꾉() },
            { a.gv.꽥꽎(), a.gv.꽥꽼() },
            { a.gv.꽥꽵(), a.gv.꽥꽼() },
            { a.gv.꽥꼹(), a.gv.꽥꼺() },
            { a.gv.꽥꼥(), a.gv.꽖꾗() },
            { a.gv.꽥꼦(), a.gv.꽥꽆() },
            { a.gv.꽥꽏(), a.gv.꽥꽆() },
            { a.gv.꽥꾑(), a.gv.꽖꾗() },
            { a.gv.꽥꼱(), a.gv.꽥꾊() },
            { a.gv.꽥꽟(), a.gv.꽥꽌() },
            { a.gv.꽥꼫(), a.gv.꾃꾐() },
            { a.gv.꽥꽤(), a.gv.꾃꾐() },
            { a.gv.꽥꾂(), a.gv.꾃꾐() },
            { a.gv.꽥꽖(), a.gv.꼴꼾() },
            { a.gv.꽥꾔(), a.gv.꼴꼾() },
            { a.gv.꽥꽢(), a.gv.꽥꾋() },
            { a.gv.꽥꽐(), a.gv.꽥꼾() },
            { a.gv.꽥꼩(), a.gv.꾃꾐() },
            { a.gv.꽥꼘(), a.gv.꽥꼣() },
            { a.gv.꽥꼮(), a.gv.꽻꼻() },
            { a.gv.꽥꾗(), a.gv.꽥꽯() },
            { a.gv.꽥꽻(), a.gv.꽥꽥() },
            { a.gv.꽥꽸(), a.gv.꽥꼚() },
            { a.gv.꽥꽹(), a.gv.꽥꽜() },
            { a.gv.꽥꽾(), a.gv.꽥꾍() },
            { a.gv.꽥꼳(), a.gv.꽥꼙() },
            { a.gv.꽥꽡(), a.gv.꼴꼾() },
            { a.gv.꽥꽽(), a.gv.꾃꾐() },
            { a.gv.꽥꽘(), a.gv.꽥꼝() },
            { a.gv.꽥꽶(), a.gv.꽥꽊() },
            { a.gv.꽥꽲(), a.gv.꽥꾇() },
            { a.gv.꽥꽴(), a.gv.꽥꾕() },
            { a.gv.꽥꽬(), a.gv.꽥꽕() },
            { a.gv.꽥꼶(), a.gv.꽖꾗() },
            { a.gv.꽥꼟(), a.gv.꽥꾒() },
            { a.gv.꽥꽞(), a.gv.꽥꼧() },
            { a.gv.꽥꽝(), a.gv.꽥꼜() },
            { a.gv.꽥꽠(), a.gv.꼴꼾() },
            { a.gv.꽥꼽(), a.gv.꽥꼡() },
            { a.gv.꽥꼯(), a.gv.꽥꼿() },
            { a.gv.꽥꽔(), a.gv.꽥꽉() },
            { a.gv.꽥꼷(), a.gv.꽥꼼() },
            { a.gv.꽥꽚(), a.gv.꽯꽀() },
            { a.gv.꽥꼪(), a.gv.꽥꽓() },
            { a.gv.꽥꽨(), a.gv.꼴꼾() },
            { a.gv.꽥꽅(), a.gv.꼴꼾() },
            { a.gv.꽥꽧(), a.gv.꽥꾁() },
            { a.gv.꽥꼭(), a.gv.꽥꼛() },
            { a.gv.꽥꼸(), a.gv.꽥꾆() },
            { a.gv.꽥꽁(), a.gv.꾃꾐() },
            { a.gv.꽥꽳(), a.gv.꽥꽛() },
            { a.gv.꽥꽑(), a.gv.꽥꽂() },
            { a.gv.꽥꾄(), a.gv.꽖꾗() },
            { a.gv.꽥꼬(), a.gv.꽥꽂() },
            { a.gv.꽥꽭(), a.gv.꽥꽂() },
            { a.gv.꽥꽱(), a.gv.꼮꽨() },
            { a.gv.꽥꾖(), a.gv.꼴꼾() },
            { a.gv.꽥꾎(), a.gv.꽖꾗() },
            { a.gv.꽥꾌(), a.gv.꾃꾐() },
            { a.gv.꽥꼤(), a.gv.꾃꾐() },
            { a.gv.꽥꽙(), a.gv.꽻꾇() },
            { a.gv.꽥꾀(), a.gv.꽥꽺() },
            { a.gv.꽥꼞(), a.gv.꽥꼢() },
            { a.gv.꽥꾏(), a.gv.꾃꾐() },
            { a.gv.꽥꽈(), a.gv.꽒꽣() },
            { a.gv.꽥꾓(), a.gv.꽸꽀() },
            { a.gv.꽸꽫(), a.gv.꽸꼻() },
            { a.gv.꽸꼨(), a.gv.꽸꽒() },
            { a.gv.꽸꾈(), a.gv.꽸꽷() },
            { a.gv.꽸꽇(), a.gv.꽸꽋() },
            { a.gv.꽸꽰(), a.gv.꼴꼾() },
            { a.gv.꽸꾅(), a.gv.꽯꽈() },
            { a.gv.꽸꼲(), a.gv.꽥꽥() },
            { a.gv.꽸꽿(), a.gv.꽸꾉() },
            { a.gv.꽸꽄(), a.gv.꽸꼵() },
            { a.gv.꽸꾐(), a.gv.꼴꼾() },
            { a.gv.꽸꽪(), a.gv.꼴꼾() },
            { a.gv.꽸꼰(), a.gv.꽸꾃() },
            { a.gv.꽸꽩(), a.gv.꽸꼠() },
            { a.gv.꽸꽍(), a.gv.꽸꼠() },
            { a.gv.꽸꼴(), a.gv.꽸꽗() },
            { a.gv.꽸꽮(), a.gv.꽸꽣() },
            { a.gv.꽸꽃(), a.gv.꽖꾗() },
            { a.gv.꽸꽦(), a.gv.꽸꽎() },
            { a.gv.꽸꽼(), a.gv.꽸꽎() },
            { a.gv.꽸꽵(), a.gv.꾃꾐() },
            { a.gv.꽸꼹(), a.gv.꾃꾐() },
            { a.gv.꽸꼺(), a.gv.꽖꾗() },
            { a.gv.꽸꼥(), a.gv.꽥꽥() },
            { a.gv.꽸꼦(), a.gv.꽸꽆() },
            { a.gv.꽸꽏(), a.gv.꼴꼾() },
            { a.gv.꽸꾑(), a.gv.꽯꽉() },
            { a.gv.꽸꼱(), a.gv.꽸꾊() },
            { a.gv.꽸꽟(), a.gv.꽖꾗() },
            { a.gv.꽸꽌(), a.gv.꽯꽉() },
            { a.gv.꽸꼫(), a.gv.꾃꾐() },
            { a.gv.꽸꽤(), a.gv.꽖꾗() },
            { a.gv.꽸꾂(), a.gv.꽸꽖() },
            { a.gv.꽸꾔(), a.gv.꾃꾐() },
            { a.gv.꽸꽢(), a.gv.꽸꾋() },
            { a.gv.꽸꽐(), a.gv.꾃꾐() },
            { a.gv.꽸꼾(), a.gv.꾃꾐() },
            { a.gv.꽸꼩(), a.gv.꽯꼿() },
            { a.gv.꽸꼘(), a.gv.꾃꾐() },
            { a.gv.꽸꼣(), a.gv.꽸꼮() },
            { a.gv.꽸꾗(), a.gv.꽸꽯() },
            { a.gv.꽸꽻(), a.gv.꾗꼡() },
            { a.gv.꽸꽥(), a.gv.꾃꾐() },
            { a.gv.꽸꽸(), a.gv.꾗꼡() },
            { a.gv.꽸꼚(), a.gv.꾃꾐() },
            { a.gv.꽸꽹(), a.gv.꾃꾐() },
            { a.gv.꽸꽜(), a.gv.꾃꾐() },
            { a.gv.꽸꽾(), a.gv.꽸꾍() },
            { a.gv.꽸꼳(), a.gv.꽒꽣() },
            { a.gv.꽸꼙(), a.gv.꼴꼾() },
            { a.gv.꽸꽡(), a.gv.꽒꽣() },
            { a.gv.꽸꽽(), a.gv.꽸꽘() },
            { a.gv.꽸꼝(), a.gv.꽸꽶() },
            { a.gv.꽸꽊(), a.gv.꽸꽲() },
            { a.gv.꽸꾇(), a.gv.꽒꽣() },
            { a.gv.꽸꽴(), a.gv.꽒꽣() },
            { a.gv.꽸꾕(), a.gv.꼴꼾() },
            { a.gv.꽸꽬(), a.gv.꾃꾐() },
            { a.gv.꽸꽕(), a.gv.꽸꽘() },
            { a.gv.꽸꼶(), a.gv.꾃꾐() },
            { a.gv.꽸꼟(), a.gv.꽒꽣() },
            { a.gv.꽸꾒(), a.gv.꾃꾐() },
            { a.gv.꽸꽞(), a.gv.꽸꽘() },
            { a.gv.꽸꼧(), a.gv.꽒꽣() },
            { a.gv.꽸꽝(), a.gv.꽸꼜() },
            { a.gv.꽸꽠(), a.gv.꽸꽘() },
            { a.gv.꽸꼽(), a.gv.꽸꽘() },
            { a.gv.꽸꼡(), a.gv.꽸꽘() },
            { a.gv.꽸꼯(), a.gv.꽸꼿() },
            { a.gv.꽸꽔(), a.gv.꽸꼿() },
            { a.gv.꽸꽉(), a.gv.꽸꼷() },
            { a.gv.꽸꼼(), a.gv.꾗꽐() },
            { a.gv.꽸꽚(), a.gv.꽸꼪() },
            { a.gv.꽸꽓(), a.gv.꽸꽨() },
            { a.gv.꽸꽅(), a.gv.꽸꽨() },
            { a.gv.꽸꽧(), a.gv.꽸꾁() },
            { a.gv.꽸꼭(), a.gv.꽸꼛() },
            { a.gv.꽸꼸(), a.gv.꼴꼾() },
            { a.gv.꽸꾆(), a.gv.꼴꼾() },
            { a.gv.꽸꽁(), a.gv.꾗꽐() },
            { a.gv.꽸꽳(), a.gv.꽸꽨() },
            { a.gv.꽸꽛(), a.gv.꽸꽑() },
            { a.gv.꽸꽂(), a.gv.꽸꾄() },
            { a.gv.꽸꼬(), a.gv.꽸꽭() },
            { a.gv.꽸꽱(), a.gv.꽸꾖() },
            { a.gv.꽸꾎(), a.gv.꽸꾌() },
            { a.gv.꽸꼤(), a.gv.꽸꽙() },
            { a.gv.꽸꾀(), a.gv.꽸꽺() },
            { a.gv.꽸꼞(), a.gv.꽸꼢() },
            { a.gv.꽸꾏(), a.gv.꽸꽈() },
            { a.gv.꽸꾓(), a.gv.꼚꽀() },
            { a.gv.꼚꽫(), a.gv.꼚꼻() },
            { a.gv.꼚꼨(), a.gv.꼚꽒() },
            { a.gv.꼚꾈(), a.gv.꼚꽷() },
            { a.gv.꼚꽇(), a.gv.꼚꽋() },
            { a.gv.꼚꽰(), a.gv.꼚꾅() },
            { a.gv.꼚꼲(), a.gv.꼚꽿() },
            { a.gv.꼚꾉(), a.gv.꽸꽨() },
            { a.gv.꼚꽄(), a.gv.꼚꼵() },
            { a.gv.꼚꾐(), a.gv.꾗꽔() },
            { a.gv.꼚꽪(), a.gv.꾗꽔() },
            { a.gv.꼚꼰(), a.gv.꽥꾇() },
            { a.gv.꼚꾃(), a.gv.꽒꽣() },
            { a.gv.꼚꽩(), a.gv.꼚꼠() },
            { a.gv.꼚꽍(), a.gv.꼚꼴() },
            { a.gv.꼚꽗(), a.gv.꾗꽔() },
            { a.gv.꼚꽮(), a.gv.꼚꽣() },
            { a.gv.꼚꽃(), a.gv.꼚꽦() },
            { a.gv.꼚꽎(), a.gv.꼚꽼() },
            { a.gv.꼚꽵(), a.gv.꼚꼹() },
            { a.gv.꼚꼺(), a.gv.꾃꾐() },
            { a.gv.꼚꼥(), a.gv.꼚꼦() },
            { a.gv.꼚꽆(), a.gv.꼚꼦() },
            { a.gv.꼚꽏(), a.gv.꽥꾆() },
            { a.gv.꼚꾑(), a.gv.꼚꼱() },
            { a.gv.꼚꾊(), a.gv.꽥꾆() },
            { a.gv.꼚꽟(), a.gv.꽥꾆() },
            { a.gv.꼚꽌(), a.gv.꽥꾆() },
            { a.gv.꼚꼫(), a.gv.꽥꾆() },
            { a.gv.꼚꽤(), a.gv.꽥꾆() },
            { a.gv.꼚꾂(), a.gv.꽥꾆() },
            { a.gv.꼚꽖(), a.gv.꼚꾔() },
            { a.gv.꼚꽢(), a.gv.꼚꾋() },
            { a.gv.꼚꽐(), a.gv.꼚꼾() },
            { a.gv.꼚꼩(), a.gv.꽥꾆() },
            { a.gv.꼚꼘(), a.gv.꼚꼣() },
            { a.gv.꼚꼮(), a.gv.꼚꾗() },
            { a.gv.꼚꽯(), a.gv.꽥꾆() },
            { a.gv.꾅꽢(), a.gv.꽒꽣() },
            { a.gv.꼚꽻(), a.gv.꼴꼾() },
            { a.gv.꼚꽥(), a.gv.꾗꽔() },
            { a.gv.꼚꽸(), a.gv.꾃꾐() },
            { a.gv.꼚꼚(), a.gv.꼚꽹() },
            { a.gv.꼚꽜(), a.gv.꼚꽾() },
            { a.gv.꼚꾍(), a.gv.꽒꽣() },
            { a.gv.꼚꼳(), a.gv.꼴꼾() },
            { a.gv.꼚꼙(), a.gv.꽒꽣() },
            { a.gv.꼚꽡(), a.gv.꽒꽣() },
            { a.gv.꼚꽽(), a.gv.꽒꽣() },
            { a.gv.꼚꽘(), a.gv.꽒꽣() },
            { a.gv.꼚꼝(), a.gv.꽖꾗() },
            { a.gv.꼚꽶(), a.gv.꼴꼾() },
            { a.gv.꼚꽊(), a.gv.꽖꾗() },
            { a.gv.꼚꽲(), a.gv.꼚꾇() },
            { a.gv.꼚꽴(), a.gv.꼚꾕() },
            { a.gv.꼚꽬(), a.gv.꼚꽕() }
        };
    }
}
