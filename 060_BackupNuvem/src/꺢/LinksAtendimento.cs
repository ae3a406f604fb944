/*
 * Opens two fixed support targets through Process.Start, one per static method, with no arguments
 * or result.
 */
using System.Diagnostics;
using System.Security.Cryptography;
using ConexoesDBODBC.Sybase;
using BackupNuvem.Banco;
using Newtonsoft.Json;
using 꺢;

namespace 꺢
{
	internal class LinksAtendimento
	{
		public static void AbrirChat()
		{
			Process.Start(a.i.꺢());
		}

		public static void AbrirCentralSolucoes()
		{
			Process.Start(a.i.껙());
		}
	}
}
