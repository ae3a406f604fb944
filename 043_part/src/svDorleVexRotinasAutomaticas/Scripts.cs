namespace svDorleVexRotinasAutomaticas
{
    /// <summary>
    /// Hidden string table svDorleVexRotinasAutomaticas.Scripts (SQL, names and texts its callers read), in the form of the
    /// project's other tables: each accessor reads its slot of hc, and hd only when the slot is null.
    /// The data resource is not part of the project, and where each entry lies in it is not known
    /// (every accessor passes 0, 0), so hd fails: nothing here is decoded or made up.
    /// </summary>
    internal static partial class Scripts
    {
        public static string BuscarListaPessoaFisica() => hc[0] ?? hd(0, 0, 0);
        public static string AtualizarListaPessoaFisica() => hc[1] ?? hd(1, 0, 0);
        public static string AtualizarListaPessoaFisicaGerado() => hc[2] ?? hd(2, 0, 0);
        public static string BuscarListaPessoaJuridica() => hc[3] ?? hd(3, 0, 0);
        public static string AtualizarListaPessoaJuridica() => hc[4] ?? hd(4, 0, 0);
        public static string BuscarRegistroEmpresa() => hc[5] ?? hd(5, 0, 0);
        public static string AtualizarListaPessoaJuridicaGerado() => hc[6] ?? hd(6, 0, 0);

        private static readonly string[] hc = new string[7];

        private static string hd(int index, int start, int length)
        {
            if (typeof(Scripts).Assembly.GetManifestResourceStream("svDorleVexRotinasAutomaticas.Scripts") == null)
                throw new System.Resources.MissingManifestResourceException("Tabela de textos svDorleVexRotinasAutomaticas.Scripts: o recurso de dados da entrada " + index + " não faz parte do projeto.");
            throw new System.NotSupportedException("Tabela de textos svDorleVexRotinasAutomaticas.Scripts: a codificação do recurso não é conhecida.");
        }
    }
}
