namespace Dominio.RotinasAutomaticas.Client.Common.Crypto;

public static class RelatorioEnvelopeFormat
{
    /// <summary>
    /// The sizes, encryption-context key and extensions RelatorioEncryptionService uses to write
    /// and read envelopes.
    /// </summary>
    public const int NonceSizeBytes = 12;
    public const int TagSizeBytes = 16;
    public const string EncryptionContextKey = "escritorio";
    public const string EncryptedExtension = ".gz.enc";
    public const string CompressedExtension = ".gz";
}
