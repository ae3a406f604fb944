/*
 * Contract for turning a report file into a compressed and possibly encrypted file, and for
 * opening such envelopes again.
 */
namespace Dominio.RotinasAutomaticas.Client.Common.Crypto;

public interface IRelatorioEncryptionService
{
    Task<string> CompressAndEncryptAsync(string sourceFile, string destDir, string escritorio, CancellationToken cancellationToken);
    Task<byte[]> DecryptAndDecompressAsync(byte[] envelope, string escritorio, CancellationToken cancellationToken);
    byte[] Decompress(byte[] gzipData);
}
