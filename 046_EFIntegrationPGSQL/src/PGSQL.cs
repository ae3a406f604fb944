using EFIntegration.PGSQL.Chatbot;
using Npgsql;
using System;
using System.Data.Common;
using System.Data.Entity;
using System.Windows.Forms;

namespace EFIntegration.PGSQL
{
    /// <summary>
    /// Classe para acesso ao banco de dados do PostgreSQL
    /// </summary>
    public static class PGSQL
    {
        #region PROPRIEDADES
        public static string Error { get; set; }

        private static Context contextChatBot;

        //GERAL = PIS_CSLL
        public const string GERAL = "GERAL";

        //CHATBOT = Chatbot
        public const string CHATBOT = "CHATBOT";


        #endregion

        #region MÉTODOS

        /// <summary>
        /// Define os dados da conexão com o banco de dados
        /// </summary>
        /// <param name="database">Nome do banco de dados</param>
        /// <param name="host">Host do banco de dados</param>
        /// <param name="port">Porta do banco de dados</param>
        /// <param name="username">Usuário do banco de dados</param>
        /// <param name="password">Senha do banco de dados</param>
        public static bool SetConnection(string database, string host, int port, string username, string password, string system)
        {
            bool retorno = false;
            try
            {
                ConnectionData.Database = database;
                ConnectionData.Host = host;
                ConnectionData.Port = port;
                ConnectionData.Username = username;
                ConnectionData.Password = password;

                //Chatbot
                if (system.ToUpper() == PGSQL.CHATBOT)
                {
                    // This replaces the shared context, so entities tracked by the old one are
                    // gone. Context reads ConnectionData in its constructor, which is why the
                    // assignments above come first.
                    contextChatBot = new Context();
                    retorno = contextChatBot.TestConnection();
                }

            }
            catch (Exception ex)
            {
                // The text has the form "message - inner message". With no inner exception it ends
                // in " - ".
                PGSQL.Error = ex.Message + " - " + ex.InnerException?.Message;
                // Errors are shown in dialogs as well as stored, so this call blocks until the
                // user closes them.
                MessageBox.Show(ex.Message);
                MessageBox.Show(ex.StackTrace);
            }

            return retorno;
        }

        /// <summary>
        /// Retorna o contexto de acesso ao banco de dados do Chatbot
        /// </summary>
        /// <returns>Context</returns>
        public static Context GetContextChatBot()
        {
            return contextChatBot;
        }

        /// <summary>
        /// For any system other than CHATBOT this returns false without checking anything. A failed
        /// open inside Context.TestConnection also returns false and leaves Error unchanged.
        /// </summary>
        public static bool TestConnection(string system)
        {
            bool retorno = false;
            try
            {
                //Chatbot
                if (system.ToUpper() == PGSQL.CHATBOT)
                {
                    // This throws when SetConnection("CHATBOT") has not run, because
                    // contextChatBot is still null. The catch then records the error.
                    retorno = contextChatBot.TestConnection();
                }

            }
            catch (Exception ex)
            {
                PGSQL.Error = ex.Message + " - " + ex.InnerException?.Message;
                MessageBox.Show(ex.Message);
                MessageBox.Show(ex.StackTrace);
            }

            return retorno;
        }
        #endregion
    }
}
