namespace TorreTro.Modelo
{
    /// <summary>
    /// The JSON payload of a solution test record sent to the ERP side (TesteSolucoes fills it from
    /// the loaded item): its id as idfisco, change date, title, question, tags and solution. The
    /// field names are the JSON names.
    /// </summary>
    public abstract class StrERP
    {
        public string idfisco;
        public DadosDataHora dataHoraAlteracao;
        public string titulo;
        public string pergunta;
        public string tags;
        public string solucao;
    }
}
