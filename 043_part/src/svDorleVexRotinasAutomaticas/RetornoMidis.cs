namespace svDorleVexRotinasAutomaticas
{
    /// <summary>
    /// The partner's answer to a registration or an update (ServicoMidis): ClienteMidis keeps the
    /// body here as it came.
    /// </summary>
    public class RetornoMidis
    {
        public string Conteudo { get; set; }
    }
}
