namespace svDorleVexRotinasAutomaticas
{
    /// <summary>
    /// The banking settings a verification runs with (VerificacaoMidis, which only keeps them);
    /// nothing in the checkout reads a value of them.
    /// </summary>
    public class ConfiguracaoBanking
    {
    }
}
