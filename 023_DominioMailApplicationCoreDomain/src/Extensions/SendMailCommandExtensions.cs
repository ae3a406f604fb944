/*
 * Derives MailKit and MimeKit settings from a SendMailCommand: a BodyBuilder holding the plain and
 * HTML body text, and a port plus socket security pair for each of the SMTP and IMAP servers the
 * command describes.
 */
using System;
using System.Net.Mail;
using Dominio.Mail.ApplicationCore.DomainModel;
using Dominio.Mail.ApplicationCore.DomainModel.Commands;
using MailKit.Security;
using MimeKit;

namespace Dominio.Mail.ApplicationCore.DomainServices.Extensions
{
    public static class SendMailCommandExtensions
    {
        #region Methods

        public static BodyBuilder CreateBodyBuilder(this SendMailCommand command)
        {
            return new BodyBuilder
            {
                TextBody = command.Body.Text,
                HtmlBody = command.Body.Html
            };
        }

        public static (int, SecureSocketOptions) GetSmtpConnectionParameters(this SendMailCommand command)
        {
            // If Port is null, Convert.ToInt32 gives 0.
            int port = Convert.ToInt32(command.SmtpServer.Port);

            SecureSocketOptions secureSocketOption = command.SmtpServer.SecureSocketOptions.ConvertToSecureSocketOptions();

            return (port, secureSocketOption);
        }

        public static (int, SecureSocketOptions) GetImapConnectionParameters(this SendMailCommand command)
        {
            int port = Convert.ToInt32(command.ImapServer.Port);

            SecureSocketOptions secureSocketOption = command.ImapServer.SecureSocketOptions.ConvertToSecureSocketOptions();

            return (port, secureSocketOption);
        }

        /// <summary>
        /// Matches the text against the SecureSocketOptions names, ignoring case, so "sslonconnect"
        /// gives SslOnConnect; null or unknown text falls back to Auto, which lets MailKit choose
        /// the security from the port.
        /// </summary>
        private static SecureSocketOptions ConvertToSecureSocketOptions(this string expression)
        {
            if (!Enum.TryParse(expression, true, out SecureSocketOptions result))
            {
                result = SecureSocketOptions.Auto;
            }

            return result;
        }

        #endregion
    }
}
