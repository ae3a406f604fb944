/*
 * Forwards static calls to PGSQL and DataManager. SetConnection with system "CHATBOT" must run
 * first, because the action and test calls use the chatbot context it creates.
 */
using EFIntegration.PGSQL;
using EFIntegration.PGSQL.Chatbot;
using System;

namespace EFIntegrationExports
{
    public class InterfaceDLL
    {
        public static void SetConnection(string database, string host, int port, string username, string password, string system)
        {
            PGSQL.SetConnection(database, host, port, username, password, system);
        }

        public static string GetError(string system)
        {
            string errorr = "";
            // Matching ignores case, so "chatbot" selects CHATBOT. Any other name leaves the empty
            // string.
            switch (system.ToUpper())
            {
                case PGSQL.CHATBOT:
                    errorr = DataManager.Error;
                    break;
                case PGSQL.GERAL:
                    errorr = PGSQL.Error;
                    break;
            }

            return errorr;
        }

        public static bool TestConnection(string system)
        {
            // Returns false for any system other than CHATBOT.
            return PGSQL.TestConnection(system);
        }

        public static bool InsertAction(string json)
        {
            return DataManager.InsertAction(json);
        }

        public static string GetStartedActions()
        {
            return DataManager.GetStartedActions();
        }
    }
}
