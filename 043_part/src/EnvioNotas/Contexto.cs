namespace EnvioNotas
{
    /// <summary>
    /// What a note is sent in (ClienteEnvioNota): its status (0 lets the send go), the company's
    /// settings with the certificates the request is made with, and the response the user is shown
    /// (the last message logged as such). Written from its callers.
    /// </summary>
    public class Contexto
    {
        public int Status { get; set; }

        public ConfiguracaoEmpresa Configuracao { get; set; }

        public string Resposta { get; set; }
    }
}
