namespace Dominio.AgenteDorleVex.Domain.ESocial.Api
{
/// <summary>
/// Values (SQL, names and texts) that the classes written for the project read here and that
/// the project does not have: this is not one of the product's hidden tables. Each accessor
/// reads its slot of hc, which stays empty, so hd fails plainly: nothing here is made up.
/// </summary>
internal static partial class TextosIngestao
{
    public static string ConsultaToken() => hc[0] ?? hd(0, 0, 0);
    public static string TabelaToken() => hc[1] ?? hd(1, 0, 0);
    public static string ColunaToken() => hc[2] ?? hd(2, 0, 0);
    public static string ColunaValidadeToken() => hc[3] ?? hd(3, 0, 0);
    public static string ComandoInvalidarToken() => hc[4] ?? hd(4, 0, 0);
    public static string ChaveRegistroSistemas() => hc[5] ?? hd(5, 0, 0);
    public static string ValorRegistroFolha() => hc[6] ?? hd(6, 0, 0);
    public static string ConsultaConfiguracao() => hc[7] ?? hd(7, 0, 0);
    public static string TabelaConfiguracao() => hc[8] ?? hd(8, 0, 0);
    public static string ComandoEventoEnviado() => hc[15] ?? hd(15, 0, 0);
    public static string ComandoEventoTentativa() => hc[16] ?? hd(16, 0, 0);
    public static string ComandoEventoErro() => hc[17] ?? hd(17, 0, 0);
    public static string TabelaEventos() => hc[18] ?? hd(18, 0, 0);
    public static string ParametroMensagem() => hc[19] ?? hd(19, 0, 0);
    public static string ParametroEvento() => hc[20] ?? hd(20, 0, 0);
    public static string ResumoInicio() => hc[21] ?? hd(21, 0, 0);
    public static string ResumoSeparador() => hc[22] ?? hd(22, 0, 0);
    public static string OrigemLog() => hc[23] ?? hd(23, 0, 0);
    public static string TipoLog() => hc[24] ?? hd(24, 0, 0);
    public static string ColunaIdentificadorEvento() => hc[25] ?? hd(25, 0, 0);
    public static string ColunaConteudoEvento() => hc[26] ?? hd(26, 0, 0);
    public static string ConsultaHabilitada() => hc[27] ?? hd(27, 0, 0);

    private static readonly string[] hc = new string[28];

    private static string hd(int index, int start, int length)
    {
        throw new System.NotSupportedException("Dominio.AgenteDorleVex.Domain.ESocial.Api.TextosIngestao: o valor " + index + " (SQL, nome ou texto) não faz parte do projeto.");
    }
}
}
