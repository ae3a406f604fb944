namespace FrameworkTecnologia.TorreTro.Transmissao.DeRE
{
/// <summary>
/// Hidden string table FrameworkTecnologia.TorreTro.Transmissao.DeRE.Textos (texts, SQL, names its callers read), in the form of the
/// project's other tables: each accessor reads its slot of hc, and hd only when the slot is null.
/// The data resource is not part of the project, and where each entry lies in it is not known
/// (every accessor passes 0, 0), so hd fails: nothing here is decoded or made up.
/// Entries 58 to 65 are read only by classes written for the project (TipoDeRE): they are not
/// the product's hidden values but values the project does not have, so hv fails plainly,
/// saying so.
/// </summary>
internal static partial class Textos
{
    public static string strErroEfdReinfExecutar => hc[0] ?? hd(0, 0, 0);
    public static string strErroEfdReinfConsultarRetorno => hc[1] ?? hd(1, 0, 0);
    public static string strEfdReinfErrorExcessoConexoesEFDReinf => hc[2] ?? hd(2, 0, 0);
    public static string strVazio => hc[3] ?? hd(3, 0, 0);
    public static string strUrlREINFProducao => hc[4] ?? hd(4, 0, 0);
    public static string strUrlREINFTeste => hc[5] ?? hd(5, 0, 0);
    public static string strArray => hc[6] ?? hd(6, 0, 0);
    public static string strClienteId => hc[7] ?? hd(7, 0, 0);
    public static string strConId => hc[8] ?? hd(8, 0, 0);
    public static string strTipoAmbiente => hc[9] ?? hd(9, 0, 0);
    public static string strErroEfdReinfAutenticarTransmissor => hc[10] ?? hd(10, 0, 0);
    public static string strMensagem => hc[11] ?? hd(11, 0, 0);
    public static string strClienteIdNaoCarregado => hc[12] ?? hd(12, 0, 0);
    public static string strEfdReinfTokenAlteradoCarregadoImediatamente => hc[13] ?? hd(13, 0, 0);
    public static string strEfdReinfTokenAlteradoComplemento => hc[14] ?? hd(14, 0, 0);
    public static string strPost => hc[15] ?? hd(15, 0, 0);
    public static string strApplicationJson => hc[16] ?? hd(16, 0, 0);
    public static string strResultsText => hc[17] ?? hd(17, 0, 0);
    public static string strEfdReinfAuthorization => hc[18] ?? hd(18, 0, 0);
    public static string strBearer => hc[19] ?? hd(19, 0, 0);
    public static string strErroEfdReinfWebService => hc[20] ?? hd(20, 0, 0);
    public static string strAtributoDescricao => hc[21] ?? hd(21, 0, 0);
    public static string strIdEmpresa => hc[22] ?? hd(22, 0, 0);
    public static string strErroEfdReinfGravarLOG => hc[23] ?? hd(23, 0, 0);
    public static string strTblJobFilaDeRE => hc[24] ?? hd(24, 0, 0);
    public static string strIdJobFilaReinf => hc[25] ?? hd(25, 0, 0);
    public static string strErroEfdReinfGravarLOGLote => hc[26] ?? hd(26, 0, 0);
    public static string strTblArquivoDeRE => hc[27] ?? hd(27, 0, 0);
    public static string strErroEfdReinfArquivoNaoEncontrado => hc[28] ?? hd(28, 0, 0);
    public static string strDependencia => hc[29] ?? hd(29, 0, 0);
    public static string strErroConsultarArquivoERP => hc[30] ?? hd(30, 0, 0);
    public static string strEfdReinfQuebraLinha => hc[31] ?? hd(31, 0, 0);
    public static string strEfdReinfQuebraLinhaPadrao => hc[32] ?? hd(32, 0, 0);
    public static string strEfdReinfAbrirTagEnvioLoteEventos => hc[33] ?? hd(33, 0, 0);
    public static string strEfdReinfAbrirTagEventosReinf => hc[34] ?? hd(34, 0, 0);
    public static string strEfdReinfAbrirTagIdIdEvento => hc[35] ?? hd(35, 0, 0);
    public static string strEfdReinfNbsp => hc[36] ?? hd(36, 0, 0);
    public static string strEfdReinfFecharTagId => hc[37] ?? hd(37, 0, 0);
    public static string strEfdReinfAbrirTagIdEvento => hc[38] ?? hd(38, 0, 0);
    public static string strEfdReinfAbrirTagEventos => hc[39] ?? hd(39, 0, 0);
    public static string strEfdReinfFechTagIdEventoAbrirTagEvento => hc[40] ?? hd(40, 0, 0);
    public static string strEfdReinfFecharTagEvento => hc[41] ?? hd(41, 0, 0);
    public static string strEfdReinfFecharTagIdEvento => hc[42] ?? hd(42, 0, 0);
    public static string strEfdReinfFecharTagEventosReinf => hc[43] ?? hd(43, 0, 0);
    public static string strEfdReinfAbrirTagIdProtocolo => hc[44] ?? hd(44, 0, 0);
    public static string strEfdReinfFecharTagEnvioLoteEventos => hc[45] ?? hd(45, 0, 0);
    public static string strStatus => hc[46] ?? hd(46, 0, 0);
    public static string strCdResposta => hc[47] ?? hd(47, 0, 0);
    public static string strDescricaoResposta => hc[48] ?? hd(48, 0, 0);
    public static string strRecebeLoteEventos => hc[49] ?? hd(49, 0, 0);
    public static string strNrProtocoloEntrega => hc[50] ?? hd(50, 0, 0);
    public static string strErroEfdReinfValidarRetornoEnvioWebService => hc[51] ?? hd(51, 0, 0);
    public static string strEfdReinfOcorrenciasAdd => hc[52] ?? hd(52, 0, 0);
    public static string strOcorrencia => hc[53] ?? hd(53, 0, 0);
    public static string strOcorrenciaMensagemPadrao => hc[54] ?? hd(54, 0, 0);
    public static string strCodigo => hc[55] ?? hd(55, 0, 0);
    public static string strDescricao => hc[56] ?? hd(56, 0, 0);
    public static string strErroEfdReinfProcessarXMLRetornoOcorrencias => hc[57] ?? hd(57, 0, 0);
    public static string strArquivoNome => hv(58);
    public static string strIdEvento => hv(59);
    public static string strParamCodigoOcorrencia => hv(60);
    public static string strParamDescricaoOcorrencia => hv(61);
    public static string strParamMensagemOcorrencia => hv(62);
    public static string strParamCdResposta => hv(63);
    public static string strParamProtocolo => hv(64);
    public static string strParamStatusEventoExterno => hv(65);

    private static readonly string[] hc = new string[66];

    private static string hd(int index, int start, int length)
    {
        if (typeof(Textos).Assembly.GetManifestResourceStream("FrameworkTecnologia.TorreTro.Transmissao.DeRE.Textos") == null)
            throw new System.Resources.MissingManifestResourceException("Tabela de textos FrameworkTecnologia.TorreTro.Transmissao.DeRE.Textos: o recurso de dados da entrada " + index + " não faz parte do projeto.");
        throw new System.NotSupportedException("Tabela de textos FrameworkTecnologia.TorreTro.Transmissao.DeRE.Textos: a codificação do recurso não é conhecida.");
    }

    private static string hv(int index)
    {
        throw new System.NotSupportedException("FrameworkTecnologia.TorreTro.Transmissao.DeRE.Textos: o valor " + index + " (SQL, nome ou texto) não faz parte do projeto.");
    }
}
}
