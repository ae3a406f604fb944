using System;

namespace ServicoGerenciadorAtualizacao.Email
{
    public class MailBee
    {
        #region Propriedades

        public string ServerSMTP { get; set; }

        public int PortSMTP { get; set; }

        public int AutenticacaoSMTP { get; set; }

        public string Usuario { get; set; }

        public string Senha { get; set; }
        private string LicencaBee = "YOUR_MAILBEE_LICENSE_KEY";

        /// <summary>
        /// Late-bound through dynamic, so a misspelled member fails only at run time.
        /// </summary>
        public dynamic Smtp { get; set; }

        #endregion Propriedades

        #region Construtor

        public MailBee(string as_server, int ai_port, int ai_aut, string as_usuario, string as_senha)
        {
            // inicia atributos
            this.ServerSMTP = as_server;
            this.PortSMTP = ai_port;
            this.AutenticacaoSMTP = ai_aut;
            this.Usuario = as_usuario;
            this.Senha = as_senha;

            // instancia ocx
            ConnectOcx();
        }

        /// <summary>
        /// Leaves the server and user null and the port and authentication zero until they are set.
        /// </summary>
        public MailBee()
        {
            // instancia ocx
            ConnectOcx();
        }

        #endregion Construtor

        /// <summary>
        /// ConnectOcx ao <see cref="MailBee"/>
        /// </summary>
        private void ConnectOcx()
        {
            // A managed MailBee.SMTP beside the program (the stand-in in stubs/MailBee, where COM
            // activation is missing) comes first. Otherwise, if the MailBee.SMTP ProgID is not
            // registered, GetTypeFromProgID returns null and CreateInstance throws, so construction fails.
            var type = Type.GetType("MailBee.SMTP, MailBee") ?? Type.GetTypeFromProgID("MailBee.SMTP");

            dynamic script = Activator.CreateInstance(type);

            this.Smtp = script;

            this.Smtp.LicenseKey = this.LicencaBee;
            this.Smtp.EnableLogging = true;
            this.Smtp.LogFilePath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "email.log");
            this.Smtp.BodyFormat = 1;
        }
    }
}
