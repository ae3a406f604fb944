/*
 * Opens a Sybase connection from a DSN by appending fixed CharSet and SuppressWarnings settings,
 * then connecting either with credentials or with empty ones. Both paths go through replaceable
 * delegates. The constructor points them at static methods that create a MultiConexaoSybase and
 * call Conectar with a fixed connection label.
 */
using System;
using System.Security;
using RENRATOR.InvoiceEvents.Application.Ports;
using ConexoesDBODBC.Sybase;
using Serilog;

namespace RENRATOR.InvoiceEvents.Infrastructure.Persistence
{
    /// <summary>
    /// Opens <see cref="MultiConexaoSybase"/> handles through the
    /// `ConexoesDBODBC` connection surface, appending the
    /// CharSet=none + SuppressWarnings=yes settings to the DSN.
    /// </summary>
    public class SybaseConnectionFactory : IConnectionFactory
    {
        /// <summary>
        /// The DSN is used as the start of the connection string, so "MyDsn" becomes
        /// "MyDsn;CharSet=none;SuppressWarnings=yes".
        /// </summary>
        internal const string CharSetParitySuffix = ";CharSet=none;SuppressWarnings=yes";
        private const string ConnectionLabel = "InvoiceEvents-DLL";

        /// <summary>
        /// Internal and assignable, so the connect step can be replaced. The SecureString passed to
        /// SecureConnector is read-only and is disposed as soon as the delegate returns.
        /// </summary>
        internal Func<string, string, SecureString, MultiConexaoSybase> SecureConnector;
        internal Func<string, MultiConexaoSybase> EmptyCredentialsConnector;

        public SybaseConnectionFactory()
        {
            SecureConnector = DefaultSecureConnect;
            EmptyCredentialsConnector = DefaultEmptyCredentialsConnect;
        }

        public MultiConexaoSybase Create(string dsn, string user, string password)
        {
            if (string.IsNullOrWhiteSpace(dsn))
            {
                throw new ArgumentException("dsn must not be null or whitespace.", nameof(dsn));
            }

            string connectionStringWithParity = dsn + CharSetParitySuffix;

            // If either value is non-empty, the credentialed path is taken and a null in the other
            // is replaced with an empty string. Only when both are null or empty is the
            // empty-credentials connector used.
            if (!string.IsNullOrEmpty(user) || !string.IsNullOrEmpty(password))
            {
                string safeUser = user ?? string.Empty;
                string safePassword = password ?? string.Empty;
                // The logged text shows the user name but writes *** in place of the password.
                Log.Information("[InvoiceEvents] SybaseConnectionFactory building ODBC connection (auth path): {ConnectionString}",
                    "Dsn=" + connectionStringWithParity + ";UID=" + safeUser + ";PWD=***;con=" + ConnectionLabel);

                // The using block disposes the SecureString as soon as the connector returns, so a
                // connector must use it during the call and must not keep it.
                using (SecureString secureString = ToSecureString(safePassword))
                {
                    return SecureConnector(connectionStringWithParity, safeUser, secureString);
                }
            }

            return EmptyCredentialsConnector(connectionStringWithParity);
        }

        private static MultiConexaoSybase DefaultSecureConnect(string dsn, string user, SecureString password)
        {
            var connection = new MultiConexaoSybase();
            connection.Conectar(dsn, user, password, ConnectionLabel);
            return connection;
        }

        private static MultiConexaoSybase DefaultEmptyCredentialsConnect(string dsn)
        {
            var connection = new MultiConexaoSybase();
            connection.Conectar(dsn, string.Empty, string.Empty, ConnectionLabel);
            return connection;
        }

        /// <summary>
        /// The result is made read-only so a receiver cannot change it; a null or empty value
        /// yields an empty read-only SecureString.
        /// </summary>
        private static SecureString ToSecureString(string value)
        {
            var secure = new SecureString();
            if (!string.IsNullOrEmpty(value))
            {
                foreach (char character in value)
                {
                    secure.AppendChar(character);
                }
            }

            secure.MakeReadOnly();
            return secure;
        }
    }
}
