// Stand-in for the MailBee SMTP component (COM ProgID "MailBee.SMTP"), which 055's MailBeeCtrl and
// 035's e-mail screen drive late-bound, with the members they set. MailBee sends only under a valid
// licence key; the checkout holds a placeholder key and this stand-in can check none, so its licence
// check stays in force: Send refuses, returns false and, with EnableLogging, writes the refusal to
// LogFilePath. No mail leaves through it.
using System;
using System.IO;

namespace MailBee
{
    public class SMTP
    {
        public string LicenseKey { get; set; }
        public bool EnableLogging { get; set; }
        public string LogFilePath { get; set; }
        public int BodyFormat { get; set; }
        public string ServerName { get; set; }
        public int PortNumber { get; set; } = 25;
        public int AuthMethod { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string FromAddr { get; set; }
        public string ToAddr { get; set; }
        public string CCAddr { get; set; }
        public string Subject { get; set; }
        public string BodyText { get; set; }

        public bool Send()
        {
            if (EnableLogging && !string.IsNullOrEmpty(LogFilePath))
                File.AppendAllText(LogFilePath, "[" + DateTime.Now + "] MailBee licence key not accepted: nothing sent" + Environment.NewLine);
            return false;
        }
    }
}
