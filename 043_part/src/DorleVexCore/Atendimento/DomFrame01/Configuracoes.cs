namespace DomFrame01
{
    /// <summary>
    /// Settings of the DorleVex exports: the domain's address (DominioURL, first item) that
    /// Atendimento027 uploads under. Written from its caller, in the form of the project's hidden
    /// tables: where the address comes from is not part of the project, so reading it fails (hd);
    /// nothing here is made up.
    /// </summary>
    internal static class Configuracoes
    {
        public static (string, string) DominioURL()
        {
            return (hc[0] ?? hd(0, 0, 0), hc[1] ?? hd(1, 0, 0));
        }

        private static readonly string[] hc = new string[2];

        private static string hd(int index, int start, int length)
        {
            if (typeof(Configuracoes).Assembly.GetManifestResourceStream("DomFrame01.Configuracoes") == null)
                throw new System.Resources.MissingManifestResourceException("Tabela de textos DomFrame01.Configuracoes: o recurso de dados da entrada " + index + " não faz parte do projeto.");
            throw new System.NotSupportedException("Tabela de textos DomFrame01.Configuracoes: a codificação do recurso não é conhecida.");
        }
    }
}
