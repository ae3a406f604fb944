using System;

namespace 꼻
{
    /// <summary>
    /// Certificate returned by <see cref="CertificadoEventosLoader.Carregar(ConexoesDBODBC.Sybase.MultiConexaoSybase, int, Action{string})"/>
    /// for the events transmission.
    ///
    /// Both the file path and the password are produced by the same row lookup,
    /// so the password can never drift from the path it belongs to.
    /// </summary>
    public class CertificadoEventosContexto
    {
        /// <summary>
        /// Temp PFX file path.
        /// </summary>
        public string CaminhoArquivo { get; set; }

        /// <summary>
        /// Decrypted PFX password, read from TPCOMPLEMENTOS_CHAVE.
        /// </summary>
        public string Senha { get; set; }

        /// <summary>
        /// Certificate expiration date read from the X509Certificate2 NotAfter
        /// property.
        /// </summary>
        public DateTime Validade { get; set; }
    }
}
