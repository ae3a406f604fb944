namespace TorreTro.Modelo
{
    /// <summary>
    /// The change date and time of a solution test record, as the "dataHoraAlteracao" block of its
    /// JSON (the stored text, unparsed).
    /// </summary>
    public class DadosDataHora
    {
        public string DataHora { get; set; }
    }
}
