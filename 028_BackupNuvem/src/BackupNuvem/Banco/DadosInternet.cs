/*
 * Keeps proxy settings and turns them into a WebProxy for network calls. It also offers static
 * helpers that pass passwords through the krip library, using one key generated when the type
 * loads. Null or empty passwords skip krip and come back unchanged.
 */
using System;
using System.Net;
using krip;
using System.Security.Cryptography;

namespace BackupNuvem.Banco
{
    public class DadosInternet
    {
        /// <summary>
        /// Generated once per process; both helpers assign it to krip.Dominios.Chave before every
        /// call, because that key is static state shared with other users of krip.
        /// </summary>
        private static byte[] chave = krip.GeradorChave.gerarChave();

        private bool _ibUsaProxy;
        private String _isEndereco;
        private String _isPorta;
        private String _isUsuario;
        private String _isSenha;

        public bool ibUsaProxy { get => _ibUsaProxy; set => _ibUsaProxy = value; }
        public string isEndereco { get => _isEndereco; set => _isEndereco = value; }
        public string isPorta { get => _isPorta; set => _isPorta = value; }
        public string isUsuario { get => _isUsuario; set => _isUsuario = value; }
        public string isSenha { get => _isSenha; set => _isSenha = value; }
        

        public WebProxy webProxy()
        {
            // When ibUsaProxy is false this empty WebProxy, with no address, is what callers get.
            WebProxy proxy = new WebProxy();
            if(ibUsaProxy)
            {
                int porta;
                // If isPorta is not a valid integer, TryParse leaves porta at 0 and the proxy is
                // built with port 0.
                Int32.TryParse(isPorta, out porta);
                proxy = new WebProxy(isEndereco, porta);
                proxy.Credentials = new NetworkCredential(isUsuario, isSenha);
            }
            return proxy;
        }

        public static string CriptografaSenha(string psSenha)
        {
            string res;

            if (!string.IsNullOrEmpty(psSenha))
            {
                krip.Dominios.Chave = chave;
                // Encryption takes two passes: mode 1 with the vector text, then the overload
                // taking the salt text. DescriptografaSenha below makes a single call in mode 2.
                res = krip.Dominios.Criptografar(psSenha, 1, Textos.vetorCriptografia());
                res = krip.Dominios.Criptografar(res, Textos.saltCriptografia());
            }
            else
                res = psSenha;

            return res;
        }

        public static String DescriptografaSenha(string psSenha)
        {
            string res;

            if (!string.IsNullOrEmpty(psSenha))
            {
                krip.Dominios.Chave = chave;
                res = krip.Dominios.Criptografar(psSenha, 2);
            }
            else
                res = psSenha;

            return res;
        }

    }
}
