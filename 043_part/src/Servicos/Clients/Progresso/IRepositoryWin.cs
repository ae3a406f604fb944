namespace Servicos.Clients.Progresso
{
    /// <summary>The service's queries on its own database (ClientWin). Written from its implementer.</summary>
    public interface IRepositoryWin
    {
        bool EstaEmAtendimento();
    }
}
