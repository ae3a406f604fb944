namespace Dominio.Mail.ConsoleApp
{
    using System;
    using System.Text;
    using System.Threading.Tasks;

    using MailKit;
    using MailKit.Security;

    using Newtonsoft.Json;

    using Dominio.Mail.Infrastructure;
    using Dominio.Mail.ApplicationCore.DomainModel.Commands;
    using Dominio.Mail.ApplicationCore.DomainModel.Services;
    using IMailService = Dominio.Mail.ApplicationCore.DomainModel.Services.IMailService;

    using NLog;

    using Messages;

    class Program
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
        private static IMailService _mailService;
        private static ResolveEventHandler currentHandler;

        /// <summary>
        /// Must run before the first use of any type from an assembly that only the resolver can
        /// find.
        /// </summary>
        private static void Setup()
        {
            //// 1.0 Specified built assembly location ("Current Directory") to Common Language Runtime (CLR).

            // Cook up a handler to respond to resolution request. 
            currentHandler = new ResolveEventHandler(CurrentDirectoryAssemblyResolver.ResolveAssembly);

            // Attach handler to the immediate application domain.
            AppDomain.CurrentDomain.AssemblyResolve += currentHandler;

            //// 2.0 Register services to the Inversion of Control container (IoC).

            DependencyInjectionContainer.RegisterServices();

            // Gets the implementation for a given contract. IoC object will internally map to the dependant object.
            _mailService = DependencyInjectionContainer.GetService<IMailService>();
        }

        /// <summary>
        /// Safe to call even when Setup never ran: removing a null handler does nothing.
        /// </summary>
        private static void Cleanup()
        {
            //// Now, before exiting, remove subscriber from the "current application domain".
            AppDomain.CurrentDomain.AssemblyResolve -= currentHandler;

            // And set to null to clear that reference
            currentHandler = null;

            _mailService = null;
        }

        /// <summary>
        /// Exactly one attempt per run. Every outcome is logged and printed instead of surfacing as
        /// an unhandled exception.
        /// </summary>
        private static async Task Main(string[] args)
        {
            try
            {
                // Check if array is empty and if first argument is present.
                if (args.Length == 0)
                {
                    Console.WriteLine(StringTable.UsageMessage());
                }
                else
                {
                    // Runs only when an argument is present, so the usage path never builds the
                    // container.
                    Setup();

                    string data = args[0];

                    // Malformed Base64 throws FormatException, which falls to the general handler
                    // below.
                    string dataDecoded = Encoding.UTF8.GetString(Convert.FromBase64String(data));

                    // The JSON "null" yields a null command, which is passed on unchecked.
                    var sendMailCommand = JsonConvert.DeserializeObject<SendMailCommand>(dataDecoded);

                    await _mailService.SendMailAsync(sendMailCommand);

                    _logger.Info(StringTable.MailSentMessage());

                    Console.WriteLine(StringTable.MailSentMessage());
                }
            }
            catch (OperationCanceledException operationCanceledException)
            {
                _logger.Warn(operationCanceledException, StringTable.OperationCanceledLogMessage());

                Console.WriteLine(StringTable.OperationCanceledConsoleMessage());
            }
            catch (AuthenticationException authenticationException)
            {
                _logger.Error(authenticationException, StringTable.AuthenticationFailedMessage());

                Console.WriteLine(StringTable.AuthenticationFailedMessage());
            }
            catch (ServiceNotAuthenticatedException serviceNotAuthenticatedException)
            {
                _logger.Error(serviceNotAuthenticatedException, StringTable.AuthenticationFailedMessage());

                Console.WriteLine(StringTable.AuthenticationFailedMessage());
            }
            catch (TimeoutException timeoutException)
            {
                _logger.Error(timeoutException, StringTable.TimeoutMessage());

                Console.WriteLine(StringTable.TimeoutMessage());
            }
            catch (Exception exception)
            {
                _logger.Error(exception, StringTable.UnexpectedErrorMessage());

                Console.WriteLine(StringTable.UnexpectedErrorMessage());
            }
            finally
            {
                // Unsubscribes the resolver on every path, including the usage and error paths.
                Cleanup();
            }
        }
    }
}
