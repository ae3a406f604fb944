/*
 * Hub contract for execucoes. Start and finish take message objects, processing takes the Execucao
 * itself, and confirmation takes only its id.
 */
using Dominio.RotinasAutomaticas.Core.DomainModel.Messages.Execucoes;
using Dominio.RotinasAutomaticas.Core.DomainModel.Models;

namespace Dominio.RotinasAutomaticas.Core.DomainModel.Hubs;

public interface IExecucoesHub
{
    Task IniciarExecucaoAsync(IniciarExecucao value);
    Task FinalizarExecucaoAsync(FinalizarExecucao value);
    Task ProcessarExecucaoAsync(Execucao execucao);
    Task ConfirmarRecebimentoExecucaoAsync(Guid execucaoId);
}
