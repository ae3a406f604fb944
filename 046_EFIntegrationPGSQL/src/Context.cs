using EFIntegration.PGSQL.Chatbot;
using Npgsql;
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration.Conventions;
using System.Windows.Forms;

namespace EFIntegration.PGSQL
{
    /// <summary>
    /// Classe que cria o contexto de acesso ao banco de dados.
    /// </summary>
    [DbConfigurationType(typeof(Configuration))]
    public class Context : DbContext
    {
        #region TABELAS
        public DbSet<Acao> Acoes { get; set; }
        public DbSet<ControleRequisicao> ControleRequisicoes { get; set; }
        #endregion

        #region MÉTODOS

        /// <summary>
        /// Construtor de classe
        /// </summary>
        public Context() : base(GetConnection())
        {
            // A null initializer stops EF from creating or checking the schema, so the tables must
            // already exist.
            Database.SetInitializer<Context>(null);
            // Lazy loading and proxies are off, so entities are plain objects. This lets them be
            // converted to DTOs and serialized without extra queries.
            this.Configuration.LazyLoadingEnabled = false;
            this.Configuration.ProxyCreationEnabled = false;

            //retira a criação do evento Log
            this.Database.Log = (s => { });
        }

        /// <summary>
        /// Gera a string de conexão com o banco de dados
        /// </summary>
        /// <returns></returns>
        private static string GetConnection()
        {
            // The builder is filled from the static ConnectionData values when the context is
            // constructed. Later changes to those values only apply to a new context.
            var builder = new NpgsqlConnectionStringBuilder
            {
                Database = ConnectionData.Database,
                Host = ConnectionData.Host,
                Port = ConnectionData.Port,
                Username = ConnectionData.Username,
                Password = ConnectionData.Password
            };

            return builder.ConnectionString;
        }

        //16/06/2021
        /// <summary>
        /// Testa se uma conexão com o banco de dados PostgreSQL pode ser feita.
        /// </summary>
        /// <returns>True - conexão realizada com sucesso.<br/>False - Falha na conexão com o banco de dados.</returns>
        public bool TestConnection()
        {
            try
            {
                // Opening for real checks the host, credentials and database. Any exception counts
                // as failure and its message is lost.
                this.Database.Connection.Open();
                this.Database.Connection.Close();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        #endregion
    }
}
