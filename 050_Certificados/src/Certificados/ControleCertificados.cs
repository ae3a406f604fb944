/*
 * Loads, installs, looks up, removes and checks X.509 certificates in Windows certificate stores,
 * reporting each outcome through a Retorno whose codigoAdicional carries one of the negative codes
 * below. Files arrive as a path or as raw bytes; bytes are first written to a temporary file so
 * both routes share the path-based loader, which accepts either a certificate file or a single
 * line of Base64 text. Installing tries the single certificate first and falls back to importing
 * the whole file as a collection when its chain does not build. Cryptographic failures are turned
 * into codes by verificarExecaoEspecifica, and other exceptions become failed Retorno objects
 * carrying the exception text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography.Xml;


namespace Certificados
{
    public static class ControleCertificados
    {
        /// <summary>
        /// Status codes for Retorno.codigoAdicional. All are negative, so none can be confused with
        /// the 0 that a Retorno built without a code carries.
        /// </summary>
        public const int CERTIFICADO_INEXISTENTE = -1;
        public const int ARQUIVO_INEXISTENTE = -2;
        public const int SENHA_INVALIDA = -3;
        public const int CERTIFICADO_EXPIRADO = -4;
        public const int FORMATO_ARQUIVO_INVALIDO = -5;
        public const int CNPJ_DIFERENTE = -6;

        /// <summary>
        /// Installs certificate file content passed as bytes. criarCertificadoBytes writes it to a
        /// temporary file, the path overload does the install, and the temporary file is deleted
        /// afterwards whatever the outcome. extensao is appended to the file name as is, so it
        /// needs its own dot, e.g. ".pfx".
        /// </summary>
        public static Retorno adicionarCertificado(
             byte[] conteudo,
             string extensao,
             string senha,
             StoreName nomeRepositorio = StoreName.My,
             StoreLocation localRepositorio = StoreLocation.CurrentUser)
        {
            Retorno retorno = new Retorno();
            string caminhoCertificado = null;
            try
            {
                // If the write fails, its Retorno is returned unchanged and nothing is installed.
                retorno = criarCertificadoBytes(conteudo, extensao);
                if (retorno.sucesso)
                {
                    caminhoCertificado = (string)retorno.objetoAdicional;
                    // Targets the store given by the store arguments passed in.
                    retorno = adicionarCertificado(caminhoCertificado, senha, nomeRepositorio, localRepositorio);
                }
            }
            catch (CryptographicException ex)
            {
                retorno = verificarExecaoEspecifica(ex);
            }
            catch (Exception ex)
            {
                retorno = new Retorno(false, "Erro ao criar o certificado à partir do conteúdo", ex);
            }
            finally
            {
                // caminhoCertificado is set only once the temporary file was written, so nothing
                // is deleted when the write failed. A failed delete is swallowed so it cannot
                // replace the install result.
                if (!string.IsNullOrEmpty(caminhoCertificado))
                {
                    try { File.Delete(caminhoCertificado); }
                    catch { }
                }
            }
            return retorno;
        }

        /// <summary>
        /// Loads the file, then tries to build a chain for it with the default X509Chain policy.
        /// When the chain builds, only this certificate is added to the target store. Otherwise the
        /// file is reimported as a collection, so its other certificates are installed as well. On
        /// success objetoAdicional holds a CertificadoX509 of whichever certificate went into the
        /// target store.
        /// </summary>
        public static Retorno adicionarCertificado(
            string caminhoCertificado,
            string senha,
            StoreName nomeRepositorio = StoreName.My,
            StoreLocation localRepositorio = StoreLocation.CurrentUser)
        {
            Retorno retorno;
            X509Store certificadoRepositorio = null;
            try
            {
                X509Certificate2 certificado = ConvertStringInX509Certificate2(caminhoCertificado, senha);
                X509Chain ch = new X509Chain();
                if (ch.Build(certificado))
                {
                    certificadoRepositorio = new X509Store(nomeRepositorio, localRepositorio);
                    certificadoRepositorio.Open(OpenFlags.ReadWrite);
                    certificadoRepositorio.Add(certificado);
                }
                else
                {
                    certificado = InstallCertificateColletion(caminhoCertificado, senha, nomeRepositorio, localRepositorio);
                }
                
                retorno = new Retorno(true);
                retorno.objetoAdicional = new CertificadoX509(certificado);
            }
            catch (CryptographicException ex)
            {
                retorno = verificarExecaoEspecifica(ex);
            }
            catch (Exception ex)
            {
                retorno = new Retorno(false, "Erro ao criar o certificado à partir do caminho", ex);
            }
            finally
            {
                // The store is opened only in the chain-built branch; InstallCertificateColletion
                // opens and closes its own stores.
                if (certificadoRepositorio != null)
                {
                    certificadoRepositorio.Close();
                }
            }
            return retorno;
        }

        /// <summary>
        /// Removes certificates whose subject name matches nomeCertificado. Without dataValidade
        /// every match is removed; with it, only the first match whose expiry equals it is removed.
        /// Finding no match still reports success, with CERTIFICADO_INEXISTENTE as the code, and a
        /// date that equals none of the matches also reports plain success.
        /// </summary>
        public static Retorno removerCertificado(
            string nomeCertificado,
            StoreName nomeRepositorio = StoreName.My,
            StoreLocation localRepositorio = StoreLocation.CurrentUser,
            DateTime? dataValidade = null)
        {
            Retorno retorno;
            X509Store certificadoRepositorio = new X509Store(nomeRepositorio, localRepositorio);
            try
            {
                certificadoRepositorio.Open(OpenFlags.ReadWrite);
                X509Certificate2Collection certificados = certificadoRepositorio.Certificates.Find(X509FindType.FindBySubjectName, nomeCertificado, false);
                if (certificados != null & certificados.Count > 0)
                {
                    if (dataValidade != null)
                    {
                        foreach (X509Certificate2 x509Certificate in certificados)
                        {
                            // GetExpirationDateString gives the expiry as local-time text, which
                            // DateTime.Parse reads back with the current culture. The comparison
                            // is exact, so a date-only value matches only a certificate expiring
                            // exactly at midnight.
                            if (DateTime.Parse(x509Certificate.GetExpirationDateString()) == (DateTime)dataValidade)
                            {
                                certificadoRepositorio.Remove(x509Certificate);
                                // Only one certificate is removed, even when several matches share
                                // the same expiry.
                                break;
                            }
                        }
                    }
                    else
                    {
                        certificadoRepositorio.RemoveRange(certificados);
                    }
                    retorno = new Retorno(true);
                }
                else
                {
                    retorno = new Retorno(true, "Certificado inexistente", CERTIFICADO_INEXISTENTE);
                }
            }
            catch (Exception ex)
            {
                retorno = new Retorno(false, "Erro ao remover o certificado", ex);
            }
            finally
            {
                certificadoRepositorio.Close();
            }
            return retorno;
        }

        /// <summary>
        /// Returns in objetoAdicional the first certificate whose subject name matches. Unlike
        /// removerCertificado, finding no match is reported as a failure.
        /// </summary>
        public static Retorno getCertificado(
            string nomeCertificado, 
            StoreName nomeRepositorio = StoreName.My, 
            StoreLocation localRepositorio = StoreLocation.CurrentUser)
        {
            Retorno retorno;
            X509Store certificadoRepositorio = new X509Store(nomeRepositorio, localRepositorio);
            try
            {
                certificadoRepositorio.Open(OpenFlags.ReadWrite);
                // With validOnly false, expired and untrusted certificates stay in the result.
                X509Certificate2Collection certificados = certificadoRepositorio.Certificates.Find(X509FindType.FindBySubjectName, nomeCertificado, false);
                if (certificados != null & certificados.Count > 0)
                {
                    retorno = new Retorno(true);
                    retorno.objetoAdicional = new CertificadoX509(certificados[0]);
                }
                else
                {
                    retorno = new Retorno(false, "Certificado inexistente", CERTIFICADO_INEXISTENTE);
                }
            }
            catch (CryptographicException ex)
            {
                retorno = verificarExecaoEspecifica(ex);
            }
            catch (Exception ex)
            {
                retorno = new Retorno(false, "Erro ao obter o certificado", ex);
            }
            finally
            {
                certificadoRepositorio.Close();
            }
            return retorno;
        }

        /// <summary>
        /// Metodo utilizado para obter um certificado instalado pelo nome
        /// </summary>
        /// <param name="nomeCertificado">Nome amigavel ou nome do certificado</param>
        /// <param name="nomeRepositorio">Nome do repositorio</param>
        /// <param name="localRepositorio">Local do repositorio</param>
        /// <returns>Objeto Retorno</returns>
        public static Retorno getCertificadoInstalado(
            string nomeCertificado,
            StoreName nomeRepositorio = StoreName.My,
            StoreLocation localRepositorio = StoreLocation.CurrentUser)
        {
            X509Store store = new X509Store(nomeRepositorio, localRepositorio);
            // OpenExistingOnly opens the store without creating it. This call runs before the try,
            // so an exception from Open reaches the caller instead of becoming a Retorno.
            store.Open(OpenFlags.OpenExistingOnly);
            X509Certificate2Collection reuslt = store.Certificates;
            Retorno retorno;
            try
            {                
                // Success is assumed first and replaced by a failure after the loop if nothing
                // matched.
                retorno = new Retorno(true);
                // A certificate is compared by its friendly name when it has one, and by the
                // subject's simple name only when the friendly name is empty. A certificate with a
                // friendly name therefore cannot be found by its subject name. The loop does not
                // stop at a match, so with several matches the last one in store order is
                // returned.
                foreach (X509Certificate2 certificado in reuslt)
                {
                    if (certificado.FriendlyName.Length == 0)
                    {                        
                        if (certificado.GetNameInfo(X509NameType.SimpleName, false) == nomeCertificado)
                        {
                            retorno.objetoAdicional = new CertificadoX509(certificado);
                        }                        
                    }
                    else
                    {
                        if (certificado.FriendlyName == nomeCertificado)
                        {                           
                            retorno.objetoAdicional = new CertificadoX509(certificado);
                        }                        
                    }
                }
                if (retorno.objetoAdicional == null)
                {
                    retorno = new Retorno(false, "Certificado inexistente", CERTIFICADO_INEXISTENTE);
                }
            }
            catch (CryptographicException cEx)
            {
                retorno = verificarExecaoEspecifica(cEx);                
            }
            catch (Exception ex)
            {
                retorno = new Retorno(false, "Erro ao obter o certificado", ex);
            }
            finally
            {
                store.Close();
            }
            return retorno;
        }

        /// <summary>
        /// A certificate counts as valid only while validadeFinal is strictly later than the
        /// current local time; at the exact expiry instant it is already reported as expired. A
        /// certificate whose fields could not be read keeps validadeFinal at DateTime.MinValue and
        /// is also reported as expired.
        /// </summary>
        public static Retorno verificaCertificadoExpirado(CertificadoX509 certificado)
        {
            Retorno retorno;
            try
            {
                DateTime vencimentoCertificado;
                vencimentoCertificado = certificado.validadeFinal;
                if (vencimentoCertificado.CompareTo(DateTime.Now) > 0)
                {
                    retorno = new Retorno(true);
                }
                else
                {
                    retorno = new Retorno(false, "Certificado expirado", CERTIFICADO_EXPIRADO);
                }
            }
            catch (Exception ex)
            {
                retorno = new Retorno(false, "Erro ao validar certificado", ex);
            }
            return retorno;
        }

        /// <summary>
        /// Scans the certificate's extensions for a line starting with the CNPJ OID, decodes the 14
        /// bytes after it as text, and compares the first eight characters with CNPJEmpresa. For
        /// example, a decoded value of "12345678000190" passes only for CNPJEmpresa "12345678".
        /// Format(true) renders each extension over several lines, which are split on line breaks
        /// and checked one by one.
        /// </summary>
        public static Retorno verificaCNPJCertificado(CertificadoX509 certificado, string CNPJEmpresa)
        {
            Retorno retorno;
            string CNPJ = "";

            try
            {
                retorno = new Retorno(true);

                X509ExtensionEnumerator extensoes = certificado.x509Certificate.Extensions.GetEnumerator();
                while (extensoes.MoveNext())
                {
                    string[] linhas = extensoes.Current.Format(true).Split(new char[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
                    for (int i = 0; i < linhas.Length; i++)
                    {
                        //2.16.76.1.3.3 = OID do CNPJ no Certificado
                        if (linhas[i].Trim().StartsWith("2.16.76.1.3.3"))
                        {
                            // DER Octet String[14] = Valor do CNPJ
                            string[] oid = linhas[i].Substring(linhas[i].IndexOf('=') + 1).Split(new char[] { ' ' });
                            // The text after '=' is split on spaces. The first two tokens are
                            // skipped, and the next 14 are parsed as hexadecimal bytes, so "31"
                            // becomes 0x31. Fewer than 16 tokens throws, which ends in the catch
                            // below.
                            byte[] bCNPJ = new byte[14];

                            for (int j = 0; j < bCNPJ.Length; j++)
                            {
                                bCNPJ[j] = Convert.ToByte(oid[j + 2], 16);
                            }

                            // The bytes are read as UTF-8, and that string is what the
                            // eight-character prefix check uses.
                            CNPJ = System.Text.Encoding.UTF8.GetString(bCNPJ);
                            break;
                        }
                    }

                    // The first extension that yields a value ends the search.
                    if (!String.IsNullOrEmpty(CNPJ))
                        break;
                }

                // If no extension held the OID, CNPJ is still empty and Substring throws. The
                // result is then the generic "Erro ao validar CNPJ" failure rather than
                // CNPJ_DIFERENTE.
                if (!CNPJ.Substring(0, 8).Equals(CNPJEmpresa))
                {
                    retorno = new Retorno(false, "Certificado digital não pertence a esta empresa", CNPJ_DIFERENTE);
                }
            }
            catch (Exception ex)
            {
                retorno = new Retorno(false, "Erro ao validar CNPJ", ex);
            }
            return retorno;
        }

        /// <summary>
        /// Loads a certificate from a path without touching any store.
        /// ConvertStringInX509Certificate2 decides between reading the file as Base64 text and
        /// loading it from its path.
        /// </summary>
        public static Retorno criarCertificado(string caminhoCertificado, string senha)
        {
            Retorno retorno;
            try
            {
                X509Certificate2 certificado = ConvertStringInX509Certificate2(caminhoCertificado, senha);
                retorno = new Retorno(true);
                retorno.objetoAdicional = new CertificadoX509(certificado);
            }
            catch (CryptographicException ex)
            {
                retorno = verificarExecaoEspecifica(ex);
            }
            catch (Exception ex)
            {
                retorno = new Retorno(false, "Erro ao criar o certificado à partir do caminho", ex);
            }
            return retorno;
        }

        /// <summary>
        /// Reads a file into objetoAdicional as a byte array. A missing file gives sucesso false
        /// with code ARQUIVO_INEXISTENTE and no message.
        /// </summary>
        public static Retorno getBytesArquivoCertificado(string caminhoCertificado)
        {
            Retorno retorno = new Retorno();
            try
            {
                if (File.Exists(caminhoCertificado))
                {
                    retorno.sucesso = true;
                    retorno.objetoAdicional = File.ReadAllBytes(caminhoCertificado);
                }
                else
                {
                    retorno.codigoAdicional = ARQUIVO_INEXISTENTE;
                }
            }
            catch (Exception ex)
            {
                retorno = new Retorno(false, "Erro ao pegar conteúdo do certificado", ex);
            }
            return retorno;
        }

        /// <summary>
        /// Writes the bytes to a new file in the temp directory, named by a fresh GUID followed by
        /// extensao, and returns that path in objetoAdicional. The caller owns the file and must
        /// delete it, as the byte overload of adicionarCertificado does.
        /// </summary>
        private static Retorno criarCertificadoBytes(byte[] conteudo, string extensao)
        {
            string caminhoCertificado;
            Retorno retorno = new Retorno();
            try
            {
                caminhoCertificado = Path.GetTempPath() + Guid.NewGuid().ToString() + extensao;
                File.WriteAllBytes(caminhoCertificado, conteudo);
                retorno.sucesso = true;
                retorno.objetoAdicional = caminhoCertificado;
            }
            catch (Exception ex)
            {
                retorno = new Retorno(false, "Erro ao criar certificado por conteúdo", ex);
            }
            return retorno;
        }

        /// <summary>
        /// Lists the certificates in the current user's personal store that are time-valid now.
        /// Each is named by its friendly name, or by the subject's simple name when the friendly
        /// name is empty. The names are joined with tab characters into mensagemRetorno, so an
        /// empty store gives success with an empty string.
        /// </summary>
        public static Retorno getCertificados()
        {
            Retorno retorno;
            List<string> listaCertificados = new List<string>();
            X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            try
            {

                store.Open(OpenFlags.ReadOnly);
                X509Certificate2Enumerator enumerator = store.Certificates.Find(X509FindType.FindByTimeValid, DateTime.Now, false).GetEnumerator();
                while (enumerator.MoveNext())
                {
                    X509Certificate2 certificate = enumerator.Current;
                    if (certificate.FriendlyName.Length == 0)
                    {
                        listaCertificados.Add(certificate.GetNameInfo(X509NameType.SimpleName, false));
                    }
                    else
                    {
                        listaCertificados.Add(certificate.FriendlyName);
                    }
                }
                retorno = new Retorno(true, string.Join("\t", listaCertificados.ToArray()));
            }
            catch (Exception ex)
            {
                retorno = new Retorno(false, "Erro ao obter lista de certificados", ex);
            }
            finally
            {
                store.Close();
            }
            return retorno;
        }

        /// <summary>
        /// Maps a cryptographic failure to a Retorno. Two specific error numbers get SENHA_INVALIDA
        /// and FORMATO_ARQUIVO_INVALIDO, and any other number gets a generic failure with code 0.
        /// </summary>
        private static Retorno verificarExecaoEspecifica(CryptographicException ex)
        {
            Retorno retorno;
            // Masking with 0xFFFF keeps only the low 16 bits of the HRESULT, dropping the severity
            // and facility bits before the comparison.
            switch (Marshal.GetHRForException(ex) & 0xFFFF)
            {
                case 86:
                    retorno = new Retorno(false, "Senha inválida", ex, SENHA_INVALIDA);
                    break;

                case 8201:
                    retorno = new Retorno(false, "Formato do arquivo inválido", ex, FORMATO_ARQUIVO_INVALIDO);
                    break;

                default:
                    retorno = new Retorno(false, "Erro na construção do certificado", ex);
                    break;
            }
            return retorno;
        }

        /// <summary>
        /// Checks whether the given certificate is present in the current user's personal store,
        /// whichever store it was loaded for. A failure carries -1, the same value as
        /// CERTIFICADO_INEXISTENTE.
        /// </summary>
        public static Retorno verificaCertificadoInstalado(CertificadoX509 certificado)
        {
            X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            store.Open(OpenFlags.OpenExistingOnly);
            X509Certificate2Collection reuslt = store.Certificates;
            Retorno retorno;
            try
            {
                // IndexOf uses certificate equality, so a copy loaded from a file counts as
                // installed when the store holds a certificate with the same issuer and serial
                // number.
                if (reuslt.IndexOf(certificado.x509Certificate) >= 0)
                {
                    retorno = new Retorno(true);
                }
                else
                {
                    retorno = new Retorno(false, "Certificado inexistente", -1);
                }
            }
            catch (Exception ex)
            {
                retorno = new Retorno(false, "Erro ao validar certificado", ex);
            }
            finally
            {
                store.Close();
            }
            return retorno;
        }

        /// <summary>
        /// Text that is non-empty, has a length that is a multiple of 4 and contains no spaces,
        /// tabs or line breaks is treated as a single line of Base64 and decoded into bytes;
        /// anything else is loaded from the file path. A line that passes the test but is not valid
        /// Base64 throws FormatException, which callers report as a generic error.
        /// </summary>
        private static X509Certificate2 ConvertStringInX509Certificate2(string caminhoCertificado, string senha)
        {
            X509Certificate2 certificado;
            string texto = File.ReadAllText(caminhoCertificado);
            if (string.IsNullOrEmpty(texto) || texto.Length % 4 != 0 || texto.Contains(" ") || texto.Contains("\t") || texto.Contains("\r") || texto.Contains("\n"))
            {
                // PersistKeySet is passed on both routes so that any private key in the file is
                // persisted when it is imported.
                certificado = new X509Certificate2(caminhoCertificado, senha, X509KeyStorageFlags.PersistKeySet);
            }
            else
            {
                byte[] bytes = Convert.FromBase64String(texto);
                certificado = new X509Certificate2(bytes, senha, X509KeyStorageFlags.PersistKeySet);
            }
            return certificado;
        }

        /// <summary>
        /// Installs every certificate in a multi-certificate file. All but the last go to the
        /// current user's intermediate authorities store, unless they are self-signed; the last is
        /// added to the target store and returned. The order in the file therefore matters: with
        /// three entries, indices 0 and 1 are candidates for the authority store and index 2 is the
        /// one installed and returned.
        /// </summary>
        private static X509Certificate2 InstallCertificateColletion(string caminhoCertificado, string senha, StoreName nomeRepositorio = StoreName.My, StoreLocation localRepositorio = StoreLocation.CurrentUser)
        {            
            string texto = File.ReadAllText(caminhoCertificado);
            X509Certificate2Collection colecao = new X509Certificate2Collection();

            // Same Base64-or-path test as ConvertStringInX509Certificate2, so both loaders read a
            // given file the same way.
            if (string.IsNullOrEmpty(texto) || texto.Length % 4 != 0 || texto.Contains(" ") || texto.Contains("\t") || texto.Contains("\r") || texto.Contains("\n"))
            {
                colecao.Import(caminhoCertificado, senha, X509KeyStorageFlags.PersistKeySet);
            }
            else
            {
                byte[] bytes = Convert.FromBase64String(texto);
                colecao.Import(bytes, senha, X509KeyStorageFlags.PersistKeySet);
            }

            X509Certificate2Collection chain = new X509Certificate2Collection();

            // Count - 1 leaves out the last element, which is installed separately below.
            for (int i = 0; i < colecao.Count - 1; i++)
                chain.Add(colecao[i]);

            X509Certificate2Enumerator enumerator = chain.GetEnumerator();
            while (enumerator.MoveNext())
            {
                X509Certificate2 certificate = enumerator.Current;
                // An entry whose subject equals its issuer is self-signed and is not added to the
                // authority store.
                if (certificate.SubjectName.Name != certificate.IssuerName.Name)
                {
                    X509Store store = new X509Store(StoreName.CertificateAuthority, StoreLocation.CurrentUser);
                    store.Open(OpenFlags.ReadWrite);
                    store.Add(certificate);
                    store.Close();
                }
            }

            // An empty collection makes this index -1 and throws, and the caller reports that as a
            // failure.
            X509Certificate2 finalCertificate = colecao[colecao.Count - 1];
            X509Store storeFinal = new X509Store(nomeRepositorio, localRepositorio);
            storeFinal.Open(OpenFlags.ReadWrite);
            storeFinal.Add(finalCertificate);
            storeFinal.Close();

            return finalCertificate;
        }
    }
}
