/*
 * Global Onvio thread: ProcessarAcaoOnvio processes the actions and requests go through
 * ControleRequisicaoOnvioGlobal. The thread may log in only when the database reports a manager
 * user.
 */
using atendimento.AtendimentoOnvio.OnvioDALegado;

namespace atendimento.AtendimentoOnvio
{
    public class ThreadAcaoOnvioGlobal : ThreadAcaoOnvio
    {
        public ThreadAcaoOnvioGlobal()
        {
            iProcessarAcao = new ProcessarAcaoOnvio();
            iControleRequisicao = new ControleRequisicaoOnvioGlobal();
        }

        protected override bool verificaThreadPodeLogar()
        {
            return iInteracaoBanco.isAtendimentoOnvioUsuarioGerente();
        }
    }
}
