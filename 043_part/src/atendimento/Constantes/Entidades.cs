/*
 * Collects constants for sending tax data to the EFD-Reinf service: long send situations,
 * reception and lot-query endpoints per environment, XML signature algorithm identifiers and
 * declarations. It also holds the record types, column names and operation letters used with the
 * assessment query.
 */
namespace atendimento.Constantes
{
    public static class Entidades
    {
        //Situacoes de envio da apuracao
        public const long SituacaoEnvioApuracao0 = 0;
        public const long SituacaoEnvioApuracao1 = 1;
        public const long SituacaoEnvioApuracao2 = 2;
        public const long SituacaoEnvioApuracao3 = 3;
        public const long SituacaoEnvioApuracao4 = 4;
        public const long SituacaoEnvioApuracao5 = 5;
        public const long SituacaoEnvioApuracao6 = 6;

        //Enderecos recepcao Reinf
        public const string UrlRecepcaoLotesProducao = @"https://reinf.receita.economia.gov.br/recepcao/lotes";
        public const string UrlRecepcaoLotesProducaoRestrita = @"https://pre-reinf.receita.economia.gov.br/recepcao/lotes";
        //Consultas lotes processados
        public const string UrlConsultaLotesProducao = @"https://reinf.receita.economia.gov.br/consulta/lotes/";
        public const string UrlConsultaLotesProducaoRestrita = @"https://pre-reinf.receita.economia.gov.br/consulta/lotes/";

        public const int AmbienteProducao = 1;
        public const int AmbienteProducaoRestrita = 2;

        #region Constantes Assinatura

        /// <summary>
        /// Standard XML-DSig identifiers: Canonical XML 1.0 without comments, a SHA-256 digest and
        /// an RSA with SHA-256 signature. Signer and verifier must use the same ones.
        /// </summary>
        public const string AlgoritmoCanonicalizacao = "http://www.w3.org/TR/2001/REC-xml-c14n-20010315";
        public const string AlgoritmoDigestSha256 = "http://www.w3.org/2001/04/xmlenc#sha256";
        public const string AlgoritmoAssinaturaRsaSha256 = "http://www.w3.org/2001/04/xmldsig-more#rsa-sha256";
        /// <summary>
        /// The two declarations differ only in the standalone="no" attribute.
        /// </summary>
        public const string CabecalhoXmlStandaloneNo = "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"no\"?>";
        public const string CabecalhoXml = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>";

        #endregion

        #region Campos da consulta de apuracao

        public const char TipoTotalizador = 'T';
        public const char TipoOperacao = 'O';

        //Situacao envio
        public const int SituacaoNaoEnviado = 0;
        public const int SituacaoEnviado = 1;

        // Chaves da tabela Operação
        public const string ColunaCodigoEmpresa = "CODI_EMP";
        public const string ColunaEnvio = "I_ENVIO";
        public const string ColunaFilial = "I_FILIAL";

        // Coluna Identificador Protocolo Lote Envio REINF
        public const string ColunaNumeroProtocoloEntrega = "NUMERO_PROTOCOLO_ENTREGA";

        //Dependente / Não dependente
        public const string Dependente = "D";
        public const string NaoDependente = "R";

        // Campos
        public const char OperacaoInclusao = 'I';
        public const char OperacaoAlteracao = 'A';
        public const char OperacaoExclusao = 'E';

        #endregion
    }
}
