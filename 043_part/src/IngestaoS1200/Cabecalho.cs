namespace IngestaoS1200
{
    /// <summary>
    /// The header of an inclusion or alteration (S1200PayloadBuilder.MontarCabecalho): the foreign
    /// remuneration code and the obligation or analysis dates.
    /// </summary>
    internal class Cabecalho
    {
        public string Remun_Trab_Estrang_Cod { get; set; }

        public string ChkInicioObrig { get; set; }

        public string ChkFimObrig { get; set; }

        public string ChkInicioEmAnalise { get; set; }

        public string ChkFimAnalise { get; set; }

        public string ChkInicioEfd { get; set; }

        public string ChkTermino { get; set; }

        public string ChkLeituraObrig { get; set; }
    }
}
