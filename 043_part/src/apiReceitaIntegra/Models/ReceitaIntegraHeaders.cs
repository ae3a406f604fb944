using Rest;

namespace apiReceitaIntegra.Models
{
    /// <summary>
    /// Headers sent with the Receita Integra requests (ConfirmRequest, SendRequest): Default is the
    /// header every request carries. Which header that is is not in the checkout: its name and value
    /// are read from the hidden table, and fail there.
    /// </summary>
    public class ReceitaIntegraHeaders : HeaderCollection
    {
        public static ReceitaIntegraHeaders Default()
        {
            ReceitaIntegraHeaders cabecalhos = new ReceitaIntegraHeaders();
            cabecalhos.Add(TextosReceitaIntegra.HEADER_PADRAO_NOME, TextosReceitaIntegra.HEADER_PADRAO_VALOR);
            return cabecalhos;
        }
    }
}
