/*
 * Imports billing documents from the XML body held by ServicoBase into two temporary database
 * tables: one row per document and one row per billing period. Consultar scans three service
 * sections in a fixed order. For each section it sets the section number and restarts the document
 * counter, then hands every document body it finds to GetInicioImportacao. That method clears the
 * per-document fields, fills them from the header, detail, totals, quantity, additional and
 * services children, and inserts the document row through INSERT_TEMP_BASE_EXTERNA. It then walks
 * the services block again, calling INSERT_TEMP_PERIODOS once per period. The instance fields are
 * the only channel between these steps, so each document insert must run before its periods, which
 * reuse its section and document numbers as their key.
 */
using System;
using System.Data;
using System.Xml;
using System.Globalization;
using Nucleo;
using Recursos;
using Execucao;
using atendimento.Enums;
using ConexoesDBODBC.Util;
using ConexoesDBODBC.ConexoesDBBase;
using ConexoesDBODBC.Sybase;

namespace Faturamento
{
    /// <summary>
    /// The document being imported lives in instance fields, so one instance handles one document
    /// at a time. Each insert sends whatever values the fields hold at the moment it runs.
    /// </summary>
    public class ImportacaoFaturamento : ServicoBase
    {
        #region Atributos privados...

        /// <summary>
        /// Section number 1, 2 or 3, set by Consultar for the section being scanned. It is bound
        /// under arg_SIS in both the document row and the period rows.
        /// </summary>
        private int _numSequenciaServico;
        /// <summary>
        /// Counts documents within the current section. Consultar resets it to 0, and
        /// INSERT_TEMP_BASE_EXTERNA increments it before each insert, so the first document of a
        /// section is numbered 1. Period rows reuse the value left by the most recent document
        /// insert.
        /// </summary>
        private int _numSequenciaDocumento;
        /// <summary>
        /// Header values read from direct children of the document body. They fall back to
        /// Constantes.TAG_INICIO when the tag is missing.
        /// </summary>
        private String _numDoc;
        private String _siglaSistema;
        /// <summary>
        /// Read from the totals section. It is kept as a decimal because every totals value,
        /// including this one, is parsed with Convert.ToDecimal.
        /// </summary>
        private Decimal _tipoDocumento;
        private Decimal _contaDeLicenca;
        /// <summary>
        /// Values of the pack block inside the services element. When a document has several pack
        /// blocks, the last one parsed is the one sent in the document row.
        /// </summary>
        private String _codigoPack;
        private Decimal _valorRealPack;
        private Decimal _valorAFaturarPack;
        private Decimal _valorAFaturarAdicionalPack;
        /// <summary>
        /// Parsed with Convert.ToInt32 and no format provider, unlike the decimal fields, which all
        /// use the invariant culture.
        /// </summary>
        private Int32 _indTributavelPack;
        /// <summary>
        /// Filled from the quantity section under SERVICO_QTDE_VLR, not from the totals section.
        /// </summary>
        private Decimal _valorTransacionalTributado;
        /// <summary>
        /// Filled in the quantity section by the same tag name, SERVICO_TOTALS_CONTA_LIC, that
        /// fills ContaDeLicenca in the totals section. Only the parent element decides which field
        /// receives the value.
        /// </summary>
        private Decimal _qtdeLicenca;
        /// <summary>
        /// Values of the service block inside the services element. As with the pack fields, the
        /// last block parsed wins for the document row.
        /// </summary>
        private String _codigoServico;
        private Decimal _valorRealServico;
        private Decimal _valorAFaturarServico;
        private Decimal _valorAFaturarAdicionalServico;
        private Int32 _indTributavelServico;
        /// <summary>
        /// Detail-section values. Each stays zero when its tag is absent from the document.
        /// </summary>
        private Decimal _qtdeHorasNormal;
        private Decimal _qtdeHorasVolume;
        private Decimal _valorVolume;
        private Decimal _valorNormal;
        private Decimal _valorHorasExcedentes;
        private Decimal _qtdeDiasUtilizados;
        private Decimal _valorUnitarioEmail;
        private Decimal _valorUnitarioEmailNormal;
        private Decimal _valorUnitarioEmailDesc;
        private String _DocRaiz;
        /// <summary>
        /// Start of the totals-section values, which also include TipoDocumento and ContaDeLicenca
        /// above.
        /// </summary>
        private Decimal _contaDeFrete;
        private Decimal _valorVolumeTotal;
        private Decimal _valorDespesasDiversas;
        private Decimal _valorDeFrete;
        private Decimal _valorAdicional;
        private Decimal _valorTotalNota;
        private Decimal _valorTotalConvertido;
        private Decimal _valorAdicionalEmailDesc;
        /// <summary>
        /// Start of the quantity-section values. QtdeEmail, ValorTransacionalTributado and
        /// QtdeLicenca also come from that section.
        /// </summary>
        private Decimal _valorTransacional;
        private Decimal _valorTransacionalNaoTributadoPresente;
        private Decimal _valorTransacionalTributadoNaoPresente;
        private Decimal _qtdeEmail;
        /// <summary>
        /// Values from the additional section. They are kept apart from the quantity-section values
        /// of similar names and bound to separate arguments.
        /// </summary>
        private Decimal _valorTransacionaladicional;
        private Decimal _valorTransacionalTributadoAdicional;
        private Decimal _valorTransacionalNaoTributadoAdicional;
        private Decimal _valorTransacionalTributadoNaoPresenteAdicional;
        /// <summary>
        /// Kind of the services child currently walked for periods: TOTAL_PACK, TOTAL_SERVICO, or
        /// TAG_INICIO for any other child.
        /// </summary>
        private String _tipoServico;
        /// <summary>
        /// Period counter. It is reset to 0 for each child of the services element and incremented
        /// by INSERT_TEMP_PERIODOS before each insert, so numbering restarts at 1 in every pack or
        /// service block.
        /// </summary>
        private Int32 _numSequenciaPeriodo;
        /// <summary>
        /// Values of one period element. They are reset before each period so that a missing tag is
        /// inserted as TAG_INICIO or zero, not as the previous period's value.
        /// </summary>
        private String _codClienIntermed;
        private String _numDocumenIntermed;
        private Decimal _vlrMensalServico;
        private Decimal _valorReal;
        private Decimal _valorAFaturar;
        private Decimal _valorAFaturadoAdic;
        #endregion

