using System;
using System.Collections.Generic;
using Servicos.Metricas;

namespace Servicos.Clients.Progresso
{
    /// <summary>The Progress checkpoints and monitor log (ProgressClientRequest). Written from its implementer.</summary>
    public interface IRepositoryProgress
    {
        List<ProcessoInfo> ObterProcessosAtivos(int loteSize);

        List<ProcessoInfo> ObterProcessosPaginados(int loteSize, int idConfiguracao, int minRegistros, int maxRegistros);

        bool AtualizarStatusProcesso(ProcessoInfo processo, Guid idAgendamento);

        bool ReliberarProcesso(ProcessoInfo processo, Guid idAgendamento);

        bool BloquearProcesso(ProcessoInfo processo, Guid idAgendamento);

        Dictionary<string, Guid?> ObterBloqueadosPorNuProcesso();

        void PersistirLogMonitor(LogMonitor log, Exception ex = null);
    }
}
