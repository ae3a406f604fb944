using atendimento.AtendimentoOnvio.Custos;
using atendimento.AtendimentoSolbenor.SolbenorDALegado;

namespace atendimento.AtendimentoOnvio.OnvioDALegado
{
    /// <summary>
    /// Classe de thread para validar custos no DA Legado
    /// </summary>
    public class ThreadCustosDALegado : ThreadAcaoOnvioAssincronoDALegado
    {
        /// <summary>
        /// Construtor geral da thread
        /// </summary>
        public ThreadCustosDALegado()
        {
            // Replaces both objects set by the base constructors, which run first.
            iProcessarAcao = new ProcessarAcaoCustos();
            iControleRequisicao = new ControleRequisicaoCustosDALegado();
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
            // Login is allowed only when the database reports the manager user for this service.
            return iInteracaoBanco.isAtendimentoOnvioUsuarioGerente();
        }
    }
}
