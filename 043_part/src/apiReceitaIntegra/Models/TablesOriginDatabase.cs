namespace apiReceitaIntegra.Models
{
    /// <summary>
    /// Names of the source tables the Receita Integra repository reads (the result tables of its
    /// queries): each constant holds the name it is called by, the table its query selects from.
    /// </summary>
    public static class TablesOriginDatabase
    {
        public const string ger_certificado_ncontri = "ger_certificado_ncontri";

        public const string gec_contab_apur_assist_acao = "gec_contab_apur_assist_acao";
    }
}