        #region Propriedades privadas...
        /// <summary>
        /// Plain pass-through properties with no checks or conversions. The methods below read and
        /// write state only through them.
        /// </summary>
        private int NumSequenciaServico { get { return _numSequenciaServico; } set { _numSequenciaServico = value; } }
        private int NumSequenciaDocumento { get { return _numSequenciaDocumento; } set { _numSequenciaDocumento = value; } }
        private String NumDoc { get { return _numDoc; } set { _numDoc = value; } }
        private String SiglaSistema { get { return _siglaSistema; } set { _siglaSistema = value; } }
        private Decimal TipoDocumento { get { return _tipoDocumento; } set { _tipoDocumento = value; } }
        private Decimal ContaDeLicenca { get { return _contaDeLicenca; } set { _contaDeLicenca = value; } }
        private String CodigoPack { get { return _codigoPack; } set { _codigoPack = value; } }
        private Decimal ValorRealPack { get { return _valorRealPack; } set { _valorRealPack = value; } }
        private Decimal ValorAFaturarPack { get { return _valorAFaturarPack; } set { _valorAFaturarPack = value; } }
        private Decimal ValorAFaturarAdicionalPack { get { return _valorAFaturarAdicionalPack; } set { _valorAFaturarAdicionalPack = value; } }
        private Int32 IndTributavelPack { get { return _indTributavelPack; } set { _indTributavelPack = value; } }
        private Decimal ValorTransacionalTributado { get { return _valorTransacionalTributado; } set { _valorTransacionalTributado = value; } }
        private Decimal QtdeLicenca { get { return _qtdeLicenca; } set { _qtdeLicenca = value; } }
        private String CodigoServico { get { return _codigoServico; } set { _codigoServico = value; } }
        private Decimal ValorRealServico { get { return _valorRealServico; } set { _valorRealServico = value; } }
        private Decimal ValorAFaturarServico { get { return _valorAFaturarServico; } set { _valorAFaturarServico = value; } }
        private Decimal ValorAFaturarAdicionalServico { get { return _valorAFaturarAdicionalServico; } set { _valorAFaturarAdicionalServico = value; } }
        private Int32 IndTributavelServico { get { return _indTributavelServico; } set { _indTributavelServico = value; } }
        private Decimal QtdeHorasNormal { get { return _qtdeHorasNormal; } set { _qtdeHorasNormal = value; } }
        private Decimal QtdeHorasVolume { get { return _qtdeHorasVolume; } set { _qtdeHorasVolume = value; } }
        private Decimal ValorVolume { get { return _valorVolume; } set { _valorVolume = value; } }
        private Decimal ValorNormal { get { return _valorNormal; } set { _valorNormal = value; } }
        private Decimal ValorHorasExcedentes { get { return _valorHorasExcedentes; } set { _valorHorasExcedentes = value; } }
        private Decimal QtdeDiasUtilizados { get { return _qtdeDiasUtilizados; } set { _qtdeDiasUtilizados = value; } }
        private Decimal ValorUnitarioEmail { get { return _valorUnitarioEmail; } set { _valorUnitarioEmail = value; } }
        private Decimal ValorUnitarioEmailNormal { get { return _valorUnitarioEmailNormal; } set { _valorUnitarioEmailNormal = value; } }
        private Decimal ValorUnitarioEmailDesc { get { return _valorUnitarioEmailDesc; } set { _valorUnitarioEmailDesc = value; } }
        private String DocRaiz { get { return _DocRaiz; } set { _DocRaiz = value; } }
        private Decimal ContaDeFrete { get { return _contaDeFrete; } set { _contaDeFrete = value; } }
        private Decimal ValorVolumeTotal { get { return _valorVolumeTotal; } set { _valorVolumeTotal = value; } }
        private Decimal ValorDespesasDiversas { get { return _valorDespesasDiversas; } set { _valorDespesasDiversas = value; } }
        private Decimal ValorDeFrete { get { return _valorDeFrete; } set { _valorDeFrete = value; } }
        private Decimal ValorAdicional { get { return _valorAdicional; } set { _valorAdicional = value; } }
        private Decimal ValorTotalNota { get { return _valorTotalNota; } set { _valorTotalNota = value; } }
        private Decimal ValorTotalConvertido { get { return _valorTotalConvertido; } set { _valorTotalConvertido = value; } }
        private Decimal ValorAdicionalEmailDesc { get { return _valorAdicionalEmailDesc; } set { _valorAdicionalEmailDesc = value; } }
        private Decimal ValorTransacional { get { return _valorTransacional; } set { _valorTransacional = value; } }
        private Decimal ValorTransacionalNaoTributadoPresente { get { return _valorTransacionalNaoTributadoPresente; } set { _valorTransacionalNaoTributadoPresente = value; } }
        private Decimal ValorTransacionalTributadoNaoPresente { get { return _valorTransacionalTributadoNaoPresente; } set { _valorTransacionalTributadoNaoPresente = value; } }
        private Decimal QtdeEmail { get { return _qtdeEmail; } set { _qtdeEmail = value; } }
        private Decimal ValorTransacionalAdicional { get { return _valorTransacionaladicional; } set { _valorTransacionaladicional = value; } }
        private Decimal ValorTransacionalTributadoAdicional { get { return _valorTransacionalTributadoAdicional; } set { _valorTransacionalTributadoAdicional = value; } }
        private Decimal ValorTransacionalNaoTributadoAdicional { get { return _valorTransacionalNaoTributadoAdicional; } set { _valorTransacionalNaoTributadoAdicional = value; } }
        private Decimal ValorTransacionalTributadoNaoPresenteAdicional { get { return _valorTransacionalTributadoNaoPresenteAdicional; } set { _valorTransacionalTributadoNaoPresenteAdicional = value; } }
        private String TipoServico { get { return _tipoServico; } set { _tipoServico = value; } }
        private Int32 NumSequenciaPeriodo { get { return _numSequenciaPeriodo; } set { _numSequenciaPeriodo = value; } }
        private String CodClienIntermed { get { return _codClienIntermed; } set { _codClienIntermed = value; } }
        private String NumDocumenIntermed { get { return _numDocumenIntermed; } set { _numDocumenIntermed = value; } }
        private Decimal VlrMensalServico { get { return _vlrMensalServico; } set { _vlrMensalServico = value; } }
        private Decimal ValorReal { get { return _valorReal; } set { _valorReal = value; } }
        private Decimal ValorAFaturar { get { return _valorAFaturar; } set { _valorAFaturar = value; } }
        private Decimal ValorAFaturadoAdic { get { return _valorAFaturadoAdic; } set { _valorAFaturadoAdic = value; } }
        #endregion

