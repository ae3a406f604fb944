/*
 * Copies the command's recipients onto a MimeMessage, putting each into Cc, Bcc or To by its
 * flags, with its display name and its UserName as the address.
 */
using System;
using Dominio.Mail.ApplicationCore.DomainModel;
using Dominio.Mail.ApplicationCore.DomainModel.Commands;
using Dominio.Mail.ApplicationCore.DomainModel.Models;
using MimeKit;

namespace Dominio.Mail.ApplicationCore.DomainServices.Extensions
{
    public static class MimeMessageExtensions
    {
        #region Methods

        public static void AddRecipients(this MimeMessage email, SendMailCommand command)
        {
            foreach (var item in command.Recipients)
            {
                // CC is tested first, so a recipient flagged both CC and BCC goes only to Cc; a
                // recipient with neither flag goes to To.
                if (Convert.ToBoolean(item.CC))
                {
                    email.Cc.Add(new MailboxAddress(item.DisplayName, item.UserName));
                }
                else if (Convert.ToBoolean(item.BCC))
                {
                    email.Bcc.Add(new MailboxAddress(item.DisplayName, item.UserName));
                }
                else
                {
                    email.To.Add(new MailboxAddress(item.DisplayName, item.UserName));
                }
            }
        }

        #endregion
    }
}
