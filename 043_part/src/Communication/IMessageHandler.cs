using ConexoesDBODBC.Sybase;

namespace Communication
{
    /// <summary>
    /// A handler of socket messages, written from its implementers (Messages.CompanyCommunicationHandler,
    /// Messages.ManifestHandler): the application it answers for and the channel, header, message
    /// type and route texts built from it, the handling of a received message, the request built
    /// for the channel's parameters, and whether it asks for an acknowledgement. It is the readable
    /// form of the service's handler 꼨.IManipuladorMensagensWebSocket, without the socket run.
    /// </summary>
    public interface IMessageHandler
    {
        string GetApplication();

        string GetChannel();

        string GetHeader();

        string GetMessageType();

        string GetRoute();

        void ProcessMessage(string message, MultiConexaoSybase connection, out bool processed);

        string BuildMessage(Transport.MessageParameters parameters, MultiConexaoSybase connection);

        bool RequiresAcknowledgement();
    }
}
