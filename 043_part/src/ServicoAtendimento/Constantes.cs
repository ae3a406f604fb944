namespace ServicoAtendimento
{
/// <summary>
/// Hidden string table ServicoAtendimento.Constantes (SQL, table and column names, texts its callers read), in the
/// form of the project's other tables (atendimento/Texts/gv.cs): each accessor reads its slot of hc,
/// and hd only when the slot is null. The data resource is not part of the project and where each
/// entry lies in it is not known (every accessor passes 0, 0), so hd fails: nothing is decoded or made up.
/// </summary>
internal static partial class Constantes
{
    internal static class Sql
    {
        public static string TabelaPortalEmpregado => hc[0] ?? hd(0, 0, 0);
        public static string LimparDadosExcluidos => hc[1] ?? hd(1, 0, 0);
        public static string TabelaParametrosPortal => hc[2] ?? hd(2, 0, 0);

        private static readonly string[] hc = new string[3];

        private static string hd(int index, int start, int length)
        {
            if (typeof(Constantes.Sql).Assembly.GetManifestResourceStream("ServicoAtendimento.Constantes.Sql") == null)
                throw new System.Resources.MissingManifestResourceException("Tabela de textos ServicoAtendimento.Constantes.Sql: o recurso de dados da entrada " + index + " não faz parte do projeto.");
            throw new System.NotSupportedException("Tabela de textos ServicoAtendimento.Constantes.Sql: a codificação do recurso não é conhecida.");
        }
    }

    internal static class Aviso
    {
        public static string LimpezaIniciada => hc[0] ?? hd(0, 0, 0);
        public static string LimpezaConcluida => hc[1] ?? hd(1, 0, 0);
        public static string ErroLimpeza => hc[2] ?? hd(2, 0, 0);
        public static string ErroExecucaoLimpeza => hc[3] ?? hd(3, 0, 0);
        public static string ErroVerificacaoLimpeza => hc[4] ?? hd(4, 0, 0);

        private static readonly string[] hc = new string[5];

        private static string hd(int index, int start, int length)
        {
            if (typeof(Constantes.Aviso).Assembly.GetManifestResourceStream("ServicoAtendimento.Constantes.Aviso") == null)
                throw new System.Resources.MissingManifestResourceException("Tabela de textos ServicoAtendimento.Constantes.Aviso: o recurso de dados da entrada " + index + " não faz parte do projeto.");
            throw new System.NotSupportedException("Tabela de textos ServicoAtendimento.Constantes.Aviso: a codificação do recurso não é conhecida.");
        }
    }
}
}
