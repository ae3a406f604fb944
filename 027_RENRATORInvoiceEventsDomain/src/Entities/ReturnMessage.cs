namespace RENRATOR.InvoiceEvents.Domain.Entities
{
    /// <summary>
    /// Represents a message from SEFAZ about an event.
    /// </summary>
    public class ReturnMessage
    {
        /// <summary>
        /// Message code.
        /// </summary>
        public int CodigoMensagem { get; }

        /// <summary>
        /// Message title.
        /// </summary>
        public string TituloMensagem { get; }

        /// <summary>
        /// Message description.
        /// </summary>
        public string DescricaoMensagem { get; }

        /// <summary>
        /// Creates a new ReturnMessage instance.
        /// </summary>
        public ReturnMessage(int codigoMensagem, string tituloMensagem, string descricaoMensagem)
        {
            // The values are fixed at construction. Nothing is checked, so the title and
            // description may be null.
            CodigoMensagem = codigoMensagem;
            TituloMensagem = tituloMensagem;
            DescricaoMensagem = descricaoMensagem;
        }
    }
}
