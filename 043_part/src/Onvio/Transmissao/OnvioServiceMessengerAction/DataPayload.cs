namespace Onvio.Transmissao.OnvioServiceMessengerAction
{
    /// <summary>
    /// The outcome of a chatbot request: the window's Retorno (058), success and message, with the
    /// answer as its additional object, under the names ChatbotActionTransfer uses.
    /// </summary>
    public class DataPayload : atendimento.Retorno
    {
        public DataPayload(bool success)
            : base(success)
        {
        }

        public DataPayload(bool success, string message)
            : base(success, message)
        {
        }

        public void setValue(object value)
        {
            this.objetoAdicional = value;
        }

        public object getValue()
        {
            return this.objetoAdicional;
        }

        public bool RequestSucess()
        {
            return this.sucesso;
        }
    }
}
