using atendimento.Transmissao.Enums;

namespace atendimento.Integracoes
{
    public static class TReConstants
    {
        // EndPoints do T-RE
        public const string UrlEnvioProducao = "https://api.receitafederal.gov.br/dere/v1/recepcao/lotes/";                 // Envio produção
        public const string UrlEnvioHomologacao = "https://api.receitafederal.gov.br/prr-dere/v1/recepcao/lotes/";             // Envio homologação

        public const string UrlConsultaProducao = "https://api.receitafederal.gov.br/dere/v1/consulta/lotes/";                 // Consulta produção
        public const string UrlConsultaHomologacao = "https://api.receitafederal.gov.br/prr-dere/v1/consulta/lotes/";             // Consulta homologação

        // Inicial e Final do Certificado
        public const char CertificadoInicial = 'T';
        /// <summary>
        /// End marker 'P', unlike Reinf's 'O'.
        /// </summary>
        public const char CertificadoFinal = 'P';

        // Informações para atualizar RegistrosEVENTOS
        public const int UpdateCodigoRetornoEnvio = 0;   // Update para informação do CodigoERetornoEnvio
        public const int UpdateDescricaoResposta = 1;   // Update para informação da DescricaoDaResposta

        // Parametros Utilizados
        public const string ParametroCodiEmp = "CODI_EMP";
        public const string ParametroIEnvio = "I_ENVIO";
        public const string ParametroNumeroProtocoloEntrega = "NUMERO_PROTOCOLO_ENTREGA";
        public const string ParametroDescricao = "D";
        public const string ParametroRetorno = "R";
        public const char OperacaoInclusao = 'I';
        public const char OperacaoAlteracao = 'A';
        public const char OperacaoExclusao = 'E';

        // Especificação das TAGs do arquivo XML
        public const string XmlDeclaracaoStandalone = @"<?xml version=""1.0"" encoding=""UTF-8"" standalone=""no""?>";
        /// <summary>
        /// Pick one of the two declarations; only one may appear in the XML.
        /// </summary>
        public const string XmlDeclaracao = @"<?xml version=""1.0"" encoding=""UTF-8""?>";
    }
}
