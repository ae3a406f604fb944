namespace BackupNuvem.Comum
{
    /// <summary>
    /// A new version of the program offered by the update server (written from its caller, the
    /// daily helper thread): the version, the download link and the file name taken from it.
    /// </summary>
    public class DadosArquivoDownload
    {
        public string isVersao { get; set; }

        public string isLink { get; set; }

        public string isNomeArquivo { get; set; }
    }
}
