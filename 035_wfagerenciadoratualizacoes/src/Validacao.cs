using System;
using System.Windows.Forms;
using System.Text.RegularExpressions;

namespace wfa_gerenciador_atualizacoes
{
    /// <summary>
    /// classe utilizada para validar os campos de configuração preenchidos pelo usuário.
    /// ex: validação de diretorios, portas e emails
    /// </summary>
    public static class Validacao
    {
        /// <summary>
        /// enum utilizada para selecionar os tipos de campos a serem validados
        /// </summary>
        public enum CAMPOS
        {
            URL,
            PORTA_SMTP,
            EMAIL,
            PATH,
            USUARIO,
            SENHA,
            PASTA,
            SERVER_SMTP,
            SERVER_IMAP,
            PORTA_IMAP,
            AUT_SMTP,
            AUT_IMAP,
            REDE

        }

        /// <summary>
        /// constante do título do alerta
        /// </summary>
        private const string TituloAlerta = "Contoso Software";

        /// <summary>
        /// nome do campo a ser apresentado no alerta
        /// </summary>
        private static string Campo;

        /// <summary>
        /// propriedade para indicar que o campo esta incorreto
        /// </summary>
        public static bool ErroPreenchimento { get;  set; }

        /// <summary>
        /// método para validar a porta do campo
        /// </summary>
        /// <param name="pPort"></param>
        /// <returns></returns>
        private static bool getValidPort(string pPort)
        {
            bool ret = true;

            int portNumero;
            // Accepts any value int.TryParse parses, so "0", "-5" and "99999" pass; null or empty
            // returns false.
            ret = int.TryParse(pPort, out portNumero);
            return ret;
        }

        /// <summary>
        /// método para validar o e-mail inserido no item
        /// </summary>
        /// <param name="pEmail"></param>
        /// <returns></returns>
        private static bool getValidEmail(string pEmail)
        {
            bool ret = Regex.IsMatch(pEmail,
                @"^(([a-zA-Z0-9_\-\.]+)@((\[[0-9]{1,3}" +
                    @"\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([a-zA-Z0-9\-]+\" +
                    @".)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\]?)(\s*;\s*|\s*$))*$",
                RegexOptions.IgnoreCase);
            return ret;
        }

        /// <summary>
        /// método para validar o caminho da pasta inserido no item
        /// </summary>
        /// <param name="pPath"></param>
        /// <returns></returns>
        private static bool getValidPath(string pPath)
        {
            // Only characters the platform rejects in a path are checked; an empty string, a
            // relative path or a folder that does not exist all pass.
            char[] invalidPath = System.IO.Path.GetInvalidPathChars();
            string invalidChars = new string(invalidPath);

            // Escaping keeps characters such as "]" or "\" from being read as regex syntax inside
            // the brackets.
            Regex containsABadCharacter = new Regex("[" + Regex.Escape(invalidChars) + "]");

            // A null pPath throws here instead of returning false.
            bool ret = !(containsABadCharacter.IsMatch(pPath));


            return ret;
        }

        /// <summary>
        /// método para apresentar o alerta de erro de preenchimento do campo
        /// </summary>
        /// <param name="as_message">Mensagem a ser apresentada no alerta</param>
        /// <param name="as_titulo">Título da mensagem do alerta, deixar vazio para utilizar título padrão</param>
        /// <param name="ao_button">Botões a serem apresentados no alerta, caso vazio será utilizado <see cref="MessageBoxButtons.OK"/></param>
        /// <param name="ao_icon">Ícone a ser apresentado no alerta, caso vazio será utilizado <see cref="MessageBoxIcon.Asterisk"/></param>
        static void showMessage(string as_message,
                                string as_titulo = TituloAlerta,
                                MessageBoxButtons ao_button = MessageBoxButtons.OK,
                                MessageBoxIcon ao_icon = MessageBoxIcon.Asterisk)
        {
            MessageBox.Show(as_message, as_titulo, ao_button, ao_icon);
            return;
        }

        /// <summary>
        /// método para realizar a validação do campo selecionado
        /// </summary>
        /// <param name="pCampo">
        /// campo a ser validado, selecionar com base no <see cref="CAMPOS"/>
        /// </param>
        /// <param name="pValue">
        /// campo no qual está sendo validado, ex: url, porta e etc
        /// </param>
        /// <param name="pCampo2">
        /// campo para validação do campo referente a configuração no alerta.
        /// ex: configurar no email de notificação
        /// </param>

        public static void getValid(CAMPOS pCampo, string pValue, string pCampo2 = null)
        {
            
            // Only PORTA_SMTP, EMAIL, PATH and REDE are checked here; any other value leaves
            // ErroPreenchimento and Campo as the previous call left them, so the alert below may
            // fire from an earlier result.
            switch (pCampo)
            {
                case CAMPOS.PORTA_SMTP:
                    ErroPreenchimento = !getValidPort(pValue);
                    Campo = "Porta";
                    break;
                case CAMPOS.EMAIL:
                    ErroPreenchimento = !getValidEmail(pValue);
                    Campo = "e-mail";
                    break;
                case CAMPOS.PATH:
                    ErroPreenchimento = !getValidPath(pValue);
                    Campo = "Endereço";

                    break;
                case CAMPOS.REDE:
                    string valor = pValue;
                    // Keeps the first two characters, or the whole value when shorter, so
                    // "\\srv\dados" becomes "\\" and "\" stays "\"; a null value throws here.
                    valor = valor.Length >= 2 ? valor.Substring(0, 2) : valor;
                    // A network share path must begin with two backslashes; anything else,
                    // including an empty value, is flagged.
                    ErroPreenchimento = !valor.Equals(@"\\");
                    break;
            }

            if (ErroPreenchimento)
            {
                if (pCampo2 == null)
                {
                    // REDE never sets Campo, so its text comes from getErroValidacao instead;
                    // Campo would otherwise hold a stale name or be null.
                    showMessage(pCampo == CAMPOS.REDE ? getErroValidacao(CAMPOS.REDE) : "Formato incorreto para o campo " + Campo.ToString(),
                        TituloAlerta ,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Asterisk);
                    
                }
                else
                {
                    // REDE never sets Campo, so its text comes from getErroValidacao here as well.
                    showMessage(pCampo == CAMPOS.REDE ? getErroValidacao(CAMPOS.REDE) : "Formato incorreto para o " + Campo.ToString() + " no campo " + pCampo2.ToString(),
                        TituloAlerta,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Asterisk);
                }

            }

        }

