using atendimento;
using atendimento.Controle;

namespace TorreTro.Engines
{
    /// <summary>
    /// The call an engine is making: its error message and the sequence of the failing answer,
    /// kept on the engine's action as the window's controller keeps them (DadosAcao.isErro,
    /// ilSequencialGrupoRecebimento).
    /// </summary>
    public class WebServiceCall
    {
        private readonly ControleRequisicaoBase engine;

        public WebServiceCall(ControleRequisicaoBase engine)
        {
            this.engine = engine;
        }

        public void SetErrorMessage(string message)
        {
            if (this.engine.iDadosAcao != null)
            {
                this.engine.iDadosAcao.isErro = message;
            }
        }

        public void SetErrorMessageSequential(long sequential)
        {
            if (this.engine.iDadosAcao != null)
            {
                this.engine.iDadosAcao.ilSequencialGrupoRecebimento = sequential;
            }
        }
    }
}
