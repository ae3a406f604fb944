namespace TorreTro.Observability
{
/// <summary>
/// Hidden string table TorreTro.Observability.Textos (texts, SQL, names its callers read), in the form of the
/// project's other tables: each accessor reads its slot of hc, and hd only when the slot is null.
/// The data resource is not part of the project, and where each entry lies in it is not known
/// (every accessor passes 0, 0), so hd fails: nothing here is decoded or made up.
/// </summary>
internal static partial class Textos
{
    public static string MsgNomeReleaseVazio() => hc[0] ?? hd(0, 0, 0);
    public static string ParamNomeRelease() => hc[1] ?? hd(1, 0, 0);
    public static string MsgTokenVazio() => hc[2] ?? hd(2, 0, 0);
    public static string ParamToken() => hc[3] ?? hd(3, 0, 0);
    public static string MsgRepositorioVazio() => hc[4] ?? hd(4, 0, 0);
    public static string ParamRepositorio() => hc[5] ?? hd(5, 0, 0);
    public static string MsgArquivoVazio() => hc[6] ?? hd(6, 0, 0);
    public static string ParamArquivo() => hc[7] ?? hd(7, 0, 0);
    public static string MsgDiretorioVazio() => hc[8] ?? hd(8, 0, 0);
    public static string ParamDiretorio() => hc[9] ?? hd(9, 0, 0);
    public static string LogInicioPrefixo() => hc[10] ?? hd(10, 0, 0);
    public static string SeparadorRepositorio() => hc[11] ?? hd(11, 0, 0);
    public static string SeparadorDiretorio() => hc[12] ?? hd(12, 0, 0);
    public static string Sufixo() => hc[13] ?? hd(13, 0, 0);
    public static string CategoriaInicio() => hc[14] ?? hd(14, 0, 0);
    public static string OrigemLog() => hc[15] ?? hd(15, 0, 0);
    public static string MsgDiretorioNaoAbsoluto() => hc[16] ?? hd(16, 0, 0);
    public static string MsgDiretorioCaracteresInvalidos() => hc[17] ?? hd(17, 0, 0);
    public static string LogCriandoDiretorio() => hc[18] ?? hd(18, 0, 0);
    public static string CategoriaCriandoDiretorio() => hc[19] ?? hd(19, 0, 0);
    public static string LogBuscandoReleases() => hc[20] ?? hd(20, 0, 0);
    public static string CategoriaBuscandoReleases() => hc[21] ?? hd(21, 0, 0);
    public static string MsgNenhumaRelease() => hc[22] ?? hd(22, 0, 0);
    public static string MsgReleaseNaoEncontrada() => hc[23] ?? hd(23, 0, 0);
    public static string SeparadorReleaseRepositorio() => hc[24] ?? hd(24, 0, 0);
    public static string MsgAssetNaoEncontrado() => hc[25] ?? hd(25, 0, 0);
    public static string SeparadorAssetRelease() => hc[26] ?? hd(26, 0, 0);
    public static string LogAssetEncontrado() => hc[27] ?? hd(27, 0, 0);
    public static string SeparadorAssetInfo() => hc[28] ?? hd(28, 0, 0);
    public static string SufixoAssetInfo() => hc[29] ?? hd(29, 0, 0);
    public static string CategoriaAssetEncontrado() => hc[30] ?? hd(30, 0, 0);
    public static string LogDownloadConcluido() => hc[31] ?? hd(31, 0, 0);
    public static string SeparadorDownloadConcluido() => hc[32] ?? hd(32, 0, 0);
    public static string SufixoDownloadConcluido() => hc[33] ?? hd(33, 0, 0);
    public static string CategoriaDownloadConcluido() => hc[34] ?? hd(34, 0, 0);
    public static string LogListandoReleases() => hc[35] ?? hd(35, 0, 0);
    public static string CategoriaListandoReleases() => hc[36] ?? hd(36, 0, 0);
    public static string EsquemaAutenticacao() => hc[37] ?? hd(37, 0, 0);
    public static string UrlReleasesFormato() => hc[38] ?? hd(38, 0, 0);
    public static string UrlBaseApi() => hc[39] ?? hd(39, 0, 0);
    public static string LogRespostaVaziaFormato() => hc[40] ?? hd(40, 0, 0);
    public static string CategoriaSemReleases() => hc[41] ?? hd(41, 0, 0);
    public static string LogTempoEsgotado() => hc[42] ?? hd(42, 0, 0);
    public static string CategoriaTempoEsgotado() => hc[43] ?? hd(43, 0, 0);
    public static string LogNenhumaRelease() => hc[44] ?? hd(44, 0, 0);
    public static string LogReleasesObtidas() => hc[45] ?? hd(45, 0, 0);
    public static string CategoriaReleasesObtidas() => hc[46] ?? hd(46, 0, 0);
    public static string LogProxyDesativado() => hc[47] ?? hd(47, 0, 0);
    public static string CategoriaProxyDesativado() => hc[48] ?? hd(48, 0, 0);
    public static string LogProxyAtivoFormato() => hc[49] ?? hd(49, 0, 0);
    public static string CategoriaProxyAtivo() => hc[50] ?? hd(50, 0, 0);
    public static string LogInicioDownloadAssetFormato() => hc[51] ?? hd(51, 0, 0);
    public static string CategoriaInicioDownloadAsset() => hc[52] ?? hd(52, 0, 0);
    public static string CabecalhoAcceptDownload() => hc[53] ?? hd(53, 0, 0);
    public static string UrlAssetFormato() => hc[54] ?? hd(54, 0, 0);
    public static string LogRespostaAssetFormato() => hc[55] ?? hd(55, 0, 0);
    public static string CategoriaRespostaAsset() => hc[56] ?? hd(56, 0, 0);
    public static string LogDownloadAssetConcluidoFormato() => hc[57] ?? hd(57, 0, 0);
    public static string CategoriaDownloadAssetConcluido() => hc[58] ?? hd(58, 0, 0);

    private static readonly string[] hc = new string[59];

    private static string hd(int index, int start, int length)
    {
        if (typeof(Textos).Assembly.GetManifestResourceStream("TorreTro.Observability.Textos") == null)
            throw new System.Resources.MissingManifestResourceException("Tabela de textos TorreTro.Observability.Textos: o recurso de dados da entrada " + index + " não faz parte do projeto.");
        throw new System.NotSupportedException("Tabela de textos TorreTro.Observability.Textos: a codificação do recurso não é conhecida.");
    }
}
}
