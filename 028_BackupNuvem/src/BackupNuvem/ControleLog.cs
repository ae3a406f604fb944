using BackupNuvem.Banco;
using BackupNuvem.Comum;
using ConexoesDBODBC;
using System;
using System.ComponentModel;
using System.Data.Odbc;
using System.IO;

namespace BackupNuvem
{
    /// <summary>
    /// Static logger that writes to the database connection when it is usable and falls back to the
    /// text file otherwise; every write path swallows its own failures so logging never throws to
    /// the caller.
    /// </summary>
    public static class ControleLog
    {
        /// <summary>
        /// File name only; it is appended to DadosAplicacao.isDiretorioAplicacao, so the log lands
        /// in the directory read from the registry by ControleThreads.conectar.
        /// </summary>
        public static String isNomeArquivoLog = "log_backup_nuvem.txt";
        /// <summary>
        /// Stays false until ControleThreads.conectar reads the "gerar_log" registry value; until
        /// then every text write is silently dropped.
        /// </summary>
        public static Boolean ibGerarLogTxt   = false;


        /// <summary>
        /// Insere uma mensagem no log de texto.
        /// </summary>
        /// <param name="asMensagem">A mensagem.</param>
        public static void inserirLogTXT(String asMensagem)
        {
            inserirLogTXT(new DadosLog(asMensagem));
        }


        /// <summary>
        /// Insere uma mensagem e uma exceção no log de texto.
        /// </summary>
        /// <param name="asMensagem">A mensagem.</param>
        /// <param name="ex">A exceção</param>
        public static void inserirLogTXT(String asMensagem, Exception ex)
        {
            inserirLogTXT(new DadosLog(asMensagem), ex);
        }


        /// <summary>
        /// Insere uma linha de texto no log gera pela aplicação
        /// </summary>
        private static void inserirLogTXT(DadosLog aDadosLog, Exception ex)
        {
            // The formal message is computed but discarded here; only the complete message, with
            // exception details, is written to the file.
            String lsMensagem = aDadosLog.mensagem;
            String lsMensagemCompleta = "";

            detalharMensagemFormal(ex, ref lsMensagem, ref lsMensagemCompleta);

            aDadosLog.mensagem = lsMensagemCompleta;
            // Tipo -1 marks the entry as an error; inserirLogBanco skips the database only for
            // tipo 1, so -1 still goes to the database when called there.
            aDadosLog.tipo = -1;

            inserirLogTXT(aDadosLog);
        }


        /// <summary>
        /// Insere uma linha de texto no log gera pela aplicação
        /// </summary>
        private static void inserirLogTXT(DadosLog aDadosLog)
        {
            /// Se gerar log para texto é habilitado
            if (ibGerarLogTxt)
            {
                // Any I/O or reflection failure is swallowed, because there is no further place
                // left to report a logging failure.
                try
                {
                    /// Cria StreamWriter
                    using (StreamWriter writer  =  new StreamWriter(DadosAplicacao.isDiretorioAplicacao + "\\" + isNomeArquivoLog, true))
                    {
                        String lsTexto = "";

                        /// Para cada coluna na lista recuperar e valor da propriedade
                        foreach (BackupNuvem.BancoBase.ParColunaPropriedade liItem in DadosLog._ar)
                        {
                            // Each column is read by reflection from the property named in
                            // listaColunas; a property that is missing or returns null throws here
                            // and the whole line is lost.
                            lsTexto = lsTexto + liItem.isColunaBanco + " : " + aDadosLog.GetType().GetProperty(liItem.isPropriedade).GetValue(aDadosLog, null).ToString() + " - ";
                        }


                        /// Escreve o texto dos detalhes de forma não criptografada
                        writer.WriteLine(lsTexto);
                    }
                }
                catch
                {
                }
            }
        }


        /// <summary>
        /// Insere uma mensagem no log de banco de dados.
        /// </summary>
        /// <param name="asMensagem">A mensagem.</param>
        public static void inserirLogBanco(MultiConexaoSybase aConexaoSybase, String asMensagem)
        {
            // With no connection object the entry goes straight to the text file, which still
            // depends on ibGerarLogTxt being enabled.
            if (aConexaoSybase != null)
            {
                inserirLogBanco(aConexaoSybase, new DadosLog(asMensagem));
            }
            else
            {
                inserirLogTXT(new DadosLog(asMensagem));
            }
        
        }


