using atendimento.AtendimentoOnvio.AtendimentoOnvioAssincrono;

namespace atendimento.AtendimentoOnvio.Custos
{
    /// <summary>
    /// Classe de thread para validar custos executado na thread que faz chamada nuarest do onvio
    /// </summary>
    public class ThreadCustos : ThreadAcaoOnvioAssincrono
    {
        /// <summary>
        /// Construtor geral da thread
        /// </summary>
        public ThreadCustos()
        {
            // The base constructor has already set these fields, and they are replaced here.
            iProcessarAcao = new ProcessarAcaoCustos();
            iControleRequisicao = new ControleRequisicaoCustos();
        }

        /// <summary>
        /// Verifica se empresa está habilitada para processamento
        /// </summary>
        /// <param name="aDadosAcao">DadosAcao com informações da execução</param>
        /// <returns>Resultado da verificação</returns>
        protected override bool verificaEmpresaHabilitada(DadosAcao aDadosAcao)
        {
            ControleCustos ccCustos = new ControleCustos(iConexao);
            return ccCustos.verificaEmpresaHabilitada(aDadosAcao);
        }

        /// <summary>
        /// Verifica se a thread pode logar
        /// </summary>
        /// <returns>Define se pode logar a thread</returns>
        protected override bool verificaThreadPodeLogar()
        {
            // Same login rule as the DA Legado custos thread: only for the manager user.
            return iInteracaoBanco.isAtendimentoOnvioUsuarioGerente();
        }
    }
}
