using System;
using ConexoesDBODBC.Sybase;

namespace Communication
{
    /// <summary>
    /// The database server's date for a request (Messages.CompanyCommunicationHandler), written from
    /// that caller: read as the service reads it (꽫.AtendimentoServicoRelatorios), and given in UTC.
    /// </summary>
    public class ServerDateTime
    {
        public void ReadServerDate(MultiConexaoSybase connection, ref DateTime serverDate)
        {
            serverDate = new 꽫.AtendimentoServicoRelatorios(connection).ObterDataServidor(0);
        }

        public DateTime ToUtc(DateTime date)
        {
            return date.ToUniversalTime();
        }
    }
}
