namespace svDorleVexRotinasAutomaticas
{
    /// <summary>
    /// The outcome of one request to the banking partner (ClienteMidis, MidisExecucaoTarefa.CallRequest):
    /// whether it succeeded (a 2xx answer), the HTTP code, the error text when it did not, and the
    /// answer itself (a ProcessResponseRetorno).
    /// </summary>
    public class SalvarRetornoBanking
    {
        public bool Sucesso { get; set; }

        public int CodigoRetorno { get; set; }

        public string Erro { get; set; }

        public object Retorno { get; set; }
    }
}
