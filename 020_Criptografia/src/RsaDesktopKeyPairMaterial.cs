namespace Criptografia
{
    /// <summary>
    /// This holds one generated key pair in each export form; the setters are internal, so only
    /// this assembly fills it.
    /// </summary>
    public sealed class RsaDesktopKeyPairMaterial
    {
        public byte[] PublicKeySpkiDer { get; internal set; }

        public string PublicKeySpkiBase64 { get; internal set; }

        /// <summary>
        /// The XML form includes the private parameters, so it is as sensitive as the PKCS#8 key.
        /// </summary>
        public string PrivateKeyXml { get; internal set; }

        public byte[] PrivateKeyPkcs8Der { get; internal set; }

        public string PrivateKeyPkcs8Base64 { get; internal set; }
    }
}
