using System.Collections.Generic;

namespace 꽷
{
    /// <summary>
    /// The second account list (the shared session's, and the secondary credentials of the
    /// payments client): the same reading as 꼻.ListaContasIntegracao over its own table and columns, kept in the
    /// second static list.
    /// </summary>
    public class ListaContasCompartilhada : 꼻.ListaContasIntegracao
    {
        protected override string 꽀() => Texto(0);

        protected override string 꽫() => Texto(1);

        protected override string 꼻() => Texto(2);

        protected override List<ContaIntegracao> 꼨() => 꾉꾒;

        protected override string 꽀(int id) => Texto(3);

        protected override string 꽫(int id) => Texto(4);

        /// <summary>
        /// This class's SQL and texts: values the project does not have (not one of the product's
        /// hidden tables), so reading an entry fails plainly.
        /// </summary>
        private static string Texto(int index)
        {
            throw new System.NotSupportedException("꽷.ListaContasCompartilhada: o valor " + index + " (SQL, endereço ou texto) não faz parte do projeto.");
        }
    }
}
