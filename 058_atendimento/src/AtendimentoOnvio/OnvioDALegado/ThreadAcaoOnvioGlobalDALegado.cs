namespace atendimento.AtendimentoOnvio.OnvioDALegado
{
    public class ThreadAcaoOnvioGlobalDALegado : ThreadAcaoOnvioDALegado
    {
        public ThreadAcaoOnvioGlobalDALegado() : base()
        {
            // Replaces the request controller the base constructor created.
            iControleRequisicao = new ControleRequisicaoOnvioGlobalDALegado();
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
