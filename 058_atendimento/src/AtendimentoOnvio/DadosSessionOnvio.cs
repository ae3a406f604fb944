/*
 * Parses the logged-in user's session JSON into ids and module permission flags, then stores the
 * company id and module flags in one database row with key 1. lerPropriedades must run before
 * salvarDadosBanco. Until the JSON is parsed, the properties hold empty Guids and false, and the
 * save writes whatever the properties hold. Both methods catch every exception, log it when a
 * logger was supplied, and return false. Saving needs the connection passed to the two-argument
 * constructor. With the parameterless one, the save throws inside its try and returns false
 * without logging.
 */
using System;
using atendimento.Controle;
using atendimento.AtendimentoOnvio.Banco;
using atendimento.Solbenor.Contabil;
using ConexoesDBODBC;
using System.Data;

namespace atendimento.AtendimentoOnvio
{
    /// <summary>
    /// Esta é a classe para mapear os dados da sessão do usuário logado no site
    /// </summary>
    public class DadosSessionOnvio
    {
        /// <summary>
        /// Member names are used through ToString() as JSON keys and path segments, so renaming a
        /// member changes which key is read.
        /// </summary>
        public enum Propriedades
        {
            companyId,
            userId,
            udsSessionId,
            udsSessionBindings,
            featureResourcePermissions,
            featureResourcePermissionsMap,
            applications,
            brCustos,
            brEmployeePortal,
            brProcess,
            brChat
        }
        /// <summary>
        /// The comparison ignores case, so "granted" or "GRANTED" also counts as granted.
        /// </summary>
        public enum Valores
        {
            Granted
        }

        /// <summary>
        /// Optional; when it is null, both catch blocks swallow errors silently.
        /// </summary>
        private GravaLog gravaLog = null;
        /// <summary>
        /// Needed by salvarDadosBanco and set only through the two-argument constructor.
        /// </summary>
        private MultiConexaoSybase conexao = null;
        public System.Guid companyId { get; private set; }
        public System.Guid userId { get; private set; }
        public System.Guid udsSessionId { get; private set; }
        public bool BRCustosGranted { get; private set; }
        public bool BREmployeePortalGranted { get; private set; }
        public bool BRProcess { get; private set; }
        public bool BRChat { get; private set; }
        public string FeatureResourcePermissions { get; set; }
        public System.Guid ContactId { get; set; }
        public string ContabilFirmId { get; set; }
        public System.Guid UdsLongToken { get; set; }
        public DateTimeOffset CreatedDateTime { get; set; }

        public DadosSessionOnvio()
        {
        }
        public DadosSessionOnvio(MultiConexaoSybase conexao, GravaLog gravaLog)
        {
            this.conexao = conexao;
            this.gravaLog = gravaLog;
        }

        /// <summary>
        /// Lookups run in a fixed order, and a failure at any step skips the rest. Properties
        /// assigned before the failing step keep their new values, later ones keep their previous
        /// values, and the method returns false.
        /// </summary>
        public bool lerPropriedades(string asJson)
        {
            bool retorno = false;
            try
            {
                // Paths passed to the JSON helpers use a backslash between nested keys, here
                // udsSession then createdDateTime. DateTime.Parse uses the current culture, and
                // the result converts implicitly to DateTimeOffset.
                CreatedDateTime = DateTime.Parse( RequisicaoRESTFul.getValorJSONByPath(asJson, "udsSession\\createdDateTime"));
                // new Guid throws on null or malformed text, which lands in the catch.
                UdsLongToken = new Guid(RequisicaoRESTFul.getValorJSONByPath(asJson, "udsLongToken"));
                companyId = new Guid(RequisicaoRESTFul.getValorJSON(asJson, Propriedades.companyId.ToString()));
                ContactId = new Guid(RequisicaoRESTFul.getValorJSON(asJson, "contactId"));
                ContabilFirmId = RequisicaoRESTFul.getValorJSONByPath(asJson, "udsSessionBindings\\applicationConfiguration\\contabilFirmId");
                userId = new Guid(RequisicaoRESTFul.getValorJSON(asJson, Propriedades.userId.ToString()));
                udsSessionId = new Guid(RequisicaoRESTFul.getValorJSON(asJson, Propriedades.udsSessionId.ToString()));
                // The full path is
                // udsSessionBindings\featureResourcePermissions\featureResourcePermissionsMap\applications\brCustos:
                // the prefix from getFRPsPath plus two segments.
                string valor = RequisicaoRESTFul.getValorJSONByPath(asJson, getFRPsPath() + "\\" + Propriedades.applications.ToString() + "\\" + Propriedades.brCustos.ToString());
                BRCustosGranted = valor.Equals(Valores.Granted.ToString(), StringComparison.InvariantCultureIgnoreCase);

                // Unlike brCustos and brProcess, this path does not go through applications. It
                // reads the brEmployeePortal key nested inside a brEmployeePortal object of the
                // permissions map.
                valor = RequisicaoRESTFul.getValorJSONByPath(asJson, getFRPsPath() + "\\" + Propriedades.brEmployeePortal.ToString() + "\\" + Propriedades.brEmployeePortal.ToString());
                // Keeps the raw value found at the permissions-map path itself, not a single
                // permission.
                FeatureResourcePermissions = RequisicaoRESTFul.getValorJSONByPath(asJson, getFRPsPath());
                BREmployeePortalGranted = valor.Equals(Valores.Granted.ToString(), StringComparison.InvariantCultureIgnoreCase);

                valor = RequisicaoRESTFul.getValorJSONByPath(asJson, getFRPsPath() + "\\" + Propriedades.applications.ToString() + "\\" + Propriedades.brProcess.ToString());
                BRProcess = valor.Equals(Valores.Granted.ToString(), StringComparison.InvariantCultureIgnoreCase);

                // The chat flag is not read from the JSON and is always false here, so
                // salvarDadosBanco stores false for the chat module.
                BRChat = false;

                retorno = true;

            }
            catch (Exception ex)
            {
                if (gravaLog != null)
                    gravaLog.gravarLog("Erro ao parsear dados da sessão do usuário: " + ex.Message, 1L, 0L);
            }
            return retorno;
        }

