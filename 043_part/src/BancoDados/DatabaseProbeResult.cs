namespace 꽫
{
    /// <summary>
    /// The result of a probe's check: the tray program's DatabaseCheckResult (state, duration,
    /// error, active connections, blocking locks), with the setters the probe fills it through.
    /// </summary>
    internal class DatabaseProbeResult : TrayDorleVex.DatabaseCheckResult
    {
        public void 꽀(atendimento.EstadoBanco estado)
        {
            this.Estado = estado;
        }

        public void 꽀(long duracaoMs)
        {
            this.DuracaoMs = duracaoMs;
        }

        public void 꽀(System.Exception erro)
        {
            this.Erro = erro;
        }

        public void 꽀(int? conexoesAtivas)
        {
            this.ConexoesAtivas = conexoesAtivas;
        }

        public void 꽫(int? locksBloqueantes)
        {
            this.LocksBloqueantes = locksBloqueantes;
        }
    }
}
