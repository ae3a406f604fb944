namespace TrayDorleVex
{
    /// <summary>
    /// The client the tray's health events are sent for (DatabaseHealthEvent.CodigoCliente): the
    /// agent's serial number, the client code the window and the service identify the office by
    /// (058 DadosSessao.isNumeroSerie); 0 while it is not known or not a number.
    /// </summary>
    internal static class EnvironmentInfo
    {
        public static int ClienteId
        {
            get
            {
                int codigo;
                return int.TryParse(atendimento.DadosSessao.isNumeroSerie, out codigo) ? codigo : 0;
            }
        }
    }
}
