namespace 꽇
{
    /// <summary>
    /// The base of the Reinf transmission client (꽋.TransmissaoReinf): a REST client of the
    /// 꽫.ClienteRestIntegracaoBase family holding the company being sent (꾋꼴) and the return processor of the sent
    /// lot (꾋꽗); 꽇() is the job the client works for.
    /// </summary>
    public class ClienteTransmissaoReinf : 꽫.ClienteRestIntegracaoBase
    {
        protected 꼻.EnvioReinf 꾋꼴;
        protected atendimento.Transmissao.Reinf.Retorno.ReinfProcessadorRetorno 꾋꽗;

        public global::꽀.ControleDestino 꽇() => this.꽋();
    }
}
