namespace svDorleVexRotinasAutomaticas
{
    /// <summary>The user of the banking sends (EnvioBanking.DefaultUser): its code and its configuration.</summary>
    public class UsuarioEnvioBanking
    {
        public int codigo { get; set; }

        public int configuration { get; set; }
    }
}
