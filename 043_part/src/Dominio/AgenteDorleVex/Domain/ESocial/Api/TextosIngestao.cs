namespace Dominio.AgenteDorleVex.Domain.ESocial.Api
{
/// <summary>
/// Hidden string table that these files read as TextosIngestao (SQL, table and column names, texts), in the
/// form of the project's other tables (atendimento/Texts/gv.cs): each accessor reads its slot of hc,
/// and hd only when the slot is null. The data resource is not part of the project and where each
/// entry lies in it is not known (every accessor passes 0, 0), so hd fails: nothing is decoded or made up.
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
        if (typeof(TextosIngestao).Assembly.GetManifestResourceStream("Dominio.AgenteDorleVex.Domain.ESocial.Api.TextosIngestao") == null)
            throw new System.Resources.MissingManifestResourceException("Tabela de textos Dominio.AgenteDorleVex.Domain.ESocial.Api.TextosIngestao: o recurso de dados da entrada " + index + " não faz parte do projeto.");
        throw new System.NotSupportedException("Tabela de textos Dominio.AgenteDorleVex.Domain.ESocial.Api.TextosIngestao: a codificação do recurso não é conhecida.");
    }
}
}