        /// <summary>
        /// Insere uma mensagem e uma exceção no log de banco de dados.
        /// </summary>
        /// <param name="asMensagem">A mensagem.</param>
        /// <param name="aException">A exceção</param>
        public static void inserirLogBanco(MultiConexaoSybase aConexaoSybase, String asMensagem, Exception aException)
        {
            // Both strings start with the caller's message so that a null exception still yields a
            // complete text ending in " - exceção passada NULA".
            String lsMensagemSemExceptionDetalhada = asMensagem;
            String lsMensagemCompletaComExceptionDetalhada = asMensagem;

            ControleLog.detalharMensagemFormal(aException, ref lsMensagemSemExceptionDetalhada, ref lsMensagemCompletaComExceptionDetalhada);
            DadosLog loDadosLog = new DadosLog(lsMensagemCompletaComExceptionDetalhada);
            loDadosLog.tipo = -1;

            inserirLogBanco(aConexaoSybase, loDadosLog);
        }

        /// <summary>
        /// Insere uma linha no log
        /// </summary>
        public static void inserirLogBanco(MultiConexaoSybase aConexaoSybase, DadosLog aDadosLog)
        {
            try
            {
                // Tipo 1 entries are never written to the database, even when connected, and go
                // only to the text file.
                if (aConexaoSybase != null && aConexaoSybase.ibConectada && aDadosLog.tipo != 1)
                {
                    String lsSQL = aDadosLog.preencheParametrosInsert(DadosLog.isSQLInsert, DadosLog._ar);

                    aConexaoSybase.executaSQL(lsSQL);

                    // In the web domain mode the entry is written to the file as well as the
                    // database.
                    if (DadosAplicacao.ibDominioWeb)
                    {
                        inserirLogTXT(aDadosLog);
                    }
                }
                else
                {
                    inserirLogTXT(aDadosLog);
                }
            }
            catch (OdbcException oe)
            {
                /// Insere log em txt
                aDadosLog.mensagem = aDadosLog.mensagem + " - Erro ao gravar o LOG no banco: " + oe.ToString();
                // The database error is appended to the original message so the file keeps both
                // the event and the reason it missed the database.
                inserirLogTXT(aDadosLog);
            }
            catch (Exception ex)
            {
                /// Insere log em txt
                aDadosLog.mensagem = aDadosLog.mensagem + " - Erro desconhecido ao gravar o LOG : " + ex.ToString();
                inserirLogTXT(aDadosLog);
            }
        }


        /// <summary>
        /// Insere log e retorna um novo retorno de erro.
        /// </summary>
        public static Retorno novoRetornoErroComLog(MultiConexaoSybase aConexaoSybase, String asMensagem)
        {
            Retorno loRetorno = new Retorno(false, asMensagem);

            inserirLogBanco(aConexaoSybase, asMensagem);

            return loRetorno;
        }


        /// <summary>
        /// Insere log e retorna um novo retorno de erro.
        /// </summary>
        public static Retorno novoRetornoErroComLog(MultiConexaoSybase aConexaoSybase, Exception aException)
        {
            // An empty formal message makes detalharMensagemFormal use the exception text alone as
            // the returned message.
            return novoRetornoErroComLog(aConexaoSybase, "", aException);
        }

        /// <summary>
        /// Insere log e retorna um novo retorno de erro.
        /// </summary>
        public static Retorno novoRetornoErroComLog(MultiConexaoSybase aConexaoSybase, String asMensagemFormal, Exception aException)
        {
            // The returned message is the short formal text, while the log receives the complete
            // text with stack trace and native error code.
            Retorno loRetorno = new Retorno(false);

            String lsMensagemFormal = asMensagemFormal;
            String lsMensagemFormalComPai = asMensagemFormal;

            ControleLog.detalharMensagemFormal(aException, ref lsMensagemFormal, ref lsMensagemFormalComPai);

            DadosLog loDados = new DadosLog(lsMensagemFormalComPai);
            loRetorno.isMensagemRetorno = lsMensagemFormal;
            loDados.tipo = -1;

            inserirLogBanco(aConexaoSybase, loDados);

            return loRetorno;
        }


