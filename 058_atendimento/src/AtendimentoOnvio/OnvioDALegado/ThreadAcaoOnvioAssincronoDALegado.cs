using atendimento.AtendimentoOnvio.AtendimentoOnvioAssincrono;
using atendimento.AtendimentoSolbenor.SolbenorDALegado;

namespace atendimento.AtendimentoOnvio.OnvioDALegado
{
    /// <summary>
    /// Classe de thread para preencher tratativas de erro
    /// </summary>
    public class ThreadAcaoOnvioAssincronoDALegado : ThreadAcaoOnvioAssincrono
    {
        #region Construtores

        /// <summary>
        /// Construtor geral
        /// </summary>
        public ThreadAcaoOnvioAssincronoDALegado() : base()
        {
            // Replaces the request controller the base constructor set and keeps the base action
            // processor.
            iControleRequisicao = new ControleRequisicaoSolbenorAssincronoDALegado();
        }

        #endregion

        #region Métodos sobrescritos

        /// <summary>
        /// Verifica se ocorreu erro de login no produto
        /// </summary>
        /// <returns>Flag indicando se ocorreu erro de login</returns>
        protected override bool isOcorreuErroLogin()
        {
            // The login error state comes from static values on ControleErroDALegado, shared by
            // every thread.
            return ControleErroDALegado.ibOcorreuErroLogin;
        }

        /// <summary>
        /// Texto do erro de login
        /// </summary>
        /// <returns>Montagem do texto do erro de login</returns>
        protected override string isErroLogin()
        {
            return ControleErroDALegado.isErroLogin;
        }

        #endregion
    }
}
