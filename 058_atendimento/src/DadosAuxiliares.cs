/*
 * Data holders shared by the service: a column/value pair, column metadata for main and auxiliary
 * tables with a fallback for their XML node names, static connection settings for the whole
 * process, a company-code/token pair, and an XML-mapped office status whose static helpers
 * classify the status codes. DadosColuna and DadosColunaTabelaAuxiliar are filled from database
 * rows by DadosTabela and DadosTabelaAuxiliar. DadosEscritorio is shaped for XmlSerializer, which
 * maps the element values to the enum through its XmlEnum attributes.
 */
using System;
using System.Xml.Serialization;

namespace atendimento
{
    public class Clausula
    {
        public string coluna { get; set; }
        public object valor { get; set; }
    }

    public class DadosColuna
    {
        /// <summary>
        /// Named codes for the column type; iiTipoColuna holds the numeric code read from
        /// TIPO_COLUNA.
        /// </summary>
        public const int TIPO_COLUNA_SEM_TIPO_ESPECIFICADO = 0;
        public const int TIPO_COLUNA_DATE                  = 1;
        public const int TIPO_COLUNA_BOOLEAN               = 2;

        public int iiTabelaPai { get; set; }
        public string isSubQueryGuidContabil { get; set; }

        public bool ibObrigatorio { get; set; }
        public string nomeColuna { get; set; }
        public string nomeNodeXml { get; set; }
        public string isConteudoSubQuery { get; set; }
        public bool ibAtributoXml { get; set; }
        public bool ibSubQuery { get; set; }
        public bool ibColunaControleAtendimento { get; set; }
        public bool ibColunaChaveTabelaAuxiliar { get; set; }
        public bool ibColunaBase64 { get; set; }
        public int iiTipoColuna { get; set; }
        public bool ibColunaChave { get; set; }
        public bool ibTransmitirColuna { get; set; }
        public string isNomeParametroColunaControleAtendimento { get; set; }
        public string isValorPadrao { get; set; }
        public bool ibColunaFiltro { get; set; }

        /// <summary>
        /// Returns the XML node name, falling back to nomeColuna when nomeNodeXml is empty.
        /// nomeNodeXml must not be null, because its Length is read. Example: nomeColuna "VALOR"
        /// with nomeNodeXml "" gives "VALOR".
        /// </summary>
        public string getNomeNodeXml()
        {
            String lNomeNodeRetorno;
            if (this.nomeNodeXml.Length > 0)
                lNomeNodeRetorno = this.nomeNodeXml;
            else
                lNomeNodeRetorno = this.nomeColuna;

            return lNomeNodeRetorno;
        }

    }


    public class DadosColunaTabelaAuxiliar
    {
        public string nomeColuna { get; set; }
        public string nomeNodeXml { get; set; }
        public bool ibColunaBase64 { get; set; }

        /// <summary>
        /// Same fallback as DadosColuna.getNomeNodeXml, applied to a column of the auxiliary table.
        /// </summary>
        public string getNomeNodeXml()
        {
            String lNomeNodeRetorno;
            if (this.nomeNodeXml.Length > 0)
                lNomeNodeRetorno = this.nomeNodeXml;
            else
                lNomeNodeRetorno = this.nomeColuna;

            return lNomeNodeRetorno;
        }

    }

    /// <summary>
    /// Static, so these values are shared by the whole process; isConexao has no initial value.
    /// </summary>
    public static class DadosConexao
    {
        public static string isUsuario = "USER_DORLEVEX";      //usuario erp
        public static string isSenha = "<DB_PASSWORD>";     //senha erp
        public static string hostDW = "";   //servidor dw
        public static string nomeBancoDW = "";   //database name dw
        public static int portaDW = 0;   //porta dw
        public static string usuarioDW = "";   //usuario dw
        public static string senhaDW = " ";   //senha dw
        public static string isConexao { get; set; }
    }


    public class DadosSessionEmpresa
    {
        public int CodigoEmpresaContabil { get; set; }
        public Solbenor.Comunicacao.Session.OnvioLongToken LongToken { get; set; }
    }

    [XmlRoot("SituacaoClienteOnvioRetorno")]
    public class DadosEscritorio
    {
        /// <summary>
        /// Numeric codes as they appear in the XML. SemInformacao has no XmlEnum, so the serializer
        /// uses its member name for it. 0 is also the value situacao keeps when the element is
        /// absent.
        /// </summary>
        public enum Situacao
        {
            SemInformacao                  = 0,
            [XmlEnum("1")]
            AmbienteAtendimento            = 1,
            [XmlEnum("5")]
            AmbienteOnvio                  = 5,
            [XmlEnum("6")]
            ConvertidoSGDOnvio             = 6,
            [XmlEnum("7")]
            EmProcessoMigracaoSemDados     = 7,
            [XmlEnum("8")]
            MigradoOnvioSemDados           = 8,
            [XmlEnum("9")]
            MigradoOnvioComDados           = 9
        }

        [XmlElement("codigo_cliente_erp")]
        public int codigoCliente { get; set; }

        [XmlElement("situacao")]
        public Situacao situacao { get; set; }

        /// <summary>
        /// True for codes 5, 6, 8 and 9; codes 0, 1 and 7 give false.
        /// </summary>
        public static bool isOnvio(Situacao aSituacao)
        {
            return aSituacao == Situacao.AmbienteOnvio
                || aSituacao == Situacao.ConvertidoSGDOnvio
                || aSituacao == Situacao.MigradoOnvioSemDados
                || aSituacao == Situacao.MigradoOnvioComDados;
        }

        /// <summary>
        /// Widens isOnvio by code 7, so among the named members only 0 and 1 give false.
        /// </summary>
        public static bool isReiniciarGrupos(Situacao aSituacao)
        {
            return isOnvio(aSituacao)
                || aSituacao == Situacao.EmProcessoMigracaoSemDados;
        }
    }
}
