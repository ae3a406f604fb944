/*
 * Retention choices numbered 0 to 3 in order, each with a Portuguese Description; NuncaExcluir is
 * 0, the default of an unset value.
 */
using System.ComponentModel;

namespace atendimento.Transmissao.Threads.Auditoria.Models
{
    public enum ExclusaoAuditoriaPeriodo
    {
        [Description("Nunca Excluir")]
        NuncaExcluir,

        [Description("Excluir dados anteriores a 3 meses")]
        TresMeses,

        [Description("Excluir dados anteriores a 1 ano")]
        UmAno,

        [Description("Excluir dados anteriores a 5 anos")]
        CincoAnos
    }
}
