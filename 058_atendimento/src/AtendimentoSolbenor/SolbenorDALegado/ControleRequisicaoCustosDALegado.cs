using ConexoesDBODBC;
using Newtonsoft.Json.Linq;
using atendimento.AtendimentoSolbenor.AtendimentoSolbenorAssincrono;
using atendimento.Enums;
using atendimento.Solbenor.Comunicacao.Models;
using atendimento.Solbenor.Comunicacao.Session;
using atendimento.AtendimentoSolbenor.Custos;


namespace atendimento.AtendimentoSolbenor.SolbenorDALegado
{
    /// <summary>
    /// Cost requests are first checked by ControleCustos. Only the errors it does not claim go on
    /// to the generic handling.
    /// </summary>
    public class ControleRequisicaoCustosDALegado : ControleRequisicaoSolbenorAssincronoDALegado
    {
        protected override void verificaErroRequisicao(Retorno aRetorno, RequisicaoRESTFulResposta aResposta, SolbenorCredentialsUsuario aSolbenorCredentialsUsuario)
        {
            bool possoProcessar;
            var controleCustos = new atendimento.AtendimentoSolbenor.Custos.ControleCustos(iConexao);
            possoProcessar = controleCustos.verificaErroRequisicao(aRetorno, aResposta, this.iDadosAcaoSolbenor);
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
