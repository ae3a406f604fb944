namespace atendimento.Servicos.Onvio
{
    /// <summary>
    /// The settings of a service run against the office service (Onvio); the same settings as any
    /// run.
    /// </summary>
    public class ConfiguracaoOnvio : atendimento.Threads.Configuracao
    {
    }
}
