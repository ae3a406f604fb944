/*
 * Deletion states with Portuguese Description labels: the negative values are the three paused
 * cases, zero is Aguardando, and 1 to 3 run from in progress to deleted or error.
 */
using System.ComponentModel;

namespace atendimento.Transmissao.Threads.Empresas.Exclusoes.Models
{
    public enum SituacaoExclusao
    {
        [Description("Pausado - Agente de Comunicação Parado")]
        PausadoAgenteParado = -3,
        [Description("Pausado - Agendamento")]
        PausadoAgendamento = -2,
        [Description("Pausado Manualmente")]
        PausadoManualmente = -1,

        [Description("Aguardando")]
        Aguardando = 0,
        [Description("Em Andamento")]
        EmAndamento = 1,
        [Description("Excluída")]
        Excluida = 2,
        [Description("Erro")]
        Erro = 3,
    }
}
