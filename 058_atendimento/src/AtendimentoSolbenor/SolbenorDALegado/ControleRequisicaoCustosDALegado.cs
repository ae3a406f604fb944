/*
 * Handles request errors for cost actions by first letting ControleCustos inspect the response. If
 * ControleCustos reports that processing may continue and the additional code is -106, the user's
 * token is cleared and the shared login-error flag is set, so later requests log in again. If it
 * reports otherwise, the generic handling of the base class runs.
 */
using ConexoesDBODBC;
using Newtonsoft.Json.Linq;
using atendimento.AtendimentoOnvio.AtendimentoOnvioAssincrono;
using atendimento.Enums;
using atendimento.Solbenor.Comunicacao.Models;
using atendimento.Solbenor.Comunicacao.Session;
using atendimento.AtendimentoOnvio.Custos;


namespace atendimento.AtendimentoSolbenor.SolbenorDALegado
{
    public class ControleRequisicaoCustosDALegado : ControleRequisicaoSolbenorAssincronoDALegado
    {
        protected override void verificaErroRequisicao(Retorno aRetorno, RequisicaoRESTFulResposta aResposta, SolbenorCredentialsUsuario aSolbenorCredentialsUsuario)
        {
            bool possoProcessar;
            var controleCustos = new atendimento.AtendimentoOnvio.Custos.ControleCustos(iConexao);
            possoProcessar = controleCustos.verificaErroRequisicao(aRetorno, aResposta, this.iDadosAcaoOnvio);
            // When processing may continue and the code is anything other than -106, nothing else
            // is done and the base handling is not called.
            if (possoProcessar) {
                //CasoEspecial: Refazer o login.
                if(aRetorno.codigoAdicional == -106){

                        aSolbenorCredentialsUsuario.clearToken();
                        setOcorreuErroLogin(true);
                        return;
                    }
            }
            else {
                base.verificaErroRequisicao(aRetorno, aResposta, aSolbenorCredentialsUsuario);  
            }
        }
    }
}
