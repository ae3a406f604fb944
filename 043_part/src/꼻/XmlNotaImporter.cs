/*
 * Selects note rows from a Sybase database through ODBC and, for each row, passes its stored text
 * to CallROrchestrator.꽀. Whenever the returned response is HTTP OK, its content is written back
 * to the row's main or hint XML column, stamped with today's date. ExportXmlFile works
 * differently: it first reads a download URL from the database, fetches and unpacks a ZIP into a
 * per-call temp folder, and loads XML files named by each row's key. When a row has no such file
 * it falls back to the same request path. All paths share mcDB, the logger in oParameters and
 * oLogEvents, which holds the stop flag and a queue counter. MultiThreadRun runs up to four
 * 1000-row slices of the import at once on this same instance.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Serialization;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using atendimento.Enums;

namespace 꼻
{
    public class XmlNotaImporter
    {
        /// <summary>
        /// Holds the execution group, the stop flag polled between requests and the queue id
        /// counter raised after each saved XML. It also holds the global attempt count that decides
        /// how many tasks MultiThreadRun starts.
        /// </summary>
        private 꽀.ControleDestino oLogEvents;
        /// <summary>
        /// Connection used by every select and update in this class, and also handed to oImportLog
        /// in the constructor.
        /// </summary>
        private MultiConexaoSybase mcDB;
        /// <summary>
        /// Processo() provides the account object passed to every request and download. Its 꽀
        /// method returns the result object whose Dados RequestXml reads as a RespostaRestServico.
        /// </summary>
        private 꽇.AtendimentoOnvioMethods CallROrchestrator;
        /// <summary>
        /// Used in this class only as the log sink through GravarLog.
        /// </summary>
        private 꽀.LogGrupo oParameters;
        /// <summary>
        /// Read through its 꽀.DadosAcaoServico view to get the table group, optional filter column
        /// and table kind that shape the selection queries. It is also assigned to the import log's
        /// Acao.
        /// </summary>
        private 꽷.DadosAcaoOnvioServico oParCastIDService;

        /// <summary>
        /// Proxy-warning store. API runs clear it before the first request, and RequestXml adds a
        /// ProxyError warning when a failed response carries no readable error message.
        /// </summary>
        private 꽀.InteracaoBancoServico oImportLog;
        
        private const string Gs_nfeNS = "http://www.portalfiscal.inf.br/nfe";

        /// <summary>
        /// Only stores references, so no database or network work happens at construction.
        /// oImportLog is built last because it needs both mcDB and oParCastIDService already
        /// assigned.
        /// </summary>
        public XmlNotaImporter(꽀.ControleDestino logEvents, MultiConexaoSybase database, 꽇.AtendimentoOnvioMethods orchestrator, 꽀.LogGrupo parameters, 꽷.DadosAcaoOnvioServico castIdParameters)
        {
            oLogEvents = logEvents;
            mcDB = database;
            CallROrchestrator = orchestrator;
            oParameters = parameters;
            oParCastIDService = castIdParameters;

            oImportLog = new 꽀.InteracaoBancoServico(mcDB);
            oImportLog.Acao = oParCastIDService;
        }

        /// <summary>
        /// Processes every selected row in one pass. It returns Success unless a row sets Error, a
        /// concurrency failure sets AbortRequest, the -123 code sets AbortRequestDontVerifyRetry,
        /// or Processo fails and its code is converted by ConversorGeneralReturns.
        /// </summary>
        public GeneralReturns ExecuteXmlImport()
        {
            Int32 viCodigoNota;
            Boolean vbACBr;
            GeneralReturns IResult;
            
            StringBuilder sbQuery = new StringBuilder();
            
            String xmlString;
            String xmlHint;
            
            Int64 iTotalCommits = 0;

            꽀.ResultadoOperacao oCastIDResult;
            꽷.ContaIntegracao oCastIDService;

            IResult = GeneralReturns.Success;
            
            // The select text is built from fixed fragments. The API group adds one more fragment,
            // and a configured filter column adds a clause that names that column.
            sbQuery.Length = 0;
            sbQuery.Append(a.gv.꽃꼲());
            sbQuery.Append(a.gv.꽃꽿());
            sbQuery.Append(a.gv.꽃꾉());
            
            if (((꽀.DadosAcaoServico)oParCastIDService).Tabela().Grupo() == ExecutionGroup.API)
            {
                sbQuery.Append(a.gv.꽃꽄());
            }
            
            꽀.DadosColunaServico viUseDatabase = ((꽀.DadosAcaoServico)oParCastIDService).Tabela().ColunaFiltro();
            
            if (viUseDatabase != null)
            {
                // The column name goes into the command text here, and its default value is bound
                // under the same name further down. Both places test viUseDatabase the same way,
                // so the clause and its argument are always added together.
                sbQuery.Append(a.gv.꽪꼬() + viUseDatabase.NomeColuna() + a.gv.꾐꽖());                
            }
            
            ODBCManager oODSelect = new ODBCManager()
            {
                CommandModel = sbQuery.ToString(),
                TableName = a.gv.꽃꼵()
            };
            
            // This argument is bound as 0 on every run, before the optional filter argument, so
            // argument order matches the order of the clauses in the text.
            oODSelect.AddArgumentsValue(a.gv.꽃꾐(), 0);

            if (viUseDatabase != null)
            {
                oODSelect.AddArgumentsValue(viUseDatabase.NomeColuna(), viUseDatabase.ValorPadrao());                
            }

            // The select runs before Processo is called. If Processo fails, the method returns
            // without touching any row, but the query has already executed.
            using (DataTable dtSelect = mcDB.GetDataTable(oODSelect, false))
            {
                // oCastIDResult is passed by ref into RequestXml, so after the first request it
                // holds the latest request result rather than Processo's. The generic catch reads
                // the -123 code from that latest result.
                oCastIDResult = CallROrchestrator.Processo();

                if (!oCastIDResult.Sucesso())
                {
                    IResult = ConversorGeneralReturns.꽀(oCastIDResult.Codigo(), GeneralReturns.Error);
                    return IResult;
                }

                // When Sucesso() is true, Dados is cast straight to ContaIntegracao. Any other
                // type would throw InvalidCastException outside the row loop's try.
                oCastIDService = (꽷.ContaIntegracao)oCastIDResult.Dados();

                oParameters.GravarLog(a.gv.꽃꽪(), 1, 0, SolutionCodes.None);

                if (oLogEvents.GrupoExecucao() == ExecutionGroup.API)
                {
                    // Warnings from earlier API runs are removed before any request, so a
                    // ProxyError warning added by RequestXml during this run is the only one left.
                    oImportLog.RemoverAvisoProxy();
                }

                // IResult is never reset inside the loop. Once one row sets Error, the method
                // returns Error even if every later row succeeds.
                foreach (DataRow oRow in dtSelect.Rows)
                {
                    try
                    {
                        // Convert.ToInt32 and Convert.ToBoolean throw InvalidCastException on
                        // DBNull. The generic catch then marks the run Error and moves on to the
                        // next row.
                        viCodigoNota = Convert.ToInt32(oRow[a.gv.꼠()]);
                        vbACBr = Convert.ToBoolean(oRow[a.gv.꽃꼰()]);
                        Int32 vIdBatch = Convert.ToInt32(oRow[a.gv.꽷()]);

                        // Rows without the vbACBr flag carry a main column and an optional hint
                        // column. Flagged rows read a single different column and never request a
                        // hint.
                        if (!vbACBr)
                        {
                            xmlString = oRow[a.gv.꽃꾃()].ToString();
                            xmlHint = oRow[a.gv.꽃꽩()].ToString();

                            // A false return stops the whole loop, not only this row. By then
                            // RequestXml has already updated IResult, iTotalCommits and
                            // oCastIDResult through the ref arguments.
                            if (!RequestXml(xmlString, viCodigoNota, false, oCastIDService, ref iTotalCommits, ref IResult, ref 
                                oCastIDResult))
                                break;

                            // The stop flag is checked after each request, so a stop raised during
                            // the main request prevents the hint request for the same row.
                            if (oLogEvents.Parado())
                                break;

                            // The hint is requested only when its trimmed text differs from
                            // a.gv.꽵(). Surrounding spaces are therefore ignored in the
                            // comparison, and the untrimmed value is what gets sent.
                            if (xmlHint.Trim() != a.gv.꽵())
                            {
                                if (!RequestXml(xmlHint, viCodigoNota, true, oCastIDService, ref iTotalCommits, ref IResult, ref 
                                oCastIDResult))
                                    break;

                                if (oLogEvents.Parado())
                                    break;
                            }
                        }
                        else
                        {
                            xmlString = oRow[a.gv.꽃꼠()].ToString();

                            if (!RequestXml(xmlString, viCodigoNota, false, oCastIDService, ref iTotalCommits, ref IResult, ref 
                                oCastIDResult))
                                break;

                            if (oLogEvents.Parado())
                                break;
                        }

                        // For the ImportacaoBoxe table in this execution group, a row with batch
                        // id 0 is stamped through UpdateNotaStatus when IResult is Error. Because
                        // IResult persists across rows, after the first failure every later row
                        // with batch id 0 is stamped too.
                        if (oLogEvents.GrupoExecucao() == ExecutionGroup.OnvioInvoice)
                        {
                            if (((꽀.DadosAcaoServico)oParCastIDService).Tabela().Tabela() == TransferTables.ImportacaoBoxe)
                            {
                                if (IResult == GeneralReturns.Error)
                                {
                                    if (vIdBatch == 0)
                                    {
                                        UpdateNotaStatus(viCodigoNota, true);
                                    }                                        
                                }
                            }
                        }
                    }
                    catch (DBConcurrencyException cEx)
                    {
                        // SaveXml and UpdateNotaStatus rethrow concurrency errors as new
                        // DBConcurrencyException instances. That makes them land here and abort
                        // all remaining rows with AbortRequest.
                        oParameters.GravarLog(a.gv.꽃꽍() + cEx.Message, 1, 0, SolutionCodes.None);
                        IResult = GeneralReturns.AbortRequest;
                        break;
                    }
                    catch (Exception cEx)
                    {
                        // Any other failure is logged and the loop continues with the next row.
                        // Only the returned status records that something went wrong.
                        oParameters.GravarLog(a.gv.꽃꼴() + cEx.Message, 1, 0, SolutionCodes.None);
                        // The code is read from whatever result object oCastIDResult holds at that
                        // moment: Processo's result if no request ran yet, otherwise the last
                        // request's.
                        if ((int)oCastIDResult.Codigo() == -123)
                        {
                            IResult = GeneralReturns.AbortRequestDontVerifyRetry;
                        }
                        else
                        {
                            IResult = GeneralReturns.Error;
                        }
                    }
                }

                // iTotalCommits counts saved XML documents (main and hint separately), not rows. A
                // row with both saved adds 2.
                oParameters.GravarLog(a.gv.꽃꽗() + iTotalCommits.ToString(), 1, 0, SolutionCodes.None);
            }

            return IResult;
        }

        /// <summary>
        /// Export path: download a ZIP, extract it, and for each row load files by key. Rows
        /// without a usable file fall back to the request path. Concurrency errors return
        /// AbortRequest, and a missing URL or failed extraction returns Error.
        /// </summary>
        public GeneralReturns ExportXmlFile()
        {
            Int32 viCodigoNota;
            GeneralReturns IResult;
            
            StringBuilder sbQuery = new StringBuilder();
            
            Int64 iTotalCommits = 0;
            
            꽀.ResultadoOperacao oCastIDResult;
            꽷.ContaIntegracao oCastIDService;

            string sDownloadPath;
            string sDownloadPathHint;

            // Both paths start as a.gv.꽵(). The finally block's cleanup tests them with
            // IsNullOrEmpty, so they must be overwritten before the try is entered.
            sDownloadPath = a.gv.꽵();
            sDownloadPathHint = a.gv.꽵();
            IResult = GeneralReturns.Success;
            
            sbQuery.Length = 0;
            // Same query shape as ExecuteXmlImport, but with a different leading fragment, so the
            // row set and its columns (including the hint key column) differ.
            sbQuery.Append(a.gv.꽃꽮());
            sbQuery.Append(a.gv.꽃꽿());
            sbQuery.Append(a.gv.꽃꾉());
            
            if (((꽀.DadosAcaoServico)oParCastIDService).Tabela().Grupo() == ExecutionGroup.API)
            {
                sbQuery.Append(a.gv.꽃꽄());
            }
            
            꽀.DadosColunaServico viUseDatabase = ((꽀.DadosAcaoServico)oParCastIDService).Tabela().ColunaFiltro();

            if (viUseDatabase != null)
            {
                sbQuery.Append(a.gv.꽪꼬() + viUseDatabase.NomeColuna() + a.gv.꾐꽖());                
            }

            ODBCManager oODSelect = new ODBCManager()
            {
                CommandModel = sbQuery.ToString(),
                TableName = a.gv.꽃꼵()
            };
            
            oODSelect.AddArgumentsValue(a.gv.꽃꾐(), 0);

            if (viUseDatabase != null)
            {
                oODSelect.AddArgumentsValue(viUseDatabase.NomeColuna(), viUseDatabase.ValorPadrao());                
            }
            
            using (DataTable dtSelect = mcDB.GetDataTable(oODSelect, false))
            {
                oCastIDResult = CallROrchestrator.Processo();

                if (!oCastIDResult.Sucesso())
                {
                    IResult = ConversorGeneralReturns.꽀(oCastIDResult.Codigo(), GeneralReturns.Error);
                    return IResult;
                }

                oCastIDService = (꽷.ContaIntegracao)oCastIDResult.Dados();

                oParameters.GravarLog(a.gv.꽃꽣(), 1, 0, SolutionCodes.None);

                if (oLogEvents.GrupoExecucao() == ExecutionGroup.API)
                {
                    oImportLog.RemoverAvisoProxy();
                }
                
                // An empty string means either no row was found or the lookup threw. Both cases
                // skip downloading and end with Error.
                sDownloadPath = GetDownloadUrl();
                
                if (!string.IsNullOrEmpty(sDownloadPath))
                {
                    string sTempExtractionDir = string.Empty;

                    try
                    {
                        // Returns the extraction subfolder, or an empty string when download,
                        // validation or extraction failed. DownloadAndExtractZip cleans up after
                        // itself in the failing cases.
                        sDownloadPathHint = DownloadAndExtractZip(sDownloadPath, oCastIDService);

                        if (!string.IsNullOrEmpty(sDownloadPathHint))
                        {
                            // The parent of the returned path is the GUID temp folder created by
                            // DownloadAndExtractZip. Deleting it in finally removes every
                            // extracted file in one call.
                            sTempExtractionDir = Directory.GetParent(sDownloadPathHint).FullName;
                            oParameters.GravarLog(a.gv.꽃꽃() + sDownloadPathHint + a.gv.꽃꽦() + 
                            sTempExtractionDir, 1, 0, SolutionCodes.None);

                            foreach (DataRow oRow in dtSelect.Rows)
                            {
                                try
                                {
                                    viCodigoNota = Convert.ToInt32(oRow[a.gv.꼠()]);
                                    // An empty key sends the row straight to the database fallback
                                    // without looking for a file.
                                    string cidHint = oRow[a.gv.꽃꽎()].ToString();

                                    Boolean bidHintSuccessfullyLoaded = false;

                                    if (!string.IsNullOrEmpty(cidHint))
                                    {
                                        // Only a successful load of the main file marks the row as
                                        // done from the archive. A missing or unsavable file falls
                                        // through to the request path below.
                                        if (LoadXmlFromFile(sDownloadPathHint, cidHint, viCodigoNota, false, ref iTotalCommits))
                                        {
                                            bidHintSuccessfullyLoaded = true;
                                            // The hint file is named by the key plus the a.gv.꽃꽼()
                                            // suffix. Its outcome is ignored, and a missing hint
                                            // file is not logged, because LoadXmlFromFile stays
                                            // silent for hints.
                                            LoadXmlFromFile(sDownloadPathHint, (cidHint + a.gv.꽃꽼()), viCodigoNota, true, 
                                        ref iTotalCommits);
                                        }
                                    }

                                    if (!bidHintSuccessfullyLoaded)
                                    {
                                        string consultaBancoBuscaArquivoNFe = oRow[a.gv.꽃꾃()].ToString();
                                        string consultaBancoBuscaArquivoNFeHint = oRow[a.gv.꽃꽩()].ToString();
                                        string consultaBancoBuscaArquivoNFeACBR = oRow[a.gv.꽃꼠()].ToString();
                                        Boolean vbACBr = Convert.ToBoolean(oRow[a.gv.꽃꼰()]);

                                        Boolean bNFFileSentForIntegration = false;
                                        // A row counts as having content when the column matching
                                        // its vbACBr flag is non-empty. For example, a flagged row
                                        // with an empty alternate column gets only the warning
                                        // log, even if its main column is filled.
                                        if (vbACBr == false && !string.IsNullOrEmpty(consultaBancoBuscaArquivoNFe))
                                            bNFFileSentForIntegration = true;
                                        else if (vbACBr == true && !string.IsNullOrEmpty(consultaBancoBuscaArquivoNFeACBR))
                                            bNFFileSentForIntegration = true;

                                        //Se existe arquivo para enviar, envia e verifica pelo hint também
                                        if (bNFFileSentForIntegration == true)
                                        {
                                            oParameters.GravarLog(
                                                string.Format(a.gv.꽃꽵(), viCodigoNota), 
                                                1, 
                                                0,
                                                SolutionCodes.None);

                                            Boolean bIsSuccess = false;

                                            꽀.ResultadoOperacao iOnvio_POST_response = new 꽀.ResultadoOperacao();
                                            if (vbACBr == false)
                                            {
                                                // The hint request runs only after the main request
                                                // returns true and the trimmed hint differs from
                                                // a.gv.꽵(). Its return value is not checked.
                                                bIsSuccess = RequestXml(consultaBancoBuscaArquivoNFe, viCodigoNota, false, oCastIDService,
                                                    ref iTotalCommits, ref IResult, ref iOnvio_POST_response);
                                                if (bIsSuccess == true && consultaBancoBuscaArquivoNFeHint.Trim() != a.gv.꽵())
                                                {
                                                    RequestXml(consultaBancoBuscaArquivoNFeHint, viCodigoNota, true, oCastIDService, ref iTotalCommits, ref IResult, 
                                                        ref iOnvio_POST_response);
                                                }
                                            }
                                            else
                                            {
                                                //é ACBr
                                                bIsSuccess = RequestXml(consultaBancoBuscaArquivoNFeACBR, viCodigoNota, false, oCastIDService,
                                                    ref iTotalCommits, ref IResult, ref iOnvio_POST_response);
                                            }

                                            //Arquivos de NF-e carregados com sucesso         
                                            if (bIsSuccess == true)
                                            {
                                                oParameters.GravarLog(
                                                    string.Format(a.gv.꽃꼹(), viCodigoNota), 
                                                    1, 
                                                    0, 
                                                    SolutionCodes.None);
                                            }
                                            else
                                            {
                                                oParameters.GravarLog(
                                                    string.Format(a.gv.꽃꼺(), viCodigoNota),
                                                    1, 
                                                    0, 
                                                    SolutionCodes.None);
                                            }
                                        }
                                        //Senão existe arquivo para enviar, apenas retorna mensagem de aviso
                                        else
                                        {
                                            oParameters.GravarLog(
                                                    string.Format(a.gv.꽃꼥(), viCodigoNota), 
                                                    1, 
                                                    0, 
                                                    SolutionCodes.None);
                                        }
                                    }

                                    // The stop flag is checked once per row, after both the
                                    // archive and fallback paths.
                                    if (oLogEvents.Parado() == true)
                                        break;
                                }
                                catch (DBConcurrencyException cEx)
                                {
                                    // A concurrency error aborts the remaining rows. The finally
                                    // block still deletes the temp folder.
                                    oParameters.GravarLog(a.gv.꽃꼦() + cEx.Message, 1, 0, SolutionCodes.None);
                                    IResult = GeneralReturns.AbortRequest;
                                    break;
                                }
                                catch (Exception cEx)
                                {
                                    // Other row failures are logged and the loop moves on. Unlike
                                    // ExecuteXmlImport, there is no -123 check here.
                                    oParameters.GravarLog(a.gv.꽃꽆() + cEx.Message, 1, 0, SolutionCodes.None);
                                    IResult = GeneralReturns.Error;
                                }
                            }

                        }
                        else
                        {
                            // The URL existed but nothing was extracted, so no row is processed.
                            oParameters.GravarLog(a.gv.꽃꽏(), 1, 0, SolutionCodes.None);
                            IResult = GeneralReturns.Error;
                        }
                    }
                    finally
                    {
                        // Runs on every exit from the try, including a concurrency abort or an
                        // exception thrown out of the row loop's setup, so the temp folder does
                        // not outlive the call.
                        if (!string.IsNullOrEmpty(sTempExtractionDir))
                        {
                            DeleteDirectory(sTempExtractionDir);
                        }
                        else if (!string.IsNullOrEmpty(sDownloadPathHint))
                        {
                            try
                            {
                                // This branch is reached only when a path was returned but
                                // sTempExtractionDir was never set, meaning Directory.GetParent
                                // threw in the try. The parent is then computed again under its
                                // own catch.
                                string sParentDir = Directory.GetParent(sDownloadPathHint)?.FullName;
                                if (!string.IsNullOrEmpty(sParentDir))
                                {
                                    DeleteDirectory(sParentDir);
                                }
                            }
                            catch (Exception exCleanupDir)
                            {
                                oParameters.GravarLog(a.gv.꽃꾑() + exCleanupDir.Message, 1, 0, SolutionCodes.None);
                            }
                        }
                    }
                }
                else
                {
                    oParameters.GravarLog(a.gv.꽃꼱(), 1, 0, SolutionCodes.None);
                    IResult = GeneralReturns.Error;
                }

                // Logged whether or not the download succeeded. A failed download logs a total of
                // 0.
                oParameters.GravarLog(a.gv.꽃꾊() + iTotalCommits.ToString(), 1, 0, SolutionCodes.None);
            }

            return IResult;
        }

        /// <summary>
        /// Returns the first row's URL column, or string.Empty when there are no rows or any
        /// exception occurs. Callers only check for empty.
        /// </summary>
        private string GetDownloadUrl()
        {
            try
            {
                StringBuilder sbQuery = new StringBuilder();

                sbQuery.Append(a.gv.꽃꽟());
                sbQuery.Append(a.gv.꽃꽌());
                sbQuery.Append(a.gv.꽃꼫());
                sbQuery.Append(a.gv.꽃꽤());

                ODBCManager oODSelect = new ODBCManager()
                {
                    CommandModel = sbQuery.ToString(),
                    TableName = a.gv.꽃꾂()
                };

                using (DataTable dtSelect = mcDB.GetDataTable(oODSelect, false))
                {
                    // Extra rows are ignored; only Rows[0] is read.
                    if (dtSelect != null && dtSelect.Rows.Count > 0)
                    {
                        return dtSelect.Rows[0][a.gv.꽃꽖()].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                oParameters.GravarLog(a.gv.꽃꾔() + ex.Message, 1, 0, SolutionCodes.None);
            }

            return string.Empty;
        }

        /// <summary>
        /// Downloads, writes the bytes to a fresh temp folder, validates them and extracts. It
        /// returns the extraction subfolder on success and string.Empty otherwise. Every failure
        /// after the folder is created deletes that folder.
        /// </summary>
        private string DownloadAndExtractZip(string url, 꽷.ContaIntegracao castIDService)
        {
            string sExtractedPath = string.Empty;
            try
            {
                oParameters.GravarLog(a.gv.꽃꽢() + url, 1, 0, SolutionCodes.None);

                // DownloadFile returns null on any failure. An empty body is treated the same way
                // and only logged, and in both cases no folder is created.
                byte[] zipData = DownloadFile(url, castIDService);

                if (zipData != null && zipData.Length > 0)
                {
                    // The GUID suffix gives each call its own folder, so parallel or repeated
                    // exports do not overwrite each other's files.
                    sExtractedPath = Path.Combine(Path.GetTempPath(), a.gv.꽃꾋() + Guid.NewGuid().ToString());
                    Directory.CreateDirectory(sExtractedPath);

                    string zipFilePath = Path.Combine(sExtractedPath, a.gv.꽃꽐());
                    File.WriteAllBytes(zipFilePath, zipData);

                    oParameters.GravarLog(string.Format(
                        a.gv.꽃꼾(), zipFilePath, 
                        new FileInfo(zipFilePath).Length), 1, 0, SolutionCodes.None);

                    // Validation reads the file written to disk rather than the byte array, so
                    // what is checked is exactly what ZipFile will open.
                    if (!IsValidZipFile(zipFilePath))
                    {
                        oParameters.GravarLog(a.gv.꽃꼩(), 1, 0, SolutionCodes.None);
                        DeleteDirectory(sExtractedPath);
                        return string.Empty;
                    }

                    try
                    {
                        // Extracting into a subfolder keeps the ZIP and its contents apart. The
                        // caller relies on this layout, deleting the subfolder's parent to clean
                        // both.
                        string extractPath = Path.Combine(sExtractedPath, a.gv.꽃꼘());
                        Directory.CreateDirectory(extractPath);

                        // Any exception from extraction lands in the inner catch, which deletes
                        // the whole GUID folder and returns empty.
                        ZipFile.ExtractToDirectory(zipFilePath, extractPath);

                        // The archive is removed once extracted, so only XML files remain next to
                        // each other under extractPath.
                        File.Delete(zipFilePath);

                        oParameters.GravarLog(a.gv.꽃꽃() + extractPath + 
                        a.gv.꽃꼣() + sExtractedPath, 1, 0, SolutionCodes.None);

                        return extractPath;
                    }
                    catch (Exception ex)
                    {
                        oParameters.GravarLog(a.gv.꽃꼮() + ex.Message, 1, 0, SolutionCodes.None);
                        DeleteDirectory(sExtractedPath);
                        return string.Empty;
                    }
                }
                else
                {
                    oParameters.GravarLog(a.gv.꽃꾗(), 1, 0, SolutionCodes.None);
                }
            }
            catch (Exception ex)
            {
                oParameters.GravarLog(a.gv.꽃꽯() + ex.Message, 1, 0, SolutionCodes.None);
                if (!string.IsNullOrEmpty(sExtractedPath) && Directory.Exists(sExtractedPath))
                {
                    DeleteDirectory(sExtractedPath);
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Performs one HTTP request and returns the full body on status 200. It returns null for
        /// any other outcome, with each failure logged.
        /// </summary>
        private byte[] DownloadFile(string url, 꽷.ContaIntegracao castIDService)
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = a.gv.꽃꽻();
                request.Accept = a.gv.꽃꽥();
                request.UserAgent = global::꽫.꽫꽈.꽀();
                // HttpWebRequest.Timeout is in milliseconds, so the request waits up to 120
                // seconds for a response.
                request.Timeout = 120000;
                // Proxy settings come from static fields shared by the whole process. Credentials
                // are attached only when a user name is set.
                if (global::꽀.DadosProxyServico.UtilizaProxy)
                {
                    request.Proxy = new WebProxy(global::꽀.DadosProxyServico.EnderecoProxy, global::꽀.DadosProxyServico.Porta);
                    if (!string.IsNullOrEmpty(global::꽀.DadosProxyServico.Usuario))
                        request.Proxy.Credentials = new NetworkCredential(global::꽀.DadosProxyServico.Usuario, global::꽀.DadosProxyServico.Senha);
                }
                // The extra header value is formatted from the same account object that is passed
                // to the requests in RequestXml.
                request.Headers.Add(a.gv.꽗꽖(), string.Format(
                    a.gv.꽃꽸(), castIDService.꾈()));
                // GetResponse throws WebException for 4xx and 5xx statuses. The else branch
                // therefore only sees other non-200 success or redirect codes.
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        using (Stream responseStream = response.GetResponseStream())
                        {
                            using (MemoryStream memoryStream = new MemoryStream())
                            {
                                // The whole body is buffered in memory before it is returned, so
                                // archive size is limited by available memory.
                                responseStream.CopyTo(memoryStream);
                                byte[] fileBytes = memoryStream.ToArray();
                                oParameters.GravarLog(string.Format(
                                    a.gv.꽃꼚(), fileBytes.Length), 1, 0, SolutionCodes.None);
                                return fileBytes;
                            }
                        }
                    }
                    else
                    {
                        oParameters.GravarLog(string.Format(
                            a.gv.꽃꽹(), response.StatusCode), 1, 0, SolutionCodes.None);
                        return null;
                    }
                }
            }
            catch (WebException webEx)
            {
                oParameters.GravarLog(a.gv.꽃꽜() + webEx.Message, 1, 0, SolutionCodes.None);
                // When the server sent an error body, it is read and logged in full before null is
                // returned.
                if (webEx.Response != null)
                {
                    using (Stream responseStream = webEx.Response.GetResponseStream())
                    {
                        using (StreamReader streamReader = new StreamReader(responseStream))
                        {
                            string errorContent = streamReader.ReadToEnd();
                            oParameters.GravarLog(a.gv.꽃꽾() + errorContent, 1, 0, SolutionCodes.None);
                        }
                    }
                }
                return null;
            }
            catch (Exception ex)
            {
                oParameters.GravarLog(a.gv.꽃꾍() + ex.Message, 1, 0, SolutionCodes.None);
                return null;
            }
        }

        /// <summary>
        /// Cheap checks come first, followed by a real open of the archive. It returns false rather
        /// than throwing for every failure.
        /// </summary>
        private Boolean IsValidZipFile(string zipFilePath)
        {
            try
            {
                if (!File.Exists(zipFilePath))
                {
                    oParameters.GravarLog(a.gv.꽃꼳(), 1, 0, SolutionCodes.None);
                    return false;
                }

                FileInfo zipFileInfo = new FileInfo(zipFilePath);
                oParameters.GravarLog(string.Format(
                    a.gv.꽃꼙(), zipFileInfo.Length), 1, 0, SolutionCodes.None);

                // 22 bytes is the size of a ZIP end-of-central-directory record, the smallest
                // valid archive. Anything shorter cannot be opened.
                if (zipFileInfo.Length < 22)
                {
                    oParameters.GravarLog(a.gv.꽃꽡(), 1, 0, SolutionCodes.None);
                    return false;
                }

                using (FileStream zipStream = File.OpenRead(zipFilePath))
                {
                    byte[] header = new byte[4];
                    zipStream.Read(header, 0, 4);
                    // Only the first two of the four bytes read are compared, against the ZIP
                    // signature bytes 0x50 and 0x4B.
                    if (header[0] != 0x50 || header[1] != 0x4B)
                    {
                        oParameters.GravarLog(string.Format(
                            a.gv.꽃꽽(), header[0], header[1]), 1, 0, SolutionCodes.None);
                        return false;
                    }
                }

                // Opening the archive reads its central directory, so a truncated or corrupted
                // file throws here and is reported as invalid through the catch.
                using (ZipArchive archive = ZipFile.OpenRead(zipFilePath))
                {
                    int entryCount = archive.Entries.Count;
                    oParameters.GravarLog(string.Format(
                        a.gv.꽃꽘(), entryCount), 1, 0, SolutionCodes.None);

                    // At most three entries are logged. For example, an archive of 50 entries logs
                    // the count 50 and then three names with sizes.
                    foreach (ZipArchiveEntry entry in archive.Entries.Take(3))
                    {
                        oParameters.GravarLog(string.Format(
                            a.gv.꽃꼝(), entry.Name, entry.Length), 1, 0, SolutionCodes.None);
                    }

                    return true;
                }
            }
            catch (Exception ex)
            {
                oParameters.GravarLog(a.gv.꽃꽶() + ex.Message, 1, 0, SolutionCodes.None);
                return false;
            }
        }

        /// <summary>
        /// Looks for fileKey plus the a.gv.꾅꽢() extension in the given folder and saves its
        /// contents through SaveXml. It returns true only when the save succeeded, in which case
        /// the shared counters advance.
        /// </summary>
        private Boolean LoadXmlFromFile(string directoryPath, string fileKey, Int32 notaCodigo, Boolean isHint, ref Int64 totalCommits)
        {
            try
            {
                string fileName = fileKey + a.gv.꾅꽢();
                string xmlFilePath = Path.Combine(directoryPath, fileName);

                if (File.Exists(xmlFilePath))
                {
                    // The file is read as UTF-8 before being handed to the same SaveXml cleanup
                    // that request responses go through.
                    string fileContent = File.ReadAllText(xmlFilePath, System.Text.Encoding.UTF8);
                    if (SaveXml(notaCodigo, fileContent, isHint))
                    {
                        // Advances the queue id and commit count exactly as RequestXml does, so
                        // archive and request saves are counted the same way.
                        oLogEvents.DefinirIdFilaExecucao(oLogEvents.IdFilaExecucao() + 1);
                        totalCommits++;
                        return true;
                    }
                    else
                    {
                        oParameters.GravarLog(string.Format(
                            a.gv.꽃꽊(), fileKey, notaCodigo), 1, 0, SolutionCodes.None);
                    }
                }
                else
                {
                    // A missing hint file is expected and not logged. Only a missing main file is
                    // reported.
                    if (!isHint)
                    {
                        oParameters.GravarLog(a.gv.꽃꽲() + fileKey + a.gv.꽃꾇() + fileName, 
                        1, 0, SolutionCodes.None);
                    }
                }
            }
            catch (Exception ex)
            {
                oParameters.GravarLog(a.gv.꽃꽴() + fileKey + a.gv.꽷꼲() + ex.Message, 1, 0, 
                SolutionCodes.None);
            }

            return false;
        }

        /// <summary>
        /// Deletes a folder tree and logs the result. It never throws: errors are logged and one
        /// retry of the recursive delete is attempted.
        /// </summary>
        private void DeleteDirectory(string path)
        {
            try
            {
                if (!string.IsNullOrEmpty(path) && Directory.Exists(path))
                {
                    try
                    {
                        // Each file's attributes are reset to Normal before deletion, because
                        // Directory.Delete fails on read-only files. A failure here is logged and
                        // the recursive delete below still runs.
                        var files = Directory.GetFiles(path, a.gv.꽃꾕(), SearchOption.AllDirectories);
                        foreach (var file in files)
                        {
                            File.SetAttributes(file, FileAttributes.Normal);
                            File.Delete(file);
                        }
                    }
                    catch (Exception cleanEx)
                    {
                        oParameters.GravarLog(a.gv.꽃꽬() + cleanEx.Message, 1, 0, SolutionCodes.None);
                    }

                    Directory.Delete(path, true);
                    oParameters.GravarLog(a.gv.꽃꽕() + path, 1, 0, SolutionCodes.None);
                }
                else if (!string.IsNullOrEmpty(path))
                {
                    // A non-empty path that does not exist is only logged, so deleting twice is
                    // harmless.
                    oParameters.GravarLog(a.gv.꽃꼶() + path, 1, 0, SolutionCodes.None);
                }
            }
            catch (Exception ex)
            {
                oParameters.GravarLog(a.gv.꽃꼟() + path + a.gv.꽷꼲() + 
                ex.Message, 1, 0, SolutionCodes.None);
                // A single retry of the recursive delete follows the first failure. A second
                // failure is only logged, which can leave the folder on disk.
                try
                {
                    if (Directory.Exists(path))
                    {
                        Directory.Delete(path, true);
                        oParameters.GravarLog(a.gv.꽃꾒() + path, 1, 0, SolutionCodes.None);
                    }
                }
                catch (Exception retryEx)
                {
                    oParameters.GravarLog(a.gv.꽃꽞() + path + a.gv.꽷꼲() + 
                    retryEx.Message, 1, 0, SolutionCodes.None);
                }
            }
        }

        /// <summary>
        /// Requests one XML, saves it on HTTP OK, and reports failures through the result argument.
        /// It returns false only in the API group when a failed response has no readable error
        /// message; callers then stop their row loop. Every other path returns true.
        /// </summary>
        private Boolean RequestXml(string xmlContent, Int32 notaCodigo, Boolean isHint, 꽷.ContaIntegracao castIDService, ref Int64 totalCommits, 
            ref GeneralReturns result, ref 꽀.ResultadoOperacao requestResult)
        {
            // Called with the GET method, the account object and three a.gv.꽵() arguments. The
            // returned result replaces requestResult, which the caller sees through ref.
            requestResult = CallROrchestrator.꽀(
                xmlContent,
                global::꽀.RequisicaoRestServico.EMethod.GET, 
                castIDService, 
                a.gv.꽵(), 
                a.gv.꽵(),
                a.gv.꽵(), 
                a.gv.꼴꼾());

            if (requestResult.Sucesso())
            {
                꽀.RespostaRestServico response = (꽀.RespostaRestServico)requestResult.Dados();

                // In the API group, any status other than 200 or 404 triggers exactly one repeat
                // of the same call. Everything below uses only the repeat's response.
                if (oLogEvents.GrupoExecucao() == ExecutionGroup.API)
                {
                    if (response.GetStatusCode() != System.Net.HttpStatusCode.OK &&
                        response.GetStatusCode() != System.Net.HttpStatusCode.NotFound)
                    {
                        requestResult = CallROrchestrator.꽀(
                    xmlContent,
                    global::꽀.RequisicaoRestServico.EMethod.GET, 
                    castIDService, 
                    a.gv.꽵(), 
                    a.gv.꽵(),
                    a.gv.꽵(), 
                    a.gv.꼴꼾());

                        response = (꽀.RespostaRestServico)requestResult.Dados();
                    }
                }

                if (response.GetStatusCode() == HttpStatusCode.OK)
                {
                    // A failed save sets Error but still returns true, so the caller moves on to
                    // the hint or the next row.
                    if (!SaveXml(notaCodigo, response.GetConteudo(), isHint))
                    {
                        result = GeneralReturns.Error;
                    }
                    else
                    {
                        oLogEvents.DefinirIdFilaExecucao(oLogEvents.IdFilaExecucao() + 1);
                        totalCommits++;
                    }
                }
                else
                {
                    if (oLogEvents.GrupoExecucao() == ExecutionGroup.API)
                    {
                        // A 404 in the API group marks the run as Error but returns true, so the
                        // row loop keeps going.
                        if (response.GetStatusCode() == System.Net.HttpStatusCode.NotFound)
                        {
                            result = GeneralReturns.Error;
                            return true;
                        }

                        bool bXmlErrorMessageRead = false;
                        bool bXmlSuccessMessageRead = false;

                        // Two flags drive the outcome. bXmlSuccessMessageRead means no
                        // ServiceError code was found; bXmlErrorMessageRead means no usable error
                        // message was found, which leads to the warning and a false return.
                        string xmlResponseContent = response.GetConteudo();
                        if (!string.IsNullOrEmpty(xmlResponseContent))
                        {
                            try
                            {
                                // A ServiceError with a non-empty Code leaves both flags false.
                                // Result becomes Error, but no warning is added and the method
                                // returns true.
                                var serializer = new XmlSerializer(typeof(꾈.ServiceError));
                                using (var reader = new System.IO.StringReader(xmlResponseContent))
                                {
                                    var faultResponse = (꾈.ServiceError)serializer.Deserialize(reader);
                                    if (String.IsNullOrEmpty(faultResponse.Code))
                                    {
                                        bXmlSuccessMessageRead = true;
                                    }
                                }
                            }
                            catch
                            {
                                // Text that cannot be read as a ServiceError is treated like one
                                // without a code and goes on to the error-message checks.
                                bXmlSuccessMessageRead = true;
                            }

                            if (bXmlSuccessMessageRead)
                            {
                                // XML element names are case-sensitive, so after lowercasing, the
                                // ErrorResponse and ErrorDetail types are matched against
                                // lowercase element names only.
                                xmlResponseContent = xmlResponseContent.ToLower();
                                try
                                {
                                    try
                                    {
                                        var serializer = new XmlSerializer(typeof(꾈.ErrorResponse));
                                        using (var reader = new System.IO.StringReader(xmlResponseContent))
                                        {
                                            var faultResponse = (꾈.ErrorResponse)serializer.Deserialize(reader);
                                            // A missing Error element makes faultResponse.Error
                                            // null. The resulting NullReferenceException is caught
                                            // like a parse failure, and the ErrorDetail form is
                                            // tried next.
                                            if (String.IsNullOrEmpty(faultResponse.Error.Message))
                                            {
                                                bXmlErrorMessageRead = true;
                                            }
                                        }
                                    }
                                    catch
                                    {
                                        var serializer = new XmlSerializer(typeof(꾈.ErrorDetail));
                                        using (var reader = new System.IO.StringReader(xmlResponseContent))
                                        {
                                            var faultResponse = (꾈.ErrorDetail)serializer.Deserialize(reader);
                                            if (String.IsNullOrEmpty(faultResponse.Message))
                                            {
                                                bXmlErrorMessageRead = true;
                                            }
                                        }
                                    }
                                }
                                catch
                                {
                                    // If neither error form can be read, the response counts as
                                    // having no readable message.
                                    bXmlErrorMessageRead = true;
                                }
                            }
                        }
                        else
                        {
                            // An empty body also counts as having no readable message, so it leads
                            // to the proxy warning and a false return.
                            bXmlErrorMessageRead = true;
                        }

                        // From here on, every non-OK, non-404 API response leaves the run as
                        // Error, whatever was parsed.
                        result = GeneralReturns.Error;

                        if (bXmlErrorMessageRead)
                        {
                            // The warning is stored through oImportLog under the destination type
                            // from oLogEvents, and the false return makes the caller break its
                            // loop.
                            oImportLog.InserirAviso(oLogEvents.TipoDestino(), WarningType.ProxyError, false, 
                                a.gv.꽃꼧(), false); 

                            return false;
                        }
                    }

                    // Outside the API group, only a 404 sets Error. Any other non-OK status leaves
                    // result unchanged and returns true.
                    if (oLogEvents.GrupoExecucao() == ExecutionGroup.OnvioInvoice)
                    {
                        if (response.GetStatusCode() == System.Net.HttpStatusCode.NotFound)
                        {
                            result = GeneralReturns.Error;
                        }
                    }
                }
            }
            else
            {
                // An unsuccessful orchestrator call sets Error but returns true, so it never stops
                // the loop by itself.
                result = GeneralReturns.Error;
            }

            return true;
        }

        /// <summary>
        /// Builds an update for either the main or the hint columns, cleans and normalises the XML,
        /// and stores it as UTF-8 bytes. It returns false after logging any failure except
        /// concurrency errors, which are rethrown.
        /// </summary>
        private Boolean SaveXml(Int32 notaCodigo, string xmlContent, Boolean isHint)
        {
            StringBuilder sbQuery = new StringBuilder();
            Boolean bIResult;
            string xmlTag = a.gv.꽃꽝();
            string csfTag = a.gv.꽃꾐();
            string idTag = a.gv.꽃꼜();

            bIResult = false;

            // A hint save swaps all three column names, so the main and hint XML are written to
            // separate columns of the same row.
            if (isHint == true)
            {
                xmlTag = a.gv.꽃꽠();
                csfTag = a.gv.꽃꼽();
                idTag = a.gv.꽃꼡();
            }

            try
            {
                sbQuery.Length = 0;            
                sbQuery.Append(a.gv.꼨꽊() + xmlTag + a.gv.꽃꼯());
                // The date column is set to today, formatted with a.gv.꼻꽕(), inside the command
                // text itself rather than as a bound argument.
                sbQuery.Append(a.gv.꽃꼿() + csfTag + a.gv.꽃꽔() + idTag +
                    a.gv.꽃꽉() + DateTime.Today.ToString(a.gv.꼻꽕()) + 
                a.gv.꽰꽊());

                // The extra clause is added only for hint saves while the static online mode is
                // on.
                if (global::꽀.EventLogServico.ModoOnline && isHint)
                {                                    
                    sbQuery.Append(a.gv.꽃꼷());
                }

                // The note code ends the command text, and the same code is also bound as the
                // first argument below.
                sbQuery.Append(a.gv.꽃꼼() + notaCodigo.ToString());

                ODBCManager oODInsert = new ODBCManager()
                {
                    CommandModel = sbQuery.ToString()
                };

                // Removes the span from the last occurrence of the start marker through the end of
                // the next end marker. For example, a start at index 10 and an end marker of
                // length 4 found at 30 give end 34, and 24 characters are removed.
                int start = xmlContent.LastIndexOf(a.gv.꽃꽚());
                if (start >= 0)
                {
                    // If no end marker follows, IndexOf returns -1 and end becomes the marker
                    // length minus 1. That is usually below start, so Remove throws and the catch
                    // returns false without writing.
                    int end = xmlContent.IndexOf(a.gv.꽃꼪(), start) + a.gv.꽃꼪().Length;
                    xmlContent = xmlContent.Remove(start, end - start);
                }

                // The compiled class-level regex removes every match before parsing.
                xmlContent = XmlCleanupRegex.Replace(xmlContent, string.Empty);
                // Parsing and re-serialising without formatting strips indentation. Text that is
                // not well-formed XML throws here and is caught, so nothing is written.
                xmlContent = System.Xml.Linq.XDocument.Parse(xmlContent).ToString(System.Xml.Linq.SaveOptions.DisableFormatting);

                oODInsert.AddArgumentsValue(a.gv.꼠(), notaCodigo);
                // The XML is bound as UTF-8 bytes rather than as a string parameter.
                oODInsert.AddArgumentsValue(a.gv.꼴꼲(), 
                System.Text.Encoding.UTF8.GetBytes(xmlContent));                

                mcDB.ExecuteCommand(oODInsert, false);

                bIResult = true;
            }
            catch (DBConcurrencyException)
            {
                // A new DBConcurrencyException is thrown so the callers' row loops can abort. The
                // original exception's message is not carried over.
                throw new DBConcurrencyException();
            }
            catch (Exception cEx)
            {
                oParameters.GravarLog(
                    a.gv.꽃꽓() + notaCodigo.ToString() + 
                    a.gv.꽃꽨() + xmlTag + a.gv.꽷꼲() + cEx.Message, 
                    1, 0, SolutionCodes.None);
            }

            return bIResult;
        }

        /// <summary>
        /// Returns the first column of the first row from a fixed query. An empty result makes
        /// Rows[0] throw instead of returning null.
        /// </summary>
        public Object LoadMulticastParameters()
        {
            Object oRetorno = null;

            StringBuilder sbQuery = new StringBuilder();
            sbQuery.Append(a.gv.꽃꽅());

            ODBCManager oODSelect = new ODBCManager()
            {
                CommandModel = sbQuery.ToString(),
                TableName = a.gv.꽃꽧()
            };

            using (DataTable dtSelect = mcDB.GetDataTable(oODSelect, false))
            {
                oRetorno = dtSelect.Rows[0][0];
            }

            return oRetorno;
        }

        /// <summary>
        /// Stamps today's date into a fixed column for one note code, in either the default table
        /// or the alternate one. It returns false after logging a failure, and rethrows concurrency
        /// errors like SaveXml.
        /// </summary>
        private Boolean UpdateNotaStatus(Int32 notaCodigo, Boolean useAlternateTable)
        {
            StringBuilder sbQuery = new StringBuilder();
            Boolean bIResult;
            string tableName = a.gv.꽳();
            string columnName = a.gv.꽃꼜();

            bIResult = false;

            try
            {
                // The only caller in this class passes true, so the alternate table a.gv.꼛() is
                // the one updated.
                if (useAlternateTable == true)
                {
                    tableName = a.gv.꼛();
                }

                sbQuery.Length = 0;
                // The table, column, date and note code are all concatenated into the command
                // text, and no arguments are bound.
                sbQuery.Append(a.gv.꽃꾁() + tableName + a.gv.꽃꼭() + columnName + a.gv.꽃꽉() + DateTime.Today.ToString(a.gv.꼻꽕()) + 
                    a.gv.꽷꽻() + notaCodigo.ToString());

                ODBCManager oODUpdate = new ODBCManager()
                {
                    CommandModel = sbQuery.ToString()
                };

                mcDB.ExecuteCommand(oODUpdate, false);

                bIResult = true;
            }
            catch (DBConcurrencyException)
            {
                throw new DBConcurrencyException();
            }
            catch (Exception cEx)
            {
                oParameters.GravarLog(
                    a.gv.꽃꼛() + notaCodigo.ToString() +                    
                    a.gv.꽃꼸() + cEx.Message, 
                    1, 0, SolutionCodes.None);
            }

            return bIResult;
        }

        /// <summary>
        /// Starts one task per slice, up to four, each calling ExecuteXmlImport with its slice
        /// number on this same instance. It waits for all of them and returns Error if any slice
        /// returned Error.
        /// </summary>
        public GeneralReturns MultiThreadRun()
        {
            // The anonymous object gives every task the same instance and one result slot each.
            // Each task writes only its own index, so no slot is written twice.
            var threadData = new
            {
                NewParent = this, 
                MultiThreadIResult = new GeneralReturns[4] 
            };

            var IResult = GeneralReturns.Success;
            List<Task> lstTask = new List<Task>(); 

            // TentativasGlobais sets the task count. For example, a value of 2 starts slices 1 and
            // 2, covering rows 0 to 1999 of each task's own query.
            if (oLogEvents.TentativasGlobais() >= 1)
            {
                var oTask1 = Task.Run(() =>
                {
                    threadData.NewParent.oParameters.GravarLog(a.gv.꽾꽃(), 1, 0, SolutionCodes.None);
                    threadData.MultiThreadIResult[0] = threadData.NewParent.ExecuteXmlImport(1);
                    threadData.NewParent.oParameters.GravarLog(a.gv.꽾꽦(), 1, 0, SolutionCodes.None);
                }
                );
                
                lstTask.Add(oTask1); 
            }

            if (oLogEvents.TentativasGlobais() >= 2)
            {
                var oTask2 = Task.Run(() =>
                {                   
                    threadData.NewParent.oParameters.GravarLog(a.gv.꽾꽎(), 1, 0, SolutionCodes.None);
                    threadData.MultiThreadIResult[1] = threadData.NewParent.ExecuteXmlImport(2);
                    threadData.NewParent.oParameters.GravarLog(a.gv.꽾꽼(), 1, 0, SolutionCodes.None);
                }
                );
                
                lstTask.Add(oTask2);
            }

            if (oLogEvents.TentativasGlobais() >= 3)
            {
                var oTask3 = Task.Run(() =>
                {                     
                    threadData.NewParent.oParameters.GravarLog(a.gv.꽾꽵(), 1, 0, SolutionCodes.None);
                    threadData.MultiThreadIResult[2] = threadData.NewParent.ExecuteXmlImport(3);
                    threadData.NewParent.oParameters.GravarLog(a.gv.꽾꼹(), 1, 0, SolutionCodes.None);
                }
                );
                
                lstTask.Add(oTask3);
            }

            // The fourth task starts only when the value is exactly 4. A value of 5 starts tasks 1
            // to 3 only.
            if (oLogEvents.TentativasGlobais() == 4)
            {
                var oTask4 = Task.Run(() =>
                {                    
                    threadData.NewParent.oParameters.GravarLog(a.gv.꽾꼺(), 1, 0, SolutionCodes.None);
                    threadData.MultiThreadIResult[3] = threadData.NewParent.ExecuteXmlImport(4);
                    threadData.NewParent.oParameters.GravarLog(a.gv.꽾꼥(), 1, 0, SolutionCodes.None);
                }
                );
                
                lstTask.Add(oTask4);
            }

            // If a task throws outside its row loop, for example from the select, Task.WaitAll
            // throws an AggregateException and the method exits without returning a status.
            Task.WaitAll(lstTask.ToArray());

            oParameters.GravarLog(a.gv.꽃꾆() + oLogEvents.IdGrupoExecucao().ToString() + 
            a.gv.꽃꽁(), 1, 0, SolutionCodes.None);
            // The attempt count is written back only after all tasks have finished.
            oLogEvents.DefinirTentativas(oLogEvents.TentativasGlobais());

            // Only Error changes the outcome. For example, slots {Success, AbortRequest} return
            // Success, and {Success, Error} return Error. Slots of tasks that were not started
            // keep default(GeneralReturns).
            foreach (GeneralReturns iResultItem in threadData.MultiThreadIResult)
            {
                if (iResultItem == GeneralReturns.Error)
                {
                    IResult = GeneralReturns.Error;
                    break;
                }
            }

            return IResult;
        }

        /// <summary>
        /// Same per-row logic as ExecuteXmlImport, restricted to one 1000-row slice chosen by
        /// vParameter. Slice 1 covers indexes 0 to 999, slice 2 covers 1000 to 1999, and so on.
        /// </summary>
        public GeneralReturns ExecuteXmlImport(Int32 vParameter)
        {
            Int32 viCodigoNota;
            Boolean vbACBr;
            GeneralReturns IResult;
            
            StringBuilder sbQuery = new StringBuilder();
            
            String xmlString;
            String xmlHint;
            
            Int64 iTotalCommits = 0;

            꽀.ResultadoOperacao oCastIDResult;
            꽷.ContaIntegracao oCastIDService;

            IResult = GeneralReturns.Success;
            
            sbQuery.Length = 0;
            sbQuery.Append(a.gv.꽃꼲());
            sbQuery.Append(a.gv.꽃꽿());
            sbQuery.Append(a.gv.꽃꾉());
            
            if (((꽀.DadosAcaoServico)oParCastIDService).Tabela().Grupo() == ExecutionGroup.API)
            {
                sbQuery.Append(a.gv.꽃꽄());
            }
            
            꽀.DadosColunaServico viUseDatabase = ((꽀.DadosAcaoServico)oParCastIDService).Tabela().ColunaFiltro();
            
            if (viUseDatabase != null)
            {
                sbQuery.Append(a.gv.꽪꼬() + viUseDatabase.NomeColuna() + a.gv.꾐꽖());                
            }

            // One extra fragment is appended after the optional filter clause. Only the sliced
            // variant adds it.
            sbQuery.Append(a.gv.꽃꽳());

            ODBCManager oODSelect = new ODBCManager()
            {
                CommandModel = sbQuery.ToString(),
                TableName = a.gv.꽃꼵() + vParameter.ToString()
            };
            
            oODSelect.AddArgumentsValue(a.gv.꽃꾐(), 0);

            if (viUseDatabase != null)
            {
                oODSelect.AddArgumentsValue(viUseDatabase.NomeColuna(), viUseDatabase.ValorPadrao());                
            }

            // Every task runs its own select and its own Processo call. The row order in each
            // result decides which rows fall into a slice.
            using (DataTable dtSelect = mcDB.GetDataTable(oODSelect, false))
            {
                oCastIDResult = CallROrchestrator.Processo();

                if (!oCastIDResult.Sucesso())
                {
                    IResult = ConversorGeneralReturns.꽀(oCastIDResult.Codigo(), GeneralReturns.Error);
                    return IResult;
                }

                oCastIDService = (꽷.ContaIntegracao)oCastIDResult.Dados();

                oParameters.GravarLog(a.gv.꽃꽛() + vParameter.ToString(), 1, 0, SolutionCodes.None);

                if (oLogEvents.GrupoExecucao() == ExecutionGroup.API)
                {
                    oImportLog.RemoverAvisoProxy();
                }

                // For example, vParameter 3 gives startIndex 2000 and stopIndex 3000. With 2500
                // rows returned, the loop below handles indexes 2000 to 2499.
                int startIndex = (vParameter - 1) * 1000;
                int stopIndex = startIndex + 1000;

                oParameters.GravarLog(a.gv.꽃꽑() + vParameter.ToString() + 
                a.gv.꽃꽂() + startIndex.ToString() + 
                a.gv.꽃꾄() + stopIndex.ToString() + 
                a.gv.꽃꼬() + dtSelect.Rows.Count.ToString(), 1, 0, SolutionCodes.None);

                // The loop stops at whichever comes first, the slice end or the row count. A slice
                // that starts past the row count processes nothing.
                for (int i = startIndex; i < stopIndex && i < dtSelect.Rows.Count; i++)
                {
                    try
                    {
                        DataRow oRow = dtSelect.Rows[i];
                        viCodigoNota = Convert.ToInt32(oRow[a.gv.꼠()]);
                        vbACBr = Convert.ToBoolean(oRow[a.gv.꽃꼰()]);
                        Int32 vIdBatch = Convert.ToInt32(oRow[a.gv.꽷()]);

                        if (!vbACBr)
                        {
                            xmlString = oRow[a.gv.꽃꾃()].ToString();
                            xmlHint = oRow[a.gv.꽃꽩()].ToString();

                            if (!RequestXml(xmlString, viCodigoNota, false, oCastIDService, ref iTotalCommits, ref IResult, 
                                ref oCastIDResult))
                                break;

                            if (oLogEvents.Parado())
                                break;

                            if (xmlHint.Trim() != a.gv.꽵())
                            {
                                if (!RequestXml(xmlHint, viCodigoNota, true, oCastIDService, ref iTotalCommits, ref IResult,
                                    ref oCastIDResult))
                                    break;                                               

                                if (oLogEvents.Parado())
                                    break;
                            }
                        }
                        else
                        {
                            xmlString = oRow[a.gv.꽃꼠()].ToString();

                            if (!RequestXml(xmlString, viCodigoNota, false, oCastIDService, ref iTotalCommits, ref IResult,
                                ref oCastIDResult))
                                break;

                            if (oLogEvents.Parado())
                                break;
                        }

                        if (oLogEvents.GrupoExecucao() == ExecutionGroup.OnvioInvoice)
                        {
                            if (((꽀.DadosAcaoServico)oParCastIDService).Tabela().Tabela() == TransferTables.ImportacaoBoxe)
                            {
                                if (IResult == GeneralReturns.Error)
                                {
                                    if (vIdBatch == 0)
                                    {
                                        // Same rule as the single-pass import: IResult persists
                                        // across this slice's rows, so after one failure every
                                        // later row with batch id 0 is stamped.
                                        UpdateNotaStatus(viCodigoNota, true);
                                    }                                        
                                }
                            }
                        }
                    }
                    catch (DBConcurrencyException cEx)
                    {
                        oParameters.GravarLog(a.gv.꽃꽍() + cEx.Message, 1, 0, SolutionCodes.None);
                        IResult = GeneralReturns.AbortRequest;
                        break;
                    }
                    catch (Exception cEx)
                    {
                        oParameters.GravarLog(a.gv.꽃꼴() + cEx.Message, 1, 0, SolutionCodes.None);
                        // As in the single-pass import, the code read here comes from the last
                        // request result stored through RequestXml's ref argument.
                        if ((int)oCastIDResult.Codigo() == -123)
                        {
                            IResult = GeneralReturns.AbortRequestDontVerifyRetry;
                        }
                        else
                        {
                            IResult = GeneralReturns.Error;
                        }
                    }
                }

                // The commit total logged here covers only this slice and is tagged with its
                // number.
                oParameters.GravarLog(a.gv.꽃꽗() + iTotalCommits.ToString() + 
                a.gv.꽃꽭() + vParameter.ToString(), 1, 0, SolutionCodes.None);
            }

            return IResult;
        }
        
        /// <summary>
        /// The pattern is built from three a.gv fragments, and the middle one is escaped so its
        /// characters match literally. The regex is compiled once per type and shared by every
        /// SaveXml call, including concurrent ones, which Regex instances support.
        /// </summary>
        private static readonly System.Text.RegularExpressions.Regex 
        XmlCleanupRegex = new System.Text.RegularExpressions.Regex(
            a.gv.꽃꽱() + System.Text.RegularExpressions.Regex.Escape(
        a.gv.꽃꾖()) + a.gv.꾈꼳(),
            System.Text.RegularExpressions.RegexOptions.Compiled
        );
    }
}
