/*
 * Collects everything needed to send one message into a single mutable object: SMTP and IMAP
 * server settings, sender, recipients, subject, body, attachments and inline resources. It holds
 * no logic. IMailService.SendMailAsync takes it as its only argument. Collection properties start
 * as empty lists. Struct properties start with every field null until they are set.
 */
using Dominio.Mail.ApplicationCore.DomainModel.Models;
using System.Collections.Generic;
using System.Diagnostics;

namespace Dominio.Mail.ApplicationCore.DomainModel.Commands
{
    public class SendMailCommand
    {
        /// <summary>
        /// Never hides each backing field in the debugger, so every value shows only once, under
        /// its property.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SmtpServer _SmtpServer = default;
        public SmtpServer SmtpServer 
        {
            get => _SmtpServer;
            set => _SmtpServer = value;
        }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ImapServer _ImapServer = default;
        public ImapServer ImapServer 
        {
            get => _ImapServer;
            set => _ImapServer = value;
        }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Sender _Sender = default;
        public Sender Sender 
        {
            get => _Sender;
            set => _Sender = value;
        }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private IEnumerable<Recipient> _Recipients = new List<Recipient>();
        public IEnumerable<Recipient> Recipients 
        {
            get => _Recipients;
            set => _Recipients = value;
        }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Subject _Subject = default;
        public Subject Subject 
        {
            get => _Subject;
            set => _Subject = value;
        }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Body _Body = default;
        public Body Body 
        {
            get => _Body;
            set => _Body = value;
        }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private IEnumerable<Attachment> _Attachments = new List<Attachment>();
        public IEnumerable<Attachment> Attachments 
        {
            get => _Attachments;
            set => _Attachments = value;
        }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private IEnumerable<LinkedResource> _Resources = new List<LinkedResource>();
        public IEnumerable<LinkedResource> Resources 
        {
            get => _Resources;
            set => _Resources = value;
        }
    }
}
