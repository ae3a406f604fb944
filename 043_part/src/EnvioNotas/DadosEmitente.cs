namespace EnvioNotas
{
    /// <summary>
    /// The issuer of a note record (RegistroNota.Emitente). Written from its caller, which names it
    /// only as that member's type.
    /// </summary>
    public class DadosEmitente
    {
    }
}
