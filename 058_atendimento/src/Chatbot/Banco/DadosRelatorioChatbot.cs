/*
 * Holds a report's optional code, time limit, version text and situation.
 */
namespace atendimento.Chatbot.Banco
{
    class DadosRelatorioChatbot
    {
        public int? Codigo { get; set; }
        public int TempoLimiteExecucao { get; set; }
        public string VersaoContabil { get; set; }
        public SituacaoRelatorio Situacao { get; set; }
    }
}
