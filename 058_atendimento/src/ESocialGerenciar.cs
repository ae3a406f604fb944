/*
 * Runs one processing cycle over the employers that have pending eSocial batches. gerenciar first
 * checks that the employer query returns rows, raises both Sybase connections to Serializable,
 * loads the XML path and disk settings, and records an action row; the highest action code then
 * becomes the cycle number in the log. Each employer is loaded with its certificate and list of
 * centralized companies under ReadUncommitted and passed to ESocialControleLote, and the stop flag
 * is checked after each one. Finally blocks delete the temporary certificate directory outside A3
 * mode, mark the action concluded and return both connections to ReadUncommitted.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.Contracts;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security.Cryptography.X509Certificates;
using atendimento.Enums;
using ConexoesDBODBC;
using Criptografia;

namespace atendimento
{
    /// <summary>
    /// Holds the two connections, the shared parameters and the thread whose stop flag can end the
    /// employer loop; gerenciar drives one whole cycle with them.
    /// </summary>
    public class ESocialGerenciar
    {
        /// <summary>
        /// Receives the isolation changes in alteraIsolationLevel and is the connection both
        /// GravaLog and ESocialLog write to once gerenciar wires them up.
        /// </summary>
        public MultiConexaoSybase iConexaoLOG { get; set; }
        /// <summary>
        /// Runs the employer, certificate and action queries and the action transactions, and gets
        /// its own isolation changes.
        /// </summary>
        public MultiConexaoSybase iConexaoESocial { get; set; }
        public ESocialParametros ieSocialParametros { get; set; }
        /// <summary>
        /// Table, group and connection are assigned at the start of gerenciar, before any method
        /// here calls gravarLog.
        /// </summary>
        public GravaLog iGravaLog = new GravaLog();
        public ESocialThread iESocialThread { get; set; }
        ESocialSQL eSocialSQL = new ESocialSQL();
        /// <summary>
        /// Only configured inside gerenciar after the action row exists; carregarDadosEmpresas and
        /// carregarDadosCertificado log through it, so they must run after that setup.
        /// </summary>
        public ESocialLog eSocialLog = new ESocialLog();
        /// <summary>
        /// Only stores references; no query runs until gerenciar is called.
        /// </summary>
        public ESocialGerenciar(MultiConexaoSybase aConexaoESocial, MultiConexaoSybase aConexaoLOG, ESocialParametros aeSocialParametros, ESocialThread aeSocialThread)
        {
            iConexaoESocial = aConexaoESocial;
            iConexaoLOG = aConexaoLOG;
            ieSocialParametros = aeSocialParametros;
            iESocialThread = aeSocialThread;
        }

        public void gerenciar()
        {
            // A positive employer code means A3 mode, which skips the temporary directory here and
            // makes ESocialLog also write to the RichTextBox.
            bool ibA3 = ieSocialParametros.iiEmpresaA3 > 0;
            iGravaLog.iiTabela = ieSocialParametros.iiCodigoTabela;
            iGravaLog.iiGrupo = ieSocialParametros.iiCodigoGrupo;
            iGravaLog.iConexao = iConexaoLOG;
            // Uses the same employer query as carregarDadosEmpresas; no rows or a failed query
            // (logged, false) skips the whole cycle, including the isolation changes.
            if (existeLotesProcessar())
            {
                try
                {
                    // Both connections move to Serializable before the action row is written; the
                    // outer finally puts them back even when a later step throws.
                    alteraIsolationLevel(Enums.SybaseIsolationLevel.Serializable);
                    alteraIsolationLevelConexaoESocial(Enums.SybaseIsolationLevel.Serializable);
                    // May fill the static XML path and minimum disk space and updates
                    // ibEspacoDiscoDisponivel; its outcome is not checked here.
                    setCaminhoXML();
                    // The cycle continues only on a true result; a failed insert or commit returns
                    // false and leaves just the isolation reset to run.
                    if (inserirAcaoESocial())
                    {
                        try
                        {
                            // Read after the insert was committed; on any failure
                            // getCodigoAcaoESocial returns 0, and a code above Int32.MaxValue
                            // would make Convert.ToInt32 throw.
                            iGravaLog.ilCodigoAcao = getCodigoAcaoESocial();
                            eSocialLog.iConexao = iConexaoLOG;
                            eSocialLog.iCicloThread = Convert.ToInt32(iGravaLog.ilCodigoAcao);
                            eSocialLog.iGravaLog = iGravaLog;
                            eSocialLog.ibA3 = ibA3;
                            eSocialLog.iRTBLogA3 = ieSocialParametros.iRTBLogA3;
                            // Called only once eSocialLog has its connection, cycle, GravaLog and
                            // A3 settings, since that instance is passed in.
                            ESocialDadosProxy.carregarDados(ibA3, this.iConexaoLOG, this.eSocialLog);
                            eSocialLog.inserirLog("Inicio processo de gerenciamento de dados do eSocial. Ação: " 
                                + eSocialLog.iCicloThread.ToString() + ".");
                            // Outside A3 mode the directory that receives the type 1 certificate
                            // files is created before any employer is loaded.
                            if (!ibA3)
                            {
                                criarDiretorioTemporario();
                            }
                            // Switches to ReadUncommitted for the read and back to Serializable
                            // before returning.
                            List<ESocialDadosEmpresas> lstEmpresas = carregarDadosEmpresas(ieSocialParametros.iiTipoWebService);
                            foreach (ESocialDadosEmpresas loEmpresa in lstEmpresas)
                            {
                                try
                                {
                                    this.eSocialLog.inserirLog("Inicio do processo de lotes da empresa " + loEmpresa.codigoEmpresa.ToString() + ".", true);
                                    // The instance is not used after construction; any exception
                                    // from it is logged twice, the short form also to the agent
                                    // log and message, the stack trace only to the database log.
                                    ESocialControleLote controleLote = new ESocialControleLote(this.iConexaoESocial, ieSocialParametros
                                        , this.iESocialThread, loEmpresa, eSocialLog);
                                }
                                catch (Exception e)
                                {
                                    this.eSocialLog.inserirLog("Erro ao processar lotes da empresa " + loEmpresa.codigoEmpresa.ToString()
                                       + ": " + e.Message + ".", true);
                                    this.eSocialLog.inserirLog("Erro ao processar lotes da empresa " + loEmpresa.codigoEmpresa.ToString()
                                       + ": " + e.Message + ". ESocial ST: " + e.StackTrace.ToString(), false);
                                }

                                try
                                {
                                    // The stop flag comes from the thread argument when
                                    // iiEmpresaA3 is 0 and from the parameters otherwise; not
                                    // stopped moves to the next employer, stopped ends the loop.
                                    if ((ieSocialParametros.iiEmpresaA3 == 0 && !this.iESocialThread.iArgumento.ibParar)
                                            || (ieSocialParametros.iiEmpresaA3 != 0 && !ieSocialParametros.ibParar))
                                    {
                                        continue;
                                    }

                                    break;                                  
                                }
                                catch (Exception ex)
                                {
                                    // If even reading the flag throws, for example with a null
                                    // iArgumento, the loop ends instead of continuing blindly.
                                    this.eSocialLog.inserirLog("Exceção ao parar processamento de lotes da empresa " + loEmpresa.codigoEmpresa.ToString()
                                       + ": " + ex.Message + ". ESocial ST: " + ex.StackTrace.ToString(), false);
                                    break;
                                }
                                finally
                                {
                                    // Runs on both continue and break, so each employer's
                                    // certificate resources are released before the next one
                                    // starts.
                                    if (loEmpresa.dadosCertificado.certificado != null)
                                        loEmpresa.dadosCertificado.certificado.Reset();
                                }
                            }
                        }
                        finally
                        {
                            // Runs even when loading employers or the loop throws, deleting the
                            // directory together with every certificate file written in it.
                            if (!ibA3)
                            {
                                deletarDiretorioTemporario();
                            }
                            // The action is concluded before the final log line, which still
                            // carries the cycle number.
                            concluirAcaoESocial();
                            this.eSocialLog.inserirLog("Fim processo de gerenciamento de dados do eSocial. Ação: " 
                                + eSocialLog.iCicloThread.ToString() + ".", true);
                        }
                    }
                }
                finally
                {
                    // Restored in the reverse order of the Serializable change.
                    alteraIsolationLevelConexaoESocial(Enums.SybaseIsolationLevel.ReadUncommitted);
                    alteraIsolationLevel(Enums.SybaseIsolationLevel.ReadUncommitted);
                }
            }
        }

        /// <summary>
        /// Returns the CODI_EMP_CENTRALIZADA value of each row, an empty list when none match;
        /// query errors propagate to the per-row catch in carregarDadosEmpresas.
        /// </summary>
        List<int> carregarListaEmpresasCentralizadas(int aiCodigoEmpresa)
        {
            string sql = "";
            List<int> maiCodigosEmpresas = new List<int>();
            sql = eSocialSQL.getSQLListaEmpresasCentralizadas(aiCodigoEmpresa);
            using (DataTable dtEmpresas = iConexaoESocial.getDadosSelect(sql, "LISTA_EMPRESAS_CENTRALIZADAS"
                + ieSocialParametros.iiTipoWebService.ToString()))
            {
                foreach (DataRow drEmpresas in dtEmpresas.Rows)
                {
                    maiCodigosEmpresas.Add(Convert.ToInt32(drEmpresas["CODI_EMP_CENTRALIZADA"]));
                }
            }
            return maiCodigosEmpresas;
        }

        /// <summary>
        /// Reads employers under ReadUncommitted and skips those with an expired certificate; for
        /// the rest it runs two more queries each (certificate, centralized list). A row that fails
        /// is logged and skipped while the others continue.
        /// </summary>
        List<ESocialDadosEmpresas> carregarDadosEmpresas(int aiTipoWebService)
        {
            string sql = ""; int codigoEmpresa = 0; bool certificadoVencido = false;
            List<ESocialDadosEmpresas> lstEmpresa = new List<ESocialDadosEmpresas>();
            try
            {
                alteraIsolationLevel(Enums.SybaseIsolationLevel.ReadUncommitted);
                alteraIsolationLevelConexaoESocial(Enums.SybaseIsolationLevel.ReadUncommitted);
                sql = eSocialSQL.getSQLListaEmpresas(ieSocialParametros.iiTipoWebService, ieSocialParametros.iiEmpresaA3);
                using (DataTable dt = iConexaoESocial.getDadosSelect(sql, "EMPRESAS" + ieSocialParametros.iiTipoWebService.ToString()))
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        // Reset per row so a row whose CODI_EMP cannot be converted is logged as
                        // employer 0 instead of the previous row's code.
                        codigoEmpresa = 0;
                        certificadoVencido = false;
                        try
                        {
                            codigoEmpresa = Convert.ToInt32(dr["CODI_EMP"]);
                            // Only the value 1 counts as expired; any other number lets the
                            // employer through.
                            certificadoVencido = (Convert.ToInt32(dr["CERTIFICADO_VENCIDO"]) == 1);

                            if (!certificadoVencido)
                            {
                                // Initializers run in order, so the certificate is loaded before
                                // EMPRESA_CENTRALIZADORA and the centralized list are read.
                                lstEmpresa.Add(new ESocialDadosEmpresas()
                                {
                                    codigoEmpresa = codigoEmpresa,
                                    tipoInscricaoEmpregador = Convert.ToInt32(dr["TIPO_INSCRICAO_EMPREGADOR"]),
                                    inscricaoEmpregador = dr["INSCRICAO_EMPREGADOR"].ToString(),
                                    dadosCertificado = carregarDadosCertificado(codigoEmpresa),
                                    codigoEmpresaCentralizadora = Convert.ToInt32(dr["EMPRESA_CENTRALIZADORA"]),
                                    listaEmpresasCentralizadas = carregarListaEmpresasCentralizadas(codigoEmpresa),
                                    habilitarImportacaoESocial = Convert.ToInt32(dr["HABILITAR_IMPORTACAO_DADOS_ESOCIAL"])
                                });
                            }
                            else
                            {
                                eSocialLog.inserirLog("Os eventos da empresa " + codigoEmpresa.ToString()
                                    + " não serão processados, pois o certificado está vencido.", true);
                            }


                        }
                        catch (Exception e)
                        {
                            eSocialLog.inserirLog("Erro ao buscar dados da empresa " + codigoEmpresa.ToString()
                                + ": " + e.Message + ". ESocial ST: " + e.StackTrace.ToString(), true);
                        }

                    }
                }
            }
            catch (Exception e)
            {
                eSocialLog.inserirLog("Erro ao executar SQL de busca dos dados das empresas: " + e.Message
                     + ". ESocial ST: " + e.StackTrace.ToString(), true);
                // Returns whatever employers were collected before the query or row loop failed,
                // possibly none.
                return lstEmpresa;
            }
            finally
            {
                // Also runs after the early return above, so callers are back at Serializable
                // either way.
                alteraIsolationLevel(Enums.SybaseIsolationLevel.Serializable);
                alteraIsolationLevelConexaoESocial(Enums.SybaseIsolationLevel.Serializable);
            }
            return lstEmpresa;
        }

        /// <summary>
        /// Builds the certificate data from the query rows; with no rows an empty object comes
        /// back, and with several rows the last row's values win. Type 1 writes the stored bytes to
        /// a temporary file and loads them with the decrypted password; other types look the
        /// certificate up by name in the user store.
        /// </summary>
        ESocialDadosCertificado carregarDadosCertificado(int aiEmpresa)
        {
            ESocialDadosCertificado loEmpresaCertificado = new ESocialDadosCertificado();

            string sql = eSocialSQL.getSQLSelectDadosCertificado(aiEmpresa);

            using (DataTable dt = iConexaoESocial.getDadosSelect(sql, "DADOS_CERTIFICADO"
                + ieSocialParametros.iiTipoWebService.ToString()))
            {
                foreach (DataRow dr in dt.Rows)
                {

                    loEmpresaCertificado.tipoCertificadoDigital = Convert.ToInt32(dr["TIPO_CERTIFICADO"]);
                    loEmpresaCertificado.tipoInscricaoTransmissor = Convert.ToInt32(dr["TIPO_INSCRICAO_TRANSMISSOR"]);
                    loEmpresaCertificado.inscricaoTransmissor = dr["INSCRICAO_TRANSMISSOR"].ToString();

                    if (loEmpresaCertificado.tipoCertificadoDigital == 1)
                    {

                        // DBNull turns into an empty string, so a NULL password is logged as
                        // missing and loading continues with senha unset.
                        if (dr["SENHA_CERTIFICADO"] != null && dr["SENHA_CERTIFICADO"].ToString() != "")
                        {
                            // Decoded from Base64 and decrypted with CriptografiaAES using the key
                            // given inline.
                            loEmpresaCertificado.senha = CriptografiaAES.descriptografarAESBase64(dr["SENHA_CERTIFICADO"].ToString(),
                                "CHAVE_CRIPTOGRAFIA_PLACEHOLDER", false);
                        }
                        else
                        {
                            eSocialLog.inserirLog("Senha do certificado não informada.");
                        }

                        // A new GUID per certificate keeps employers from overwriting each other's
                        // files in the shared directory.
                        loEmpresaCertificado.caminhoArquivo = Path.Combine(ieSocialParametros.isDiretorioTemporario,
                                                                Guid.NewGuid().ToString() + ".tmp");

                        // A NULL column throws InvalidCastException here, which the per-row catch
                        // in carregarDadosEmpresas logs.
                        Byte[] btConteudoCertificado = (Byte[])dr["CONTEUDO_CERTIFICADO"];

                        // The boolean result is not checked; the next line reads the file back
                        // from disk.
                        criarArquivoCertificadoTemporario(loEmpresaCertificado.caminhoArquivo, btConteudoCertificado);

                        // PersistKeySet keeps the imported private key in its key container
                        // instead of removing it when the object is released.
                        X509Certificate2 x509 = new X509Certificate2(loEmpresaCertificado.caminhoArquivo,
                                                        loEmpresaCertificado.senha, X509KeyStorageFlags.PersistKeySet);

                        loEmpresaCertificado.certificado = x509;
                    }
                    else
                    {
                        loEmpresaCertificado.nomeAmigavel = dr["NOME_AMIGAVEL_CERTIFICADO"].ToString();
                        loEmpresaCertificado.certificado = getCertificadoByName(loEmpresaCertificado.nomeAmigavel);
                    }

                }
            }
            return loEmpresaCertificado;
        }

        /// <summary>
        /// Searches the current user's personal store for a certificate whose friendly name, or
        /// simple subject name when the friendly name is empty, equals the argument. The first
        /// match that passes Verify ends the search; a match that fails stays held but a later
        /// match resets and replaces it, so an unverified match can be returned, or null when
        /// nothing matches.
        /// </summary>
        X509Certificate2 getCertificadoByName(string asNomeCertificado)
        {
            X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            // OpenExistingOnly makes Open throw instead of creating the store when it does not
            // exist.
            store.Open(OpenFlags.OpenExistingOnly);
            X509Certificate2Collection certificados = store.Certificates;
            X509Certificate2 certificado = null;
            foreach (X509Certificate2 cert in certificados)
            {
                bool bAchou = false;
                if (cert.FriendlyName.Length == 0)
                {
                    if (cert.GetNameInfo(X509NameType.SimpleName, false) == asNomeCertificado)
                    {
                        if (certificado != null)
                            certificado.Reset();
                        certificado = cert;
                        bAchou = true;
                    }
                }
                else
                {
                    if (cert.FriendlyName == asNomeCertificado)
                    {
                        if (certificado != null)
                            certificado.Reset();
                        certificado = cert;
                        bAchou = true;
                    }
                }
                // A held match skips the Reset below through either branch, so it stays usable for
                // the caller.
                if (bAchou)
                {
                    if (certificado.Verify())
                    {
                        break;
                    }
                    else
                    {
                        continue;
                    }
                }

                // Non-matching certificates are released as soon as they have been compared.
                cert.Reset();
                continue;
            }

            store.Close();
            return certificado;
        }

        /// <summary>
        /// FileMode.Create overwrites an existing file; any error, including a null array, is
        /// logged and returns false.
        /// </summary>
        public bool criarArquivoCertificadoTemporario(string caminhoArquivo, Byte[] conteudo)
        {
            bool retorno;
            try
            {
                using (FileStream fs = new FileStream(caminhoArquivo, FileMode.Create, FileAccess.Write))
                {
                    fs.Write(conteudo, 0, conteudo.Length);
                }

                retorno = true;
            }
            catch (Exception e)
            {
                eSocialLog.inserirLog("Erro ao criar o arquivo temporário do certificado: " + e.Message + ". ESocial ST: " + e.StackTrace.ToString(), true);
                retorno = false;
            }
            return retorno;
        }

        /// <summary>
        /// Runs before gerenciar changes the isolation level, using the same employer query; errors
        /// are logged to GravaLog and count as nothing to process.
        /// </summary>
        public bool existeLotesProcessar()
        {
            bool retorno = false;
            try
            {
                string sql = eSocialSQL.getSQLListaEmpresas(ieSocialParametros.iiTipoWebService, ieSocialParametros.iiEmpresaA3);
                using (DataTable dt = iConexaoESocial.getDadosSelect(sql, "EMPRESAS"
                    + ieSocialParametros.iiTipoWebService.ToString()))
                {
                    retorno = (dt.Rows.Count > 0);
                }
            }
            catch (Exception e)
            {
                iGravaLog.gravarLog("Erro ao verificar se existe lote para processar: " + e.Message.ToString()
                    + ". ESocial ST: " + e.StackTrace.ToString());
            }
            return retorno;
        }


        /// <summary>
        /// CreateDirectory also creates missing parent folders; an existing directory returns true,
        /// and errors are logged and return false.
        /// </summary>
        public bool criarDiretorioTemporario()
        {
            try
            {
                if (!Directory.Exists(ieSocialParametros.isDiretorioTemporario))
                {
                    Directory.CreateDirectory(ieSocialParametros.isDiretorioTemporario);
                }
                return true;
            }
            catch (Exception e)
            {
                iGravaLog.gravarLog("Erro ao criar diretório temporário: " + e.Message + ". ESocial ST: " + e.StackTrace.ToString());
                return false;
            }
        }

        /// <summary>
        /// Deletes recursively, including certificate files; a directory that is already gone
        /// returns true.
        /// </summary>
        public bool deletarDiretorioTemporario()
        {
            try
            {
                if (Directory.Exists(ieSocialParametros.isDiretorioTemporario))
                {
                    Directory.Delete(ieSocialParametros.isDiretorioTemporario, true);
                }
                return true;
            }
            catch (Exception e)
            {
                iGravaLog.gravarLog("Erro ao deletar diretório temporário: " + e.Message + ". ESocial ST: " + e.StackTrace.ToString());
                return false;
            }
        }

        /// <summary>
        /// Runs the insert in its own transaction, committing on success and returning the commit's
        /// result, or rolling back and returning false when the insert throws.
        /// </summary>
        public bool inserirAcaoESocial()
        {
            string sql = "";
            bool retorno = true;
            if (iConexaoESocial.BeginTransaction())
            {
                sql = eSocialSQL.getSQLAcaoInserir(ieSocialParametros.iiCodigoTabela, ieSocialParametros.iiEmpresaA3);
                if (sql != "")
                {
                    try
                    {
                        iConexaoESocial.executaSQLWithTransaction(sql);
                    }
                    catch (Exception e)
                    {
                        iGravaLog.gravarLog("Erro ao inserir ação de registro de envio de dados ao eSocial no banco de dados: " + e.Message
                            + ". ESocial ST: " + e.StackTrace.ToString());
                        retorno = false;
                    }
                }
                if (retorno)
                {
                    retorno = iConexaoESocial.CommitTransaction();
                }
                else
                {
                    iConexaoESocial.RollbackTransaction();
                }
            }
            return retorno;
        }

        /// <summary>
        /// Same transaction pattern as inserirAcaoESocial, but the outcome is discarded; failures
        /// only reach GravaLog.
        /// </summary>
        public void concluirAcaoESocial()
        {
            string sql = "";
            bool retorno = true;
            if (iConexaoESocial.BeginTransaction())
            {
                sql = eSocialSQL.getSQLConcluirAcao(ieSocialParametros.iiCodigoTabela, ieSocialParametros.iiEmpresaA3);
                if (sql != "")
                {
                    try
                    {
                        iConexaoESocial.executaSQLWithTransaction(sql);
                    }
                    catch (Exception e)
                    {
                        iGravaLog.gravarLog("Erro ao marcar ação de registro de envio dados ao eSocial no banco de dados para concluída: " + e.Message
                            + ". ESocial ST: " + e.StackTrace.ToString());
                        retorno = false;
                    }
                }
                if (retorno)
                {
                    iConexaoESocial.CommitTransaction();
                }
                else
                {
                    iConexaoESocial.RollbackTransaction();
                }
            }
        }

        /// <summary>
        /// Reads the highest action code for the table as the cycle number. No rows (Rows[0]
        /// throws) or a NULL maximum (empty string fails long.Parse) are logged and return 0.
        /// </summary>
        public long getCodigoAcaoESocial()
        {
            long lCod = 0;
            string sql = "";
            try
            {
                sql = eSocialSQL.getSQLMaxCodigoAcao(ieSocialParametros.iiCodigoTabela);
                using (DataTable drDados = iConexaoESocial.getDadosSelect(sql, "SELECT_MAX_CODIGO_ACOES_ESOCIAL"
                    + ieSocialParametros.iiTipoWebService.ToString()))
                {
                    lCod = long.Parse(drDados.Rows[0]["CODIGO_MAXIMO"].ToString());
                }
            }
            catch (Exception e)
            {
                iGravaLog.gravarLog("Erro ao buscar codigo da ação de registro de envio de dados ao eSocial no banco de dados: " + e.Message
                    + ". ESocial ST: " + e.StackTrace.ToString());
            }
            return lCod;
        }


        /// <summary>
        /// Verifica se existe espaço em disco suficiente para salvar o xml
        /// </summary>
        /// <param name="al_gigabytes_minimo_exigido">Em gigabytes, valor atual</param>
        /// <returns>retorna true se possui espaço</returns>
        private bool verificarEspacoDisco(long al_gigabytes_minimo_exigido)
        {
            bool lbRetorno = true;

            decimal gbDisponivel = 0;

            // The drive is taken from the configured XML path itself.
            string backupDrive = ESocialConstantes.CAMINHO_SALVAR_XML;

            try
            {
                // With no path, or with either data center flag set, the check is skipped: it
                // returns true and leaves ibEspacoDiscoDisponivel as it was.
                if (ESocialConstantes.CAMINHO_SALVAR_XML != "" && !ControleEventLog.ibDataCenter && !iConexaoESocial.ibDataCenter)
                {
                    DriveInfo DriveSelecionado = new DriveInfo(backupDrive);
                    // A drive that is not ready also leaves the flag unchanged and returns true.
                    if (DriveSelecionado.IsReady)
                    {
                        // Integer division of the byte count truncates before the decimal
                        // conversion: 1,610,612,736 bytes (1.5 GB) gives 1, which passes a minimum
                        // of 1 and fails a minimum of 2.
                        gbDisponivel = DriveSelecionado.AvailableFreeSpace / 1024 / 1024 / 1024;

                        if (gbDisponivel < al_gigabytes_minimo_exigido)
                        {
                            lbRetorno = false;
                            ieSocialParametros.ibEspacoDiscoDisponivel = false;

                        }
                        else
                        {
                            ieSocialParametros.ibEspacoDiscoDisponivel = true;
                            lbRetorno = true;

                        }
                    }

                }
            }
            catch
            {
                // Any failure, such as a path DriveInfo rejects, is treated as enough space.
                ieSocialParametros.ibEspacoDiscoDisponivel = true;
                lbRetorno = true;
            }

            return lbRetorno;
        }


        void setCaminhoXML()
        {
            // The query runs only while the static path is empty, so once a non-empty path is
            // stored later cycles reuse it and the stored minimum.
            if (ESocialConstantes.CAMINHO_SALVAR_XML == "")
            {
                try
                {
                    using (DataTable dt = iConexaoESocial.getDadosSelect(@"SELECT FOESOCIAL_CONFIGURACAO_AGENTE.EXPORTAR_XML AS EXPORTAR_XML,
                                                                                   FOESOCIAL_CONFIGURACAO_AGENTE.CAMINHO_XML AS CAMINHO_XML,
                                                                                   FOESOCIAL_CONFIGURACAO_AGENTE.ESPACO_GB_MINIMO_EXIGIDO AS ESPACO_GB_MINIMO_EXIGIDO
                                                                            FROM BETHADBA.FOESOCIAL_CONFIGURACAO_AGENTE AS FOESOCIAL_CONFIGURACAO_AGENTE",
                                                                            "CONFIG_ESOCIAL"))
                    {
                        if (dt.Rows.Count > 0)
                        {
                            // The path is assigned before the minimum is parsed, so a NULL minimum
                            // throws FormatException after the path is already set, keeping the
                            // earlier minimum (default 1).
                            ESocialConstantes.CAMINHO_SALVAR_XML = dt.Rows[0]["CAMINHO_XML"].ToString();
                            ieSocialParametros.iiEspacoMinimoDisco = int.Parse(dt.Rows[0]["ESPACO_GB_MINIMO_EXIGIDO"].ToString());
                        }
                    }
                }
                catch (Exception e)
                {
                    iGravaLog.gravarLog("Erro ao buscar caminho para salvar o XML: " + e.Message + ". ESocial ST: " + e.StackTrace.ToString());
                }
            }

            // Runs whether or not the query succeeded, with whatever minimum is current.
            verificarEspacoDisco(ieSocialParametros.iiEspacoMinimoDisco);
        }

        public void alteraIsolationLevelConexaoESocial(SybaseIsolationLevel aiIsolation)
        {
            // The enum's integer value is appended to the statement; this one targets the eSocial
            // connection.
            string sqlIsolationLevel =
                "set transaction isolation level " + (int)aiIsolation;
            iConexaoESocial.executaSQL(sqlIsolationLevel);
        }

        public void alteraIsolationLevel(SybaseIsolationLevel aiIsolation)
        {
            // Despite the generic name, this targets the log connection.
            string sqlIsolationLevel =
                "set transaction isolation level " + (int)aiIsolation;
            iConexaoLOG.executaSQL(sqlIsolationLevel);
        }
    }

}
