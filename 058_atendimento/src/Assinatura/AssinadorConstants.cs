namespace atendimento.Assinatura
{
    /// <summary>
    /// Raised when a certificate has been selected.
    /// </summary>
    public delegate void CertificadoSelecionadoHandler();

    /// Atributos da tag de assinatura XMLDSig

    public static class AssinadorConstants
    {
        /// Ponteiro da certificado escolhido pelo usuario armazenado na memoria
        public static int CertificadoHandle;

        /// Armazena o path do certificado escolhido
        public static string CertificadoPath;

        /// Armazena a senha do certificado escolhido pelo usuario
        public static string CertificadoSenha;

        /// Armazena os ultimos 8 digitos do subject name do certificado do escritório
        public static string CertificadoSubject;

        /// Flag do certificado usado pelo atendimento.
        public static bool CertificadoAtendimento;
    }
}
