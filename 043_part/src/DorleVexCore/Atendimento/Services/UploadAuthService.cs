using ConexoesDBODBC.Sybase;

namespace DorleVexCore.Atendimento.Services
{
    /// <summary>
    /// The upload authorization Atendimento027 asks for: Atendimento025's GetAuthToken (the token
    /// row kept under the upload section), under the name this caller uses.
    /// </summary>
    public class UploadAuthService : Atendimento025
    {
        public UploadAuthService(MultiConexaoSybase connection)
            : base(connection)
        {
        }
    }
}
