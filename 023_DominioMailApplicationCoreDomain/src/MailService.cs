using System;
using System.Configuration;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Dominio.Mail.ApplicationCore.DomainModel.Commands;
using Dominio.Mail.ApplicationCore.DomainModel.Models;
using Dominio.Mail.ApplicationCore.DomainServices.Extensions;
using Dominio.Mail.ApplicationCore.DomainServices.Receivers;
using Google.Apis.Auth.OAuth2;
using MailKit;
using MailKit.Net.Imap;
using MailKit.Net.Smtp;
using MailKit.Security;
using Microsoft.Identity.Client;
using Microsoft.Identity.Client.Extensibility;

using IMailService = Dominio.Mail.ApplicationCore.DomainModel.Services.IMailService;

namespace Dominio.Mail.ApplicationCore.DomainServices
{
    /// <summary>
    /// Sends the command's mail through SMTP and, when the command names an IMAP server, stores a
    /// copy in its Sent folder. The sender signs in with the command's AuthMethod; an unknown or
    /// missing method lets MailKit pick one the server offers. OAuth2 and OAuthBearer take their
    /// token from Google (Gmail hosts) or Microsoft in the embedded sign-in window, with the client
    /// ids from the program's appSettings (GoogleClientId, GoogleClientSecret, MicrosoftClientId).
    /// </summary>
    public class MailService : IMailService
    {
        public async Task SendMailAsync(SendMailCommand command)
        {
            var builder = command.CreateBodyBuilder();
            builder.AddLinkedResources(command);
            builder.AddAttachments(command);
            var email = builder.CreateMimeMessage(command);
            email.AddRecipients(command);

            var method = Enum.TryParse(command.Sender.AuthMethod, true, out AuthMethod parsed) && Enum.IsDefined(typeof(AuthMethod), parsed)
                ? parsed : default(AuthMethod?);
            var accessToken = method == AuthMethod.OAuth2 || method == AuthMethod.OAuthBearer
                ? await GetAccessTokenAsync(command) : null;

            using (var smtp = new SmtpClient())
            {
                var (port, secureSocketOptions) = command.GetSmtpConnectionParameters();
                await smtp.ConnectAsync(command.SmtpServer.Host, port, secureSocketOptions);
                await AuthenticateAsync(smtp, command, method, accessToken);
                await smtp.SendAsync(email);
                await smtp.DisconnectAsync(true);
            }

            if (!string.IsNullOrEmpty(command.ImapServer.Host))
            {
                using (var imap = new ImapClient())
                {
                    var (port, secureSocketOptions) = command.GetImapConnectionParameters();
                    await imap.ConnectAsync(command.ImapServer.Host, port, secureSocketOptions);
                    await AuthenticateAsync(imap, command, method, accessToken);
                    var sent = (imap.Capabilities & ImapCapabilities.SpecialUse) != 0
                        ? imap.GetFolder(SpecialFolder.Sent)
                        : await imap.GetFolder(imap.PersonalNamespaces[0]).GetSubfolderAsync("Sent");
                    await sent.AppendAsync(email, MessageFlags.Seen);
                    await imap.DisconnectAsync(true);
                }
            }
        }

        private static Task AuthenticateAsync(MailKit.MailService client, SendMailCommand command, AuthMethod? method, string accessToken)
        {
            var userName = command.Sender.UserName;
            var credential = new NetworkCredential(userName, command.Sender.Password);
            switch (method)
            {
                case AuthMethod.Anonymous: return Task.CompletedTask;
                case AuthMethod.Plain: return client.AuthenticateAsync(new SaslMechanismPlain(credential));
                case AuthMethod.Login: return client.AuthenticateAsync(new SaslMechanismLogin(credential));
                case AuthMethod.CramMd5: return client.AuthenticateAsync(new SaslMechanismCramMd5(credential));
                case AuthMethod.Ntlm: return client.AuthenticateAsync(new SaslMechanismNtlm(credential));
                case AuthMethod.DigestMd5: return client.AuthenticateAsync(new SaslMechanismDigestMd5(credential));
                case AuthMethod.ScramSha1: return client.AuthenticateAsync(new SaslMechanismScramSha1(credential));
                case AuthMethod.ScramSha256: return client.AuthenticateAsync(new SaslMechanismScramSha256(credential));
                case AuthMethod.OAuth2: return client.AuthenticateAsync(new SaslMechanismOAuth2(userName, accessToken));
                case AuthMethod.OAuthBearer: return client.AuthenticateAsync(new SaslMechanismOAuthBearer(userName, accessToken));
                default: return client.AuthenticateAsync(credential);
            }
        }

        private static async Task<string> GetAccessTokenAsync(SendMailCommand command)
        {
            var settings = ConfigurationManager.AppSettings;
            var host = command.SmtpServer.Host ?? string.Empty;
            if (host.IndexOf("gmail", StringComparison.OrdinalIgnoreCase) >= 0 || host.IndexOf("google", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                var credential = await GoogleWebAuthorizationBroker.AuthorizeAsync(
                    new ClientSecrets { ClientId = settings["GoogleClientId"], ClientSecret = settings["GoogleClientSecret"] },
                    new[] { "https://mail.google.com/" }, command.Sender.UserName, CancellationToken.None,
                    codeReceiver: new EmbeddedBrowserCodeReceiver());
                return await credential.GetAccessTokenForRequestAsync();
            }

            var application = PublicClientApplicationBuilder.Create(settings["MicrosoftClientId"])
                .WithAuthority(AadAuthorityAudience.AzureAdAndPersonalMicrosoftAccount)
                .WithRedirectUri("http://localhost")
                .Build();
            var result = await application
                .AcquireTokenInteractive(new[] { "https://outlook.office.com/SMTP.Send", "https://outlook.office.com/IMAP.AccessAsUser.All" })
                .WithLoginHint(command.Sender.UserName)
                .WithCustomWebUi(new MsalEmbeddedBrowserCodeReceiver())
                .ExecuteAsync();
            return result.AccessToken;
        }
    }
}
