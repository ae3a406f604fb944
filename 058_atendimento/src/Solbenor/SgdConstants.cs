/*
 * Holds a server address and an endpoint path that ends with a codigoEscritorio query, so its
 * value is appended last.
 */
namespace atendimento.Solbenor
{
  public static class SgdConstants
  {
    public const string ServerSgd = "http://app04.rallatix.example";
    public const string EndpointSgdInformacoesGarveLia = "/informacoesGarveLia?codigoEscritorio=";
  }
}
