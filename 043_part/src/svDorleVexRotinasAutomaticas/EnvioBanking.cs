namespace svDorleVexRotinasAutomaticas
{
    /// <summary>The banking send settings a MIDIS routine runs with: the user its results are stored for.</summary>
    public class EnvioBanking
    {
        public UsuarioEnvioBanking DefaultUser { get; set; } = new UsuarioEnvioBanking();
    }
}
