using System.Collections.Generic;

namespace 꽷
{
    /// <summary>
    /// The second account list (the shared session's, and the secondary credentials of the
    /// payments client): the same reading as 꼻.꼻꼵 over its own table and columns, kept in the
    /// second static list.
    /// </summary>
    public class 꽷꼬 : 꼻.꼻꼵
    {
        protected override string 꽀() => Texto(0);

        protected override string 꽫() => Texto(1);

        protected override string 꼻() => Texto(2);

        protected override List<꽷꽂> 꼨() => 꾉꾒;

        protected override string 꽀(int id) => Texto(3);

        protected override string 꽫(int id) => Texto(4);

        private static readonly string[] hc = new string[5];

        /// <summary>
        /// This class's SQL and texts, hidden like the project's other strings: the data resource
        /// is not part of the project, so reading an entry fails.
        /// </summary>
        private static string Texto(int index)
        {
            if (hc[index] != null)
                return hc[index];
            if (typeof(꽷꼬).Assembly.GetManifestResourceStream("꽷.꽷꼬") == null)
                throw new System.Resources.MissingManifestResourceException("Tabela 꽷.꽷꼬: o recurso de dados da entrada " + index + " não faz parte do projeto.");
            throw new System.NotSupportedException("Tabela 꽷.꽷꼬: a codificação do recurso não é conhecida.");
        }
    }
}
