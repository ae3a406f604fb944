namespace Onvio.Transmissao.OnvioServiceMessengerAction
{
    /// <summary>
    /// The entry types the service's log takes (058's ControleEventLog: "Erro" is an error entry,
    /// "Aviso" a warning, anything else information).
    /// </summary>
    internal static class LogTypes
    {
        public const string Error = "Erro";
        public const string Warning = "Aviso";
        public const string Information = "Informacao";
    }
}
