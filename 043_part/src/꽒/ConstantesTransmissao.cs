namespace 꽒
{
    /// <summary>
    /// Mensagens de transmissão.
    /// </summary>
    public class ConstantesTransmissao
    {
        /// <summary>
        /// Mensagem de execução.
        /// </summary>
        public const int MensagemExecucao = 1;

        /// <summary>
        /// Instância de execução.
        /// </summary>
        public const int InstanciaExecucao = 1;

        /// <summary>
        /// Domínio do serviço.
        /// </summary>
        public const string Dominio = "portal.example";

        /// <summary>
        /// Ultima data de execução.
        /// </summary>
        public static System.Nullable<System.DateTime> UltimaDataExecucao;
    }
}
