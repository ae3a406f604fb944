namespace Dominio.AgenteDorleVex.Domain.ESocial.Api
{
    /// <summary>
    /// Constantes utilizadas na integração com o eSocial.
    /// </summary>
    public static class ESocialConstantes
    {
        /// <summary>
        /// Endpoint de envio de lote de eventos no ambiente de produção restrita.
        /// </summary>
        public const string UrlEnvioLoteProducaoRestrita = "https://webservices.producaorestrita.esocial.gov.br/servicos/empregador/enviarloteeventos/WsEnviarLoteEventos.svc";

        /// <summary>
        /// Endpoint de consulta de lote de eventos no ambiente de produção restrita.
        /// </summary>
        public const string UrlConsultaLoteProducaoRestrita = "https://webservices.producaorestrita.esocial.gov.br/servicos/empregador/consultarloteeventos/WsConsultarLoteEventos.svc";

        /// <summary>
        /// Endpoint de envio de lote de eventos no ambiente de produção.
        /// </summary>
        public const string UrlEnvioLoteProducao = "https://webservices.envio.esocial.gov.br/servicos/empregador/enviarloteeventos/WsEnviarLoteEventos.svc";

        /// <summary>
        /// Endpoint de consulta de lote de eventos no ambiente de produção.
        /// </summary>
        public const string UrlConsultaLoteProducao = "https://webservices.consulta.esocial.gov.br/servicos/empregador/consultarloteeventos/WsConsultarLoteEventos.svc";

        /// <summary>
        /// Constante que representa o evento S-2220.
        /// </summary>
        public const int EventoS2220 = 74;

        /// <summary>
        /// Constante que representa o evento S-2221.
        /// </summary>
        public const int EventoS2221 = 75;

        /// <summary>
        /// Constante que representa o evento S-1200.
        /// </summary>
        public const int EventoS1200 = 1;

        /// <summary>
        /// Constante que representa o evento S-1202.
        /// </summary>
        public const int EventoS1202 = 2;

        /// <summary>
        /// Constante que representa o evento S-1210.
        /// </summary>
        public const int EventoS1210 = 1;

        /// <summary>
        /// Constante que representa o evento S-2190.
        /// </summary>
        public const int EventoS2190 = 2;

        /// <summary>
        /// Constante que representa o evento S-2200.
        /// </summary>
        public const int EventoS2200 = 3;

        /// <summary>
        /// Code 4 has no descriptive name here. It sits between the codes for S-2200 (3) and S-2205
        /// (5), so any new event code must not reuse 4.
        /// </summary>
        public const int EventoCodigo4 = 4;

        /// <summary>
        /// Constante que representa o evento S-2205.
        /// </summary>
        public const int EventoS2205 = 5;

        /// <summary>
        /// Code 6 has no descriptive name either. It sits between the codes for S-2205 (5) and
        /// S-2230 (7) in the same numbering, so a new constant must not reuse 6.
        /// </summary>
        public const int EventoCodigo6 = 6;

        /// <summary>
        /// Constante que representa o evento S-2230.
        /// </summary>
        public const int EventoS2230 = 7;

        /// <summary>
        /// Constante que representa o evento S-2298.
        /// </summary>
        public const int EventoS2298 = 8;

        /// <summary>
        /// Constante que representa o evento S-2299.
        /// </summary>
        public const int EventoS2299 = 9;

        /// <summary>
        /// Constante que representa o evento S-2210.
        /// </summary>
        public const int EventoS2210 = 201;

        /// <summary>
        /// Code 202 follows S-2210 (201) in the 200 range. That range is separate from the 100
        /// range (S-2300) and the 300 range (S-2400).
        /// </summary>
        public const int EventoCodigo202 = 202;

        /// <summary>
        /// Constante que representa o evento S-2300.
        /// </summary>
        public const int EventoS2300 = 101;

        /// <summary>
        /// Constante que representa o evento S-2400.
        /// </summary>
        public const int EventoS2400 = 301;

        /// <summary>
        /// Constante que representa o evento S-3000.
        /// </summary>
        public const int EventoS3000 = 401;

        /// <summary>
        /// Constante que representa o evento S-1010 (rubricas registro).
        /// </summary>
        public const int EventoS1010 = 501;

        /// <summary>
        /// Código do indicador de processo, utilizado para os eventos S-2230.
        /// </summary>
        public const int IndicadorProcessoS2230 = 1012;

        /// <summary>
        /// Code 537 has no descriptive name. Its value does not collide with the other event or
        /// environment codes in this class, such as 501 and 543.
        /// </summary>
        public const int EventoCodigo537 = 537;

        /// <summary>
        /// Constante que representa o ambiente de desenvolvimento.
        /// </summary>
        public const int AmbienteDesenvolvimento = 543;

        /// <summary>
        /// Constante que representa o fechamento da folha de pagamento S-1299.
        /// </summary>
        public const int FechamentoFolhaS1299 = 1801;

        /// <summary>
        /// Constante que representa o evento S-1300.
        /// </summary>
        public const int EventoS1300 = 1820;

        /// <summary>
        /// Código do indicador do tipo do tomador de serviço.
        /// </summary>
        public const int IndicadorTipoTomadorServico = 1;

        /// <summary>
        /// Código do indicador da tomada de serviço.
        /// </summary>
        public const int IndicadorTomadaServico = 2;

        /// <summary>
        /// Código do indicador do emissor da guia.
        /// </summary>
        public const int IndicadorEmissorGuia = 1;

        /// <summary>
        /// Código do indicador do tipo de pagamento pelo contratante.
        /// </summary>
        public const int TipoPagamentoContratante2 = 2;

        /// <summary>
        /// Código do indicador do tipo de pagamento pelo contratante.
        /// </summary>
        public const int TipoPagamentoContratante3 = 3;

        /// <summary>
        /// Código do indicador do tipo de pagamento pelo contratante.
        /// </summary>
        public const int TipoPagamentoContratante4 = 4;

        /// <summary>
        /// Código do tipo de desligamento por Iniciativa Empregador - Justa Causa Art. 482 da CLT.
        /// </summary>
        public const int DesligamentoJustaCausa = 0;

        /// <summary>
        /// Código do tipo de desligamento por Iniciativa Empregador - Sem Justa Causa (Art. 482 da CLT) de FGTS e insalubridade.
        /// </summary>
        public const int DesligamentoSemJustaCausa = 1;

        /// <summary>
        /// Código do tipo de desligamento por Iniciativa Empregador - Sem Justa Causa (Art. 486 da CLT) de FGTS e insalubridade.
        /// </summary>
        public const int DesligamentoArt486 = 2;

        /// <summary>
        /// Código do tipo de desligamento por Rescisão Indireta (autor da doença é a empresa) Art. 483 da CLT.
        /// </summary>
        public const int DesligamentoRescisaoIndireta = 3;

        /// <summary>
        /// Código do tipo de desligamento por Iniciativa Empregado.
        /// </summary>
        public const int DesligamentoIniciativaEmpregado = 4;

        /// <summary>
        /// Código do tipo de desligamento por iniciativa do Empregador – Contrato de Aprendizagem.
        /// </summary>
        public const int DesligamentoContratoAprendizagem = 7;

        /// <summary>
        /// Código do tipo de desligamento por iniciativa do Empregador - Término do Contrato de Experiência (103, inciso III do Art. 7º do RPS).
        /// </summary>
        public const int DesligamentoTerminoContratoExperiencia = 8;

        /// <summary>
        /// Constante que representa o evento S-1060.
        /// </summary>
        public const int EventoS1060 = 11;

        /// <summary>
        /// Constante que representa que o evento de modificadora deverá ser ignorado pela aplicação.
        /// </summary>
        public const int ModificadoraIgnorar = 0;

        /// <summary>
        /// Constante que representa que o evento de modificadora deverá ser excluído pela aplicação.
        /// </summary>
        public const int ModificadoraExcluir = -1;

        /// <summary>
        /// Constante que representa que o evento de modificadora deverá ser alterado pela aplicação.
        /// </summary>
        public const int ModificadoraAlterar = 1;

        /// <summary>
        /// Constante que representa que o evento de modificadora deverá ser inserido pela aplicação.
        /// </summary>
        public const int ModificadoraInserir = 2;

        /// <summary>
        /// Constante que representa o fechamento dos eventos periódicos S-1298.
        /// </summary>
        public const int FechamentoEventosPeriodicos = 1;

        /// <summary>
        /// Constante que representa o reabertura dos eventos periódicos S-1298.
        /// </summary>
        public const int ReaberturaEventosPeriodicos = 2;

        /// <summary>
        /// Algoritmo para o Canonical XML 1.0.
        /// </summary>
        public const string AlgoritmoCanonicalizacao = "http://www.w3.org/TR/2001/REC-xml-c14n-20010315";

        /// <summary>
        /// Algoritmo para o SHA-256.
        /// </summary>
        public const string AlgoritmoSha256 = "http://www.w3.org/2001/04/xmlenc#sha256";

        /// <summary>
        /// Algoritmo para o RSA-SHA256.
        /// </summary>
        public const string AlgoritmoRsaSha256 = "http://www.w3.org/2001/04/xmldsig-more#rsa-sha256";

        /// <summary>
        /// Descrição da origem do obtendo Empregado.
        /// </summary>
        public const string OrigemEmpregado = "eSocial";

        /// <summary>
        /// Índice do registro de identificação de quem está vinculando o certificado.
        /// </summary>
        public const int RegistroVinculoCertificado = 1000;

        /// <summary>
        /// Índice do registro de identificação do tipo de certificado.
        /// </summary>
        public const int RegistroTipoCertificado = 1005;

        /// <summary>
        /// Índice do registro de identificação do certificado.
        /// </summary>
        public const int RegistroCertificado = 1010;

        /// <summary>
        /// Índice do registro de identificação da senha do certificado.
        /// </summary>
        public const int RegistroSenhaCertificado = 1020;

        /// <summary>
        /// Índice do registro de identificação do caminho do certificado .pfx.
        /// </summary>
        public const int RegistroCaminhoCertificado = 1030;

        /// <summary>
        /// Índice do registro de identificação do nome amigável do certificado.
        /// </summary>
        public const int RegistroNomeAmigavelCertificado = 1040;

        /// <summary>
        /// Índice do registro de inscrição do transmissor do evento.
        /// </summary>
        public const int RegistroInscricaoTransmissor = 1050;

        /// <summary>
        /// Índice do registro de inscrição do empregador/obra de construção civil das informações prestadas.
        /// </summary>
        public const int RegistroInscricaoEmpregador = 1060;

        /// <summary>
        /// Índice do registro de informações do conteúdo do certificado.
        /// </summary>
        public const int RegistroConteudoCertificado = 1070;

        /// <summary>
        /// Constante que representa a quantidade de registros do certificado.
        /// </summary>
        public const int QuantidadeRegistrosCertificado = 1200;

        /// <summary>
        /// Índice do registro de aceite de uso do certificado para envio de eventos SST.
        /// </summary>
        public const int RegistroAceiteCertificadoSst = 1202;

        /// <summary>
        /// Índice do registro de identificação da origem do certificado para envio de eventos SST.
        /// </summary>
        public const int RegistroOrigemCertificadoSst = 1210;

        /// <summary>
        /// Índice do registro de retorno do numero do recibo enviado.
        /// </summary>
        public const int RegistroRetornoNumeroRecibo = 2190;

        /// <summary>
        /// Índice do registro de retorno do evento S-2210 do recibo enviado.
        /// </summary>
        public const int RegistroRetornoEventoS2210 = 2200;

        /// <summary>
        /// Índice do registro de retorno do protocolo do evento S-2210 do recibo enviado.
        /// </summary>
        public const int RegistroRetornoProtocoloS2210 = 2205;

        /// <summary>
        /// Índice do registro de retorno da chave primária do evento S-2210 do recibo enviado.
        /// </summary>
        public const int RegistroRetornoChaveS2210 = 2206;

        /// <summary>
        /// Índice do registro de retorno da descrição do evento S-2210 do recibo enviado.
        /// </summary>
        public const int RegistroRetornoDescricaoS2210 = 2230;

        /// <summary>
        /// Índice do registro de retorno do evento S-2220 do recibo enviado.
        /// </summary>
        public const int RegistroRetornoEventoS2220 = 2210;

        /// <summary>
        /// Índice do registro de retorno do protocolo do evento S-2220 do recibo enviado.
        /// </summary>
        public const int RegistroRetornoProtocoloS2220 = 2220;

        /// <summary>
        /// Índice do registro de retorno da chave primária do evento S-2220 do recibo enviado.
        /// </summary>
        public const int RegistroRetornoChaveS2220 = 2221;

        /// <summary>
        /// Índice do registro de retorno da descrição do evento S-2220 do recibo enviado.
        /// </summary>
        public const int RegistroRetornoDescricaoS2220 = 2240;

        /// <summary>
        /// Índice do registro de retorno do numero do evento vinculado ao recibo enviado.
        /// </summary>
        public const int RegistroRetornoEventoVinculado = 2250;

        /// <summary>
        /// Índice do registro de retorno do indicador de erros no recibo do evento enviado.
        /// </summary>
        public const int RegistroRetornoIndicadorErros = 2298;

        /// <summary>
        /// Índice do registro de retorno do número de ocorrências do retorno do evento enviado.
        /// </summary>
        public const int RegistroRetornoNumeroOcorrencias = 2299;

        /// <summary>
        /// Índice do registro de retorno do indicador de evento de modificador por período ou por dependência de pagamento ou por adicional decimo terceiro ou por perceção do decimo terceiro em rescisão do recibo enviado.
        /// </summary>
        public const int RegistroRetornoIndicadorModificador = 2399;

        /// <summary>
        /// Índice do registro de retorno do evento S-2300 do recibo enviado.
        /// </summary>
        public const int RegistroRetornoEventoS2300 = 2300;

        /// <summary>
        /// Índice do registro de retorno do número do evento S-2300 do recibo enviado.
        /// </summary>
        public const int RegistroRetornoNumeroEventoS2300 = 2306;

        /// <summary>
        /// Índice do registro de retorno do evento S-3000 do recibo enviado.
        /// </summary>
        public const int RegistroRetornoEventoS3000 = 3000;

        /// <summary>
        /// Índice do registro de retorno do numero do evento S-3000 do recibo enviado.
        /// </summary>
        public const int RegistroRetornoNumeroEventoS3000 = 3500;

        /// <summary>
        /// Codigo de empresa.
        /// </summary>
        public const int CodigoEmpresa = 1;

        /// <summary>
        /// Codigo de funcionario.
        /// </summary>
        public const int CodigoFuncionario = 2;

        /// <summary>
        /// Codigo do tributo.
        /// </summary>
        public const int CodigoTributo = 3;

        /// <summary>
        /// Codigo do processo do tributo.
        /// </summary>
        public const int CodigoProcessoTributo = 1;

        /// <summary>
        /// Codigo do tributo Previdencia (ok).
        /// </summary>
        public const int CodigoTributoPrevidencia = 3;

        /// <summary>
        /// Codigo do tributo FGTS (ok).
        /// </summary>
        public const int CodigoTributoFgts = 4;

        /// <summary>
        /// Codigo de pessoa fisica.
        /// </summary>
        public const int CodigoPessoaFisica = 1;

        /// <summary>
        /// Codigo de pessoa juridica.
        /// </summary>
        public const int CodigoPessoaJuridica = 2;

        /// <summary>
        /// Codigo de CPF Titular.
        /// </summary>
        public const int CodigoCpfTitular = 1;

        /// <summary>
        /// Codigo de CPF Beneficiário.
        /// </summary>
        public const int CodigoCpfBeneficiario = 2;

        /// <summary>
        /// Codido Origem do Certificado via Sitema Folha de Pagamento.
        /// </summary>
        public const int OrigemCertificadoFolha = 0;

        /// <summary>
        /// Codido Origem do Certificado via Pendencias dos Envios E-Social.
        /// </summary>
        public const int OrigemCertificadoPendencias = 1;

        /// <summary>
        /// Codido Origem do Certificado via Atendimento Remoto.
        /// </summary>
        public const int OrigemCertificadoAtendimentoRemoto = 2;

        /// <summary>
        /// Codido Origem do Certificado via Pendencias Vinculo Diferenciado.
        /// </summary>
        public const int OrigemCertificadoVinculoDiferenciado = 3;

        /// <summary>
        /// Codigo do reprocesso pela opção mostra mais.
        /// </summary>
        public const int CodigoReprocessoMostrarMais = -1;

        /// <summary>
        /// Índice do registro do indicador da entrega do lote de eventos.
        /// </summary>
        public const int RegistroIndicadorEntregaLote = 1;

        /// <summary>
        /// Índice do registro do número de inscrição do declarante.
        /// </summary>
        public const int RegistroInscricaoDeclarante = 2;

        /// <summary>
        /// Índice do registro da indicação do tipo de retificação.
        /// </summary>
        public const int RegistroTipoRetificacao = 1;

        /// <summary>
        /// Índice do registro do número do recibo de entrega que está sendo retificado.
        /// </summary>
        public const int RegistroReciboRetificado = 2;

        /// <summary>
        /// Índice do registro do número de inscrição do empregador no eSocial.
        /// </summary>
        public const int RegistroInscricaoEmpregadorESocial = 4;

        /// <summary>
        /// Chave de registro utilizada para verificar se o responsável pelo certificado, deve ser utilizado pelo contador ou empresa para envio de eventos SST, por exemplo (S2210, S2220, S2221, S2240).
        /// </summary>
        public const string ChaveTipoCertificado = "TIPO_CERTIFICADO";

        /// <summary>
        /// Chave de registro utilizada para verificar a inscrição do transmissor.
        /// </summary>
        public const string ChaveTipoInscricao = "TIPO_INSCRICAO";

        /// <summary>
        /// Chave de registro utilizada para verificar o CNPJ do transmissor.
        /// </summary>
        public const string ChaveInscricaoTransmissor = "INSCRICAO_TRANSMISSOR";

        /// <summary>
        /// Chave de registro utilizada para verificar a senha do certificado.
        /// </summary>
        public const string ChaveSenha = "SENHA";

        /// <summary>
        /// Chave de registro utilizada para verificar o caminho do certificado.
        /// </summary>
        public const string ChaveCaminho = "CAMINHO";

        /// <summary>
        /// Chave de registro utilizada para verificar o nome amigável do certificado.
        /// </summary>
        public const string ChaveNomeAmigavel = "NOME_AMIGAVEL";

        /// <summary>
        /// Chave de registro utilizada para verificar o conteúdo do certificado.
        /// </summary>
        public const string ChaveConteudo = "CONTEUDO";

        /// <summary>
        /// Chave de registro para verificar o vínculo.
        /// </summary>
        public const string ChaveVincular = "VINCULAR";

        /// <summary>
        /// Chave de registro para verificar o responsável.
        /// </summary>
        public const string ChaveResponsavel = "RESPONSAVEL";

        /// <summary>
        /// Chave de registro para verificar se o responsável pelo certificado, deve ser utilizado pelo contador ou empresa para envio do evento S-2210.
        /// </summary>
        public const string ChaveS2210 = "S2210";

        /// <summary>
        /// Chave de registro para verificar se o responsável pelo certificado, deve ser utilizado pelo contador ou empresa para envio do evento S-2220.
        /// </summary>
        public const string ChaveS2220 = "S2220";

        /// <summary>
        /// Chave de registro para verificar se o responsável pelo certificado, deve ser utilizado pelo contador ou empresa para envio do evento S-2221.
        /// </summary>
        public const string ChaveS2221 = "S2221";

        /// <summary>
        /// Chave de registro para verificar se o responsável pelo certificado, deve ser utilizado pelo contador ou empresa para envio do evento S-2240.
        /// </summary>
        public const string ChaveS2240 = "S2240";

        /// <summary>
        /// Chave de registro para verificar a origem.
        /// </summary>
        public const string ChaveOrigem = "ORIGEM";

        /// <summary>
        /// Chave de registro para verificar a última empresa logada.
        /// </summary>
        public const string ChaveCodigoEmpresa = "CODI_EMP";

        /// <summary>
        /// Chave de registro para verificar se deve ler informações da Empresa ou Cliente.
        /// </summary>
        public const string ChaveVincularOutroResponsavelSst = "VINCULAR_OUTRO_RESPONSAVEL_PARA_ENVIO_EVENTO_SST_ESOCIAL";

        /// <summary>
        /// Chave de registro para verificar a origem do certificado para envio dos eventos SST.
        /// </summary>
        public const string ChaveOrigemCertificadoSst = "ORIGEM_CERTIFICADO_ENVIO_EVENTO_SST_ESOCIAL";

        /// <summary>
        /// Chave de registro para verificar a origem do certificado.
        /// </summary>
        public const string ChaveOrigemCertificado = "ORIGEMCERTIFICADO";

        /// <summary>
        /// Chave de registro para verificar se o envio e-social A3 é feito pela rede local ou remoto.
        /// </summary>
        public const string ChaveTipoEnvioA3 = "/TIPOENVIOA3";

        /// <summary>
        /// Chave de registro que guarda a ip do servidor da folha.
        /// </summary>
        public const string ChaveDatacenter = "/DATACENTER";

        /// <summary>
        /// Chave de registro que guarda o caminho onde os certificados são salvos.
        /// </summary>
        public const string ChaveCertificado = "/CERTIFICADO";

        /// <summary>
        /// Chave de registro que guarda o caminho onde os lotes podem ser salvos.
        /// </summary>
        public const string ChaveLotes = "/LOTES";

        /// <summary>
        /// Chave de registro que guarda o caminho onde o esocial está instalado.
        /// </summary>
        public const string ChaveESocial = "/ESOCIAL";

        /// <summary>
        /// Chave de registro que guarda o caminho dos xmls de envio.
        /// </summary>
        public const string ChaveEmpresa = "/EMPRESA";

        /// <summary>
        /// Código do campo de Tipo de Inscrição - Titular CPF.
        /// </summary>
        public const int TipoInscricaoTitularCpf = 1;

        /// <summary>
        /// Código do campo de Tipo de Inscrição - Beneficiário CPF.
        /// </summary>
        public const int TipoInscricaoBeneficiarioCpf = 2;

        /// <summary>
        /// Código do campo de Tipo de Inscrição - CNPJ.
        /// </summary>
        public const int TipoInscricaoCnpj = 3;

        /// <summary>
        /// Texto que inidica que o certificado da empresa está vencido.
        /// </summary>
        public const string MensagemCertificadoVencido = "Os eventos da empresa {0} não serão processados, pois o certificado está vencido.";

        /// <summary>
        /// Texto que indica que os certificados da empresa não podem ser enviados pois o banco de dados não atende a versão mínima.
        /// </summary>
        public const string MensagemVersaoBancoSuperior = "A versão do banco de dados é superior a versão do Agente de Comunicação com o eSocial. Para prosseguir, efetue a instalação do Domínio Contábil e selecione a opção 'Agente de Comunicação'";

        /// <summary>
        /// Chave de registro utilizada para verificar os funcionários que possuem alteração retroativa (anterior ao evento S1000).
        /// </summary>
        public const string ChaveAlteracaoContratualRetroativa = "FOEMPREGADOS_ALTERACAO_CONTRATUAL_RETROATIVA";

        /// <summary>
        /// Representa a opção "Iniciativa Empregado" do campo Iniciativa de Desligamento no registro S-2299.
        /// </summary>
        public const int IniciativaDesligamentoEmpregado = 1;

        /// <summary>
        /// Url do proxy reverso do eSocial utilizado durante os testes com lote.
        /// </summary>
        public static string UrlProxyReversoESocial = a.gv.꽵();
    }
}
