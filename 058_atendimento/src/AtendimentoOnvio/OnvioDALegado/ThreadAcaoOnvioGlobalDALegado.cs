using atendimento.AtendimentoSolbenor.SolbenorDALegado;
namespace atendimento.AtendimentoOnvio.OnvioDALegado
{
    public class ThreadAcaoOnvioGlobalDALegado : ThreadAcaoOnvioDALegado
    {
        public ThreadAcaoOnvioGlobalDALegado() : base()
        {
            // Replaces the request controller the base constructor created.
            iControleRequisicao = new ControleRequisicaoSolbenorGlobalDALegado();
        }

        /// <summary>
        /// Verifica se a thread pode logar
        /// </summary>
        /// <returns>Define se pode logar a thread</returns>
        protected override bool verificaThreadPodeLogar()
        {
            return iInteracaoBanco.isAtendimentoOnvioUsuarioGerente();
        }
    }
}
