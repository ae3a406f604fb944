/*
 * Gzips report files and, when KMS is enabled, seals them with AES-GCM under a fresh data key from
 * AWS KMS, writing one envelope file; DecryptAndDecompressAsync reverses this. The envelope holds
 * an int32 key length, the KMS-encrypted data key, the nonce, the ciphertext and the tag. Sizes
 * and the context key come from RelatorioEnvelopeFormat. Both directions put escritorio into the
 * KMS encryption context, so decrypting with a different escritorio makes KMS refuse the key.
 */
using System.Diagnostics;
using System.IO.Compression;
using System.Security.Cryptography;
using Amazon.KeyManagementService;
using Amazon.KeyManagementService.Model;
using Dominio.RotinasAutomaticas.Core.DomainModel.Observability;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace Dominio.RotinasAutomaticas.Client.Common.Crypto;

public class RelatorioEncryptionService(
    IAmazonKeyManagementService kmsClient,
    IOptions<KmsOptions> options,
    ILogger<RelatorioEncryptionService> logger) : IRelatorioEncryptionService
{
    private readonly KmsOptions _options = options.Value;

    public async Task<string> CompressAndEncryptAsync(string sourceFile, string destDir, string escritorio, CancellationToken cancellationToken)
    {
        using var activity = Telemetry.ActivitySource.StartActivity(
            "RelatorioEncryptionService.CompressAndEncryptAsync",
            ActivityKind.Internal);
        activity?.SetTag("arquivo", sourceFile);
        activity?.SetTag("escritorio", escritorio);
        activity?.SetTag("kms.enabled", _options.Enabled);
        activity?.SetTag("kms.alias", _options.MasterKeyAlias);

        try
        {
            var sourceBytes = await File.ReadAllBytesAsync(sourceFile, cancellationToken);
            activity?.SetTag("arquivo.tamanho", (long)sourceBytes.Length);
            var compressed = Compress(sourceBytes);
            activity?.SetTag("arquivo.tamanhoComprimido", (long)compressed.Length);
            var fileName = Path.GetFileName(sourceFile);

            // With KMS disabled the output is plain gzip in a .gz file with no envelope header, so
            // it pairs with Decompress rather than with DecryptAndDecompressAsync.
            if (!_options.Enabled)
            {
                var gzPath = Path.Combine(destDir, fileName + RelatorioEnvelopeFormat.CompressedExtension);
                await File.WriteAllBytesAsync(gzPath, compressed, cancellationToken);
                logger.LogDebug("KMS desabilitado. Arquivo {SourceFile} comprimido (sem encriptação) em {DestFile}", sourceFile, gzPath);
                return gzPath;
            }

            // Example: "dados.csv" becomes "dados.csv.gz.enc" in destDir. FileMode.Create below
            // overwrites any existing file of that name.
            var destFile = Path.Combine(destDir, fileName + RelatorioEnvelopeFormat.EncryptedExtension);

            // KMS returns the data key twice: in plaintext for local AES-GCM use, and encrypted
            // under the master key so it can be stored in the envelope.
            var keyResponse = await kmsClient.GenerateDataKeyAsync(new GenerateDataKeyRequest
            {
                KeyId = _options.MasterKeyAlias,
                KeySpec = DataKeySpec.AES_256,
                EncryptionContext = new Dictionary<string, string> { [RelatorioEnvelopeFormat.EncryptionContextKey] = escritorio }
            }, cancellationToken);

            byte[] plaintextKey = null!;
            try
            {
                plaintextKey = keyResponse.Plaintext.ToArray();
                var encryptedKey = keyResponse.CiphertextBlob.ToArray();

                var nonce = RandomNumberGenerator.GetBytes(RelatorioEnvelopeFormat.NonceSizeBytes);
                // GCM adds no padding, so the ciphertext is exactly as long as the compressed
                // data; the reader relies on this when it splits the ciphertext from the tag.
                var ciphertext = new byte[compressed.Length];
                var tag = new byte[RelatorioEnvelopeFormat.TagSizeBytes];

                using var aes = new AesGcm(plaintextKey, tagSizeInBytes: tag.Length);
                aes.Encrypt(nonce, compressed, ciphertext, tag);

                await using var output = new FileStream(destFile, FileMode.Create, FileAccess.Write, FileShare.None);
                await using var writer = new BinaryWriter(output);
                // BinaryWriter writes the int32 as 4 little-endian bytes and writes arrays raw
                // with no length prefix. Only the key needs an explicit length, because the nonce
                // and the tag have fixed sizes and the ciphertext is whatever lies between them.
                writer.Write(encryptedKey.Length);
                writer.Write(encryptedKey);
                writer.Write(nonce);
                writer.Write(ciphertext);
                writer.Write(tag);
            }
            finally
            {
                // Wipes the plaintext key copy after the write, or after a failure, so it does not
                // stay in the managed array.
                if (plaintextKey != null)
                {
                    CryptographicOperations.ZeroMemory(plaintextKey);
                }
            }

            logger.LogDebug("Arquivo {SourceFile} comprimido e encriptado em {DestFile}", sourceFile, destFile);
            return destFile;
        }
        catch (Exception ex)
        {
            Telemetry.RecordException(activity, ex);
            logger.LogError(ex,
                "Falha ao comprimir/encriptar {SourceFile} (escritorio={Escritorio}, kmsEnabled={KmsEnabled}, kmsAlias={KmsAlias})",
                sourceFile, escritorio, _options.Enabled, _options.MasterKeyAlias);
            throw;
        }
    }


    public async Task<byte[]> DecryptAndDecompressAsync(byte[] envelope, string escritorio, CancellationToken cancellationToken)
    {
        using var activity = Telemetry.ActivitySource.StartActivity(
            "RelatorioEncryptionService.DecryptAndDecompressAsync",
            ActivityKind.Internal);
        activity?.SetTag("escritorio", escritorio);
        activity?.SetTag("kms.alias", _options.MasterKeyAlias);

        // The null check and the size check run before the try, so these failures are not logged
        // or recorded on the activity.
        ArgumentNullException.ThrowIfNull(envelope);

        // The minimum is 4 + 12 + 16 = 32 bytes: the length field, the nonce and the tag, with an
        // empty key and an empty ciphertext.
        if (envelope.Length < 4 + RelatorioEnvelopeFormat.NonceSizeBytes + RelatorioEnvelopeFormat.TagSizeBytes)
        {
            throw new InvalidDataException("Envelope inválido: tamanho abaixo do mínimo estrutural.");
        }

        byte[]? plaintextKey = null;
        try
        {
            using var input = new MemoryStream(envelope);
            using var reader = new BinaryReader(input);

            var keyLen = reader.ReadInt32();
            // The key must fit beside the fixed parts, so a 200-byte envelope allows a keyLen from
            // 1 to 168. This keeps every read inside the buffer.
            if (keyLen <= 0 || keyLen > envelope.Length - 4 - RelatorioEnvelopeFormat.NonceSizeBytes - RelatorioEnvelopeFormat.TagSizeBytes)
            {
                throw new InvalidDataException($"Envelope inválido: keyLen {keyLen} fora do intervalo esperado.");
            }

            var encryptedKey = reader.ReadBytes(keyLen);
            var decryptResponse = await kmsClient.DecryptAsync(new DecryptRequest
            {
                CiphertextBlob = new MemoryStream(encryptedKey),
                EncryptionContext = new Dictionary<string, string> { [RelatorioEnvelopeFormat.EncryptionContextKey] = escritorio }
            }, cancellationToken);
            plaintextKey = decryptResponse.Plaintext.ToArray();

            var nonce = reader.ReadBytes(RelatorioEnvelopeFormat.NonceSizeBytes);
            // ReadBytes returns fewer bytes at the end of the stream instead of throwing, so the
            // length has to be checked here.
            if (nonce.Length != RelatorioEnvelopeFormat.NonceSizeBytes)
            {
                throw new InvalidDataException("Envelope truncado: nonce incompleto.");
            }

            var remaining = (int)(input.Length - input.Position);
            if (remaining < RelatorioEnvelopeFormat.TagSizeBytes)
            {
                throw new InvalidDataException("Envelope truncado: tag ausente.");
            }

            // Example: 200 bytes with keyLen 100 leaves 200 - 4 - 100 - 12 = 84 bytes after the
            // nonce; the last 16 are the tag, so 68 bytes are ciphertext.
            var ciphertextLen = remaining - RelatorioEnvelopeFormat.TagSizeBytes;
            var ciphertext = reader.ReadBytes(ciphertextLen);
            var tag = reader.ReadBytes(RelatorioEnvelopeFormat.TagSizeBytes);
            var compressed = new byte[ciphertextLen];

            using var aes = new AesGcm(plaintextKey, tagSizeInBytes: tag.Length);
            // A wrong key, nonce, tag or altered ciphertext makes Decrypt throw a
            // CryptographicException, so tampered data never reaches Decompress.
            aes.Decrypt(nonce, ciphertext, tag, compressed);

            return Decompress(compressed);
        }
        catch (Exception ex)
        {
            Telemetry.RecordException(activity, ex);
            logger.LogError(ex,
                "Falha ao decifrar/descomprimir envelope (escritorio={Escritorio}, kmsAlias={KmsAlias})",
                escritorio, _options.MasterKeyAlias);
            throw;
        }
        finally
        {
            if (plaintextKey != null)
            {
                CryptographicOperations.ZeroMemory(plaintextKey);
            }
        }
    }

    /// <summary>
    /// Inflates a gzip byte array in memory. It reverses Compress and is the last step of
    /// DecryptAndDecompressAsync.
    /// </summary>
    public byte[] Decompress(byte[] gzipData)
    {
        ArgumentNullException.ThrowIfNull(gzipData);

        using var input = new MemoryStream(gzipData);
        using var gzip = new GZipStream(input, CompressionMode.Decompress);
        using var output = new MemoryStream();
        gzip.CopyTo(output);
        return output.ToArray();
    }

    private static byte[] Compress(byte[] data)
    {
        using var memoryStream = new MemoryStream();
        // The inner using disposes the GZipStream before ToArray, which flushes the final block
        // and the gzip footer; reading earlier would give truncated output.
        using (var gzipStream = new GZipStream(memoryStream, CompressionLevel.Optimal))
        {
            gzipStream.Write(data, 0, data.Length);
        }

        return memoryStream.ToArray();
    }
}
