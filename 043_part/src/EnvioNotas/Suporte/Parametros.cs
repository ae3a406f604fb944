namespace EnvioNotas.Suporte
{
    /// <summary>
    /// Parameters of a company's invoice-sending configuration (ConfiguracaoEmpresa.Parametros).
    /// Written from its caller, which names it only as that member's type.
    /// </summary>
    public class Parametros
    {
    }
}
