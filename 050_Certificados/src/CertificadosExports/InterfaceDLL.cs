using Certificados;
using System;

namespace CertificadosExports
{
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("2D148A89-94E1-4308-BE50-44533DB532F4")]
    [System.Runtime.InteropServices.ProgId("CertificadosExports.InterfaceDLL")]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
    public class InterfaceDLL
    {
        /// <summary>
        /// Shared by every static call on this class. It is set only by getCertificadoInstalado,
        /// getCertificado and verificaCertificadoInstalado when loading succeeds. Until then,
        /// validaCNPJCertificado and the get* readers work on null, so they throw or return an
        /// error.
        /// </summary>
        private static CertificadoX509 certificado { get; set; }

        /// <summary>
        /// Returns a tab-separated list of the names of currently valid certificates, or the error
        /// text if listing failed.
        /// </summary>
        public static string getListaCertificados()
        {
            return ControleCertificados.getCertificados().mensagemRetorno;
        }

        /// <summary>
        /// Metodo utilizado para certificado instalado
        /// </summary>
        /// <param name="caminhoCertificado"></param>
        /// <returns></returns>
        public static int getCertificadoInstalado(string caminhoCertificado)
        {
            // The value passed in is matched against friendly names, or subject simple names when
            // there is no friendly name. It is not used as a file path.
            Retorno retorno = ControleCertificados.getCertificadoInstalado(caminhoCertificado, System.Security.Cryptography.X509Certificates.StoreName.My, System.Security.Cryptography.X509Certificates.StoreLocation.CurrentUser);
            if (retorno.sucesso)
            {
                certificado = (CertificadoX509)retorno.objetoAdicional;

                // On success the code is 0 unless the certificate has expired, in which case it is
                // CERTIFICADO_EXPIRADO (-4). The certificate is still stored in that case.
                if (ControleCertificados.verificaCertificadoExpirado(certificado).codigoAdicional == ControleCertificados.CERTIFICADO_EXPIRADO)
                {
                    retorno.codigoAdicional = ControleCertificados.CERTIFICADO_EXPIRADO;
                }              
            }
            else
            {
                // Failures that carry no specific code, such as generic exceptions, are reported
                // to the caller as ARQUIVO_INEXISTENTE (-2). A zero code therefore always means
                // success.
                if (retorno.codigoAdicional == 0)
                    retorno.codigoAdicional = ControleCertificados.ARQUIVO_INEXISTENTE;
            }
            return retorno.codigoAdicional;
        }

        /// <summary>
        /// Metodo utilizado para certificado 
        /// </summary>
        /// <param name="caminhoCertificado"></param>
        /// <param name="senhaCertificado"></param>
        /// <returns></returns>
        public static int getCertificado(string caminhoCertificado, string senhaCertificado)
        {
            // Loads the file without touching the store. A wrong password maps to SENHA_INVALIDA
            // and an unreadable format to FORMATO_ARQUIVO_INVALIDO.
            Retorno retorno = ControleCertificados.criarCertificado(caminhoCertificado, senhaCertificado);
            if (retorno.sucesso)
            {
                certificado = (CertificadoX509)retorno.objetoAdicional;

                if (ControleCertificados.verificaCertificadoExpirado(certificado).codigoAdicional == ControleCertificados.CERTIFICADO_EXPIRADO)
                {
                    retorno.codigoAdicional = ControleCertificados.CERTIFICADO_EXPIRADO;
                }
            }
            else
            {
                if (retorno.codigoAdicional == 0)
                    retorno.codigoAdicional = ControleCertificados.ARQUIVO_INEXISTENTE;
            }
            return retorno.codigoAdicional;
        }

        /// <summary>
        /// Metodo utilizado para validar o CNPJ de um certificado
        /// </summary>
        /// <param name="CNPJEmpresa"></param>
        /// <returns></returns>
        public static int validaCNPJCertificado(string CNPJEmpresa)
        {
            // Returns 0 when the first 8 characters of the certificate's CNPJ equal CNPJEmpresa,
            // or CNPJ_DIFERENTE (-6) when they differ. Any error, including a certificate with no
            // CNPJ, falls back to -2.
            Retorno retorno = ControleCertificados.verificaCNPJCertificado(certificado, CNPJEmpresa);
            if (!retorno.sucesso && retorno.codigoAdicional == 0)
                retorno.codigoAdicional = ControleCertificados.ARQUIVO_INEXISTENTE;

            return retorno.codigoAdicional;
        }

        /// <summary>
        /// Retorna a Data de Validade Inicial do certificado digital instalado no computador.
        /// </summary>
        /// <returns></returns>
        public static string getValidadeInicial()
        {
            // Uses the current culture's date format, so the caller sees text that depends on the
            // machine's locale.
            return certificado.validadeInicial.ToString();
        }

        /// <summary>
        /// Retorna a Data de Validade Final do certificado digital instalado no computador.
        /// </summary>
        /// <returns></returns>
        public static string getValidadeFinal()
        {
            return certificado.validadeFinal.ToString();
        }

        /// <summary>
        /// Retorna para quem foi emitido o certificado digital instalado no computador.
        /// </summary>
        /// <returns></returns>
        public static string getEmitidoPara()
        {
            return certificado.nome;
        }

        /// <summary>
        /// Retorna por quem foi emitido o certificado digital instalado no computador.
        /// </summary>
        /// <returns></returns>
        public static string getEmitidoPor()
        {
            return certificado.nomeFornecedor;
        }

        /// <summary>
        /// Retorna o nome amigavel do certificado digital instalado no computador.
        /// </summary>
        public static string getNomeAmigavel()
        {
            // Falls back to the subject simple name when the friendly name is empty. This is the
            // same rule used to build the list and to search the store.
            if(certificado.nomeAmigavel.Length > 0)
            {
                return certificado.nomeAmigavel;
            }
            else
            {
                return certificado.nome;
            }
        }
        /// <summary>
        /// Metodo utilizado para verificar se o certificado esta instalado
        /// </summary>
        /// <param name="asDirCertificate">Diretorio do certificado</param>
        /// <param name="asPassword">Senha do certificado</param>
        /// <returns>Inteiro indicando o status: -1=Inválido ou inexistente ; 0=Válido</returns>
        public static int verificaCertificadoInstalado(string asDirCertificate, string asPassword)
        {
            // Possible results are -1 (not in the CurrentUser My store), -4 (expired), -3 or -5
            // (from loading), -2 (other failures) and 0. Being absent from the store is checked
            // before expiry, so an expired certificate that is not installed reports -1.
            Retorno retorno = ControleCertificados.criarCertificado(asDirCertificate, asPassword);
            if (retorno.sucesso)
            {
                certificado = (CertificadoX509)retorno.objetoAdicional;
                if (ControleCertificados.verificaCertificadoInstalado(certificado).codigoAdicional == -1)
                {
                    retorno.codigoAdicional = -1;
                }
                else if (ControleCertificados.verificaCertificadoExpirado(certificado).codigoAdicional == -4)
                {
                    retorno.codigoAdicional = -4;
                }
            }
            else
            {
                if (retorno.codigoAdicional == 0)
                    retorno.codigoAdicional = -2;
            }
            return retorno.codigoAdicional;
        }

        /// <summary>
        /// Metodo utilizado para instalar certificado
        /// </summary>
        /// <param name="caminhoCertificado">Diretorio do certificado</param>
        /// <param name="senha">Senha do certificado</param>
        /// <returns>Mensagen de Retorno em caso de erro : Sucesso - Empty</returns>
        public static string adicionarCertificado(string caminhoCertificado, string senha)
        {
            // An empty string means success. Otherwise the return value is the error message.
            Retorno retorno = ControleCertificados.adicionarCertificado(caminhoCertificado, senha, System.Security.Cryptography.X509Certificates.StoreName.My, System.Security.Cryptography.X509Certificates.StoreLocation.CurrentUser);
            if (!retorno.sucesso)
            {
                return retorno.mensagemRetorno;
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Metodo utilizado para remover certificado 
        /// </summary>
        /// <param name="nomeCertificado">Nome do certificado</param>
        /// <returns>Mensagen de Retorno em caso de erro : Sucesso - Empty</returns>
        public static string removerCertificado(string nomeCertificado)
        {
            // The name is searched as a substring match on subject names. Every match is removed,
            // and a missing certificate still returns success, so the result is empty.
            Retorno retorno = ControleCertificados.removerCertificado(nomeCertificado, System.Security.Cryptography.X509Certificates.StoreName.My, System.Security.Cryptography.X509Certificates.StoreLocation.CurrentUser);
            if (!retorno.sucesso)
            {
                return retorno.mensagemRetorno;
            }
            else
            {
                return string.Empty;
            }
        }
    }
}
