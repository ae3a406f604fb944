namespace Atendimento
{
    /// <summary>
    /// The activation group of an event (sent with inclusions and alterations, and queued as a
    /// monitor row by PublicadorPendentes): its three values.
    /// </summary>
    internal class EventoAtivado
    {
        public string NToolCid { get; set; }

        public string NToolVer { get; set; }

        public string NToolIp { get; set; }
    }
}
