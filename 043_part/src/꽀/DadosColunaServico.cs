using atendimento;

namespace 꽀
{
    /// <summary>
    /// One column of a transfer table (GEATENDIMENTOCOLUNASTRANSFERIR): the window's DadosColuna
    /// (058) with the service's accessors.
    /// </summary>
    public class DadosColunaServico : DadosColuna
    {
        /// <summary>Name of the column in the table.</summary>
        public string NomeColuna()
        {
            return this.nomeColuna;
        }

        /// <summary>Name of the column in the XML (the column name when none is set).</summary>
        public string NomeNodeXml()
        {
            return this.getNomeNodeXml();
        }

        /// <summary>Default value (the value a filter column is compared with).</summary>
        public string ValorPadrao()
        {
            return this.isValorPadrao;
        }

        /// <summary>Type of the column (TIPO_COLUNA_*).</summary>
        public int TipoColuna()
        {
            return this.iiTipoColuna;
        }

        public bool Obrigatoria()
        {
            return this.ibObrigatorio;
        }

        public bool AtributoXml()
        {
            return this.ibAtributoXml;
        }

        public bool ColunaChave()
        {
            return this.ibColunaChave;
        }

        public bool ColunaBase64()
        {
            return this.ibColunaBase64;
        }

        public bool TransmitirColuna()
        {
            return this.ibTransmitirColuna;
        }
    }
}
