namespace Resources
{
/// <summary>
/// Hidden string table Resources.Atendimento (texts, SQL, names its callers read), in the form of the
/// project's other tables: each accessor reads its slot of hc, and hd only when the slot is null.
/// The data resource is not part of the project, and where each entry lies in it is not known
/// (every accessor passes 0, 0), so hd fails: nothing here is decoded or made up.
/// </summary>
internal static partial class Atendimento
{
    public static string BancoAtendimento => hc[0] ?? hd(0, 0, 0);
    public static string BancoExclusoes => hc[1] ?? hd(1, 0, 0);
    public static string RestauracaoClienteIniciada => hc[2] ?? hd(2, 0, 0);
    public static string OrigemInicioRestauracao => hc[3] ?? hd(3, 0, 0);
    public static string RotinaRestauracaoClienteInadimplente => hc[4] ?? hd(4, 0, 0);
    public static string InicioTransacaoRestauracao => hc[5] ?? hd(5, 0, 0);
    public static string ProgressoRestauracaoCliente => hc[6] ?? hd(6, 0, 0);
    public static string OrigemProgressoRestauracao => hc[7] ?? hd(7, 0, 0);
    public static string ClienteRestauradoComSucesso => hc[8] ?? hd(8, 0, 0);
    public static string OrigemClienteRestaurado => hc[9] ?? hd(9, 0, 0);
    public static string FimTransacaoRestauracao => hc[10] ?? hd(10, 0, 0);
    public static string RestauracaoFinalizada => hc[11] ?? hd(11, 0, 0);
    public static string OrigemFimRestauracao => hc[12] ?? hd(12, 0, 0);
    public static string ErroRestauracao => hc[13] ?? hd(13, 0, 0);
    public static string OrigemErroRestauracao => hc[14] ?? hd(14, 0, 0);

    private static readonly string[] hc = new string[15];

    private static string hd(int index, int start, int length)
    {
        if (typeof(Atendimento).Assembly.GetManifestResourceStream("Resources.Atendimento") == null)
            throw new System.Resources.MissingManifestResourceException("Tabela de textos Resources.Atendimento: o recurso de dados da entrada " + index + " não faz parte do projeto.");
        throw new System.NotSupportedException("Tabela de textos Resources.Atendimento: a codificação do recurso não é conhecida.");
    }
}
}
