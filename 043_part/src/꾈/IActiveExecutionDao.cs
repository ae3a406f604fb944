namespace 꾈
{
    /// <summary>
    /// The flag and count reads behind the sending of the users with external access
    /// (Onvio...ExternalAccessUsersSender calls these; AgenteComunicacao.EnvioUsuariosAcessoExterno
    /// reads them from the database).
    /// </summary>
    public interface IActiveExecutionDao
    {
        bool IsFlagProcessed();

        int? GetCompanyId();

        int GetContagem();

        void UpdateFlagProcessed();
    }
}
