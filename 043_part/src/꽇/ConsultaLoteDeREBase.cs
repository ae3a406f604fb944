namespace 꽇
{
    /// <summary>
    /// The base of the DeRE lot query client (꽋.ConsultaLoteDeRE): a DeRE transmitter (the query
    /// the DeRE transmitter's ConsultarRetorno runs, given its connection, parameters, log and queue
    /// job) holding the company being sent (꾋꾃) and the message the answer is read into (꾋꽩);
    /// 꽇() is the job the client works for (the queue job it was handed, else its own);
    /// 꽀(string) receives the messages the client reports (the transmitter's GravarMensagem).
    /// </summary>
    public class ConsultaLoteDeREBase : global::FrameworkTecnologia.TorreTro.Transmissao.DeRE.TransmissorDeREBase
    {
        protected 꼻.EnvioDeRE 꾋꾃;
        protected 꼻.DeREEnvioMensagem 꾋꽩;

        public global::꽀.ControleDestino 꽇() => this.FncJobFila() ?? this.꽋();

        /// <summary>
        /// The token the query is sent with: the account's (꽫(), the client's session; null
        /// when there is no account or it has no token). The base's 꾅() (the group events) is
        /// reached as ((꽫.ClienteRestIntegracaoBase)this).꾅().
        /// </summary>
        public new string 꾅()
        {
            global::꽷.ContaIntegracao conta = this.꽫();
            return conta == null || conta.꾈() == null ? null : conta.꾈().ToString();
        }

        protected virtual void 꽀(string mensagem)
        {
        }

        protected override void GravarMensagem(string pstrMensagem)
        {
            this.꽀(pstrMensagem);
        }
    }
}
