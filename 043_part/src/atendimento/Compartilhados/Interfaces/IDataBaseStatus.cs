/*
 * Contract that reports whether the database is available.
 */
namespace atendimento.Compartilhados.Interfaces
{
    public interface IDataBaseStatus
    {
        bool EstaDisponivel();
    }
}
