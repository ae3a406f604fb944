/*
 * Thread variant for the DALegado flow: requests go through ControleRequisicaoSolbenorDALegado,
 * and the login error checks read the flag and message kept in ControleErroDALegado.
 */
using atendimento.AtendimentoSolbenor.SolbenorDALegado;
namespace atendimento.AtendimentoOnvio.OnvioDALegado
{
    public class ThreadAcaoOnvioDALegado : ThreadAcaoOnvio
    {
        public ThreadAcaoOnvioDALegado()
        {
            iControleRequisicao = new ControleRequisicaoSolbenorDALegado();
        }

        protected override bool isOcorreuErroLogin()
        {
            return ControleErroDALegado.ibOcorreuErroLogin;
        }

        protected override string isErroLogin()
        {
            return ControleErroDALegado.isErroLogin;
        }
    }
}
