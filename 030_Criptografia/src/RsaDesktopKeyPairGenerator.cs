/*
 * Generates a fresh 2048-bit RSA key pair and returns it in several encodings at once. The public
 * key comes as SPKI DER and Base64. The private key comes as PKCS#8 DER and Base64, and as an XML
 * RSAKeyValue string. The SPKI Base64 is the form CreateRsaFromPublicKeySpkiBase64 accepts, and
 * the PKCS#8 Base64 fits DecryptHybridCertificateManager.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Criptografia
{
	/// <summary>
	/// Holds both halves of one key pair. The setters are internal, so code outside this assembly
	/// can only read the values.
	/// </summary>
	public sealed class RsaDesktopKeyPairMaterial
	{
		public byte[] PublicKeySpkiDer { get; internal set; }

		public string PublicKeySpkiBase64 { get; internal set; }

		public string PrivateKeyXml { get; internal set; }

		public byte[] PrivateKeyPkcs8Der { get; internal set; }

		public string PrivateKeyPkcs8Base64 { get; internal set; }
	}

	public static class RsaDesktopKeyPairGenerator
	{
		public static RsaDesktopKeyPairMaterial Generate2048()
		{
			return Generate2048Net6();
		}

		private static RsaDesktopKeyPairMaterial Generate2048Net6()
		{
			using RSA rSA = RSA.Create(2048);
			byte[] array = rSA.ExportSubjectPublicKeyInfo();
			byte[] array2 = rSA.ExportPkcs8PrivateKey();
			// Passing true includes P, Q, DP, DQ, InverseQ and D, which the XML form needs.
			RSAParameters parameters = rSA.ExportParameters(true);
			return new RsaDesktopKeyPairMaterial
			{
				PublicKeySpkiDer = array,
				PublicKeySpkiBase64 = Convert.ToBase64String(array),
				PrivateKeyXml = RsaParametersToXmlString(parameters, includePrivateParameters: true),
				PrivateKeyPkcs8Der = array2,
				PrivateKeyPkcs8Base64 = Convert.ToBase64String(array2)
			};
		}

		/// <summary>
		/// Writes each field as Base64 of its big-endian bytes, in the order Modulus, Exponent, P,
		/// Q, DP, DQ, InverseQ, D. With includePrivateParameters false, only Modulus and Exponent
		/// are written.
		/// </summary>
		private static string RsaParametersToXmlString(RSAParameters p, bool includePrivateParameters)
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append("<RSAKeyValue>");
			stringBuilder.Append("<Modulus>").Append(Convert.ToBase64String(p.Modulus)).Append("</Modulus>");
			stringBuilder.Append("<Exponent>").Append(Convert.ToBase64String(p.Exponent)).Append("</Exponent>");
			if (includePrivateParameters)
			{
				stringBuilder.Append("<P>").Append(Convert.ToBase64String(p.P)).Append("</P>");
				stringBuilder.Append("<Q>").Append(Convert.ToBase64String(p.Q)).Append("</Q>");
				stringBuilder.Append("<DP>").Append(Convert.ToBase64String(p.DP)).Append("</DP>");
				stringBuilder.Append("<DQ>").Append(Convert.ToBase64String(p.DQ)).Append("</DQ>");
				stringBuilder.Append("<InverseQ>").Append(Convert.ToBase64String(p.InverseQ)).Append("</InverseQ>");
				stringBuilder.Append("<D>").Append(Convert.ToBase64String(p.D)).Append("</D>");
			}
			stringBuilder.Append("</RSAKeyValue>");
			return stringBuilder.ToString();
		}
	}
}
