/*
 * OBT variant of the sender service. It posts to AtendimentoOnvio through ExecuteWebRequest,
 * installs URLShortDatabaseOBT_RobotDelete as its request core, and answers Error to every delete.
 */
using atendimento.Enums;
using atendimento.AtendimentoOnvio.Core;
using ConexoesDBODBC.Sybase;

namespace atendimento.AtendimentoOnvio.TAP
{
    public class CPServicesOBT : CPServices
    {
        protected override GeneralReturns _Post(DestinationType pDestinationType)
        {
            GeneralReturns returns = GeneralReturns.Error;

            switch (pDestinationType)
            {
                case DestinationType.AtendimentoOnvio:
                    returns = ExecuteWebRequest();
                    break;
            }

            return returns;
        }

        public CPServicesOBT()
        {
            // Replaces the inherited _urlShortCore with the OBT request core.
            _urlShortCore = new URLShortDatabaseOBT_RobotDelete();
        }

        protected override GeneralReturns _Delete(DestinationType pDestinationType)
        {
            return GeneralReturns.Error;
        }
    }
}
