namespace TelaHost.Pipe
{
    public static class CodigosRetorno
    {
        public const int Sucesso = 0;    // sucesso, SEMPRE será o valor para o retorno de sucesso

        /// <summary>
        /// Negative values are failures; only Sucesso is zero.
        /// </summary>
        public const int SemMemoria = -100;  // sem memória
        public const int CaminhoPipeNuloOuVazio = -5;       // caminhoPipe Nulo ou Vazio
        public const int CaminhoPipeMuitoLongo = -4;       // caminhoPipe ultrapassa quantidade de caractes suportada
        public const int ChaveNula = -7;       // Chave nula
        public const int ChaveMuitoLonga = -6;       // Chave ultrapassa quantidade de caractes suportada

        /// <summary>
        /// The value -4 is shared with CaminhoPipeMuitoLongo, so a raw -4 cannot be told apart by
        /// value alone; read it by call context.
        /// </summary>
        public const int FalhaConectarServidor = -4;      // Falha ao conectar com o servidor
        public const int FalhaEnderecoServidor = -3;      // Falhas com o Endereço do Servidor
        public const int ServidorFechouConexao = -2;      // O servidor fechou a conexão inesperadamente
        public const int TempoLimiteResposta = -1;      // Atingido o tempo limite de resposta

        /// <summary>
        /// Modes and closing reasons reuse 1 to 3, so these groups overlap each other in value and
        /// must not be mixed with return codes.
        /// </summary>
        public const int ModoSdk = 1;      // Modo de Processo Servidor SDK (estático)
        public const int ModoCfeSatE = 2;      // Modo de Processo Servidor CFe-SAT-e
        
        public const int FechamentoEsperado = 1;        // Fechamento Esperado
        public const int TerminoDuranteResposta = 2;        // Término durante Resposta
        public const int TerminoDuranteSolicitacao = 3;        // Término durante solicitação do Processo Servidor
    }
}
