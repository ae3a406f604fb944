namespace Onvio.Integracao.ComunicacaoParceiro.WebClientSeguranca
{
    /// <summary>
    /// The service's user session: the office supervisor's Onvio session (058's
    /// ControleSessoesOnvio), authenticated when it holds a long token; none without a supervisor.
    /// </summary>
    public class SessaoUsuarioProvider
    {
        public SessaoUsuario ObterSessao()
        {
            atendimento.AtendimentoSolbenor.SolbenorCredentialsUsuario supervisor = new atendimento.AtendimentoOnvio.ControleSessoesOnvio().getUsuarioSupervisor();
            return supervisor == null ? null : new SessaoUsuario(supervisor.LongToken);
        }
    }
}
