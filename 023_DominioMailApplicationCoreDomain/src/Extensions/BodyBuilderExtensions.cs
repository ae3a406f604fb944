/*
 * Turns a SendMailCommand into MimeKit message parts. Files named in the command become inline
 * linked resources or attachments on a BodyBuilder, and the builder then becomes a message with
 * subject and sender. Resources and attachments must be added before CreateMimeMessage is called,
 * because ToMessageBody builds the body from what the builder holds at that moment.
 */
using System.IO;
using Dominio.Mail.ApplicationCore.DomainModel;
using Dominio.Mail.ApplicationCore.DomainModel.Commands;
using Dominio.Mail.ApplicationCore.DomainModel.Models;
using MimeKit;

namespace Dominio.Mail.ApplicationCore.DomainServices.Extensions
{
    public static class BodyBuilderExtensions
    {
        #region Methods

        public static MimeMessage CreateMimeMessage(this BodyBuilder builder, SendMailCommand command)
        {
            var email =
                new MimeMessage
                {
                    Subject = command.Subject.Text,
                    Body = builder.ToMessageBody()
                };

            // The sender's UserName is the mail address and its DisplayName is the name shown
            // beside it.
            email.From.Add(new MailboxAddress(command.Sender.DisplayName, command.Sender.UserName));

            return email;
        }

        public static void AddLinkedResources(this BodyBuilder builder, SendMailCommand command)
        {
            foreach (var item in command.Resources)
            {
                var fileName = Path.GetFileName(item.FileName);
                // FileName is a full path whose file is read into memory; a missing file throws
                // and ends the loop, and items already added stay on the builder.
                var fileContent = File.ReadAllBytes(item.FileName);
                var mimeType = MimeTypes.GetMimeType(item.FileName);
                var contentType = ContentType.Parse(mimeType);

                var resource = builder.LinkedResources.Add(fileName, fileContent, contentType);
                // The ContentId lets the HTML body refer to this resource through a cid reference.
                resource.ContentId = item.ContentId;
            }
        }

        public static void AddAttachments(this BodyBuilder builder, SendMailCommand command)
        {
            foreach (var item in command.Attachments)
            {
                var fileName = Path.GetFileName(item.FileName);
                var fileContent = File.ReadAllBytes(item.FileName);
                var mimeType = MimeTypes.GetMimeType(item.FileName);
                var contentType = ContentType.Parse(mimeType);

                builder.Attachments.Add(fileName, fileContent, contentType);
            }
        }

        #endregion
    }
}
