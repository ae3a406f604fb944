/*
 * Declares entry points into the native EFIntegrationExports library through P/Invoke. They set
 * and test a connection for a named system, read its error text, insert an action given as JSON
 * and fetch started actions as a string. With no CharSet given, strings are marshalled as ANSI.
 */
using System;
using System.Runtime.InteropServices;

namespace atendimento.Chatbot.Banco
{
    public class EFIntegrationWrapper
    {
        [DllImport("EFIntegrationExports.dll", EntryPoint = "SetConnection")]
        public static extern Boolean SetConnection(string database, string host, int port, string username, string password, string system);
        [DllImport("EFIntegrationExports.dll", EntryPoint = "TestConnection")]
        public static extern Boolean TestConnection(string system);
        [DllImport("EFIntegrationExports.dll", EntryPoint = "GetError")]
        public static extern String GetError(string system);
        [DllImport("EFIntegrationExports.dll", EntryPoint = "InsertAction")]
        public static extern Boolean InsertAction(string json);
        [DllImport("EFIntegrationExports.dll", EntryPoint = "GetStartedActions")]
        public static extern String GetStartedActions();
    }
}