        #region Construtores...
        /// <summary>
        /// Passes the connection, execution info, configuration node and log to ServicoBase. The
        /// fields keep their default values until Consultar parses the first document.
        /// </summary>
        public ImportacaoFaturamento(MultiConexaoSybase AT, InformacoesExecucao infExecucao, XmlNode elemento, Logs logs)
            : base(AT, infExecucao, elemento, logs)
        {
        }
        #endregion

        #region Consultar...
        /// <summary>
        /// Scans the sections in the order 1, 2, 3 and imports every document body found under
        /// them. It returns true when the scan finishes. A DBConcurrencyException from an insert,
        /// or a number the Convert calls cannot read, escapes from here and ends the scan early.
        /// </summary>
        public override bool Consultar()
        {
            // This initial value is never used, because the switch replaces it on every pass while
            // i only takes the values 1, 2 and 3.
            String tagToExcute = Constantes.TAG_INICIO;

            // The count is fixed at three to match the three cases. With a larger count, the extra
            // passes would hit no case and would rescan the section 3 tag with section number 3.
            for (int qtdeServicos = 3, i = 1; i <= qtdeServicos; i++)
            {
                switch (i)
                {
                    case 1:
                        tagToExcute = Constantes.SERVICO_NF_FATURAMENTO_RESPONSE;
                        NumSequenciaServico = 1;
                        break;
                    case 2:
                        tagToExcute = Constantes.SERVICO_NF_FATURAMENTO_NOTA_REQUEST;
                        NumSequenciaServico = 2;
                        break;
                    case 3:
                        tagToExcute = Constantes.SERVICO_BASE_EXTERNA_FATURAMENTO;
                        NumSequenciaServico = 3;
                        break;
                }

                // Restarting here keeps document numbers unique only within a section. For
                // example, two bodies in section 1 and one in section 2 get the keys (1,1), (1,2)
                // and (2,1).
                NumSequenciaDocumento = 0;

                // GetElementsByTagName matches the section tag at any depth below the body, in
                // document order, so nested occurrences are scanned as well as top-level ones.
                foreach (XmlNode docFat in base.GetDocumentos()[Constantes.BODY_SUFFIX].GetElementsByTagName(tagToExcute))
                {
                    // Only direct children named SERVICO_DOC_BODY are imported; any other child of
                    // a section element is skipped.
                    foreach (XmlNode DocFaturado in docFat.ChildNodes)
                    {
                        if (DocFaturado.Name == Constantes.SERVICO_DOC_BODY)
                        {
                            // The returned flag is not checked. Per-document insert failures other
                            // than concurrency are already logged inside the insert methods.
                            GetInicioImportacao(DocFaturado);
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Imports one document body: it parses the body into the fields, inserts the document row,
        /// then inserts its period rows. Parsing runs outside any try block. A value the Convert
        /// calls cannot read, such as empty text or letters, therefore throws out of this method
        /// before this document's row is inserted. Returns true when it completes.
        /// </summary>
        protected Boolean GetInicioImportacao(XmlNode cdocbas)
        {
            // Every field is cleared first, so a tag absent from this document is inserted as
            // TAG_INICIO or zero instead of carrying over the previous document's value.
            NumDoc = Constantes.TAG_INICIO;
            SiglaSistema = Constantes.TAG_INICIO;
            DocRaiz = Constantes.TAG_INICIO;

            QtdeHorasNormal = 0;
            QtdeHorasVolume = 0;
            ValorVolume = 0;
            ValorNormal = 0;
            ValorHorasExcedentes = 0;
            QtdeDiasUtilizados = 0;
            ValorUnitarioEmail = 0;
            ValorUnitarioEmailNormal = 0;
            ValorUnitarioEmailDesc = 0;
            ContaDeFrete = 0;
            ValorVolumeTotal = 0;
            ValorDespesasDiversas = 0;
            ValorDeFrete = 0;
            ValorAdicional = 0;
            ValorTotalNota = 0;
            ValorTotalConvertido = 0;
            ValorAdicionalEmailDesc = 0;
            TipoDocumento = 0;
            ContaDeLicenca = 0;
            ValorTransacional = 0;
            ValorTransacionalNaoTributadoPresente = 0;
            ValorTransacionalTributadoNaoPresente = 0;
            QtdeEmail = 0;
            ValorTransacionalTributado = 0;
            QtdeLicenca = 0;
            ValorTransacionalAdicional = 0;
            ValorTransacionalTributadoAdicional = 0;
            ValorTransacionalNaoTributadoAdicional = 0;
            ValorTransacionalTributadoNaoPresenteAdicional = 0;
            CodigoPack = Constantes.TAG_INICIO;
            ValorRealPack = 0;
            ValorAFaturarPack = 0;
            ValorAFaturarAdicionalPack = 0;
            IndTributavelPack = 0;
            CodigoServico = Constantes.TAG_INICIO;
            ValorRealServico = 0;
            ValorAFaturarServico = 0;
            ValorAFaturarAdicionalServico = 0;
            IndTributavelServico = 0;

            // Children are matched by exact name. When a tag appears more than once, the last
            // occurrence wins, and unlisted names are ignored.
            foreach (XmlNode DocFatChild in cdocbas.ChildNodes)
            {
                if (DocFatChild.Name == Constantes.SERVICO_DOC_NUMBER)
                {
                    NumDoc = DocFatChild.InnerText;
                }

                if (DocFatChild.Name == Constantes.SERVICO_DOC_SISTEMA)
                {
                    SiglaSistema = DocFatChild.InnerText;
                }

                if (DocFatChild.Name == Constantes.SERVICO_DOC_ROOT)
                {
                    DocRaiz = DocFatChild.InnerText;
                }

                if (DocFatChild.Name == Constantes.SERVICO_DOC_DETAIL)
                {
                    // Only direct children of the detail element are read; deeper nesting is not
                    // searched.
                    foreach (XmlNode nodedochildchitchild in DocFatChild.ChildNodes)
                    {
                        if (nodedochildchitchild.Name == Constantes.SERVICO_DETAIL_QTDE_NORMAL)
                        {
                            // The invariant culture expects a period as the decimal separator.
                            // "1234.50" reads as 1234.50 on any machine, while "1,5" reads as 15
                            // because the comma is taken as a group separator.
                            QtdeHorasNormal = Convert.ToDecimal(nodedochildchitchild.InnerText, CultureInfo.InvariantCulture);
                        }

                        if (nodedochildchitchild.Name == Constantes.SERVICO_DETAIL_QTDE_VOL)
                        {
                            QtdeHorasVolume = Convert.ToDecimal(nodedochildchitchild.InnerText, CultureInfo.InvariantCulture);
                        }

                        if (nodedochildchitchild.Name == Constantes.SERVICO_DETAIL_VALOR_VOLUME)
                        {
                            ValorVolume = Convert.ToDecimal(nodedochildchitchild.InnerText, CultureInfo.InvariantCulture);
                        }

                        if (nodedochildchitchild.Name == Constantes.SERVICO_DETAIL_VALOR_NORMAL)
                        {
                            ValorNormal = Convert.ToDecimal(nodedochildchitchild.InnerText, CultureInfo.InvariantCulture);
                        }

                        if (nodedochildchitchild.Name == Constantes.SERVICO_DETAIL_EXCEDENTES)
                        {
                            ValorHorasExcedentes = Convert.ToDecimal(nodedochildchitchild.InnerText, CultureInfo.InvariantCulture);
                        }

                        if (nodedochildchitchild.Name == Constantes.SERVICO_DETAIL_DIAS_USD)
                        {
                            QtdeDiasUtilizados = Convert.ToDecimal(nodedochildchitchild.InnerText, CultureInfo.InvariantCulture);
                        }

                        if (nodedochildchitchild.Name == Constantes.SERVICO_DETAIL_VLR_EMAIL)
                        {
                            ValorUnitarioEmail = Convert.ToDecimal(nodedochildchitchild.InnerText, CultureInfo.InvariantCulture);
                        }

                        if (nodedochildchitchild.Name == Constantes.SERVICO_DETAIL_VLR_EMAIL_NORMAL)
                        {
                            ValorUnitarioEmailNormal = Convert.ToDecimal(nodedochildchitchild.InnerText, CultureInfo.InvariantCulture);
                        }

                        if (nodedochildchitchild.Name == Constantes.SERVICO_DETAIL_VLR_EMAIL_DES)
                        {
                            ValorUnitarioEmailDesc = Convert.ToDecimal(nodedochildchitchild.InnerText, CultureInfo.InvariantCulture);
                        }
                    }
                }

                // Totals children are read the same way as detail children: one decimal field per
                // tag name, last occurrence wins.
                if (DocFatChild.Name == Constantes.SERVICO_DOC_TOTALS)
                {
                    foreach (XmlNode nodedochildchit in DocFatChild.ChildNodes)
                    {
                        if (nodedochildchit.Name == Constantes.SERVICO_TOTALS_CONTA_FRETE)
                        {
                            ContaDeFrete = Convert.ToDecimal(nodedochildchit.InnerText, CultureInfo.InvariantCulture);
                        }

                        if (nodedochildchit.Name == Constantes.SERVICO_TOTALS_TIPO_DOC)
                        {
                            TipoDocumento = Convert.ToDecimal(nodedochildchit.InnerText, CultureInfo.InvariantCulture);
                        }

                        if (nodedochildchit.Name == Constantes.SERVICO_TOTALS_CONTA_LIC)
                        {
                            // This tag name also appears in the quantity section, where it fills
                            // QtdeLicenca instead.
                            ContaDeLicenca = Convert.ToDecimal(nodedochildchit.InnerText, CultureInfo.InvariantCulture);
                        }

                        if (nodedochildchit.Name == Constantes.SERVICO_TOTALS_VLR_VOL)
                        {
                            ValorVolumeTotal = Convert.ToDecimal(nodedochildchit.InnerText, CultureInfo.InvariantCulture);
                        }

                        if (nodedochildchit.Name == Constantes.SERVICO_TOTALS_VLR_DESP)
                        {
                            ValorDespesasDiversas = Convert.ToDecimal(nodedochildchit.InnerText, CultureInfo.InvariantCulture);
                        }

                        if (nodedochildchit.Name == Constantes.SERVICO_TOTALS_VLR_FRETE)
                        {
                            ValorDeFrete = Convert.ToDecimal(nodedochildchit.InnerText, CultureInfo.InvariantCulture);
                        }

                        if (nodedochildchit.Name == Constantes.SERVICO_TOTALS_VLR_ADIC)
                        {
                            ValorAdicional = Convert.ToDecimal(nodedochildchit.InnerText, CultureInfo.InvariantCulture);
                        }

                        if (nodedochildchit.Name == Constantes.SERVICO_TOTALS_TOTNF)
                        {
                            ValorTotalNota = Convert.ToDecimal(nodedochildchit.InnerText, CultureInfo.InvariantCulture);
                        }

                        if (nodedochildchit.Name == Constantes.SERVICO_TOTALS_TOT_CONV)
                        {
                            ValorTotalConvertido = Convert.ToDecimal(nodedochildchit.InnerText, CultureInfo.InvariantCulture);
                        }

                        if (nodedochildchit.Name == Constantes.SERVICO_TOTALS_VLR_ADIC_EMAILD)
                        {
                            ValorAdicionalEmailDesc = Convert.ToDecimal(nodedochildchit.InnerText, CultureInfo.InvariantCulture);
                        }
                    }
                }

                // Quantity-section children. This section shares one tag name with the totals
                // section, handled by its own branch below.
                if (DocFatChild.Name == Constantes.SERVICO_DOC_QTDE)
                {
                    foreach (XmlNode nodedochildchit in DocFatChild.ChildNodes)
                    {
                        if (nodedochildchit.Name == Constantes.SERVICO_CONTADORES_TRANSACIONAL)
                        {
                            ValorTransacional = Convert.ToDecimal(nodedochildchit.InnerText, CultureInfo.InvariantCulture);
                        }

                        if (nodedochildchit.Name == Constantes.SERVICO_QTDE_VLR)
                        {
                            ValorTransacionalTributado = Convert.ToDecimal(nodedochildchit.InnerText, CultureInfo.InvariantCulture);
                        }

                        // Same tag name as ContaDeLicenca in the totals section. Because of this
                        // branch, a value under the quantity parent goes to QtdeLicenca.
                        if (nodedochildchit.Name == Constantes.SERVICO_TOTALS_CONTA_LIC)
                        {
                            QtdeLicenca = Convert.ToDecimal(nodedochildchit.InnerText, CultureInfo.InvariantCulture);
                        }

                        if (nodedochildchit.Name == Constantes.SERVICO_QTDE_NAO_TRIB_PRESENTE)
                        {
                            ValorTransacionalNaoTributadoPresente = Convert.ToDecimal(nodedochildchit.InnerText, CultureInfo.InvariantCulture);
                        }

                        if (nodedochildchit.Name == Constantes.SERVICO_QTDE_TRIB_NAO_PRESENTE)
                        {
                            ValorTransacionalTributadoNaoPresente = Convert.ToDecimal(nodedochildchit.InnerText, CultureInfo.InvariantCulture);
                        }

                        if (nodedochildchit.Name == Constantes.SERVICO_QTDE_EMAIL)
                        {
                            QtdeEmail = Convert.ToDecimal(nodedochildchit.InnerText, CultureInfo.InvariantCulture);
                        }
                    }
                }

                // Additional-section children. These four values are sent under their own
                // arguments, separate from the quantity-section values.
                if (DocFatChild.Name == Constantes.SERVICO_DOC_ADICIONAL)
                {
                    foreach (XmlNode nodedochildchit in DocFatChild.ChildNodes)
                    {
                        if (nodedochildchit.Name == Constantes.SERVICO_TOTALS_VLR_A)
                        {
                            ValorTransacionalAdicional = Convert.ToDecimal(nodedochildchit.InnerText, CultureInfo.InvariantCulture);
                        }

                        if (nodedochildchit.Name == Constantes.SERVICO_TOTALS_HST)
                        {
                            ValorTransacionalTributadoAdicional = Convert.ToDecimal(nodedochildchit.InnerText, CultureInfo.InvariantCulture);
                        }

                        if (nodedochildchit.Name == Constantes.SERVICO_TOTALS_HFN)
                        {
                            ValorTransacionalNaoTributadoAdicional = Convert.ToDecimal(nodedochildchit.InnerText, CultureInfo.InvariantCulture);
                        }

                        if (nodedochildchit.Name == Constantes.SERVICO_TOTALS_NFC)
                        {
                            ValorTransacionalTributadoNaoPresenteAdicional = Convert.ToDecimal(nodedochildchit.InnerText, CultureInfo.InvariantCulture);
                        }
                    }
                }

                // First pass over the services element. It fills only the single-valued pack and
                // service fields for the document row; period elements are handled in the second
                // pass below.
                if (DocFatChild.Name == Constantes.SERVICO_DOC_SERVICOS)
                {
                    foreach (XmlNode nodedochilChit in DocFatChild.ChildNodes)
                    {
                        if (nodedochilChit.Name == Constantes.SERVICO_DETAIL_PACKDESC)
                        {
                            foreach (XmlNode nodedochiltchild in nodedochilChit.ChildNodes)
                            {
                                if (nodedochiltchild.Name == Constantes.SERVICO_ITEM_CODIGO)
                                {
                                    CodigoPack = nodedochiltchild.InnerText;
                                }

                                if (nodedochiltchild.Name == Constantes.SERVICO_DETAIL_VLR_REAL)
                                {
                                    ValorRealPack = Convert.ToDecimal(nodedochiltchild.InnerText, CultureInfo.InvariantCulture);
                                }

                                if (nodedochiltchild.Name == Constantes.SERVICO_DETAIL_VLR_FAT)
                                {
                                    ValorAFaturarPack = Convert.ToDecimal(nodedochiltchild.InnerText, CultureInfo.InvariantCulture);
                                }

                                if (nodedochiltchild.Name == Constantes.SERVICO_DETAIL_VLR_FAT_ADD)
                                {
                                    ValorAFaturarAdicionalPack = Convert.ToDecimal(nodedochiltchild.InnerText, CultureInfo.InvariantCulture);
                                }

                                if (nodedochiltchild.Name == Constantes.SERVICO_ITEM_IND_TRIBUTAVEL)
                                {
                                    // Parsed with the current culture and no decimal allowance, so
                                    // text such as "1.0" throws a FormatException out of this
                                    // method.
                                    IndTributavelPack = Convert.ToInt32(nodedochiltchild.InnerText);
                                }
                            }
                        }

                        if (nodedochilChit.Name == Constantes.SERVICO_DETAIL_SERVICODESC)
                        {
                            foreach (XmlNode nodedochiltchild in nodedochilChit.ChildNodes)
                            {
                                if (nodedochiltchild.Name == Constantes.SERVICO_ITEM_CODIGO)
                                {
                                    CodigoServico = nodedochiltchild.InnerText;
                                }

                                if (nodedochiltchild.Name == Constantes.SERVICO_DETAIL_VLR_REAL)
                                {
                                    ValorRealServico = Convert.ToDecimal(nodedochiltchild.InnerText, CultureInfo.InvariantCulture);
                                }

                                if (nodedochiltchild.Name == Constantes.SERVICO_DETAIL_VLR_FAT)
                                {
                                    ValorAFaturarServico = Convert.ToDecimal(nodedochiltchild.InnerText, CultureInfo.InvariantCulture);
                                }

                                if (nodedochiltchild.Name == Constantes.SERVICO_DETAIL_VLR_FAT_ADD)
                                {
                                    ValorAFaturarAdicionalServico = Convert.ToDecimal(nodedochiltchild.InnerText, CultureInfo.InvariantCulture);
                                }

                                if (nodedochiltchild.Name == Constantes.SERVICO_ITEM_IND_TRIBUTAVEL)
                                {
                                    // Same parsing rule as IndTributavelPack: only whole-number
                                    // text is accepted.
                                    IndTributavelServico = Convert.ToInt32(nodedochiltchild.InnerText);
                                }
                            }
                        }
                    }
                }
            }

            // Must run before the periods. It advances NumSequenciaDocumento, and the period rows
            // below read that new value as their document key.
            INSERT_TEMP_BASE_EXTERNA();

            // Processa os períodos dos pacotes e serviços...
            XmlNode detailNode = cdocbas[Constantes.SERVICO_DOC_SERVICOS];

            // The XmlNode indexer returns only the first child element with the services name, so
            // a second services element gets no period rows even though it was parsed above. When
            // none exists, the result is null and no periods are inserted.
            if (detailNode != null)
            {
                foreach (XmlNode detailChild in detailNode.ChildNodes)
                {
                    // Reset for each child, so a child that is neither a pack nor a service block
                    // is tagged TAG_INICIO rather than inheriting the previous type.
                    this.TipoServico = Constantes.TAG_INICIO;

                    if (detailChild.Name == Constantes.SERVICO_DETAIL_PACKDESC)
                    {
                        this.TipoServico = Constantes.TOTAL_PACK;
                    }

                    if (detailChild.Name == Constantes.SERVICO_DETAIL_SERVICODESC)
                    {
                        this.TipoServico = Constantes.TOTAL_SERVICO;
                    }

                    // Period numbers restart here. A pack block with two periods followed by a
                    // service block with three yields 1, 2 and then 1, 2, 3, distinguished by
                    // TipoServico.
                    NumSequenciaPeriodo = 0;

                    foreach (XmlNode childNode in detailChild.ChildNodes)
                    {
                        // Only SERVICO_DETAIL children count as periods. Those inside a block of
                        // any other name are still inserted, with TAG_INICIO as their type.
                        if (childNode.Name == Constantes.SERVICO_DETAIL)
                        {
                            // Cleared before reading each period, so missing tags are not filled
                            // from the previous period.
                            this.CodClienIntermed = Constantes.TAG_INICIO;
                            this.NumDocumenIntermed = Constantes.TAG_INICIO;

                            VlrMensalServico = 0;
                            ValorReal = 0;
                            ValorAFaturar = 0;
                            ValorAFaturadoAdic = 0;

                            foreach (XmlNode detailperiodoChild in childNode.ChildNodes)
                            {
                                if (detailperiodoChild.Name == Constantes.SERVICO_DETAIL_CLI_COD)
                                {
                                    this.CodClienIntermed = detailperiodoChild.InnerText;
                                }

                                if (detailperiodoChild.Name == Constantes.SERVICO_DETAIL_DOC_NUM)
                                {
                                    this.NumDocumenIntermed = detailperiodoChild.InnerText;
                                }

                                if (detailperiodoChild.Name == Constantes.SERVICO_DETAIL_VLR_MENSAL)
                                {
                                    VlrMensalServico = Convert.ToDecimal(detailperiodoChild.InnerText, CultureInfo.InvariantCulture);
                                }

                                if (detailperiodoChild.Name == Constantes.SERVICO_DETAIL_VLR_REAL)
                                {
                                    ValorReal = Convert.ToDecimal(detailperiodoChild.InnerText, CultureInfo.InvariantCulture);
                                }

                                if (detailperiodoChild.Name == Constantes.SERVICO_DETAIL_VLR_FAT)
                                {
                                    ValorAFaturar = Convert.ToDecimal(detailperiodoChild.InnerText, CultureInfo.InvariantCulture);
                                }

                                if (detailperiodoChild.Name == Constantes.SERVICO_DETAIL_VLR_FAT_ADD)
                                {
                                    ValorAFaturadoAdic = Convert.ToDecimal(detailperiodoChild.InnerText, CultureInfo.InvariantCulture);
                                }
                            }

                            // One insert per period element, after all its children are read, so
                            // the row carries this period's values only.
                            INSERT_TEMP_PERIODOS();
                        }
                    }
                }
            }
            // Reached only when no parse error escaped earlier in this method.
            return true;
        }

        /// <summary>
        /// Inserts the current document's row using the SQL from
        /// ConsultasSql.InsertTempBaseExterna. The row is keyed by the base code, owner, section
        /// number and document number, followed by every field parsed in GetInicioImportacao.
        /// </summary>
        private Boolean INSERT_TEMP_BASE_EXTERNA()
        {
            try
            {
                // The counter advances before the command runs, so a failed insert still uses up
                // its number. That document's period rows keep using the same number.
                int numSeqDoc = this.NumSequenciaDocumento;
                this.NumSequenciaDocumento = numSeqDoc + 1;

                String stringQuery = ConsultasSql.InsertTempBaseExterna();
                ODBCManager CurState = new ODBCManager { CommandModel = stringQuery.ToString() };

                // The key arguments come first. Base code and owner come from the execution info,
                // and section and document numbers come from the counters.
                CurState.AddArgumentsValue(Constantes.arg_CNX, base.GetInfExecucao().GetBase().GetCodigo());
                CurState.AddArgumentsValue(Constantes.arg_OWN, base.GetInfExecucao().GetOwner());
                CurState.AddArgumentsValue(Constantes.arg_SIS, this.NumSequenciaServico);
                CurState.AddArgumentsValue(Constantes.arg_DOC, this.NumSequenciaDocumento);

                // Each value is bound to a named argument constant, so the binding order here is
                // independent of the field order in the XML.
                CurState.AddArgumentsValue(Constantes.arg_NUM_DOC, this.NumDoc);
                CurState.AddArgumentsValue(Constantes.arg_SISTEMA, this.SiglaSistema);
                CurState.AddArgumentsValue(Constantes.arg_TIPO_DOC, this.TipoDocumento);
                CurState.AddArgumentsValue(Constantes.arg_CONTA_LIC, this.ContaDeLicenca);
                CurState.AddArgumentsValue(Constantes.arg_COD_PACK, this.CodigoPack);
                CurState.AddArgumentsValue(Constantes.arg_VLR_REAL_PACK, this.ValorRealPack);
                CurState.AddArgumentsValue(Constantes.arg_VLR_FAT_PACK, ValorAFaturarPack);
                CurState.AddArgumentsValue(Constantes.arg_VLR_FAT_ADIC_PACK, ValorAFaturarAdicionalPack);
                CurState.AddArgumentsValue(Constantes.arg_IND_PACK, IndTributavelPack);
                CurState.AddArgumentsValue(Constantes.arg_VLR_TRANS_CON_TRIBUT, ValorTransacionalTributado);
                CurState.AddArgumentsValue(Constantes.arg_QTD_LICENCA, QtdeLicenca);
                CurState.AddArgumentsValue(Constantes.arg_COD_SERVICO, CodigoServico);
                CurState.AddArgumentsValue(Constantes.arg_VLR_REAL_SERVICO, ValorRealServico);
                CurState.AddArgumentsValue(Constantes.arg_VLR_FAT_SERVICO, ValorAFaturarServico);
                CurState.AddArgumentsValue(Constantes.arg_VLR_FAT_ADIC_SERVICO, ValorAFaturarAdicionalServico);
                CurState.AddArgumentsValue(Constantes.arg_IND_SERVICO, IndTributavelServico);
                CurState.AddArgumentsValue(Constantes.arg_QTD_HORAS_NORMAL, QtdeHorasNormal);
                CurState.AddArgumentsValue(Constantes.arg_QTD_HORAS_VOL, QtdeHorasVolume);
                CurState.AddArgumentsValue(Constantes.arg_VLR_VOLUME, ValorVolume);
                CurState.AddArgumentsValue(Constantes.arg_VLR_NORMAL, ValorNormal);
                CurState.AddArgumentsValue(Constantes.arg_EXCEDENTES, ValorHorasExcedentes);
                CurState.AddArgumentsValue(Constantes.arg_DIAS_USD, QtdeDiasUtilizados);
                CurState.AddArgumentsValue(Constantes.arg_VALOR_EMAIL, ValorUnitarioEmail);
                CurState.AddArgumentsValue(Constantes.arg_VALOR_EMAIL_NORMAL, ValorUnitarioEmailNormal);
                CurState.AddArgumentsValue(Constantes.arg_VALOR_EMAIL_DESC, ValorUnitarioEmailDesc);
                CurState.AddArgumentsValue(Constantes.arg_DOC_RAIZ, DocRaiz);
                CurState.AddArgumentsValue(Constantes.arg_CONTA_FRETE, ContaDeFrete);
                CurState.AddArgumentsValue(Constantes.arg_VLR_VOLUME_TOTAL, ValorVolumeTotal);
                CurState.AddArgumentsValue(Constantes.arg_VLR_DESP, ValorDespesasDiversas);
                CurState.AddArgumentsValue(Constantes.arg_VLR_FRETE, ValorDeFrete);
                CurState.AddArgumentsValue(Constantes.arg_VLR_ADIC, ValorAdicional);
                CurState.AddArgumentsValue(Constantes.arg_TOTAL_NF, ValorTotalNota);
                CurState.AddArgumentsValue(Constantes.arg_TOTAL_CONV, ValorTotalConvertido);
                CurState.AddArgumentsValue(Constantes.arg_VLR_ADIC_EMAIL_DESC, ValorAdicionalEmailDesc);
                CurState.AddArgumentsValue(Constantes.arg_VLR_TRANS_CON, ValorTransacional);
                CurState.AddArgumentsValue(Constantes.arg_TRANS_CON_NAO_TRIBUTADO_PRESENTE, ValorTransacionalNaoTributadoPresente);
                CurState.AddArgumentsValue(Constantes.arg_TRANS_CON_TRIBUTADO_NAO_PRESENTE, ValorTransacionalTributadoNaoPresente);
                CurState.AddArgumentsValue(Constantes.arg_QTD_EMAIL, QtdeEmail);
                CurState.AddArgumentsValue(Constantes.arg_VLR_TRANS_ADIC, ValorTransacionalAdicional);
                CurState.AddArgumentsValue(Constantes.arg_VLR_TRANS_TRIB_ADIC, ValorTransacionalTributadoAdicional);
                CurState.AddArgumentsValue(Constantes.arg_VLR_TRANS_NAO_TRIB_ADIC, ValorTransacionalNaoTributadoAdicional);
                CurState.AddArgumentsValue(Constantes.arg_VLR_TRANS_TRIB_NAO_PRESENTE_ADIC, ValorTransacionalTributadoNaoPresenteAdicional);

                ((ConexaoDBODBC)base.GetConexao()).ExecuteCommand(CurState, false);
            }
            catch (DBConcurrencyException)
            {
                // A concurrency failure is rethrown and propagates through GetInicioImportacao,
                // ending the whole scan in Consultar.
                throw new DBConcurrencyException();
            }
            catch (Exception ex)
            {
                // Any other failure is logged with the base code and the exception message and is
                // not rethrown. The import then continues with this document's periods and the
                // following documents.
                base.GetLogs().Gravar(Constantes.ERRO_INSERT_BASE + base.GetInfExecucao().GetBase().GetCodigo().ToString() + Constantes.ERRO_TRACE + ex.Message, 1L, 0L, SolutionCodes.None);
            }
            // Returns true even after a logged failure, so callers cannot tell from the result
            // whether the row was written.
            return true;
        }

        /// <summary>
        /// Inserts one period row using the SQL from ConsultasSql.InsertTempPeriods. The row is
        /// keyed by base code, owner, section number, document number, service type and period
        /// number, followed by the period's four values.
        /// </summary>
        private Boolean INSERT_TEMP_PERIODOS()
        {
            try
            {
                // The counter advances before the insert, so the first period of a block is
                // numbered 1 and the second 2, even if an earlier insert failed.
                int numSeqPeriodo = NumSequenciaPeriodo;
                this.NumSequenciaPeriodo = numSeqPeriodo + 1;

                String stringQuery = ConsultasSql.InsertTempPeriodos();
                ODBCManager CurState = new ODBCManager { CommandModel = stringQuery.ToString() };

                CurState.AddArgumentsValue(Constantes.arg_CNX, base.GetInfExecucao().GetBase().GetCodigo());
                CurState.AddArgumentsValue(Constantes.arg_OWN, base.GetInfExecucao().GetOwner());
                CurState.AddArgumentsValue(Constantes.arg_SIS, this.NumSequenciaServico);
                // Reads the document number left by the last INSERT_TEMP_BASE_EXTERNA call, which
                // ties this period to the document row just inserted.
                CurState.AddArgumentsValue(Constantes.arg_DOC, this.NumSequenciaDocumento);
                CurState.AddArgumentsValue(Constantes.arg_TIPO_SERVICO, TipoServico);
                CurState.AddArgumentsValue(Constantes.arg_NUM_SEQ_PERIODO, NumSequenciaPeriodo);
                CurState.AddArgumentsValue(Constantes.arg_COD_CLIEN_INTERMED, CodClienIntermed);
                CurState.AddArgumentsValue(Constantes.arg_NUM_DOCUMEN_INTERMED, NumDocumenIntermed);
                CurState.AddArgumentsValue(Constantes.arg_GLB_VLR_MENSAL_SERVICO, VlrMensalServico);
                CurState.AddArgumentsValue(Constantes.arg_GLB_VALOR_REAL, ValorReal);
                CurState.AddArgumentsValue(Constantes.arg_GLB_VALOR_A_FATURAR, ValorAFaturar);
                CurState.AddArgumentsValue(Constantes.arg_GLB_VALOR_A_FATURADO_ADIC, ValorAFaturadoAdic);

                ((ConexaoDBODBC)base.GetConexao()).ExecuteCommand(CurState, false);
            }
            catch (DBConcurrencyException)
            {
                // As with the document insert, a concurrency failure is rethrown and stops the
                // remaining import.
                throw new DBConcurrencyException();
            }
            catch (Exception ex)
            {
                // Other failures are logged with the base code and message. The loop in
                // GetInicioImportacao then continues with the next period.
                base.GetLogs().Gravar(Constantes.ERRO_INSERT_PERIODO + base.GetInfExecucao().GetBase().GetCodigo().ToString() + Constantes.ERRO_TRACE + ex.Message, 1L, 0L, SolutionCodes.None);
            }
            // Returns true whether the insert succeeded or was only logged.
            return true;
        }
        #endregion
    }
}
