using ConexoesDBODBC.Sybase;

namespace Onvio.Integracao.ComunicacaoParceiro.WebClientSeguranca
{
    /// <summary>
    /// A login-client connection class: builds its settings from the office database and the
    /// platform's answer, and names its error code.
    /// </summary>
    public interface IConnections
    {
        IEntities GetObjectFromConnection(MultiConexaoSybase conexao);

        string MsgErro();
    }
}
