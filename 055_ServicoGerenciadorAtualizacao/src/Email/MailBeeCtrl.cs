/*
 * Builds and sends the download notice e-mails. Notificacao reads the mail settings from the
 * SQLite table selected by EmailUtil.AllEmail and turns its first row into server settings
 * (MontaMailBee) and addressing (MontaEmail). It then fills the EmailUtil.BaseEmail template with
 * the notice type, the time and the download data, and hands both objects to SendMail.
 * NotificacaoSeAtiva sends only when the event's e-mail setting is on, and logs any failure so the
 * caller goes on.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace ServicoGerenciadorAtualizacao.Email
{
    public static class MailBeeCtrl
    {
        public enum NOTIFICA { INICIAR,
                               CONCLUIDO,
                               AVISO }

        public static DadosDownload download { get; set; }      
 
        /// <summary>
        /// Copies server, port, authentication and credentials from the MailBee wrapper onto its
        /// Smtp object, then the addresses, subject and body. It returns true after Send; a failed
        /// send surfaces as an exception, which NotificacaoSeAtiva logs.
        /// </summary>
        public static bool SendMail(MailBee mailbee, Email email)
        {
            // The Smtp object is reached through dynamic, so a misspelt member only fails at run
            // time.
            dynamic smtp = mailbee.Smtp;
            smtp.ServerName = mailbee.ServerSMTP;
            smtp.PortNumber = mailbee.PortSMTP;
            smtp.AuthMethod = mailbee.AutenticacaoSMTP;
            smtp.UserName = mailbee.Usuario;
            smtp.Password = mailbee.Senha;

            smtp.FromAddr = email.From.Email.Trim();
            smtp.ToAddr = EmailUtil.getContatos(email.To).Trim();
            // CCAddr is set only when at least one Cc contact exists; an empty list leaves the
            // object's CCAddr as it is.
            if (!email.Cc.Count.Equals(0))
            {
                smtp.CCAddr = EmailUtil.getContatos(email.Cc).Trim();
            }
            smtp.Subject = email.Assunto.Trim();
            smtp.BodyText = email.Mensagem;

            smtp.Send();

            return true;
        }

        /// <summary>
        /// Sends the notice when the e-mail setting of the event asks for it
        /// (EmailUtil.notificaEmail). A failure to read the setting or to send is logged, so the
        /// download goes on.
        /// </summary>
        public static void NotificacaoSeAtiva(int ai_evento, NOTIFICA ae_tipo, DadosDownload ao_download)
        {
            try
            {
                if (EmailUtil.notificaEmail(ai_evento)) Notificacao(ae_tipo, ao_download);
            }
            catch (Exception e)
            {
                global::ServicoGerenciadorAtualizacao.Notificacao.Log("MailBeeCtrl->Notificacao(" + ae_tipo + ") : " + e.Message);
            }
        }

        public static void Notificacao(NOTIFICA ae_tipo, DadosDownload ao_download)
        {
            bool lo_enviou;
            // The template's indexed placeholders are filled from lo_array below in its order:
            // type, date/time, system, version, update, folder, extra text.
            string ls_msg = EmailUtil.BaseEmail;
            string ls_dataHora;
            string ls_tipomsg = "";
            string ls_mensagem = "";
            List<string> lo_array = new List<string>() { };
            MailBee lo_mailbee = new MailBee();
            Email lo_email = new Email();
            DataTable lo_resulEmail;

            ls_dataHora = DateTime.Now.ToString(EmailUtil.FormataDataHora);
            
            // Both builders read only Rows[0], so an empty settings table throws here and the
            // exception goes up to NotificacaoSeAtiva.
            lo_resulEmail = ConexaoSQLite.SelectSQL(EmailUtil.AllEmail);

            lo_mailbee = MontaMailBee(lo_resulEmail);
            lo_email = MontaEmail(lo_resulEmail);

            // Picks the heading text for the notice; an undefined NOTIFICA value leaves it empty,
            // and the e-mail is still sent.
            switch (ae_tipo)
            {
                case NOTIFICA.INICIAR:
                    ls_tipomsg = EmailUtil.InicioDownload;
                    break;
                case NOTIFICA.CONCLUIDO:
                    ls_tipomsg = EmailUtil.FimDownload;
                    break;
                case NOTIFICA.AVISO:
                    ls_tipomsg = EmailUtil.AvidoDownload;
                    break;
                default:
                    break;
            }

            lo_array.Add(ls_tipomsg);
            lo_array.Add(ls_dataHora);
            lo_array.Add(ao_download.NomeSistema);
            lo_array.Add(ao_download.Versao);
            // The update entry is filled only when Atualizacao is greater than zero; with zero or
            // less the slot stays an empty string.
            lo_array.Add(ao_download.Atualizacao > 0 ? EmailUtil.Atualizacao + String.Format(ao_download.Atualizacao.ToString(), "00") : "");
            lo_array.Add(EmailUtil.LocalArquivo + ao_download.DiretorioDeDownload);
            // ls_mensagem is never assigned after its declaration, so this last slot is always an
            // empty string.
            lo_array.Add(ls_mensagem);

            lo_email.Mensagem = String.Format(ls_msg, lo_array.ToArray());
            
            lo_enviou = SendMail(lo_mailbee, lo_email);
        }

        /// <summary>
        /// Turns the first settings row into a MailBee. The stored password is run through
        /// Criptografia.Senha.Descriptografa before use.
        /// </summary>
        private static MailBee MontaMailBee(DataTable result)
        {
            int li_smtpPort, li_smtpAuth;
            string ls_smtp, ls_equipa, ls_senha;
            Criptografia.Senha lo_criptografia = new Criptografia.Senha();

            ls_smtp  = result.Rows[0]["smtp"].ToString();
            ls_equipa = result.Rows[0]["usuario"].ToString();
            ls_senha  = lo_criptografia.Descriptografa(result.Rows[0]["senha"].ToString());

            // TryParse leaves the port or the authentication code at 0 when the column text is not
            // a whole number, e.g. an empty port_smtp gives port 0.
            int.TryParse(result.Rows[0]["port_smtp"].ToString(), out li_smtpPort);
            int.TryParse(result.Rows[0]["aut_smtp"].ToString(), out li_smtpAuth);

            return new MailBee(ls_smtp, li_smtpPort, li_smtpAuth, ls_equipa, ls_senha);
        }

        /// <summary>
        /// Builds the addressing from the first settings row: "email" is the sender, "para" and
        /// "cc" are split into contact lists by EmailUtil.getContatos, and the subject is the fixed
        /// EmailUtil.AssuntoEmail.
        /// </summary>
        private static Email MontaEmail(DataTable result)
        {
            Email lo_email = new Email();
            string ls_from, ls_to, ls_Cc;
            
            ls_from = result.Rows[0]["email"].ToString();
            ls_to   = result.Rows[0]["para"].ToString();
            ls_Cc   = result.Rows[0]["cc"].ToString();
                        
            lo_email.From = new Contato(ls_from);
            lo_email.To = EmailUtil.getContatos(ls_to);
            lo_email.Cc = EmailUtil.getContatos(ls_Cc);
            lo_email.Assunto = EmailUtil.AssuntoEmail;
            
            return lo_email;
        }
    }
}
