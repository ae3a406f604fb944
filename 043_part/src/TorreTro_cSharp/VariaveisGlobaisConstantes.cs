namespace TorreTro_cSharp
{
    /// <summary>
    /// Hidden string table TorreTro_cSharp.VariaveisGlobaisConstantes (SQL, names and texts its callers read), in the form of the
    /// project's other tables: each accessor reads its slot of hc, and hd only when the slot is null.
    /// The data resource is not part of the project, and where each entry lies in it is not known
    /// (every accessor passes 0, 0), so hd fails: nothing here is decoded or made up.
    /// </summary>
    internal static partial class VariaveisGlobaisConstantes
    {
        public static string MENSAGEM_AVISO => hc[0] ?? hd(0, 0, 0);
        public static string MODULO_TRANSMISSAO => hc[1] ?? hd(1, 0, 0);
        public static string MODO_EXECUCAO_APPLIC => hc[2] ?? hd(2, 0, 0);
        public static string MENSAGEM_ERRO => hc[3] ?? hd(3, 0, 0);
        public static string MODULO_CADASTROS_DESCRICAO => hc[4] ?? hd(4, 0, 0);
        public static string MODULO_INICIAR_SERVICOS => hc[5] ?? hd(5, 0, 0);
        public static string EVENTO_BOXE_MANIFEST => hc[6] ?? hd(6, 0, 0);
        public static string PREFIXO_TOPICO_EVENTOS => hc[7] ?? hd(7, 0, 0);
        public static string PREFIXO_TRANSMISSAO_BASE => hc[8] ?? hd(8, 0, 0);
        public static string SEPARADOR_TRANSMISSAO => hc[9] ?? hd(9, 0, 0);
        public static string SUFIXO_TOKEN => hc[10] ?? hd(10, 0, 0);
        public static string EVENTO_PLANO_CONTAS_CONTA_AZUL => hc[11] ?? hd(11, 0, 0);
        public static string SUFIXO_TOKEN_RETORNO => hc[12] ?? hd(12, 0, 0);
        public static string EVENTO_RETORNO_PLANO_CONTAS_CONTA_AZUL => hc[13] ?? hd(13, 0, 0);

        private static readonly string[] hc = new string[14];

        private static string hd(int index, int start, int length)
        {
            if (typeof(VariaveisGlobaisConstantes).Assembly.GetManifestResourceStream("TorreTro_cSharp.VariaveisGlobaisConstantes") == null)
                throw new System.Resources.MissingManifestResourceException("Tabela de textos TorreTro_cSharp.VariaveisGlobaisConstantes: o recurso de dados da entrada " + index + " não faz parte do projeto.");
            throw new System.NotSupportedException("Tabela de textos TorreTro_cSharp.VariaveisGlobaisConstantes: a codificação do recurso não é conhecida.");
        }
    }
}
