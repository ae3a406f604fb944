using ConexoesDBODBC.Sybase;

namespace 꽷
{
    /// <summary>
    /// Written from its caller (EnvioContasPagarBancarias.cs): sends a payment request (its JSON) to the
    /// payments API through 꽇.PaymentsApiClient and returns the client's result (꽀.ResultadoOperacao). The path of
    /// the payments resource is not in the project, so sending fails there.
    /// </summary>
    public class GatewayPagamentos
    {
        private readonly global::꽀.LogGrupo registro;
        private readonly MultiConexaoSybase conexao;

        public GatewayPagamentos(global::꽀.LogGrupo registro, MultiConexaoSybase conexao)
        {
            this.registro = registro;
            this.conexao = conexao;
        }

        public global::꽀.ResultadoOperacao 꽀(string json)
        {
            return new 꽇.PaymentsApiClient(false, this.registro).Post(Texto(0), json);
        }

        /// <summary>
        /// This class's SQL and texts: values the project does not have (not one of the product's
        /// hidden tables), so reading an entry fails plainly.
        /// </summary>
        private static string Texto(int index)
        {
            throw new System.NotSupportedException("꽷.GatewayPagamentos: o valor " + index + " (SQL, endereço ou texto) não faz parte do projeto.");
        }
    }
}
