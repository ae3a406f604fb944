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
        public string 꼨()
        {
            return this.nomeColuna;
        }

        /// <summary>Name of the column in the XML (the column name when none is set).</summary>
        public string 꽪()
        {
            return this.getNomeNodeXml();
        }

        /// <summary>Default value (the value a filter column is compared with).</summary>
        public string 꼵()
        {
            return this.isValorPadrao;
        }

        /// <summary>Type of the column (TIPO_COLUNA_*).</summary>
        public int 꼲()
        {
            return this.iiTipoColuna;
        }

        public bool 꼻()
        {
            return this.ibObrigatorio;
        }

        public bool 꽷()
        {
            return this.ibAtributoXml;
        }

        public bool 꽿()
        {
            return this.ibColunaChave;
        }

        public bool 꾅()
        {
            return this.ibColunaBase64;
        }

        public bool 꾉()
        {
            return this.ibTransmitirColuna;
        }
    }
}
