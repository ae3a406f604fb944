using System;
using System.IO;
using System.Linq;
using System.Text;
using Dominio.Mail.ConsoleApp;
using MimeKit;
using Newtonsoft.Json;
using Xunit;

namespace Dominio.Mail.ConsoleApp.Tests
{
    /// <summary>
    /// Runs the program from its entry point with a Base64 JSON argument against the SMTP
    /// stand-in, and compares what it prints with its own StringTable texts.
    /// </summary>
    public class ProgramTests
    {
        private static string Run(string argument)
        {
            var assembly = typeof(CurrentDirectoryAssemblyResolver).Assembly;
            var output = new StringWriter();
            var console = Console.Out;
            Console.SetOut(output);
            try { assembly.EntryPoint.Invoke(null, new object[] { new[] { argument } }); }
            finally { Console.SetOut(console); }
            return output.ToString().Trim();
        }

        private static string Text(string name)
            => (string)typeof(CurrentDirectoryAssemblyResolver).Assembly.GetType("Messages.StringTable").GetMethod(name).Invoke(null, null);

        private static string Command(int port, string password)
        {
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "guia.txt"), "conteudo da guia");
            File.WriteAllBytes(Path.Combine(folder, "logo.png"), new byte[] { 0x89, 0x50, 0x4E, 0x47, 1, 2, 3 });
            var command = new
            {
                SmtpServer = new { Host = "127.0.0.1", Port = port.ToString(), SecureSocketOptions = "None" },
                Sender = new { DisplayName = "Escritorio", UserName = "envio@example.com", Password = password, AuthMethod = "Plain" },
                Recipients = new object[]
                {
                    new { DisplayName = "Cliente", UserName = "cliente@example.com" },
                    new { UserName = "copia@example.com", CC = "true" },
                    new { UserName = "oculta@example.com", BCC = "true" }
                },
                Subject = new { Text = "Guia de pagamento" },
                Body = new { Text = "Segue a guia.", Html = "<p>Segue a guia.</p><img src=\"cid:logo\">" },
                Attachments = new[] { new { FileName = Path.Combine(folder, "guia.txt") } },
                Resources = new[] { new { FileName = Path.Combine(folder, "logo.png"), ContentId = "logo" } }
            };
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(command)));
        }

        [Fact]
        public void Main_SendsTheMailWithBodyResourcesAndAttachments()
        {
            using (var smtp = new SmtpSink.Server(0, "envio@example.com", "segredo"))
            {
                Assert.Equal(Text("MailSentMessage"), Run(Command(smtp.Port, "segredo")));

                var sent = Assert.Single(smtp.Messages);
                Assert.Equal("envio@example.com", sent.From);
                Assert.Equal(new[] { "cliente@example.com", "copia@example.com", "oculta@example.com" }, sent.To);
                var message = MimeMessage.Load(new MemoryStream(sent.Data));
                Assert.Equal("Guia de pagamento", message.Subject);
                Assert.Equal("cliente@example.com", message.To.Mailboxes.Single().Address);
                Assert.Equal("copia@example.com", message.Cc.Mailboxes.Single().Address);
                Assert.Empty(message.Bcc);
                Assert.Equal("Segue a guia.", message.TextBody.Trim());
                Assert.Contains("cid:logo", message.HtmlBody);
                var logo = message.BodyParts.OfType<MimePart>().Single(part => part.ContentId == "logo");
                Assert.Equal("image/png", logo.ContentType.MimeType);
                var attachment = (MimePart)message.Attachments.Single();
                Assert.Equal("guia.txt", attachment.FileName);
                var content = new MemoryStream();
                attachment.Content.DecodeTo(content);
                Assert.Equal("conteudo da guia", Encoding.UTF8.GetString(content.ToArray()));
            }
        }

        [Fact]
        public void Main_ReportsAWrongPasswordAndSendsNothing()
        {
            using (var smtp = new SmtpSink.Server(0, "envio@example.com", "segredo"))
            {
                Assert.Equal(Text("AuthenticationFailedMessage"), Run(Command(smtp.Port, "errada")));
                Assert.Empty(smtp.Messages);
            }
        }

        [Fact]
        public void Main_ReportsAnArgumentThatIsNotBase64()
        {
            Assert.Equal(Text("UnexpectedErrorMessage"), Run("not base64!"));
        }
    }
}
