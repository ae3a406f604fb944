namespace 꽷
{
    /// <summary>
    /// Written from its caller (EnvioContasPagarBancarias.cs ObterDadosCliente): the select of a client's
    /// payer data by its key. Not in the project: reading it fails.
    /// </summary>
    public static class ConsultaDadosPagador
    {
        public static string 꽀()
        {
            return Texto(0);
        }

        /// <summary>
        /// This class's SQL and texts: values the project does not have (not one of the product's
        /// hidden tables), so reading an entry fails plainly.
        /// </summary>
        private static string Texto(int index)
        {
            throw new System.NotSupportedException("꽷.ConsultaDadosPagador: o valor " + index + " (SQL, endereço ou texto) não faz parte do projeto.");
        }
    }
}
