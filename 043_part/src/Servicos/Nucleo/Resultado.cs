namespace Nucleo
{
    /// <summary>
    /// Outcome of a call of the service framework (ConsultaQualificacaoCredito's RequisicaoConsulta,
    /// ClienteToken's ServicoIntegracao): the service's 꽀.ResultadoOperacao (success, code, message and the data it
    /// carries) under the names its callers use; the answer of the call is its content.
    /// </summary>
    public class Resultado : 꽀.ResultadoOperacao
    {
        public Resultado(bool sucesso)
            : base(sucesso)
        {
        }

        public void DefinirConteudo(object valor)
        {
            this.DefinirDados(valor);
        }

        public object ObterResultado()
        {
            return this.Dados();
        }
    }
}
