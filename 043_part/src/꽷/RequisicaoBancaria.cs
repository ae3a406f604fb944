using atendimento.Transmissao.Banking.Request;

namespace 꽷
{
    /// <summary>
    /// Written from its caller (newStructerFiles.cs EnviarRequisicao): one banking API request, its
    /// address (꽀(string)), JSON body (꽫(string)) and method (꽀(Method)), handed to the banking
    /// client (꽋.ClienteIntegracaoBancaria.꽀(RequisicaoBancaria)).
    /// </summary>
    public class RequisicaoBancaria
    {
        public string Endereco { get; private set; }

        public string Corpo { get; private set; }

        public Method Metodo { get; private set; }

        public void 꽀(string endereco)
        {
            this.Endereco = endereco;
        }

        public void 꽫(string corpo)
        {
            this.Corpo = corpo;
        }

        public void 꽀(Method metodo)
        {
            this.Metodo = metodo;
        }
    }
}
