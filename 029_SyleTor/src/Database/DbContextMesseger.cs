/*
 * Builds a DbContext from the connection values in an OnvioMessengerConfiguration and exposes one
 * DbSet per messenger table. The constructor passes DBServer, DBUser, DBPass,
 * DBConnectionIdentifier and Datacenter to the base constructor in that order. It then creates
 * every set with this context as its argument, so none of the table properties is null once
 * construction finishes.
 */
using DatabaseIntegration;
using OnvioMessengerCommons.Database.Tables;
using OnvioMessengerCommons.Models;

namespace SyleTor.Database
{
    public class DbContextMesseger : DbContext
    {
        /// <summary>
        /// A null configuration throws before the base constructor runs, because its members are
        /// read for the base call.
        /// </summary>
        public DbContextMesseger(OnvioMessengerConfiguration solbenorMessengerConfiguration) : base(

            solbenorMessengerConfiguration.DBServer,

            solbenorMessengerConfiguration.DBUser,

            solbenorMessengerConfiguration.DBPass,

            solbenorMessengerConfiguration.DBConnectionIdentifier, 

            solbenorMessengerConfiguration.Datacenter
            )
        {
            ChatbotError = new DbSet<ChatbotError>(this);
            ChatbotActions = new DbSet<ChatbotActions>(this);
            ChatbotReport = new DbSet<ChatbotReport>(this);
            ChatbotLog = new DbSet<ChatbotLog>(this);
            GeneralSystemProperties = new DbSet<GeneralSystemProperties>(this);
            ChatbotChildrenReports = new DbSet<ChatbotChildrenReports>(this);
            Users = new DbSet<Users>(this);
            ChatbotNotification = new DbSet<ChatbotNotification>(this);
        }

        /// <summary>
        /// Adds nothing to the base call.
        /// </summary>
        public override void ConnectDatabase()
        {
            base.ConnectDatabase();
        }

        #region Tables

        public DbSet<ChatbotError> ChatbotError { get; set; }
        public DbSet<ChatbotActions> ChatbotActions { get; set; }
        public DbSet<ChatbotReport> ChatbotReport { get; set; }
        public DbSet<ChatbotLog> ChatbotLog { get; set; }
        public DbSet<GeneralSystemProperties> GeneralSystemProperties { get; set; }
        
        public DbSet<ChatbotChildrenReports> ChatbotChildrenReports { get; set; }
        public DbSet<Users> Users { get; set; }

        public DbSet<ChatbotNotification> ChatbotNotification { get; set; }

        #endregion
    }
}
