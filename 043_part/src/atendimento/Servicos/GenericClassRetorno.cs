namespace atendimento.Comum
{
    /// <summary>
    /// The outcome of a step of an Onvio service (ServicoOnvioHook): the window's Retorno (058),
    /// success and an identifier, with the step's result (the session, or the answer) as its
    /// additional object, under the names the services use.
    /// </summary>
    public class GenericClassRetorno : atendimento.Retorno
    {
        public GenericClassRetorno(bool sucesso, object resultado)
            : base(sucesso)
        {
            this.objetoAdicional = resultado;
        }

        public bool Success()
        {
            return this.sucesso;
        }

        public void SetTrue(bool sucesso)
        {
            this.sucesso = sucesso;
        }

        public object ErrorGetResult()
        {
            return this.objetoAdicional;
        }

        public void ErrorSetId(long identificador)
        {
            this.codigoAdicional = identificador;
        }
    }
}
