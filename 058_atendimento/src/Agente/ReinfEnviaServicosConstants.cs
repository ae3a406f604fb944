namespace atendimento.Agente
{
    /// <summary>
    /// These status codes are sequential values for the Agent, not HTTP codes.
    /// </summary>
    public static class ReinfEnviaServicosConstants
    {
        // Status código a serem retornados pelo método para o Agente
        public const long StatusOk = 0L;
        public const long StatusCreated = 1L;
        public const long StatusNotFound = 2L;
        public const long StatusMethodNotAllowed = 3L;
        public const long StatusPayloadTooLarge = 4L;
        public const long StatusUnsupportedMediaType = 5L;
        public const long StatusUnprocessableEntity = 6L;

        // EndPoints do REINF
        public const string UrlEnvioProducao = "https://reinf.receita.economia.gov.br/recepcao/lotes";       // Envio produção
        /// <summary>
        /// Production and test (homologação) hosts differ only by the "pre-" prefix.
        /// </summary>
        public const string UrlEnvioHomologacao = "https://pre-reinf.receita.economia.gov.br/recepcao/lotes";   // Envio homologação

        /// <summary>
        /// The lot protocol is appended after the trailing slash.
        /// </summary>
        public const string UrlConsultaProducao = "https://reinf.receita.economia.gov.br/consulta/lotes/";      // Consulta produção
        public const string UrlConsultaHomologacao = "https://pre-reinf.receita.economia.gov.br/consulta/lotes/";  // Consulta homologação

        // Status do envio do MD5
        public const int StatusEnvioMd5Enviado = 1;
        public const int StatusEnvioMd5Erro = 2;

        // Resgata nomes específicos dos parametros no PreencherParametros
        public const string CanonicalizationMethod = "http://www.w3.org/TR/2001/REC-xml-c14n-20010315";
        /// <summary>
        /// These are W3C XMLDSig algorithm identifiers; the signature must use exactly these URIs.
        /// </summary>
        public const string DigestMethodSha256 = "http://www.w3.org/2001/04/xmlenc#sha256";
        public const string SignatureMethodRsaSha256 = "http://www.w3.org/2001/04/xmldsig-more#rsa-sha256";

        // Especificação das TAGs do arquivo XML
        public const string XmlDeclaracaoStandalone = @"<?xml version=""1.0"" encoding=""UTF-8"" standalone=""no""?>";
        /// <summary>
        /// Two declarations are kept: one with standalone="no" and one without.
        /// </summary>
        public const string XmlDeclaracao = @"<?xml version=""1.0"" encoding=""UTF-8""?>";

        // Inicial e Final do Certificado
        public const char CertificadoInicial = 'T';
        /// <summary>
        /// Marker characters for the start and end of the certificate; TReConstants uses 'P' as the
        /// end marker instead.
        /// </summary>
        public const char CertificadoFinal = 'O';

        // Informações para atualizar RegistrosEVENTOS
        public const int UpdateCodigoRetornoEnvio = 0;   // Update para informação do CodigoERetornoEnvio
        /// <summary>
        /// Selects which field of RegistrosEVENTOS the update writes.
        /// </summary>
        public const int UpdateDescricaoResposta = 1;   // Update para informação da DescricaoDaResposta

        // Parametros Utilizados
        public const string ParametroCodiEmp = "CODI_EMP";
        public const string ParametroIEnvio = "I_ENVIO";
        public const string ParametroIFilial = "I_FILIAL";
        public const string ParametroNumeroProtocoloEntrega = "NUMERO_PROTOCOLO_ENTREGA";
        public const string ParametroDescricao = "D";
        public const string ParametroRetorno = "R";
        public const char OperacaoInclusao = 'I';
        public const char OperacaoAlteracao = 'A';
        public const char OperacaoExclusao = 'E';
    }
}
