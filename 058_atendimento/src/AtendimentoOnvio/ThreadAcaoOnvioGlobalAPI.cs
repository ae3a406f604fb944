/*
 * Same as the global thread, including the manager-only login check, except that
 * ProcessarAcaoOnvioAPI processes the actions.
 */
namespace atendimento.AtendimentoOnvio
{
    public class ThreadAcaoOnvioGlobalAPI : ThreadAcaoOnvioGlobal
    {
        public ThreadAcaoOnvioGlobalAPI()
        {
            iProcessarAcao = new ProcessarAcaoOnvioAPI();
            iControleRequisicao = new ControleRequisicaoOnvioGlobal();
        }
    }
}
