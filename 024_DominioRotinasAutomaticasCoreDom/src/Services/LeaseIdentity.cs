/*
 * Identifies this process as its machine name plus process id.
 */
using System;

namespace Dominio.RotinasAutomaticas.Core.DomainModel.Services;


public static class LeaseIdentity
{
    public static readonly string OwnerId = $"{Environment.MachineName}:{Environment.ProcessId}";
}
