using System;
using System.Net.Http;
using System.Reflection;
using System.Runtime.InteropServices;
using RENRATOR.InvoiceEvents.Application.Models;
using RENRATOR.InvoiceEvents.Application.UseCases.GetOrAssembleEventXml;
using RENRATOR.InvoiceEvents.Application.UseCases.SendEvent;
using RENRATOR.InvoiceEvents.Domain.Enums;
using RENRATOR.InvoiceEvents.Domain.ValueObjects;
using RENRATOR.InvoiceEvents.Infrastructure.Soap;
using Microsoft.Extensions.DependencyInjection;
using RGiesecke.DllExport;

namespace RENRATOR.InvoiceEvents.Exports
{
    public static class PowerBuilderExports
    {
        /// <summary>
        /// Returns 1 with no container access, so the caller can confirm the DLL loads without
        /// touching the database.
        /// </summary>
        [DllExport("InvoiceEvents_Ping", CallingConvention = CallingConvention.StdCall)]
        public static int Ping() => 1;

        [DllExport("InvoiceEvents_SendEvent", CallingConvention = CallingConvention.StdCall)]
        // CA1031: COM-interop boundary requires catch (Exception) to prevent .NET exceptions from
        // propagating into native/PowerBuilder frames. The exception is mapped to an ERROR|… string
        // and logged via Serilog — it is never silently swallowed.
        [System.Diagnostics.CodeAnalysis.SuppressMessage(
            "Design",
            "CA1031:Do not catch general exception types",
            Justification = "COM-interop boundary: must not let .NET exceptions cross into PowerBuilder/native code. Exception is logged and returned as ERROR|… string.")]
        public static string SendEvent(
            int codiEmp, int iEnvio,
            int codiNota, int idEvento, int sequencialEvento,
            // Optional: when null/empty, the use case takes the XML stored for the event (kind "E").
            [MarshalAs(UnmanagedType.LPStr)] string eventXml,
            [MarshalAs(UnmanagedType.LPStr)] string certPath,
            [MarshalAs(UnmanagedType.LPStr)] string certPassword)
        {
            // Declared outside try so finally can dispose whatever was created before a failure;
            // each may still be null.
            IServiceScope scope = null;
            HttpClientHandler handler = null;
            SvrsSoapClient soapClient = null;
            try
            {
                scope = ContainerFactory.CreateScope();
                var sp = scope.ServiceProvider;

                var certProvider = sp.GetRequiredService<Application.Ports.ICertificateProvider>();
                var signer = sp.GetRequiredService<Application.Ports.IXmlSigner>();
                var builder = sp.GetRequiredService<Application.Ports.IEventEnvelopeBuilder>();
                var parser = sp.GetRequiredService<Application.Ports.IEventResponseParser>();
                var repo = sp.GetRequiredService<Application.Ports.IEventRepository>();
                // Certificate is loaded before the handler is built because the handler needs it
                // for the TLS client certificate.
                var cert = certProvider.Load(certPath, certPassword);

                // Build handler and SOAP client manually so we can dispose the handler on exit.
                // ServiceProvider does not implement IDisposable, so we manage these lifetimes explicitly.
                handler = SoapClientHandlerFactory.Create(cert, ContainerFactory.GetProxyConfig());
                soapClient = new SvrsSoapClient(handler);

                var useCase = new SendEventUseCase(certProvider, signer, soapClient, builder, parser, repo);

                // Argument order differs from the export signature: idEvento comes before codiNota
                // here, and sequencialEvento is not passed on.
                var command = new SendEventCommand(codiEmp, iEnvio, idEvento, codiNota, eventXml, certPath, certPassword);
                var result = useCase.Execute(command);
                // Result string format: "OK|code|description|protocol|status", "SKIP|description"
                // or "ERROR|description".
                return FormatResult(result);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex,
                    "InvoiceEvents_SendEvent: codiEmp={CodiEmp} iEnvio={IEnvio} idEvento={IdEvento} codiNota={CodiNota} failed.",
                    codiEmp, iEnvio, idEvento, codiNota);
                // PowerBuilder cannot consume structured exceptions; returns a safe string sentinel.
                // The exception is inspectable by callers evaluating Pos(result, "ERROR|") > 0.
                return $"ERROR|{ex.Message}";
            }
            finally
            {
                // Disposed in reverse creation order: client, then handler, then scope, which may
                // close a factory-created connection.
                soapClient?.Dispose();
                handler?.Dispose();
                scope?.Dispose();
            }
        }

