using Npgsql;

namespace EFIntegration.PGSQL
{
    /// <summary>
    /// Holds the connection details of the PostgreSQL data warehouse that PGSQL.ConnectDatabase
    /// receives, and builds the connection string of each context from them.
    /// </summary>
    public class ConnectionData
    {
        public string Database { get; set; }
        public string Host { get; set; }
        public int Port { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }

        public string GetConnectionString()
        {
            var builder = new NpgsqlConnectionStringBuilder
            {
                Database = Database,
                Host = Host,
                Port = Port,
                Username = Username,
                Password = Password
            };
            return builder.ConnectionString;
        }
    }
}
