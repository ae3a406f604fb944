namespace 꽒
{
    /// <summary>
    /// Constantes do CRUD
    /// </summary>
    public class OperacoesRecurso
    {
        /// <summary>
        /// Operação de subscrição do recurso na api
        /// </summary>
        public const string Subscricao = "SUBSCRIBE";

        /// <summary>
        /// Operação de reconhecimento do recurso na api
        /// </summary>
        public const string Reconhecimento = "ACKNOWLEDGE";

        /// <summary>
        /// Operação de envio dos dados do recurso na api
        /// </summary>
        public const string Dados = "DATA";

        /// <summary>
        /// Operação de retorno dos dados do recurso na api
        /// </summary>
        public const string DadosRetornados = "RETURNED_DATA";
    }
}
