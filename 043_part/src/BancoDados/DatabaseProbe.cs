namespace 꽫
{
    /// <summary>
    /// A database probe (the tray program's DatabaseProbe): one check of the database, with or
    /// without the diagnostic of its sessions and locks (꽀(bool)), and the shutdown that closes
    /// its session (꽀()). BancoDados.MonitorSessaoBanco is the Sybase one.
    /// </summary>
    internal interface DatabaseProbe
    {
        DatabaseProbeResult 꽀(bool comDiagnostico);

        void 꽀();
    }
}
