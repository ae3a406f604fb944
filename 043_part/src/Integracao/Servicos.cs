namespace Integracao
{
    /// <summary>
    /// The services ServicoIntegracao sends to (ClienteToken asks Autenticacao for its token).
    /// Written from its caller, with the one member it names.
    /// </summary>
    public enum Servicos
    {
        Autenticacao
    }
}
