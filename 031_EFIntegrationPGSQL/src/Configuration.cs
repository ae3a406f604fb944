/*
 * Registers Npgsql as Entity Framework's PostgreSQL provider: the default connection factory,
 * provider services and ADO.NET factory, all under the name Npgsql.
 */
using System.Data.Entity;

namespace EFIntegration.PGSQL
{
    public class Configuration : DbConfiguration
    {
        public Configuration()
        {
            SetDefaultConnectionFactory(new Npgsql.NpgsqlConnectionFactory());
            SetProviderServices("Npgsql", Npgsql.NpgsqlServices.Instance);
            SetProviderFactory("Npgsql", Npgsql.NpgsqlFactory.Instance);
        }
    }
}
