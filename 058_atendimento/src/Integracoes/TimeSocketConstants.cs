using atendimento.Transmissao.Enums;

namespace atendimento.Integracoes
{
    public static class TimeSocketConstants
    {
        /// <summary>
        /// Flags A, D and E choose the period to compute: the period, the year and month, or the
        /// whole year.
        /// </summary>
        public const string FlagApuracaoPeriodo = "A";                //valor da flag enviada para apurar o período
        public const string FlagApuracaoAnoMes = "D";                //valor da flag enviada para apurar o ano e mês
        public const string FlagApuracaoAnoInteiro = "E";                //valor da flag enviada para apurar o ano inteiro

        public const int OtpNulo = 0;                      // Para indicar password null no envio da OTP

        public const int FlagHabilitado = 1;

        /// <summary>
        /// Key names must match the stored parameter keys exactly.
        /// </summary>
        public const string ChaveCredenciaisIntegracao = "GEAPURACAO_ASSISTIDA_CREDENCIAIS_INTEGRACAO";
        public const string ChaveComunicacaoApuracao = "EFAPURACAO_ASSISTIDA_COMUNICACAO_APURACAO";

        // Protocolo Socket time sem resposta da Class TimeSocketAdapter
        public const int ProtocoloSemResposta = 1;

        // Utilizado para marcar protocolo de Time socket com X vezes sem resposta
        // retornando para o Atendimento a necessidade de reiniciar o Agente.
        public const int LimiteTentativasSemResposta = 2;

        // Atualização em "ManutencaoRegistrosEnviados"
        public const int CodigoManutencaoRegistros = 3;
        public const string TipoManutencaoManual = "M";
        public const string TipoManutencaoAutomatica = "A";

        public const int SituacaoEnviado = 1;

        public const string UsuarioDorleVex = "USER_DORLEVEX";


        public const string EndpointDebitos = "debitos";

        /// <summary>
        /// Batch size for each request: 2500 records go as 1000, 1000 and 500.
        /// </summary>
        public const int TamanhoLote = 1000;

    }
}
