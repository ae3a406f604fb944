/*
 * Holds the fixed values for calling an external document and task service. These are a base URL
 * template that takes an environment name, a client id, secret keys per environment, relative
 * endpoint paths, and the Portuguese warning texts shown when sending a conclusion fails.
 */
namespace atendimento.AtendimentoOnvio.Dranenex
{
  public static class ConstantesDranenex
  {
    /// <summary>
    /// "{environment}" is a placeholder placed directly before "dranenex.com.br" with no separator in
    /// the template.
    /// </summary>
    public const string PADRAO_URL_DRANENEX = "https://api.{environment}dranenex.com.br";
    public const string ENVIRONMENT_PROD = "prod";
    public const string ENVIRONMENT_QA = "qa";

    public const string CLIENT_ID = "dominio";
    public const string CLIENT_SECRET_KEY_PROD = "<CLIENT_SECRET_KEY_PROD>";
    public const string CLIENT_SECRET_KEY_QA = "<CLIENT_SECRET_KEY_QA>";
    public const string ENDPOINT_DOCUMENT_UPLOAD = "/dominio/document/upload";
    public const string ENDPOINT_DOCUMENT_EXISTS = "/dominio/document/exists";
    /// <summary>
    /// {sequential_id} is a path placeholder that has to be replaced with the task's id before this
    /// endpoint is called.
    /// </summary>
    public const string ENDPOINT_TASK_CONCLUSION = "/dominio/task/{sequential_id}/conclusion";
    public const string ENDPOINT_LOGIN = "/dominio/auth/token";

    public const string AVISO_ERRO_LOGIN = "Erro ao enviar a conclusão para o Dranenex Processos. Por favor aguarde alguns minutos e tente novamente.";
    /// <summary>
    /// The text ends with "Motivo: ", so a failure reason appended to it reads as one sentence.
    /// </summary>
    public const string AVISO_ERRO_GENERICO = "Erro ao enviar a conclusão para o Dranenex Processos. Motivo: ";
    public const string AVISO_SERVICO_INDISPONIVEL = "Não foi possível se conectar ao Dranenex Processos. Verifique sua conexão com a internet.";
    public const string AVISO_EMPRESA_INATIVA = "Empresa inativa no Dranenex Processos. Para utilizar esta funcionalidade acesse o Dranenex Processos e ative a empresa.";
  }
}
