/*
 * Carries the conflicting Guid in Id. The first constructor builds a default message from the id,
 * and the second takes a custom message.
 */
namespace Dominio.RotinasAutomaticas.Core.DomainModel.Exceptions;

public class DuplicateIdException : Exception
{
    public Guid Id { get; }

    public DuplicateIdException(Guid id) : base($"Já existe um recurso com o ID '{id}'.")
    {
        Id = id;
    }

    public DuplicateIdException(Guid id, string message) : base(message)
    {
        Id = id;
    }
}
