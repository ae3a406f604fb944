/*
 * HTTP verbs, numbered implicitly 0 to 4 in declaration order.
 */
namespace atendimento.Transmissao.Banking.Request
{
    public enum Method
    {
        GET,
        POST,
        PUT,
        DELETE,
        PATCH
    }
}
