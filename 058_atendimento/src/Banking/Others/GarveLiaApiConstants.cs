/*
 * Base address plus an endpoint path whose trailing codigoEscritorio= expects the office code to
 * be appended.
 */
namespace atendimento.Banking.Others
{
    public static class GarveLiaApiConstants
    {
        public const string BaseUrl = "https://app04.example";
        
        public const string InformacoesGarveLiaEndpoint = "/v2/informacoesGarveLia?codigoEscritorio=";
    }
}
