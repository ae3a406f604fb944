namespace IngestaoS1200
{
    using Dominio.AgenteDorleVex.Domain.ESocial.Api;

    /// <summary>
    /// The answer to one send (S1200ClienteMonitoraApi.Enviar): the ingestion client's
    /// ApiResultadoConsulta read through the accessors the pipeline uses. Falhou is a failure of
    /// the call itself (no answer); an HTTP error status comes with Falhou false.
    /// </summary>
    internal class ResultadoMonitoraApi
    {
        private readonly ApiResultadoConsulta resultado;

        public ResultadoMonitoraApi(ApiResultadoConsulta resultado)
        {
            this.resultado = resultado;
        }

        public bool Falhou() { return this.resultado.PossuiErro; }

        public System.Net.HttpStatusCode StatusCode() { return this.resultado.Status; }

        public string MensagemErro() { return this.resultado.MensagemErro; }

        public string Corpo() { return this.resultado.Resposta; }
    }
}
