/*
 * Synchronous request controller for the legacy login, built on ControleRequisicaoOnvio. It has
 * the same overrides as the asynchronous variant: users come from ControleSessoesSolbenorDALegado,
 * and the login flags and wait time live in the static ControleErroDALegado and
 * DadosSessaoDALegado. Both variants therefore share one login state, so a login or login error
 * recorded by either one affects the other.
 */
using ConexoesDBODBC;
using Newtonsoft.Json.Linq;
using atendimento.AtendimentoOnvio.AtendimentoOnvioAssincrono;
using atendimento.Enums;
using atendimento.Solbenor.Comunicacao.Models;
using atendimento.Solbenor.Comunicacao.Session;
using atendimento.AtendimentoOnvio;

namespace atendimento.AtendimentoSolbenor.SolbenorDALegado
{
    public class ControleRequisicaoSolbenorDALegado : ControleRequisicaoOnvio
    {
        public override SolbenorCredentialsUsuario getUsuarioSupervisor()
        {
            return new ControleSessoesSolbenorDALegado().getUsuarioSupervisor();
        }

        protected override SolbenorCredentialsUsuario getUsuario()
        {
            // This depends on iDadosAcaoOnvio.iiCodigoUsuario, so the action data has to be filled
            // before a request looks up its user.
            return new ControleSessoesSolbenorDALegado().getUsuario(iDadosAcaoOnvio.iiCodigoUsuario);
        }

        protected override GeneralReturns carregarUsuarios(int aiCodigoUsuario = 0)
        {
            // Loading is delegated along with this controller's connection; the default code 0 is
            // passed through unchanged.
            return new ControleSessoesSolbenorDALegado().carregarUsuarios(iConexao, aiCodigoUsuario);
        }

        protected override SolbenorCredentialsUsuario getUsuario(int aiCodigoUsuario)
        {
            return new ControleSessoesSolbenorDALegado().getUsuario(aiCodigoUsuario);
        }

        protected override void setOcorreuErroLogin(bool aOcorreuErroLogin)
        {
            // Writes the static flag, which changes login behaviour for every legacy controller
            // instance at once.
            ControleErroDALegado.ibOcorreuErroLogin = aOcorreuErroLogin;
        }

        protected override bool isRealizandoLogin()
        {
            return DadosSessaoDALegado.ibRealizandoLogin;
        }

        protected override void setRealizandoLogin(bool aRealizandoLogin)
        {
            // A shared static flag; whatever value one controller sets is the value all others
            // read.
            DadosSessaoDALegado.ibRealizandoLogin = aRealizandoLogin;
        }

        protected override void setTempoEsperaMono(long aTempoEsperaMono)
        {
            DadosSessaoDALegado.ilTempoEsperaMono = aTempoEsperaMono;
        }
        
        protected override void marcarUsuarioErroLogin(MultiConexaoSybase aConexao, SolbenorCredentialsUsuario aSolbenorCredentialsUsuario)
        {
            new ControleSessoesSolbenorDALegado().marcarUsuarioErroLogin(aConexao, aSolbenorCredentialsUsuario);
        }

        protected override int getColunaStatusLoginAtendimento()
        {
            // Kept equal to the value returned by the asynchronous legacy controller.
            return 10;
        }
    }
}
