using Npgsql;
using System.Data.Entity;

namespace EFIntegration.PGSQL
{
    /// <summary>
    /// Classe para carga da configuração de conexão com o banco de dados do EntityFramework
    /// </summary>
    public class Configuration : DbConfiguration
    {
        /// <summary>
        /// Configuração do construtor
        /// </summary>
        public Configuration()
        {
            // Npgsql is used both as the default connection factory and under the invariant name
            // "Npgsql". EF finds this class through the DbConfigurationType attribute on Context.
            SetDefaultConnectionFactory(new NpgsqlConnectionFactory());
            SetProviderServices("Npgsql", Npgsql.NpgsqlServices.Instance);
            SetProviderFactory("Npgsql", Npgsql.NpgsqlFactory.Instance);
        }
    }
}
