namespace atendimento.Texts
{
/// <summary>
/// The cache and the reader that the TextN accessors of gv.cs call. The table's data resource is not
/// part of the project, so hd fails: nothing here is decoded or made up.
/// </summary>
internal partial class gv
{
    private static readonly string[] hc = new string[10070];

    private static string hd(int index, int start, int length)
    {
        if (typeof(gv).Assembly.GetManifestResourceStream("atendimento.Texts.gv") == null)
            throw new System.Resources.MissingManifestResourceException("Tabela de textos atendimento.Texts.gv: o recurso de dados da entrada " + index + " não faz parte do projeto.");
        throw new System.NotSupportedException("Tabela de textos atendimento.Texts.gv: a codificação do recurso não é conhecida.");
    }
}
}
