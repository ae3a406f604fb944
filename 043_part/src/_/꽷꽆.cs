using ConexoesDBODBC.Sybase;

namespace 꽷
{
    /// <summary>
    /// Written from its caller (__.Processamento.cs): sends a payment request (its JSON) to the
    /// payments API through 꽇.PaymentsApiClient and returns the client's result (꽀.꾇). The path of
    /// the payments resource is hidden like the project's other URLs, so sending fails there.
    /// </summary>
    public class 꽷꽆
    {
        private readonly global::꽀.꼝 registro;
        private readonly MultiConexaoSybase conexao;

        public 꽷꽆(global::꽀.꼝 registro, MultiConexaoSybase conexao)
        {
            this.registro = registro;
            this.conexao = conexao;
        }

        public global::꽀.꾇 꽀(string json)
        {
            return new 꽇.PaymentsApiClient(false, this.registro).Post(Texto(0), json);
        }

        private static readonly string[] hc = new string[1];

        /// <summary>
        /// This class's SQL and texts, hidden like the project's other strings: the data resource
        /// is not part of the project, so reading an entry fails.
        /// </summary>
        private static string Texto(int index)
        {
            if (hc[index] != null)
                return hc[index];
            if (typeof(꽷꽆).Assembly.GetManifestResourceStream("꽷.꽷꽆") == null)
                throw new System.Resources.MissingManifestResourceException("Tabela 꽷.꽷꽆: o recurso de dados da entrada " + index + " não faz parte do projeto.");
            throw new System.NotSupportedException("Tabela 꽷.꽷꽆: a codificação do recurso não é conhecida.");
        }
    }
}
