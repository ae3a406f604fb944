using System;
using System.Net;

namespace wfa_gerenciador_atualizacoes
{
    /// <summary>
    /// Suggests the e-mail screen's server settings from the address's domain: smtp.&lt;domain&gt;
    /// (submission port 587, PLAIN) and imap.&lt;domain&gt; (993, Regular), the indexes being those
    /// of the screen's lists. The account is found only when smtp.&lt;domain&gt; resolves; otherwise
    /// Conta() is empty and the screen keeps what was typed.
    /// </summary>
    public class AutoCompletaEmail
    {
        public AutoCompleta AutoCompleta { get; }

        public AutoCompletaEmail(string email)
        {
            AutoCompleta = new AutoCompleta(email.Substring(email.IndexOf('@') + 1).Trim().ToLowerInvariant());
        }
    }

    public class AutoCompleta
    {
        private readonly string dominio;
        private readonly bool encontrada;

        public AutoCompleta(string dominio)
        {
            this.dominio = dominio;
            try
            {
                encontrada = dominio.Length > 0 && Dns.GetHostAddresses(ServidorSmtp()).Length > 0;
            }
            catch (Exception)
            {
                encontrada = false;
            }
        }

        public string Conta() => encontrada ? dominio : "";
        public string ServidorSmtp() => "smtp." + dominio;
        public string PortaSmtp() => "587";
        public string AutenticaSmtp() => "1";
        public string ServidorImap() => "imap." + dominio;
        public string PortaImap() => "993";
        public string AutenticaImap() => "0";
    }
}
