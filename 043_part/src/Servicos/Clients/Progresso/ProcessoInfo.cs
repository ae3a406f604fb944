using System;
using System.Data;
using DomFacil;

namespace Servicos.Clients.Progresso
{
    /// <summary>
    /// A process row of the Progress checkpoints (ProgressClientRequest). Written from its callers:
    /// the process, contract and transaction numbers and the processed flag, read from the row's
    /// columns under the names the client's table gives them.
    /// </summary>
    public class ProcessoInfo
    {
        public int NuProcesso { get; set; }

        public int NuContrato { get; set; }

        public int NuTransacao { get; set; }

        public int Processado { get; set; }

        public static ProcessoInfo FromDatabaseRow(DataRow linha)
        {
            return new ProcessoInfo
            {
                NuProcesso = Convert.ToInt32(linha[SqlServices.GetNuProcesso()]),
                NuContrato = Convert.ToInt32(linha[SqlServices.GetNuContrato()]),
                NuTransacao = Convert.ToInt32(linha[SqlServices.GetNuTransacao()]),
                Processado = Convert.ToInt32(linha[SqlServices.GetProcessadoCampo()])
            };
        }
    }
}
