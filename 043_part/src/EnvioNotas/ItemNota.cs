namespace EnvioNotas
{
    /// <summary>
    /// An item of a note record (RegistroNota.Itens). Written from its caller, which names it only
    /// as that list's element type.
    /// </summary>
    public class ItemNota
    {
    }
}
