/*
 * Narrows the inherited action data to its Onvio form and looks up the current user from that
 * data's user code through the base controller's lookup.
 */
using atendimento.AtendimentoOnvio;
using atendimento.Enums;
using atendimento.AtendimentoSolbenor;

namespace atendimento.Controle
{
    public class ControleRequisicaoOnvioBase : ControleRequisicaoBase
    {
        protected DadosAcaoOnvio iDadosAcaoOnvio { get { return (DadosAcaoOnvio)iDadosAcao; } }

        protected virtual SolbenorCredentialsUsuario getUsuario()
        {
            return getUsuario(iDadosAcaoOnvio.iiCodigoUsuario);
        }
    }
}
