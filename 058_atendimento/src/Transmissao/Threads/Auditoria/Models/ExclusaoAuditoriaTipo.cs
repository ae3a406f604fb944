/*
 * Deletion kinds: Manual at 0 and Automatica at 1.
 */
namespace atendimento.Transmissao.Threads.Auditoria.Models
{
    public enum ExclusaoAuditoriaTipo
    {
        Manual,
        Automatica
    }
}
