/*
 * Keeps the settings for one ODBC connection, checked when constructed, and turns them into a live
 * MultiConexaoSybase in ConnectDatabase, exposing it through Connection. Connection must be set,
 * normally by ConnectDatabase, before any DbSet query, since those read Context.Connection
 * directly; DisconnectDatabase closes it afterwards.
 */
using ConexoesDBODBC.Connection;
using ConexoesDBODBC.Sybase;
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace DatabaseIntegration
{
    public class DbContext
    {
        /// <summary>
        /// Null until set, normally by ConnectDatabase, which replaces it with a new instance on
        /// each call.
        /// </summary>
        public MultiConexaoSybase Connection { get; set; }

        string ODBCName { get; set; }
        string Username { get; set; }
        SecureString Password { get; set; }
        string ConnectionIdentifier { get; set; }
        bool Datacenter { get; set; }

        /// <summary>
        /// Password is stored without a check and may be null.
        /// </summary>
        public DbContext(string ODBCName, string Username, SecureString Password, string ConnectionIdentifier, bool Datacenter)
        {
            if (string.IsNullOrEmpty(ODBCName))
            {
                throw new ArgumentException($"'{nameof(ODBCName)}' cannot be null or empty.", nameof(ODBCName));
            }

            if (string.IsNullOrEmpty(Username))
            {
                throw new ArgumentException($"'{nameof(Username)}' cannot be null or empty.", nameof(Username));
            }

            if (string.IsNullOrEmpty(ConnectionIdentifier))
            {
                throw new ArgumentException($"'{nameof(ConnectionIdentifier)}' cannot be null or empty.", nameof(ConnectionIdentifier));
            }
            this.ODBCName = ODBCName;
            this.Username = Username;
            this.Password = Password;
            this.ConnectionIdentifier = ConnectionIdentifier;
            this.Datacenter = Datacenter;
        }

        public virtual void ConnectDatabase()
        {
            var connectionString = new ConnectionString(ODBCName, Username, Password, ConnectionIdentifier);
            Connection = new MultiConexaoSybase(connectionString);
            // The flag is set before Conectar so it is already in place when the connection opens.
            Connection.IsDataCenter = Datacenter;
            Connection.Conectar();
        }

        public void DisconnectDatabase()
        {
            // The null check lets this be called before any connection exists without throwing.
            if (Connection != null)
            {
                Connection.Desconectar();
            }
        }

        /// <summary>
        /// Copies the secret into an unmanaged Unicode buffer and reads it back as an ordinary
        /// managed string; the finally block zeroes and frees the buffer even when the read throws.
        /// </summary>
        public string SecureStringToString(SecureString value)
        {
            IntPtr valuePtr = IntPtr.Zero;
            try
            {
                valuePtr = Marshal.SecureStringToGlobalAllocUnicode(value);
                return Marshal.PtrToStringUni(valuePtr);
            }
            finally
            {
                Marshal.ZeroFreeGlobalAllocUnicode(valuePtr);
            }
        }
    }
}
