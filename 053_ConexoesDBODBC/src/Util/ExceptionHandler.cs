/*
 * Signals a command issued outside a transaction: HandleESocialException always throws
 * ESocialTransactionException, whose fixed Portuguese message says BeginTransaction must be called
 * first.
 */
using System;

namespace ConexoesDBODBC.Util
{
    public class ESocialTransactionException : Exception
    {
        public ESocialTransactionException(string message) : base(message)
        {
        }
    }
    public static class ExceptionHandler
    {
        public const string ESOCIAL_EXCEPTION_MESSAGE = "Comando não pode ser executado sem transação definida, deve ser chamado o comando BeginTransaction antes";

        public static void HandleESocialException()
        {
            throw new ESocialTransactionException(ESOCIAL_EXCEPTION_MESSAGE);
        }
    }
}
