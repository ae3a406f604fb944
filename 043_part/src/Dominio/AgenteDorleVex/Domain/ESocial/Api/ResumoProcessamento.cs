namespace Dominio.AgenteDorleVex.Domain.ESocial.Api
{
    /// <summary>
    /// Counts of one ingestion run (companies finished, companies in error, events sent and
    /// refused), written to the service log by Registrar at the end of the run.
    /// </summary>
    internal class ResumoProcessamento
    {
        public int EmpresasConcluidas { get; private set; }

        public int EmpresasComErro { get; private set; }

        public int EventosEnviados { get; private set; }

        public int EventosComErro { get; private set; }

        public void IncrementarConcluidas()
        {
            this.EmpresasConcluidas++;
        }

        public void IncrementarComErro()
        {
            this.EmpresasComErro++;
        }

        public void IncrementarEnviados()
        {
            this.EventosEnviados++;
        }

        public void IncrementarEventosComErro()
        {
            this.EventosComErro++;
        }

        public void Registrar(ConexoesDBODBC.Sybase.MultiConexaoSybase conexao)
        {
            global::꽀.EventLogServico.IncluirLog(TextosIngestao.ResumoInicio() + this.EmpresasConcluidas + TextosIngestao.ResumoSeparador() + this.EmpresasComErro +
                TextosIngestao.ResumoSeparador() + this.EventosEnviados + TextosIngestao.ResumoSeparador() + this.EventosComErro,
                System.Threading.Thread.CurrentThread.Name, TextosIngestao.OrigemLog(), TextosIngestao.TipoLog(), conexao);
        }
    }
}
