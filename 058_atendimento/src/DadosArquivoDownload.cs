/*
 * Plain record for one downloadable file: its name, its link and a downloaded flag.
 */
namespace atendimento
{
    public class DadosArquivoDownload
    {
        public string NomeArquivo { get; set; }
        public string Link { get; set; }
        public bool Baixado { get; set; }
    }
}
