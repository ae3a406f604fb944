using System;
using System.Collections.Generic;
using ConexoesDBODBC.Sybase;

namespace 꽀
{
    /// <summary>
    /// Puts the loaded eSocial dismissal decisions in the local transmission queue, one row per
    /// event, tied to the run's control record; the product's queue table and SQL are not in the
    /// project, so it fails plainly.
    /// </summary>
    internal static class FilaDecisoesDesligamento
    {
        public static void Enfileirar(MultiConexaoSybase conexao, ProcessadorDecisoesDesligamento processador, List<global::꽫.DecisaoDesligamentoEsocial> decisoes, ControleCargaDesligamento controle, bool reenviar)
        {
            throw new NotSupportedException("A tabela e o SQL da fila de transmissão dos desligamentos do eSocial não fazem parte do projeto.");
        }
    }
}
