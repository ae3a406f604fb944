using ConexoesDBODBC.Util;
using System;
using System.Data.Odbc;
using System.Security;
namespace ConexoesDBODBC.Connection
{
    /// <summary>
    /// Builds an ODBC connection string from a data source name, user, password and connection
    /// identifier.
    /// </summary>
    public class ConnectionString
    {
        public string ODBCName { get; }
        private string Username { get; set; }
        private SecureString Password { get; set; }
        private string ConnectionIdentifier { get; set; }

        public ConnectionString(string oDBCName, string username, SecureString password, string connectionIdentifier)
        {            
            ODBCName = oDBCName;
            Username = username;
            Password = password;
            ConnectionIdentifier = connectionIdentifier;
        }

        private bool ValidUserName() { return !String.IsNullOrEmpty(this.Username); }
        private bool ValidODBCName() { return !String.IsNullOrEmpty(this.ODBCName); }
        /// <summary>
        /// A null password or one of length zero is invalid.
        /// </summary>
        private bool ValidPassword() { return (Password != null && Password.Length > 0) ? true : false; }
        private bool ValidConnectionIdentifier() { return !String.IsNullOrEmpty(this.ConnectionIdentifier); }

        /// <summary>
        /// Returns null unless all four parts are present, so ToString can return null.
        /// </summary>
        private string GetConnectionString()
        {
            string result = null;

            if(ValidConnectionString()) {
                // The data source name goes in as given: callers add keys after it (039's
                // CharSet). The builder quotes the other values, so a semicolon in one stays
                // part of that value.
                // The password is converted to plain text here and stays in the returned string.
                OdbcConnectionStringBuilder builder = new OdbcConnectionStringBuilder();
                builder["UID"] = Username;
                builder["PWD"] = StringUtil.SecureStringToString(Password);
                builder["con"] = ConnectionIdentifier;
                result = "Dsn=" + ODBCName + ";" + builder.ConnectionString;
            }
            
            return result;
        }

        public bool ValidConnectionString()
        {
            return ValidUserName() && ValidODBCName() && ValidPassword() && ValidConnectionIdentifier();
        }

        /// <summary>
        /// Callers should check ValidConnectionString first, because null comes back when any part
        /// is missing.
        /// </summary>
        public override string ToString() { return GetConnectionString(); }
    }
}
