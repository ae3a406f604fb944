namespace Recursos
{
    /// <summary>
    /// The ODBC data source the service's routines connect to (Rotinas, MonitorLicitaNet,
    /// RegistroAtendimento): the service's 꽀.FonteDadosServico, under the names these callers use.
    /// </summary>
    public static class ParametrosConexao
    {
        public static string Dsn()
        {
            return 꽀.FonteDadosServico.NomeConexao();
        }

        public static string Fonte()
        {
            return 꽀.FonteDadosServico.NomeConexao();
        }
    }
}
