/*
 * Exception type with the three usual constructors, each passing message and inner exception
 * straight to Exception.
 */
using System;

namespace Criptografia;

[Serializable]
public class CriptografiaRSAException : Exception
{
	public CriptografiaRSAException()
	{
	}

	public CriptografiaRSAException(string message)
		: base(message)
	{
	}

	public CriptografiaRSAException(string message, Exception innerException)
		: base(message, innerException)
	{
	}
}
