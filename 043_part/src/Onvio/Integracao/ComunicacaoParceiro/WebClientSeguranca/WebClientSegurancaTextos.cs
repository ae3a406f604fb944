namespace Onvio.Integracao.ComunicacaoParceiro.WebClientSeguranca
{
/// <summary>
/// Hidden string table that these files read as WebClientSegurancaTextos (SQL, table and column names, texts), in the
/// form of the project's other tables (atendimento/Texts/gv.cs): each accessor reads its slot of hc,
/// and hd only when the slot is null. The data resource is not part of the project and where each
/// entry lies in it is not known (every accessor passes 0, 0), so hd fails: nothing is decoded or made up.
/// Entries 0 to 3 are read only by classes written for the project (SecurityValidators,
/// WebRequisicaoFactory): they are not the product's hidden values but values the project does
/// not have, so hv fails plainly, saying so.
/// </summary>
internal static partial class WebClientSegurancaTextos
{
    public static string SenhaPlataformaAlternativa() => hv(0);
    public static string SenhaPlataforma() => hv(1);
    public static string EnderecoValidacao() => hv(2);
    public static string EnderecoConfiguracao() => hv(3);
    public static string ParametroSenha() => hc[4] ?? hd(4, 0, 0);
    public static string SistemaOrigem() => hc[5] ?? hd(5, 0, 0);
    public static string RotaConfiguracao() => hc[6] ?? hd(6, 0, 0);
    public static string ContentType() => hc[7] ?? hd(7, 0, 0);
    public static string Vazio() => hc[8] ?? hd(8, 0, 0);
    public static string CampoServidor() => hc[9] ?? hd(9, 0, 0);
    public static string ProtocoloAlternativo() => hc[10] ?? hd(10, 0, 0);
    public static string ProtocoloServidor() => hc[11] ?? hd(11, 0, 0);
    public static string CampoRecursos() => hc[12] ?? hd(12, 0, 0);
    public static string DesabilitaWebSocketVersao() => hc[13] ?? hd(13, 0, 0);
    public static string DesabilitaWebSocket() => hc[14] ?? hd(14, 0, 0);
    public static string OrigemLog() => hc[15] ?? hd(15, 0, 0);
    public static string NivelLog() => hc[16] ?? hd(16, 0, 0);
    public static string MsgErroConfiguracao() => hc[17] ?? hd(17, 0, 0);
    public static string SessaoNaoEncontrada() => hc[18] ?? hd(18, 0, 0);
    public static string SessaoNaoAutenticada() => hc[19] ?? hd(19, 0, 0);
    public static string SessaoSemToken() => hc[20] ?? hd(20, 0, 0);
    public static string RotaValidacao() => hc[21] ?? hd(21, 0, 0);
    public static string CampoUrl() => hc[22] ?? hd(22, 0, 0);
    public static string CampoValidado() => hc[23] ?? hd(23, 0, 0);
    public static string CampoServidorDigitalBanking() => hc[24] ?? hd(24, 0, 0);
    public static string UsuarioNaoValidado() => hc[25] ?? hd(25, 0, 0);
    public static string MsgErroTentativasDigitalBanking() => hc[26] ?? hd(26, 0, 0);
    public static string OrigemLogDigitalBanking() => hc[27] ?? hd(27, 0, 0);
    public static string SufixoServidor() => hc[28] ?? hd(28, 0, 0);
    public static string SufixoServidorDigitalBanking() => hc[29] ?? hd(29, 0, 0);
    public static string ChaveRegistro() => hc[30] ?? hd(30, 0, 0);
    public static string ChaveRegistroAlternativa() => hc[31] ?? hd(31, 0, 0);
    public static string ValorRegistroAtivo() => hc[32] ?? hd(32, 0, 0);
    public static string ValorRegistroEndereco() => hc[33] ?? hd(33, 0, 0);
    public static string ValorAtivo() => hc[34] ?? hd(34, 0, 0);
    public static string ValorAtivoAlternativo() => hc[35] ?? hd(35, 0, 0);
    public static string FormatoUrlRegistro() => hc[36] ?? hd(36, 0, 0);

    private static readonly string[] hc = new string[37];

    private static string hd(int index, int start, int length)
    {
        if (typeof(WebClientSegurancaTextos).Assembly.GetManifestResourceStream("Onvio.Integracao.ComunicacaoParceiro.WebClientSeguranca.WebClientSegurancaTextos") == null)
            throw new System.Resources.MissingManifestResourceException("Tabela de textos Onvio.Integracao.ComunicacaoParceiro.WebClientSeguranca.WebClientSegurancaTextos: o recurso de dados da entrada " + index + " não faz parte do projeto.");
        throw new System.NotSupportedException("Tabela de textos Onvio.Integracao.ComunicacaoParceiro.WebClientSeguranca.WebClientSegurancaTextos: a codificação do recurso não é conhecida.");
    }

    private static string hv(int index)
    {
        throw new System.NotSupportedException("Onvio.Integracao.ComunicacaoParceiro.WebClientSeguranca.WebClientSegurancaTextos: o valor " + index + " (SQL, nome ou texto) não faz parte do projeto.");
    }
}
}