        /// <summary>
        /// Reads the row with key 1. If the row exists, only fields that are null or differ from
        /// the parsed values are overwritten, and it is written back only when something changed.
        /// If no row exists, a new row is inserted. Returns true also when nothing needed writing.
        /// </summary>
        public bool salvarDadosBanco()
        {
            bool retorno = false;
            try
            {
                DadosSessaoCompanyDao dados;
                SolbenorDadosContabil onvioDadosContabil = new SolbenorDadosContabil(this.conexao);
                dados = new DadosSessaoCompanyDao();
                // The select is built from this key, and the insert branch below reuses this same
                // object with key 1 still set.
                dados.chave = 1;
                using (DataTable dt = conexao.getDadosSelect(dados.GetSelectSQL(), "DadosSessaoCompanyDao"))
                {
                    // If the select returns several rows, only the first is used.
                    if (dt.Rows.Count > 0)
                    {
                        dados = new DadosSessaoCompanyDao();
                        dados.ReadDataRow(dt.Rows[0]);
                        bool alterou = false;
                        // A field counts as changed when the stored value is null or different.
                        // For example, stored possuiModuloCustos true with BRCustosGranted false
                        // sets it to false and alterou to true.
                        if (dados.companyId == null ||  dados.companyId != companyId)
                        {
                            alterou = true;
                            dados.companyId = companyId;
                        }
                        if (dados.possuiModuloCustos != BRCustosGranted || dados.possuiModuloCustos == null)
                        {
                            alterou = true;
                            dados.possuiModuloCustos = BRCustosGranted;
                        }
                        if (dados.possuiModuloPortalEmpregado != BREmployeePortalGranted || dados.possuiModuloPortalEmpregado == null)
                        {
                            alterou = true;
                            dados.possuiModuloPortalEmpregado = BREmployeePortalGranted;
                        }
                        if (dados.possuiModuloDranenexProcessos != BRProcess || dados.possuiModuloDranenexProcessos == null)
                        {
                            alterou = true;
                            dados.possuiModuloDranenexProcessos = BRProcess;
                        }
                        if (dados.possuiModuloChat != BRChat || dados.possuiModuloChat == null)
                        {
                            alterou = true;
                            dados.possuiModuloChat = BRChat;
                        }
                        if (alterou)
                        {
                            // Raises a shared static flag before the update; this method never
                            // resets it.
                            ControleRequisicaoBase.InserirLog = true;
                            // Key 1 is set again on the object filled by ReadDataRow, so the
                            // update targets that key whatever was loaded.
                            dados.chave = 1;
                            onvioDadosContabil.AtualizaDados(dados);
                        }
                    }
                    else
                    {
                        // No stored row yet: the object created above, still with key 1, receives
                        // every parsed value and is inserted.
                        dados.companyId = companyId;
                        dados.possuiModuloCustos = BRCustosGranted;
                        dados.possuiModuloPortalEmpregado = BREmployeePortalGranted;
                        dados.possuiModuloDranenexProcessos = BRProcess;
                        dados.possuiModuloChat = BRChat;
                        onvioDadosContabil.InsereDados(dados);
                    }
                }
                retorno = true;
            }
            catch (Exception ex)
            {
                if (gravaLog != null)
                    gravaLog.gravarLog("Erro ao salvar dados da sessão do usuário: " + ex.Message, 1L, 0L);
            }
            return retorno;
        }

        /// <summary>
        /// Builds udsSessionBindings\featureResourcePermissions\featureResourcePermissionsMap, the
        /// prefix of every permission lookup in lerPropriedades.
        /// </summary>
        private string getFRPsPath()
        {
            return Propriedades.udsSessionBindings.ToString() + "\\" + Propriedades.featureResourcePermissions.ToString() + "\\" + Propriedades.featureResourcePermissionsMap.ToString();
        }
    }
}
