/*
 * Holds the SQL text, an API path and the error messages shared by the initial-load code, plus six
 * static strings assigned once during type initialization.
 */
namespace atendimento.Models
{
    internal static class AtendimentoConstants
    {
        /// <summary>
        /// The five ? markers are positional ODBC parameters, bound in the order of the column
        /// list.
        /// </summary>
        public const string InsertCargaInicialBrClient = "INSERT INTO BETHADBA.GEATENDIMENTOCARGAINICIALBRCLIENT " +
                                            "(CODI_EMP, STATUS, ENVIO_ID, ENVIO_RESULT, ENVIO_PROTOCOL)" +
                                            "VALUES (?, ?, ?, ?, ?)";

        /// <summary>
        /// Lists companies with no row yet in the initial-load table, so a company drops out of
        /// this result once its insert runs.
        /// </summary>
        public const string SelectEmpresasSemCargaInicial = "SELECT CODI_EMP, GUID_ONVIO FROM BETHADBA.GEEMPRE WHERE CODI_EMP NOT IN " +
                                        "(SELECT CODI_EMP FROM BETHADBA.GEATENDIMENTOCARGAINICIALBRCLIENT)";

        public const string CallInsereAcaoConsultarCarga = "CALL DSDBA.PG_INSERE_ACAO_CONSULTAR_CARGA_BRCLIENT();";

        /// <summary>
        /// Returns a row only for an action with status 1; the table code is bound before the
        /// action.
        /// </summary>
        public const string SelectAcaoAtiva = "SELECT 1 FROM BETHADBA.GEATENDIMENTOACOES_ONVIO AS ACOES WHERE " +
                            "ACOES.STATUS = 1 AND ACOES.CODIGO_TABELA = ? AND ACOES.ACAO = ?";

        public const string SelectEmpresasPorStatus = "SELECT CODI_EMP FROM BETHADBA.GEATENDIMENTOCARGAINICIALBRCLIENT WHERE STATUS <> ?";

        public const string SnapshotFinishPath = "/api/br-client-stream//v1/snapshot/finish";

        public const string FalhaEnviarEmpresa = "Falha ao enviar a Empresa para o Onvio";
        public const string FalhaEnviarContador = "Falha ao enviar o Contador para o Onvio";
        public const string FalhaEnviarSocio = "Falha ao enviar o Sócio para o Onvio";


        /// <summary>
        /// These fields are not readonly, so any code can reassign them after initialization.
        /// </summary>
        public static string ValorAuxiliar1 = a.gv.꼩꽢();
        public static string ValorAuxiliar2 = a.gv.꼩꾋();
        public static string ValorAuxiliar3 = a.gv.꼩꽐();
        public static string ValorAuxiliar4 = a.gv.꼩꼾();
        public static string ValorAuxiliar5 = a.gv.꼩꼩();
        public static string SelectAtividadeEconomica = a.gv.꼩꼘();
    }
}
