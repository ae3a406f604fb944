/*
 * An Entity Framework context for PostgreSQL, bound to the Npgsql configuration by its attribute,
 * that exposes four chatbot tables as sets and can check its connection.
 */
using OnvioMessengerCommons.Database.Tables;
using System;
using System.Data.Common;
using System.Data.Entity;

namespace EFIntegration.PGSQL
{
    [DbConfigurationType(typeof(Configuration))]
    public class Context : DbContext
    {
        public Context(string connectionString)
            : base(connectionString)
        {
            // A null initializer stops EF from creating the database or checking the model against
            // it on first use.
            Database.SetInitializer<Context>(null);
            Configuration.LazyLoadingEnabled = false;
            Configuration.ProxyCreationEnabled = false;
            // Swallows every logged SQL message.
            Database.Log = s => { };
        }

        /// <summary>
        /// Throws on any failure, so that the caller can report its cause.
        /// </summary>
        public bool TestConnection()
        {
            Database.Connection.Open();
            Database.Connection.Close();
            return true;
        }

        public DbSet<ChatbotActions> Acoes { get; set; }
        public DbSet<ChatbotRequestControl> ControleRequisicoes { get; set; }
        public DbSet<ChatbotExecutionControl> ChatbotControleExecucao { get; set; }
        public DbSet<ChatbotActionLog> AcoesLog { get; set; }
    }
}
