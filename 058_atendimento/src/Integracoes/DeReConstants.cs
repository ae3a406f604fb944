using atendimento.Transmissao.Enums;

namespace atendimento.Integracoes
{
    /// <summary>
    /// These codes are written to ManutencaoRegistrosEnviados; 200 means sent.
    /// </summary>
    public static class DeReConstants
    {
        // Códigos para atualizar tabela 'ManutencaoRegistrosEnviados'
        public const int CodigoReenvioManual = 10;                     // Registro manualmente marcado para reenvio pelo Usuário
        public const int CodigoEnvioECac = 5;                      // Registro marcado para envio na E-cac pelo Agente
        public const int CodigoErroGenerico = 3;                      // Registro com erro genérico (SmallTalk)
        public const int CodigoEnviadoSucesso = 200;                    // Registro enviado com sucesso

        // One Time Password Nulo
        public const int OtpNulo = 0;                      // Para indicar password null no envio da OTP

        // Mensagens de retorno do webservice e-cac
        public const string MensagemErroWebservice = "Ocorreu erro ao realizar a comunicação com o webservice dos Eventos. O evento deve ser enviado novamente.";

        // Utilizado para marcar protocolo de Time socket com X vezes sem resposta
        // retornando para o Atendimento a necessidade de reiniciar o Agente.
        public const int LimiteTentativasSemResposta = 10;

    }
}
