namespace EnvioNotas
{
    /// <summary>
    /// The enumerations of the note send (ClienteEnvioNota): the kind of document sent. Written from
    /// its caller, with the members it names, in its order.
    /// </summary>
    public static class Enumeradores
    {
        public enum TipoEnvio
        {
            Nota,
            Rps
        }
    }
}
