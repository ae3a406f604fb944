namespace FrameworkTecnologia.TorreTro.Entidades.Observacoes
{
    /// <summary>
    /// One occurrence of a rejected DeRE event: its message kind, its number (the last four digits
    /// of the code) and its description.
    /// </summary>
    public class OcorrenciaDeREInformativo
    {
        public string StrMensagem { get; set; }

        public int IdtMensagem { get; set; }

        public string StrDescricao { get; set; }
    }
}
