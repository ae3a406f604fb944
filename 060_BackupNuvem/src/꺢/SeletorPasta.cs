namespace 꺢
{
    /// <summary>
    /// Path check of the main screen's folder pickers (written from its callers in Principal):
    /// whether the folder typed in exists, to start the picker there.
    /// </summary>
    internal static class SeletorPasta
    {
        public static bool CaminhoExiste(string caminho)
        {
            return System.IO.Directory.Exists(caminho);
        }
    }
}
