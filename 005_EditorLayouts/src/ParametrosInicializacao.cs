namespace EditorLayouts
{
    /// <summary>
    /// What the module that starts the editor tells it: the module (for the window icon), the file
    /// to open, the editor's own folder (its Layouts folder), the layout file name, and whether
    /// opening and new files, changing the layout, the JSON layout menu (development) and web mode
    /// are allowed.
    /// </summary>
    public class ParametrosInicializacao
    {
        public long ilModulo;
        public string isCaminhoArquivo;
        public string isCaminhoExecutavel;
        public string isLayout;
        public bool ibPermiteNovo;
        public bool ibPermiteTrocaLayout;
        public bool ibModoDesenv;
        public bool ibDominioWEB;
    }
}
