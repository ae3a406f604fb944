/*
 * Reads and writes a run flag and two lookup values over a Sybase multi-connection, and exposes
 * them through the IActiveExecutionDao interface. JaExecutado and RegistrarExecucao pass the same
 * two key arguments to the same table, so the flag written by one is the flag the other reads
 * back. ObterCodigoEscritorio and ObterQuantidadeRegistros run queries without arguments and
 * convert a value from the first row. None of the methods catch errors, so query and conversion
 * failures reach the caller.
 */
using System;
using System.Globalization;

namespace AgenteComunicacao
{
    //    Envio de Usuários com Acesso Externo
    public class EnvioUsuariosAcessoExterno : 꾈.IActiveExecutionDao
    {
        private const string TabelaGeInicial = "GEINICIAL";
        private const string SecaoAgenteComunicacao = "agente_comunicacao";
        private const string ChaveEnviarUsuariosAcessoExterno = "enviar_usuarios_acesso_externo";
        private const string ColunaChave = "CHAVE";
        private const string ColunaSecao = "SECAO";
        private const string ColunaValor = "VALOR";
        private const string FormatoDataHora = "yyyy-MM-dd HH:mm:ss";
        /// <summary>
        /// Shared by every query here; it is supplied once by the constructor and, being readonly,
        /// is never replaced.
        /// </summary>
        private readonly ConexoesDBODBC.Sybase.MultiConexaoSybase _conexao;

        public EnvioUsuariosAcessoExterno(ConexoesDBODBC.Sybase.MultiConexaoSybase conexao)
        {
            _conexao = conexao;
        }

        public bool JaExecutado()
        {
            var odbcManager = new ConexoesDBODBC.Util.ODBCManager
            {
                TableName = a.gv.꽰꽰(),
                CommandModel = a.gv.꼝꽯(),
            };
            // These two arguments pick out the flag row. RegistrarExecucao must pass the same
            // pair, or the check and the write would refer to different rows.
            odbcManager.AddArgumentsValue(a.gv.꽉(), a.gv.꽰꾅());
            odbcManager.AddArgumentsValue(a.gv.꼼(), a.gv.꼝꽻());
            using (System.Data.DataTable getDataTableConsultaExec = _conexao.GetDataTable(odbcManager, false))
            {
                // True only when a row exists and its value converts to a positive number. No row,
                // 0 or a negative value all count as not yet run.
                return getDataTableConsultaExec.Rows.Count > 0 &&
                       System.Convert.ToInt32(
                           getDataTableConsultaExec.Rows[0][a.gv.꼾꽳()],
                           System.Globalization.CultureInfo.InvariantCulture) > 0;
            }
        }

        public int? ObterCodigoEscritorio()
        {
            var odbcManager = new ConexoesDBODBC.Util.ODBCManager
            {
                TableName = a.gv.꽃꾈(),
                CommandModel = a.gv.꾔꼺()
            };
            using (System.Data.DataTable getDataTableConsultaExec = _conexao.GetDataTable(odbcManager, false))
            {
                // A missing row and a DBNull cell both give null, so callers see a single "no
                // code" case. Any other value is converted with the invariant culture.
                if (getDataTableConsultaExec.Rows.Count == 0 ||
                    getDataTableConsultaExec.Rows[0][a.gv.꾃꾊()] == System.DBNull.Value)
                {
                    return null;
                }
                return System.Convert.ToInt32(
                    getDataTableConsultaExec.Rows[0][a.gv.꾃꾊()], System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        public int ObterQuantidadeRegistros()
        {
            var odbcManager = new ConexoesDBODBC.Util.ODBCManager
            {
                TableName = a.gv.꽎꽣(),
                CommandModel = a.gv.꼝꽥()
            };
            using (System.Data.DataTable getDataTableConsultaExec = _conexao.GetDataTable(odbcManager, false))
            {
                // Expects the query to return at least one row. On an empty result, Rows[0] throws
                // instead of giving 0.
                return System.Convert.ToInt32(
                    getDataTableConsultaExec.Rows[0][a.gv.꼲꾇()], System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        public void RegistrarExecucao()
        {
            var odbcManager = new ConexoesDBODBC.Util.ODBCManager
            {
                TableName = a.gv.꽰꽰(),
                CommandModel = a.gv.꽃꼻()
            };
            odbcManager.AddArgumentsValue(a.gv.꽉(), a.gv.꽰꾅());
            odbcManager.AddArgumentsValue(a.gv.꼼(), a.gv.꼝꽻());
            // The current local time, formatted with the invariant culture so the stored text does
            // not depend on the machine's regional settings.
            odbcManager.AddArgumentsValue(
                a.gv.꼪(), System.DateTime.Now.ToString(a.gv.꼲꼰(), CultureInfo.InvariantCulture));
            odbcManager.AddArgumentsValue(a.gv.꼨꼸(), a.gv.꽵());
            _conexao.ExecuteCommand(odbcManager, false);
        }

        // The sender (Onvio...ExternalAccessUsersSender) reads the flag and the counts through IActiveExecutionDao.
        bool 꾈.IActiveExecutionDao.IsFlagProcessed() { return JaExecutado(); }
        /// <summary>
        /// Each explicit member just forwards to one public method. These names can be reached only
        /// through an IActiveExecutionDao reference.
        /// </summary>
        int? 꾈.IActiveExecutionDao.GetCompanyId() { return ObterCodigoEscritorio(); }
        int 꾈.IActiveExecutionDao.GetContagem() { return ObterQuantidadeRegistros(); }
        void 꾈.IActiveExecutionDao.UpdateFlagProcessed() { RegistrarExecucao(); }
    }
}
