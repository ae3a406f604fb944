/*
 * Asynchronous request controller for the legacy login. It sends user lookup, user loading and
 * error marking to a new ControleSessoesSolbenorDALegado on each call. It reads and writes the
 * login-in-progress flag, the wait time and the login-error flag in the static DadosSessaoDALegado
 * and ControleErroDALegado. Because that state is static, every instance of this class and of
 * ControleRequisicaoSolbenorDALegado sees the same login status.
 */
using ConexoesDBODBC;
using Newtonsoft.Json.Linq;
using atendimento.AtendimentoOnvio.AtendimentoOnvioAssincrono;
using atendimento.Enums;
using atendimento.Solbenor.Comunicacao.Models;
using atendimento.Solbenor.Comunicacao.Session;

namespace atendimento.AtendimentoSolbenor.SolbenorDALegado
{
    public class ControleRequisicaoSolbenorAssincronoDALegado : ControleRequisicaoOnvioAssincrono
    {
        public override SolbenorCredentialsUsuario getUsuarioSupervisor()
        {
            // A fresh sessions object is built on every call; the users it returns come from the
            // list given by its getLista override.
            return new ControleSessoesSolbenorDALegado().getUsuarioSupervisor();
        }

        protected override SolbenorCredentialsUsuario getUsuario()
        {
            // This takes the user code from iDadosAcaoOnvio, so the action data must already be
            // set when this overload is called.
            return new ControleSessoesSolbenorDALegado().getUsuario(iDadosAcaoOnvio.iiCodigoUsuario);
        }

        protected override GeneralReturns carregarUsuarios(int aiCodigoUsuario = 0)
        {
            return new ControleSessoesSolbenorDALegado().carregarUsuarios(iConexao, aiCodigoUsuario);
        }

        protected override SolbenorCredentialsUsuario getUsuario(int aiCodigoUsuario)
        {
            return new ControleSessoesSolbenorDALegado().getUsuario(aiCodigoUsuario);
        }

        protected override void setOcorreuErroLogin(bool aOcorreuErroLogin)
        {
            ControleErroDALegado.ibOcorreuErroLogin = aOcorreuErroLogin;
        }

        protected override bool isRealizandoLogin()
        {
            // A static flag, so a login started by any legacy controller instance is visible here.
            return DadosSessaoDALegado.ibRealizandoLogin;
        }

        protected override void setRealizandoLogin(bool aRealizandoLogin)
        {
            DadosSessaoDALegado.ibRealizandoLogin = aRealizandoLogin;
        }

        protected override void setTempoEsperaMono(long aTempoEsperaMono)
        {
            // Overwrites the shared wait time for all legacy controllers; it starts at 60.
            DadosSessaoDALegado.ilTempoEsperaMono = aTempoEsperaMono;
        }
        
        protected override void marcarUsuarioErroLogin(MultiConexaoSybase aConexao, SolbenorCredentialsUsuario aSolbenorCredentialsUsuario)
        {
            new ControleSessoesSolbenorDALegado().marcarUsuarioErroLogin(aConexao, aSolbenorCredentialsUsuario);
        }

        /// <summary>
        /// Fixed status column number for the legacy login. It must match the same value in
        /// ControleRequisicaoSolbenorDALegado.
        /// </summary>
        protected override int getColunaStatusLoginAtendimento()
        {
            return 10;
        }
    }
}
