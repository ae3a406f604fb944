/*
 * Exception type that only passes its message string on to Exception.
 */
using System;

namespace 꼨
{
    public class ErroEnvioException : Exception
    {
        public ErroEnvioException(string message) : base(message)
        {
        }
    }
}