        internal static string FormatResult(SendEventResult result)
        {
            // Skipped is tested before Success, so a skipped result reports SKIP whatever its
            // Success value.
            if (result.Outcome == EventOutcome.Skipped)
                return $"SKIP|{result.StatusDescription}";
            if (!result.Success)
                return $"ERROR|{result.StatusDescription}";
            // A null protocol becomes an empty field, keeping the field count at five; EventStatus
            // is sent as its integer value, e.g. "OK|135|Registered|123456|2".
            return $"OK|{result.StatusCode}|{result.StatusDescription}|{result.ProtocolNumber ?? string.Empty}|{(int)result.EventStatus}";
        }

        [DllExport("InvoiceEvents_GetOrAssembleEventXml", CallingConvention = CallingConvention.StdCall)]
        // CA1031: COM-interop boundary requires catch (Exception) to prevent .NET exceptions from
        // propagating into native/PowerBuilder frames. The exception is mapped to an ERROR|… string
        // and logged via Serilog — it is never silently swallowed.
        [System.Diagnostics.CodeAnalysis.SuppressMessage(
            "Design",
            "CA1031:Do not catch general exception types",
            Justification = "COM-interop boundary: must not let .NET exceptions cross into PowerBuilder/native code. Exception is logged and returned as ERROR|… string.")]
        public static string GetOrAssembleEventXml(
            int codiEmp, int iEnvio, int idEvento, int codiNota)
        {
            IServiceScope scope = null;
            try
            {
                scope = ContainerFactory.CreateScope();
                var useCase = scope.ServiceProvider
                    .GetRequiredService<GetOrAssembleEventXmlUseCase>();

                // EventKey takes codiEmp, iEnvio, idEvento, codiNota in the same order as this
                // export's parameters.
                var key = new EventKey(codiEmp, iEnvio, idEvento, codiNota);
                // Delegate to GetOrAssembleEventXmlUseCase with the Domain-sourced EventKey.
                var parsed = useCase.Execute(key);
                // On success the caller receives the raw XML; on failure the string starts with
                // "ERROR|", so callers check that prefix.
                return parsed;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex,
                    "InvoiceEvents_GetOrAssembleEventXml: codiEmp={CodiEmp} iEnvio={IEnvio} idEvento={IdEvento} codiNota={CodiNota} failed.",
                    codiEmp, iEnvio, idEvento, codiNota);
                return $"ERROR|{ex.Message}";
            }
            finally
            {
                scope?.Dispose();
            }
        }

        [DllExport("InvoiceEvents_GetVersion", CallingConvention = CallingConvention.StdCall)]
        // CA1031: COM-interop boundary requires catch (Exception) to prevent .NET exceptions from
        // propagating into native/PowerBuilder frames. The exception is mapped to an ERROR|… string
        // and logged via Serilog — it is never silently swallowed.
        [System.Diagnostics.CodeAnalysis.SuppressMessage(
            "Design",
            "CA1031:Do not catch general exception types",
            Justification = "COM-interop boundary: must not let .NET exceptions cross into PowerBuilder/native code. Exception is logged and returned as ERROR|… string.")]
        public static string GetVersion()
        {
            try
            {
                return Assembly.GetExecutingAssembly().GetName().Version.ToString();
            }
            catch (Exception ex)
            {
                Serilog.Log.Warning(ex, "InvoiceEvents_GetVersion: failed to read assembly version; returning fallback.");
                // Fallback keeps the four-part dotted shape so callers parsing the version still
                // get a valid value.
                return "0.0.0.0";
            }
        }

        [DllExport("InvoiceEvents_InitDb", CallingConvention = CallingConvention.StdCall)]
        // CA1031: COM-interop boundary — must not propagate .NET exceptions into native/PowerBuilder frames.
        [System.Diagnostics.CodeAnalysis.SuppressMessage(
            "Design",
            "CA1031:Do not catch general exception types",
            Justification = "COM-interop boundary: must not let .NET exceptions cross into PowerBuilder/native code. Exception is logged.")]
        public static void InvoiceEvents_InitDb(
            [MarshalAs(UnmanagedType.LPStr)] string connectionName)
        {
            try
            {
                // The new name is used from the next CreateScope; this export has no return value,
                // so failures only appear in the log.
                ContainerFactory.SetConnectionName(connectionName);
            }
            catch (Exception ex)
            {
                // InvoiceEvents_SendEvent continues to work with whatever connection
                // name is currently configured.
                Serilog.Log.Error(ex, "InvoiceEvents_InitDb: failed to set connection name '{ConnectionName}'.", connectionName);
            }
        }

        [DllExport("InvoiceEvents_InitDbAuth", CallingConvention = CallingConvention.StdCall)]
        // CA1031: COM-interop boundary — must not propagate .NET exceptions into native/PowerBuilder frames.
        [System.Diagnostics.CodeAnalysis.SuppressMessage(
            "Design",
            "CA1031:Do not catch general exception types",
            Justification = "COM-interop boundary: must not let .NET exceptions cross into PowerBuilder/native code. Exception is logged.")]
        public static void InvoiceEvents_InitDbAuth(
            [MarshalAs(UnmanagedType.LPStr)] string dsn,
            [MarshalAs(UnmanagedType.LPStr)] string user,
            [MarshalAs(UnmanagedType.LPStr)] string password)
        {
            try
            {
                ContainerFactory.SetDbCredentials(dsn, user, password);
            }
            catch (Exception ex)
            {
                // The password is left out of the log on purpose, while DSN and user are logged.
                Serilog.Log.Error(ex, "InvoiceEvents_InitDbAuth: failed to set DB credentials (dsn={Dsn}, user={User}).", dsn, user);
            }
        }

        // Stores the raw HDBC handle passed by PowerBuilder's ODBC subsystem.
        // The handle is stored as IntPtr and used at CreateScope() time.
        [DllExport("InvoiceEvents_InitDbHandle", CallingConvention = CallingConvention.StdCall)]
        // CA1031: COM-interop boundary — must not propagate .NET exceptions into native/PowerBuilder frames.
        [System.Diagnostics.CodeAnalysis.SuppressMessage(
            "Design",
            "CA1031:Do not catch general exception types",
            Justification = "COM-interop boundary: must not let .NET exceptions cross into PowerBuilder/native code. Exception is logged.")]
        public static void InvoiceEvents_InitDbHandle(IntPtr hdbc)
        {
            try
            {
                // Only used when no MultiConexaoSybase was given via Initialize; the caller keeps
                // ownership and must keep the handle valid across calls.
                ContainerFactory.SetDbHandle(hdbc);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, "InvoiceEvents_InitDbHandle: failed to store the native ODBC handle.");
            }
        }

        [DllExport("InvoiceEvents_InitProxy", CallingConvention = CallingConvention.StdCall)]
        // CA1031: COM-interop boundary — must not propagate .NET exceptions into native/PowerBuilder frames.
        [System.Diagnostics.CodeAnalysis.SuppressMessage(
            "Design",
            "CA1031:Do not catch general exception types",
            Justification = "COM-interop boundary: must not let .NET exceptions cross into PowerBuilder/native code. Exception is logged.")]
        public static void InvoiceEvents_InitProxy(
            int useProxy,
            [MarshalAs(UnmanagedType.LPStr)] string address,
            int port,
            [MarshalAs(UnmanagedType.LPStr)] string user,
            [MarshalAs(UnmanagedType.LPStr)] string password)
        {
            try
            {
                // Any nonzero useProxy enables the proxy; address, port and credentials are stored
                // as given without validation.
                ContainerFactory.SetProxy(new ProxyConfig
                {
                    Enabled = useProxy != 0,
                    Address = address,
                    Port = port,
                    User = user,
                    Password = password
                });
            }
            catch (Exception ex)
            {
                // Proxy user and password are left out of the log; on failure the previous proxy
                // setting stays in effect.
                Serilog.Log.Error(ex, "InvoiceEvents_InitProxy: failed to set proxy config (useProxy={UseProxy}, address={Address}, port={Port}).", useProxy, address, port);
            }
        }
    }
}
