namespace FrameworkTecnologia.TorreTro.Entidades.FilaDeRE
{
/// <summary>
/// Hidden string table FrameworkTecnologia.TorreTro.Entidades.FilaDeRE.FilaDeREPersisteComandosSQL (SQL, table and column names, texts its callers read), in the
/// form of the project's other tables (atendimento/Texts/gv.cs): each accessor reads its slot of hc,
/// and hd only when the slot is null. The data resource is not part of the project and where each
/// entry lies in it is not known (every accessor passes 0, 0), so hd fails: nothing is decoded or made up.
/// Entries 0 to 4 are read only by classes written for the project (TipoDeRE): they are not the
/// product's hidden values but values the project does not have, so hv fails plainly, saying
/// so.
/// </summary>
internal static partial class FilaDeREPersisteComandosSQL
{
    public static string SelecionarEventoJobFilaDeRE() => hv(0);
    public static string ExcluirOcorrenciasJobFilaDeRE() => hv(1);
    public static string InserirOcorrenciaJobFilaDeRE() => hv(2);
    public static string AtualizarSituacaoJobFilaDeRE() => hv(3);
    public static string MarcarLogJobFilaDeRE() => hv(4);
    public static string InserirConexaoLogDeRELog() => hc[5] ?? hd(5, 0, 0);
    public static string SelecionarRegistrosJobFilaDeRE() => hc[6] ?? hd(6, 0, 0);
    public static string SelecionarArquivoXMLDeRE() => hc[7] ?? hd(7, 0, 0);

    private static readonly string[] hc = new string[8];

    private static string hd(int index, int start, int length)
    {
        if (typeof(FilaDeREPersisteComandosSQL).Assembly.GetManifestResourceStream("FrameworkTecnologia.TorreTro.Entidades.FilaDeRE.FilaDeREPersisteComandosSQL") == null)
            throw new System.Resources.MissingManifestResourceException("Tabela de textos FrameworkTecnologia.TorreTro.Entidades.FilaDeRE.FilaDeREPersisteComandosSQL: o recurso de dados da entrada " + index + " não faz parte do projeto.");
        throw new System.NotSupportedException("Tabela de textos FrameworkTecnologia.TorreTro.Entidades.FilaDeRE.FilaDeREPersisteComandosSQL: a codificação do recurso não é conhecida.");
    }

    private static string hv(int index)
    {
        throw new System.NotSupportedException("FrameworkTecnologia.TorreTro.Entidades.FilaDeRE.FilaDeREPersisteComandosSQL: o valor " + index + " (SQL, nome ou texto) não faz parte do projeto.");
    }
}
}
