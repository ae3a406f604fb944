/*
 * Exception type that likewise only forwards its message to Exception.
 */
using System;

namespace 꼨
{
    public class ErroPosEnvioException : Exception
    {
        public ErroPosEnvioException(string message) : base(message)
        {
        }
    }
}