        /// <summary>
        /// método para validar o email inserido no campo
        /// </summary>
        /// <param name="pEmail"></param>
        /// <returns></returns>
        public static bool getEmailValido(string pEmail)
        {
            return getValidEmail(pEmail);
        }

        /// <summary>
        /// método para realizar a validação do campo de proxy para a indicação do proxy correto para ser utilizado
        /// </summary>
        /// <param name="ab_proxy"> booleano para indicar se já foi selecionado</param>
        /// <param name="as_url"> String para indicar o valor inserido do proxy</param>
        /// <returns></returns>
        public static bool getValidProxy(bool ab_proxy, string as_url)
        {
            bool ret = true;

            // A null as_url throws when ab_proxy is true; only the exact empty string is rejected,
            // so spaces alone pass.
            if (ab_proxy && as_url.Equals(""))
            {
                MessageBox.Show("Serviço não pode ser iniciado com endereço de proxy em branco",
                     TituloAlerta,
                     MessageBoxButtons.OK,
                     MessageBoxIcon.Warning);
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// método para validar se o campo está vazio
        /// </summary>
        /// <param name="ae_campo"> enum do campo a ser validado, para se obter acesso ao menu selecionar <see cref="CAMPOS"/></param>
        /// <param name="ao_campo"> 
        /// o valor a ser validado
        /// </param>
        /// <returns> caso alguns dos campos esteja nulo, irá retornar true caso contrário false</returns>
        public static bool IsNullOrEmpty(CAMPOS ae_campo, object ao_campo)
        {
            bool ret;

            switch (ae_campo)
            {
                case CAMPOS.EMAIL:
                case CAMPOS.PATH:
                case CAMPOS.USUARIO:
                case CAMPOS.SENHA:
                case CAMPOS.PASTA:
                case CAMPOS.SERVER_SMTP:
                case CAMPOS.SERVER_IMAP:
                    // The cast requires a string or null; passing any other type throws
                    // InvalidCastException.
                    ret = string.IsNullOrEmpty((string)ao_campo);
                    break;
                case CAMPOS.PORTA_SMTP:
                case CAMPOS.PORTA_IMAP:
                    // Equals(0) is true only for a boxed int 0; a boxed long, short or string "0"
                    // is not treated as empty, and null throws.
                    ret = ao_campo.Equals(0);
                    break;
                case CAMPOS.AUT_SMTP:
                case CAMPOS.AUT_IMAP:
                    // -1 is taken to mean no authentication option chosen; the same boxed-int rule
                    // as the ports applies.
                    ret = ao_campo.Equals(-1);
                    break;
                default:
                    // URL, REDE and any value not listed are always reported as empty.
                    ret = true;
                    break;
            }

            return ret;
        }

        /// <summary>
        /// gerar a mensagem de campo em branco para ser utilizado no alerta da aplicação
        /// </summary>
        /// <param name="ae_campo"> enum do campo a ser validado, para se obter acesso ao menu selecionar <see cref="CAMPOS"/></param>
        /// <returns></returns>
        public static string getErroValidacao(CAMPOS ae_campo)
        {
            // Returns an empty string for a value not listed in the switch.
            string ret = "";
            string mensagem = "Erro de preenchimento no campo ";
            switch (ae_campo)
            {
                case CAMPOS.URL:
                case CAMPOS.PATH:
                    ret = mensagem + "Endereço";
                    break;
                case CAMPOS.PORTA_SMTP:
                    ret = mensagem + "porta SMTP";
                    break;
                case CAMPOS.EMAIL:
                    ret = mensagem + "e-mail";
                    break;
                case CAMPOS.USUARIO:
                    ret = mensagem + "usuário";
                    break;
                case CAMPOS.SENHA:
                    ret = mensagem + "senha";
                    break;
                case CAMPOS.PASTA:
                    ret = mensagem + "pasta";
                    break;
                case CAMPOS.SERVER_SMTP:
                    ret = mensagem + "servidor SMTP";
                    break;
                case CAMPOS.SERVER_IMAP:
                    ret = mensagem + "servidor IMAP";
                    break;
                case CAMPOS.PORTA_IMAP:
                    ret = mensagem + "porta IMAP";
                    break;
                case CAMPOS.AUT_SMTP:
                    ret = mensagem + "forma de autenticação SMTP";
                    break;
                case CAMPOS.AUT_IMAP:
                    ret = mensagem + "forma de autenticação IMAP";
                    break;
                case CAMPOS.REDE:
                    ret = "Para o tipo do caminho 'Pasta da rede' o caminho informado deve iniciar com duas barras (" + "\\" + "\\" + ").";
                    break;
            }

            return ret;
        }
        
    }
}
