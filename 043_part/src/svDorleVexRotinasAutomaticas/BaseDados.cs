namespace svDorleVexRotinasAutomaticas
{
    /// <summary>
    /// The database a verification runs for (VerificacaoMidis, which only keeps it); nothing in the
    /// checkout reads a value of it.
    /// </summary>
    public class BaseDados
    {
    }
}
