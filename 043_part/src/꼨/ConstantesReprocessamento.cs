/*
 * Holds the names and lookups used for benefit reprocessing: schema-qualified table and stored
 * procedure names, column names, process-type and code numbers, and a long run of accessors that
 * each return one string from a.gv. The Texto methods take no input and pass a.gv's result
 * straight through. The ComPrefixo methods put an a.gv string in front of the caller's value.
 * Nothing here keeps state, so the members can be called in any order.
 */
namespace 꼨
{
    /// <summary>
    /// Static, so it cannot be instantiated and every member is reached through the class name; the
    /// const values are fixed at compile time.
    /// </summary>
    public static class ConstantesReprocessamento
    {
        #region Table Names

        /// <summary>
        /// Each table name includes its BETHADBA schema, so it can be placed into SQL exactly as
        /// written.
        /// </summary>
        private const string ContratoBanking = "BETHADBA.FODOMINIO_BENEFICIOS_CONTRATO_BANKING";
        private const string DadosFintech = "BETHADBA.GEBANKING_DADOS_FINTECH";
        private const string ContratosBeneficios = "BETHADBA.FODOMINIO_BENEFICIOS_CONTRATO_BANKING_BENEFICIOS";
        private const string OnviroMessageRotaBeneficios = "BETHADBA.GEATENDIMENTOWEBSOCKET_ONVIO_ROTA_DOMINIO_BENEFICIOS";
        private const string OnviroMessageRotaBeneficiosControle = "BETHADBA.GEATENDIMENTOWEBSOCKET_ONVIO_ROTA_DOMINIO_BENEFICIOS_CONTROLE";
        private const string LancamentosBeneficios = "BETHADBA.FODOMINIO_BENEFICIOS_LANCAMENTOS";
        #endregion

        #region StoreProcedures

        /// <summary>
        /// Stored procedure names sit under the DSDBA schema, not BETHADBA like the tables above,
        /// so a call must use the full qualified name given here.
        /// </summary>
        private const string SpAtivacaoPAT = "DSDBA.PC_FO_INSERIR_CARGA_INICIAL_APOS_ATIVACAO_BENEFICIOS";
        private const string SpReprocessarPAT = "DSDBA.PC_BANKING_RESETAR_CARGA_INICIAL_BENEFICIO";
        #endregion

        #region ColumnNames

        /// <summary>
        /// The first three entries in this region are schema-qualified table names. The rest are
        /// bare column names with no table prefix, so any query using them must supply the table
        /// itself.
        /// </summary>
        private const string Empresa = "BETHADBA.GEEMPRE";
        private const string Sistema = "BETHADBA.SYS";
        private const string Empregado = "BETHADBA.FOEMPREGADOS";

