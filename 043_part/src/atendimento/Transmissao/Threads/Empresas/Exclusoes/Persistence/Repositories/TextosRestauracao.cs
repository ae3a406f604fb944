namespace atendimento.Transmissao.Threads.Empresas.Exclusoes.Persistence.Repositories
{
/// <summary>
/// Values (SQL, names and texts) that the classes written for the project read here and that
/// the project does not have: this is not one of the product's hidden tables. Each accessor
/// reads its slot of hc, which stays empty, so hd fails plainly: nothing here is made up.
/// </summary>
internal static partial class TextosRestauracao
{
    public static string SelectAgendamentoVigente() => hc[0] ?? hd(0, 0, 0);
    public static string TabelaAgendamento() => hc[1] ?? hd(1, 0, 0);
    public static string ParametroMomento() => hc[2] ?? hd(2, 0, 0);
    public static string SelectClientesParaRestaurar() => hc[3] ?? hd(3, 0, 0);
    public static string TabelaClientes() => hc[4] ?? hd(4, 0, 0);
    public static string ColunaCodigoEmpresa() => hc[5] ?? hd(5, 0, 0);
    public static string ColunaNome() => hc[6] ?? hd(6, 0, 0);
    public static string InsertHistorico() => hc[7] ?? hd(7, 0, 0);
    public static string TabelaHistorico() => hc[8] ?? hd(8, 0, 0);
    public static string ParametroNome() => hc[9] ?? hd(9, 0, 0);
    public static string ParametroMensagem() => hc[10] ?? hd(10, 0, 0);
    public static string SelectRestauracaoPorSituacao() => hc[11] ?? hd(11, 0, 0);
    public static string TabelaRestauracao() => hc[12] ?? hd(12, 0, 0);
    public static string ParametroSituacao() => hc[13] ?? hd(13, 0, 0);
    public static string ColunaCodigo() => hc[14] ?? hd(14, 0, 0);
    public static string UpdateRestauracao() => hc[15] ?? hd(15, 0, 0);
    public static string ParametroDataInicio() => hc[16] ?? hd(16, 0, 0);
    public static string ParametroDataFim() => hc[17] ?? hd(17, 0, 0);
    public static string ParametroCodigo() => hc[18] ?? hd(18, 0, 0);
    public static string InsertErroRestauracao() => hc[19] ?? hd(19, 0, 0);
    public static string TabelaErroRestauracao() => hc[20] ?? hd(20, 0, 0);
    public static string ComandoRestaurarCliente() => hc[21] ?? hd(21, 0, 0);
    public static string ParametroCodigoEmpresa() => hc[22] ?? hd(22, 0, 0);

    private static readonly string[] hc = new string[23];

    private static string hd(int index, int start, int length)
    {
        throw new System.NotSupportedException("atendimento.Transmissao.Threads.Empresas.Exclusoes.Persistence.Repositories.TextosRestauracao: o valor " + index + " (SQL, nome ou texto) não faz parte do projeto.");
    }
}
}
