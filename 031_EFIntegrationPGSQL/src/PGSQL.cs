/*
 * Keeps one set of PostgreSQL connection details and builds chatbot contexts from them.
 * ConnectDatabase stores the details in the shared ConnectionData that GetContextChatBot reads. It
 * then tries to open a connection and returns false on failure, leaving the message in Error.
 */
using System;

namespace EFIntegration.PGSQL
{
    public class PGSQL
    {
        ConnectionData connData = new ConnectionData();

        public string Error
        {
            get;
            private set;
        }

        public bool ConnectDatabase(string database, string host, int port, string username, string password, SystemDbContextEnum system)
        {
            bool success = false;

            try
            {
                connData.Database = database;
                connData.Host = host;
                connData.Port = port;
                connData.Username = username;
                connData.Password = password;

                success = TestConnection(system);
            }
            catch (Exception ex)
            {
                // Joins the outer and inner messages, so with no inner exception the text ends in
                // " - ".
                Error = ex.Message + " - " + ex.InnerException?.Message;
            }
            return success;
        }

        private bool TestConnection(SystemDbContextEnum system)
        {
            bool success = false;

            try
            {
                // Only CHATBOT is tested. GERAL falls through and returns false without setting
                // Error.
                switch (system)
                {
                    case SystemDbContextEnum.CHATBOT:
                        using (Context ctx = GetContextChatBot())
                        {
                            success = ctx.TestConnection();
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                Error = ex.Message + " - " + ex.InnerException?.Message;
            }

            return success;
        }

        public Context GetContextChatBot()
        {
            return new Context(connData.GetConnectionString());
        }
    }
}
