namespace ServicoBackupNuvem
{
/// <summary>
/// Hidden table of the backend sign-in user and password per environment, in the form of the project's other tables: each accessor reads its slot of hc, and
/// hd only when the slot is null. The table's data resource is not part of the project, and where
/// each entry lies in it is not known (every accessor passes 0, 0), so hd fails: nothing here is
/// decoded or made up.
/// </summary>
internal static partial class Credenciais
{
    public static string ObterUsuarioPrimario() => hc[0] ?? hd(0, 0, 0);
    public static string ObterSenhaPrimaria() => hc[1] ?? hd(1, 0, 0);
    public static string ObterUsuarioSecundario() => hc[2] ?? hd(2, 0, 0);
    public static string ObterSenhaSecundaria() => hc[3] ?? hd(3, 0, 0);
    public static string ObterUsuarioPadrao() => hc[4] ?? hd(4, 0, 0);
    public static string ObterSenhaPadrao() => hc[5] ?? hd(5, 0, 0);

    private static readonly string[] hc = new string[6];

    private static string hd(int index, int start, int length)
    {
        if (typeof(Credenciais).Assembly.GetManifestResourceStream("ServicoBackupNuvem.Credenciais") == null)
            throw new System.Resources.MissingManifestResourceException("Tabela de textos ServicoBackupNuvem.Credenciais: o recurso de dados da entrada " + index + " não faz parte do projeto.");
        throw new System.NotSupportedException("Tabela de textos ServicoBackupNuvem.Credenciais: a codificação do recurso não é conhecida.");
    }
}
}