        private const string CompanyId = "COMPANY_ID";
        /// <summary>
        /// Holds the same text as GuidOnvioOrigem further down, so either constant yields
        /// GUID_ONVIO.
        /// </summary>
        private const string GuidOnvio = "GUID_ONVIO";
        private const string SituacaoContrato = "SITUACAO_CONTRATO";
        private const string ContratoId = "CONTRATO_ID";
        private const string InicioContrato = "INICIO_CONTRATO";
        private const string InscricaoEmpresa = "INSCRICAO_EMPRESA";
        private const string OPTANTE_PAT = "OPTANTE_PAT";
        private const string PartnerContratoId = "PARTNER_CONTRATO_ID";
        private const string PartnerContratoNome = "PARTNER_CONTRATO_NOME";
        private const string OrganizacaoId = "ORGANIZACAO_ID";
        private const string TipoDocumento = "TIPO_DOCUMENTO";
        private const string ValorPago = "VALOR_PAGO";
        private const string Beneficio = "BENEFICIO";
        private const string Valor = "VALOR";
        private const string Codigo = "CODIGO";
        private const string MsgWS = "MSG_WEBSOCKET";
        private const string MsgId = "MESSAGE_ID";
        private const string MsgDataHora = "DATA_HORA_PROCESSAMENTO";
        private const string AcaoProcessada = "ACAO_PROCESSADA";
        private const string DataHoraInsert = "DATA_HORA_INSERCAO";
        private const string EventDate = "EVENT_DATE";
        private const string TIPO_FOLHA = "TIPO_FOLHA";
        private const string COMPETENCIA = "COMPETENCIA";
        private const string GuidOnvioEmpregado = "GUID_ONVIO_EMPREGADO";
        private const string GuidOnvioEmpresa = "GUID_ONVIO_EMPRESA";
        /// <summary>
        /// Benefit amounts come in pairs, with an INFORMATIVA column and a DESCONTO column for each
        /// benefit kind. Home office, fuel, education and award have only the INFORMATIVA column.
        /// </summary>
        private const string RefeicaoInformativa = "REFEICAO_INFORMATIVA";
        private const string RefeicaoDesconto = "REFEICAO_DESCONTO";
        private const string AlimentacaoInformativa = "ALIMENTACAO_INFORMATIVA";
        private const string AlimentacaoDesconto = "ALIMENTACAO_DESCONTO";
        private const string Processado = "PROCESSADO";
        private const string GuidOnvioCompany = "GUID_ONVIO_COMPANY";
        private const string VrVaInformativa = "VR_VA_INFORMATIVA";
        private const string VrVaDesconto = "VR_VA_DESCONTO";
        private const string AlimentacaoPatInformativa = "ALIMENTACAO_PAT_INFORMATIVA";
        private const string AlimentacaoPatDesconto = "ALIMENTACAO_PAT_DESCONTO";
        private const string RefeicaoPatInformativa = "REFEICAO_PAT_INFORMATIVA";
        private const string RefeicaoPatDesconto = "REFEICAO_PAT_DESCONTO";
        private const string MobilidadeInformativa = "MOBILIDADE_INFORMATIVA";
        private const string MobilidadeDesconto = "MOBILIDADE_DESCONTO";
        private const string SaudeInformativa = "SAUDE_INFORMATIVA";
        private const string SaudeDesconto = "SAUDE_DESCONTO";
        private const string HomeOfficeInformativa = "HOME_OFFICE_INFORMATIVA";
        private const string CombustivelInformativa = "COMBUSTIVEL_INFORMATIVA";
        private const string EducacaoInformativa = "EDUCACAO_INFORMATIVA";
        private const string PremiacaoInformativa = "PREMIACAO_INFORMATIVA";
        /// <summary>
        /// The constant name COD_EMP and its text CODI_EMP differ, so search by the text when
        /// matching a column in SQL.
        /// </summary>
        private const string COD_EMP = "CODI_EMP";
        private const string GuidOnvioOrigem = "GUID_ONVIO";
        private const string EXISTE = "EXISTE";
        private const string ID = "ID";

        #endregion

        #region ProcessTypes
        /// <summary>
        /// Typed long, so comparing either of these with an int widens the int without a cast.
        /// </summary>
        internal const long ReprocessamentoAtivarPAT = 1;
        internal const long ReprocessamentoResetarCargaInicialPAT = 2;
        #endregion

        #region Codes
        /// <summary>
        /// Both values are negative, so neither can equal any positive code, and -1 and -2 also
        /// differ from each other.
        /// </summary>
        internal const long CodigoEmpresa = -1;
        internal const long CodigoSistema = -2;
        #endregion

        /// <summary>
        /// Each Texto method takes no argument and returns whatever its a.gv call returns, with no
        /// caching or checks here. Changing which a.gv member a method calls changes the text for
        /// every caller.
        /// </summary>
        internal static string Texto01()
            => a.gv.꼦꼹();
        internal static string Texto02()
            => a.gv.꽤꽒();
        internal static string Texto03()
            => a.gv.꽤꾈();
        internal static string Texto04()
            => a.gv.꽤꽷();
        internal static string Texto05()
            => a.gv.꽤꽇();
        internal static string Texto06()
            => a.gv.꽤꽋();
        internal static string Texto07()
            => a.gv.꽤꽰();
        internal static string Texto08()
            => a.gv.꽤꾅();
        internal static string Texto09()
            => a.gv.꽤꼲();
        internal static string Texto10()
            => a.gv.꽤꽿();
        internal static string Texto11()
            => a.gv.꽤꾉();

        /// <summary>
        /// Texto12 through Texto16 are public, so code outside this assembly can call them; every
        /// other accessor here is internal.
        /// </summary>
        public static string Texto12()
            => a.gv.꽤꽄();
        public static string Texto13()
            => a.gv.꽤꼵();
        public static string Texto14()
            => a.gv.꽤꾐();
        public static string Texto15()
            => a.gv.꽤꽪();
        public static string Texto16()
            => a.gv.꽤꼰();

