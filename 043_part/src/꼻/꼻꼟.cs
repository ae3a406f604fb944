using System.Security;

namespace 꼻
{
    /// <summary>
    /// The service's credentials. The database login is the agent's own (the same user and password
    /// the window, 058, connects with: atendimento.DadosConexao); the API client ids and secrets
    /// and the encryption keys are hidden the way the project hides its strings, in the form of
    /// a.gv: their data resource is not part of the project, so reading one fails (hd).
    /// </summary>
    public static class 꼻꼟
    {
        public static string 꽀() => atendimento.DadosConexao.isUsuario;

        public static SecureString 꽫()
        {
            SecureString senha = new SecureString();
            foreach (char c in atendimento.DadosConexao.isSenha)
            {
                senha.AppendChar(c);
            }
            senha.MakeReadOnly();
            return senha;
        }

        public static string 꼨() => hc[0] ?? hd(0, 0, 0);
        public static string 꽋() => hc[1] ?? hd(1, 0, 0);
        public static string 꽰() => hc[2] ?? hd(2, 0, 0);
        public static string 꽇() => hc[3] ?? hd(3, 0, 0);
        public static string 꾈() => hc[4] ?? hd(4, 0, 0);
        public static string 꽷() => hc[5] ?? hd(5, 0, 0);
        public static string 꽒() => hc[6] ?? hd(6, 0, 0);
        public static string 꽄() => hc[7] ?? hd(7, 0, 0);
        public static string 꽿() => hc[8] ?? hd(8, 0, 0);
        public static string 꽗() => hc[9] ?? hd(9, 0, 0);
        /// <summary>The key complement as bytes (what 꽀.CodificadorSenha.ChaveComplemento takes).</summary>
        public static byte[] 꾃() => System.Text.Encoding.Default.GetBytes(hc[10] ?? hd(10, 0, 0));
        public static string 꽮() => hc[11] ?? hd(11, 0, 0);

        private static readonly string[] hc = new string[12];

        private static string hd(int index, int start, int length)
        {
            if (typeof(꼻꼟).Assembly.GetManifestResourceStream("꼻.꼻꼟") == null)
                throw new System.Resources.MissingManifestResourceException("Tabela 꼻.꼻꼟: o recurso de dados da entrada " + index + " não faz parte do projeto.");
            throw new System.NotSupportedException("Tabela 꼻.꼻꼟: a codificação do recurso não é conhecida.");
        }
    }
}
