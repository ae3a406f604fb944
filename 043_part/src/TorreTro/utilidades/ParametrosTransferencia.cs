namespace TorreTro.modelos
{
    /// <summary>The download type and status of a transfer, written with its error rows.</summary>
    public class ParametrosTransferencia
    {
        public int TipoDownload { get; set; }

        public int StatusDownload { get; set; }
    }
}
