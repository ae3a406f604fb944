using System;
using System.Data;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꼻
{
    /// <summary>
    /// Loads the events certificate stored on <c>TPCOMPLEMENTOS</c>, writes it
    /// to a temporary PFX file and returns its path, decrypted password and
    /// expiration date.
    /// </summary>
    public static class CertificadoEventosLoader
    {
        /// <summary>
        /// Reads the TPCOMPLEMENTOS row of the company and forwards to the
        /// overload that takes the read as a delegate.
        /// </summary>
        /// <param name="database">The Sybase connection.</param>
        /// <param name="empresa">TPEMPRESA the certificate belongs to.</param>
        /// <param name="consolePrint">Optional logger (Action&lt;string&gt;).</param>
        /// <returns>A populated context, or <c>null</c> when the row is
        /// missing / nulls / no password / not loadable / expired.</returns>
        public static CertificadoEventosContexto Carregar(
            MultiConexaoSybase database,
            Int32 empresa,
            Action<string> consolePrint)
        {
            // This overload only supplies the real table read. The other overload takes the read
            // as a delegate, so the read can be replaced without a database.
            return Carregar(database, empresa, consolePrint, () =>
            {
                ODBCManager manager = new ODBCManager()
                {
                    CommandModel = ObterComandoSelecao(),
                    TableName    = "<<NAMESPACE>>.TPCOMPLEMENTOS"
                };
                manager.AddArgumentsValue(":TPEMPRESA", empresa);
                return database.GetDataTable(manager, false);
            });
        }

        /// <summary>
        /// Validation, password decryption, certificate load and expiry check,
        /// with the DataTable read injected as a delegate.
        /// </summary>
        /// <param name="database">The Sybase connection (null → no context).</param>
        /// <param name="empresa">TPEMPRESA the certificate belongs to.</param>
        /// <param name="consolePrint">Optional logger (Action&lt;string&gt;); null → no-op.</param>
        /// <param name="readTable">The TPCOMPLEMENTOS row read.</param>
        /// <returns>A populated context, or <c>null</c> on any failure.</returns>
        internal static CertificadoEventosContexto Carregar(
            MultiConexaoSybase database,
            Int32 empresa,
            Action<string> consolePrint,
            Func<DataTable> readTable)
        {
            // A null logger becomes a no-op, so the print calls below need no null checks.
            Action<string> print = consolePrint ?? (_ => { });

            if (database == null)
            {
                print("[CERTIFICADO] Conexão de banco de dados não foi fornecida");
                return null;
            }

            // Declared outside the try so the outer catch can delete a PFX that was already
            // written when a later step throws.
            string tempFilePath = null;
            try
            {
                DataTable buffer = null;
                try
                {
                    // A failed read returns null before anything is written to disk, so no cleanup
                    // is needed here.
                    buffer = readTable();
                }
                catch (Exception exception)
                {
                    print("[CERTIFICADO] Falhou ao carregar certificado digital da empresa " + empresa.ToString() + ": " + exception.Message);
                    return null;
                }

                // Disposes the table on every return path below.
                using (buffer)
                {
                    if (buffer.Rows.Count == 0)
                    {
                        print("[CERTIFICADO] Certificado não configurado para empresa " + empresa.ToString());
                        return null;
                    }

                    // Only the first row is used when several rows match.
                    DataRow row = buffer.Rows[0];
                    Int32 excluir = Convert.ToInt32(row["TPCOMPLEMENTOS_EXCLUIR"]);
                    if (excluir == 1)
                    {
                        print("[CERTIFICADO] Certificado digital de empresa " + empresa.ToString() + " possui EXCLUIR = " + excluir.ToString() + " (nao-registro). Pulando.");
                        return null;
                    }

                    // Both DBNull and null count as not configured. Without this check the byte[]
                    // cast below would throw.
                    if (row["TPCOMPLEMENTOS_XML"] == DBNull.Value || row["TPCOMPLEMENTOS_XML"] == null)
                    {
                        print("[CERTIFICADO] Certificado não configurado para empresa " + empresa.ToString());
                        return null;
                    }
                    byte[] certificateContent = (byte[])row["TPCOMPLEMENTOS_XML"];
                    if (certificateContent.Length == 0)
                    {
                        print("[CERTIFICADO] Certificado não configurado para empresa " + empresa.ToString());
                        return null;
                    }

                    // Convert.ToString turns DBNull into an empty string, so a NULL password
                    // column is caught by the IsNullOrEmpty check.
                    string encryptedPassword = Convert.ToString(row["TPCOMPLEMENTOS_CHAVE"]);
                    if (string.IsNullOrEmpty(encryptedPassword))
                    {
                        print("[CERTIFICADO] Senha do certificado digital não configurada para empresa " + empresa.ToString());
                        return null;
                    }

                    string decryptedPassword;
                    try
                    {
                        // A decryption failure returns before the temp file exists, so nothing is
                        // left to delete.
                        decryptedPassword = Criptografia.CriptografiaAES.descriptografarAESBase64(encryptedPassword, 꼻꼟.꽄(), false);
                    }
                    catch (Exception exception)
                    {
                        print("[CERTIFICADO] Falhou ao descriptografar senha do certificado digital de empresa " + empresa.ToString() + ": " + exception.Message);
                        return null;
                    }

                    // The "N" format gives 32 hex digits with no dashes, so concurrent loads never
                    // share a file name.
                    tempFilePath = Path.Combine(
                        Path.GetTempPath(),
                        Guid.NewGuid().ToString("N") + ".pfx");
                    File.WriteAllBytes(tempFilePath, certificateContent);

                    DateTime expiration;
                    try
                    {
                        // The certificate object is used only to read NotAfter and to prove the
                        // password opens the file. It is disposed right away, and the caller
                        // reloads the certificate from the path.
                        using (X509Certificate2 x509 = new X509Certificate2(tempFilePath, decryptedPassword))
                        {
                            expiration = x509.NotAfter;
                            // NotAfter is compared in local time, and a certificate that expires
                            // exactly now is rejected.
                            if (expiration <= DateTime.Now)
                            {
                                print("[CERTIFICADO] Certificado digital de empresa " + empresa.ToString() + " está expirado, validade: " + expiration.ToString("yyyy-MM-dd"));
                                // The caller never receives this path, so the file is deleted
                                // here.
                                ExcluirArquivoTemporario(tempFilePath);
                                return null;
                            }
                        }
                    }
                    catch (Exception exception)
                    {
                        print("[CERTIFICADO] Certificado digital corrompido ou senha invalida para empresa " + empresa.ToString() + ": " + exception.Message);
                        ExcluirArquivoTemporario(tempFilePath);
                        return null;
                    }

                    print("[CERTIFICADO] Certificado válido para transmissão de eventos da referencia " + empresa.ToString() + " validade: " + expiration.ToString("yyyy-MM-dd"));

                    // On success the temp PFX stays on disk. Its path goes to the caller, who owns
                    // deleting it.
                    CertificadoEventosContexto resultado = new CertificadoEventosContexto();
                    resultado.CaminhoArquivo = tempFilePath;
                    resultado.Senha = decryptedPassword;
                    resultado.Validade = expiration;
                    return resultado;
                }
            }
            catch (Exception exception)
            {
                print("[CERTIFICADO] Falhou ao carregar certificado digital da empresa " + empresa.ToString() + ": " + exception.Message);
                ExcluirArquivoTemporario(tempFilePath);
                return null;
            }
        }

        /// <summary>
        /// SELECT used to fetch the TPCOMPLEMENTOS row for the events
        /// certificate. Uses the :TPEMPRESA named argument only.
        /// </summary>
        internal static string ObterComandoSelecao()
        {
            // The row is chosen by company and by the CERTIFICADO_EVENTOS tag. :TPEMPRESA is the
            // only bound argument.
            return @"SELECT TPCOMPLEMENTOS_CHAVE, TPCOMPLEMENTOS_XML, TPCOMPLEMENTOS_EXCLUIR
                       FROM <<NAMESPACE>>.TPCOMPLEMENTOS
                      WHERE TPEMPRESA            = :TPEMPRESA
                        AND TPCOMPLEMENTOS_TABELA = 'CERTIFICADO_EVENTOS'
                        AND TPCOMPLEMENTOS_EXCLUIR <> 1";
        }

        /// <summary>
        /// Best-effort delete of the temp PFX. Silent — never throws.
        /// </summary>
        private static void ExcluirArquivoTemporario(string arquivo)
        {
            // Null is passed when a failure happens before the file was written.
            if (string.IsNullOrEmpty(arquivo))
            {
                return;
            }
            try
            {
                if (File.Exists(arquivo))
                {
                    File.Delete(arquivo);
                }
            }
            catch
            {
                // Intentionally swallowed: temp cleanup must never break the caller.
            }
        }
    }
}
