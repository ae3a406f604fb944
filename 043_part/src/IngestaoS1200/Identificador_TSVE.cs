namespace IngestaoS1200
{
    /// <summary>The TSVE group of an event: the origin employee code, the CPF and the CNPJ.</summary>
    internal class Identificador_TSVE
    {
        public string Codigo_EmpregadoOrigem { get; set; }

        public string CPF { get; set; }

        public string CNPJ { get; set; }
    }
}
