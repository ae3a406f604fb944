namespace atendimento.Servicos
{
    /// <summary>The HTTP methods a service client sends with.</summary>
    public static class HttpRequestHelper
    {
        public enum EMethod { GET, POST, PUT, DELETE, PATCH }
    }
}