        /// <summary>
        /// Detalha a mensagem formal e a mensagem completa a partir da exceção.
        /// </summary>
        public static void detalharMensagemFormal(Exception aException, ref String asMensagemFormal, ref String asMensagemCompleta)
        {
            // Fills asMensagemFormal with a message meant for the user and asMensagemCompleta with
            // full diagnostics; ODBC is checked first, then Win32, then the generic exception
            // chain.
            if (aException != null)
            {
                Exception       loException = null;
                OdbcException   loOdbc      = null;
                Win32Exception  loWin32     = null;

                if (aException is OdbcException)
                {
                    loOdbc = (OdbcException)aException;
                }

                // An ODBC or Win32 error can arrive wrapped one level deep inside an
                // InvalidOperationException; only that single level is unwrapped.
                if (aException is InvalidOperationException)
                {
                    loException = aException.InnerException;

                    if (loException != null)
                    {
                        if (loException is OdbcException)
                        {
                            loOdbc = (OdbcException)loException;
                        }
                        if (loException is Win32Exception)
                        {
                            loWin32 = (Win32Exception)loException;
                        }
                    }
                }

                String lsMensagem;


                /// Tratar situação da exceção ODBC
                if (loOdbc != null)
                {
                    Int32 liNativeError = 0;

                    // An ODBC exception may carry no error records, so the native code stays 0 in
                    // that case.
                    if (loOdbc.Errors.Count > 0)
                    {
                        liNativeError = loOdbc.Errors[0].NativeError;
                    }

                    lsMensagem = MultiConexaoSybase.getMensagemODBCException(loOdbc);

                    // A non-empty caller message is kept as a prefix, for example "Erro ao iniciar
                    // processo. <odbc text>".
                    if (!String.IsNullOrEmpty(asMensagemFormal))
                    {
                        asMensagemFormal = asMensagemFormal + " " + lsMensagem;
                    }
                    else
                    {
                        asMensagemFormal = lsMensagem;
                    }

                    asMensagemCompleta = asMensagemFormal + " - " + liNativeError + " - " + loOdbc.ToString();
        
                    return;
                }


                /// Tratar situação da exceção WIN32
                if (loWin32 != null)
                {
                    lsMensagem = loWin32.Message;

                    if (!String.IsNullOrEmpty(asMensagemFormal))
                    {
                        asMensagemFormal = asMensagemFormal + " " + lsMensagem;
                    }
                    else
                    {
                        asMensagemFormal = lsMensagem;
                    }

                    asMensagemCompleta = asMensagemFormal + " - " + loWin32.ToString();

                    return;
                }


                // Development and test mode are read from the INI on each call, so a change takes
                // effect without a restart.
                Boolean lbModoDesenv = DadosAplicacao.isModoDesenv();
                Boolean lbModoTeste = DadosAplicacao.isModoTeste();
                lsMensagem = aException.ToString();


                /// Detalhando as exceções internas
                loException = aException.InnerException;

                // Every inner exception is appended after the outer one; the ToString of the outer
                // exception may already include these, so the text can repeat.
                while (loException != null)
                {
                    lsMensagem = lsMensagem + " - InnerException: " + loException.ToString();
                    loException = loException.InnerException;
                }


                /// Exibindo detalhes do erro para ambiente de teste e desenvolvimento
                if (lbModoDesenv || lbModoTeste)
                {
                    // Only in development or test mode does the formal, user-facing message
                    // include the full exception text.
                    asMensagemFormal = asMensagemFormal + " [MODO_DEBUG] Erro: " + lsMensagem;
                }

                asMensagemCompleta = asMensagemFormal + " - " + lsMensagem;
            }
            else
            {
                // The formal message is left unchanged when the exception is null.
                asMensagemCompleta = asMensagemFormal + " - exceção passada NULA";
            }
        }
    }
}