        internal static string Texto17()
            => a.gv.꽤꾃();
        internal static string Texto18()
            => a.gv.꽤꽩();
        /// <summary>
        /// Texto19 calls the same a.gv member that ReprocessamentoBeneficios uses as the table name
        /// when it looks up a record by GUID.
        /// </summary>
        internal static string Texto19()
            => a.gv.꾈();
        internal static string Texto20()
            => a.gv.꽤꼠();
        internal static string Texto21()
            => a.gv.꽤꽍();
        internal static string Texto22()
            => a.gv.꽤꼴();
        internal static string Texto23()
            => a.gv.꽤꽗();
        /// <summary>
        /// Texto24 calls the a.gv member that ReprocessamentoBeneficios reads as the id column of
        /// that same lookup.
        /// </summary>
        internal static string Texto24()
            => a.gv.꽷();
        /// <summary>
        /// Texto25 and Texto31 both call a.gv.꼨꽣, so they always return equal text. It is the same
        /// member ReprocessamentoBeneficios uses as the argument name for the GUID.
        /// </summary>
        internal static string Texto25()
            => a.gv.꼨꽣();
        internal static string Texto26()
            => a.gv.꼺꽽();
        internal static string Texto27()
            => a.gv.꼦꼠();
        internal static string Texto28()
            => a.gv.꾅꽔();
        internal static string Texto29()
            => a.gv.꼺꽘();
        internal static string Texto30()
            => a.gv.꽫꾓();
        internal static string Texto31()
            => a.gv.꼨꽣();
        internal static string Texto32()
            => a.gv.꽮();
        internal static string Texto33()
            => a.gv.꽤꽮();
        internal static string Texto34()
            => a.gv.꽤꽣();
        internal static string Texto35()
            => a.gv.꽤꽃();
        internal static string Texto36()
            => a.gv.꽤꽦();
        internal static string Texto37()
            => a.gv.꽤꽎();
        internal static string Texto38()
            => a.gv.꼪();
        internal static string Texto39()
            => a.gv.꽫꽌();
        internal static string Texto40()
            => a.gv.꾅꾖();
        internal static string Texto41()
            => a.gv.꽆꽈();
        internal static string Texto42()
            => a.gv.꽤꽼();
        internal static string Texto43()
            => a.gv.꽼꽸();
        internal static string Texto44()
            => a.gv.꽤꽵();
        internal static string Texto45()
            => a.gv.꽤꼹();
        internal static string Texto46()
            => a.gv.꽤꼺();
        internal static string Texto47()
            => a.gv.꽤꼥();
        internal static string Texto48()
            => a.gv.꽤꼦();
        internal static string Texto49()
            => a.gv.꽤꽆();
        internal static string Texto50()
            => a.gv.꽤꽏();
        internal static string Texto51()
            => a.gv.꽤꾑();
        internal static string Texto52()
            => a.gv.꽦꼶();
        internal static string Texto53()
            => a.gv.꽤꼱();
        internal static string Texto54()
            => a.gv.꽤꾊();
        internal static string Texto55()
            => a.gv.꽤꽟();
        internal static string Texto56()
            => a.gv.꽤꽌();
        internal static string Texto57()
            => a.gv.꽤꼫();
        internal static string Texto58()
            => a.gv.꽤꽤();
        internal static string Texto59()
            => a.gv.꽤꾂();
        internal static string Texto60()
            => a.gv.꽤꽖();
        internal static string Texto61()
            => a.gv.꽤꾔();
        internal static string Texto62()
            => a.gv.꽤꽢();
        internal static string Texto63()
            => a.gv.꽤꾋();
        internal static string Texto64()
            => a.gv.꽤꽐();
        internal static string Texto65()
            => a.gv.꽤꼾();
        internal static string Texto66()
            => a.gv.꽤꼩();
        internal static string Texto67()
            => a.gv.꽤꼘();
        internal static string Texto68()
            => a.gv.꽤꼣();
        internal static string Texto69()
            => a.gv.꽤꼮();
        internal static string Texto70()
            => a.gv.꽤꾗();

        /// <summary>
        /// Each ComPrefixo method prepends one a.gv string to valor. String concatenation treats
        /// null as empty, so ComPrefixo01(null) returns the prefix alone, the same result as an
        /// empty valor.
        /// </summary>
        internal static string ComPrefixo01(string valor)
            => a.gv.꽤꽯() + valor;
        internal static string ComPrefixo02(string valor)
            => a.gv.꽤꽻() + valor;
        internal static string ComPrefixo03(string valor)
            => a.gv.꽤꽥() + valor;
        internal static string ComPrefixo04(string valor)
            => a.gv.꽤꽸() + valor;
        internal static string ComPrefixo05(string valor)
            => a.gv.꽤꼚() + valor;
        internal static string ComPrefixo06(string valor)
            => a.gv.꽤꽹() + valor;
        internal static string ComPrefixo07(string valor)
            => a.gv.꽤꽜() + valor;
        internal static string ComPrefixo08(string valor)
            => a.gv.꽤꽾() + valor;
        internal static string ComPrefixo09(string valor)
            => a.gv.꽤꾍() + valor;
        internal static string ComPrefixo10(string valor)
            => a.gv.꽤꼳() + valor;

        internal static string Texto71()
            => a.gv.꽤꼙();
        internal static string Texto72()
            => a.gv.꽤꽡();
    }
}
