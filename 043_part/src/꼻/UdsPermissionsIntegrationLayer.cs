/*
 * Parses a session JSON payload into identifiers and permission flags, then reconciles those flags
 * against a single stored company-session row in a Sybase database. 꼻(json) has to run first,
 * because 꽃() only copies the fields it filled. 꽃() then reads the row with Id 1 and either
 * updates the columns that differ or inserts a new row. Grant flags are true when the value at
 * their JSON path equals Granted, ignoring case; control flags come from a string list under
 * infrastructure access controls. Both entry points catch every exception, log the message when a
 * logger exists, and return false.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using atendimento.Enums;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using Newtonsoft.Json;
using atendimento.AtendimentoOnvio.Custos.Banco;

namespace 꼻
{
    public partial class UdsPermissionsIntegrationLayer
    {
        /// <summary>
        /// Company identifier, copied into CompanyId by both UpdateApplicationPermissions and
        /// CreateRecord.
        /// </summary>
        private Guid companyId;
        
        public Guid 꽀()
        {
            return companyId;
        }
        
        /// <summary>
        /// Overloads of 꽀 are told apart only by argument type (Guid, string, DateTimeOffset), so
        /// the type of the argument decides which field a call writes.
        /// </summary>
        public void 꽀(Guid value)
        {
            companyId = value;
        }
       
        /// <summary>
        /// Filled only from the userId key by 꼻(json); no public setter exists.
        /// </summary>
        private Guid userId;

        public Guid 꽫()
        {
            return userId;
        }

        private void SetUserId(Guid value)
        {
            userId = value;
        }

        private Guid udsSessionId;

        public Guid 꼻()
        {
            return udsSessionId;
        }

        private void SetUdsSessionId(Guid value)
        {
            udsSessionId = value;
        }

        /// <summary>
        /// Grant flags like this one are written by 꼻(json) and read by the reconcile methods; a
        /// flag keeps its old value when parsing stops early.
        /// </summary>
        private bool custosGranted;

        public bool 꼨()
        {
            return custosGranted;
        }

        private void SetCustosGranted(bool value)
        {
            custosGranted = value;
        }

        private bool employeePortalGranted;

        public bool 꽒()
        {
            return employeePortalGranted;
        }

        private void SetEmployeePortalGranted(bool value)
        {
            employeePortalGranted = value;
        }

        private bool processGranted;

        public bool 꾈()
        {
            return processGranted;
        }

        private void SetProcessGranted(bool value)
        {
            processGranted = value;
        }

        private bool chatGranted;

        public bool 꽷()
        {
            return chatGranted;
        }

        private void SetChatGranted(bool value)
        {
            chatGranted = value;
        }

        private bool reservedFlag1;

        public bool 꽇()
        {
            return reservedFlag1;
        }

        private void SetReservedFlag1(bool value)
        {
            reservedFlag1 = value;
        }

        private bool publicLinkGranted;

        public bool 꽋()
        {
            return publicLinkGranted;
        }

        private void SetPublicLinkGranted(bool value)
        {
            publicLinkGranted = value;
        }

        private bool reservedFlag2;

        public bool 꽰()
        {
            return reservedFlag2;
        }

        private void SetReservedFlag2(bool value)
        {
            reservedFlag2 = value;
        }

        /// <summary>
        /// True when the infrastructure access control list contains BR_EnablePublishingPublicLink;
        /// it is ORed with the publishing grant whenever PossuiLinkPublico is written.
        /// </summary>
        private bool publicLinkControlEnabled;

        public bool 꾅()
        {
            return publicLinkControlEnabled;
        }

        private void SetPublicLinkControlEnabled(bool value)
        {
            publicLinkControlEnabled = value;
        }

        private bool icebergGranted;

        public bool 꼲()
        {
            return icebergGranted;
        }

        private void SetIcebergGranted(bool value)
        {
            icebergGranted = value;
        }

        private bool atendimentoGranted;

        public bool 꽿()
        {
            return atendimentoGranted;
        }

        private void SetAtendimentoGranted(bool value)
        {
            atendimentoGranted = value;
        }

        private bool certificadosGranted;

        public bool 꾉()
        {
            return certificadosGranted;
        }

        private void SetCertificadosGranted(bool value)
        {
            certificadosGranted = value;
        }

        private bool importCertificatesGranted;

        public bool 꽄()
        {
            return importCertificatesGranted;
        }

        private void SetImportCertificatesGranted(bool value)
        {
            importCertificatesGranted = value;
        }

        private bool emprestimoConsignadoGranted;

        public bool 꼵()
        {
            return emprestimoConsignadoGranted;
        }

        private void SetEmprestimoConsignadoGranted(bool value)
        {
            emprestimoConsignadoGranted = value;
        }
        
        private bool addClientsMigrationGranted;

        public bool 꾐()
        {
            return addClientsMigrationGranted;
        }

        private void SetAddClientsMigrationGranted(bool value)
        {
            addClientsMigrationGranted = value;
        }
        
        private bool contabilIntegrationGranted;

        public bool 꽪()
        {
            return contabilIntegrationGranted;
        }

        private void SetContabilIntegrationGranted(bool value)
        {
            contabilIntegrationGranted = value;
        }
        
        private bool newEmployeePortalGranted;

        public bool 꼰()
        {
            return newEmployeePortalGranted;
        }

        private void SetNewEmployeePortalGranted(bool value)
        {
            newEmployeePortalGranted = value;
        }
        
        /// <summary>
        /// Set from the BR_NewEmployeePortal entry of the access control list and ORed with 꼰() in
        /// UpdateModuleSettings.
        /// </summary>
        private bool newEmployeePortalControlEnabled;

        public bool 꾃()
        {
            return newEmployeePortalControlEnabled;
        }

        private void SetNewEmployeePortalControlEnabled(bool value)
        {
            newEmployeePortalControlEnabled = value;
        }
        
        private bool blockScreenGranted;

        public bool 꽩()
        {
            return blockScreenGranted;
        }

        private void SetBlockScreenGranted(bool value)
        {
            blockScreenGranted = value;
        }
        
        /// <summary>
        /// Set from the BR_BlockScreenEmployeePortal entry of the access control list and ORed with
        /// 꽩() in UpdateModuleSettings.
        /// </summary>
        private bool blockScreenControlEnabled;

        public bool 꼠()
        {
            return blockScreenControlEnabled;
        }

        private void SetBlockScreenControlEnabled(bool value)
        {
            blockScreenControlEnabled = value;
        }
        
        /// <summary>
        /// Member names double as JSON keys and path segments through ToString, so renaming a
        /// member changes the path that is read.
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
            brChat,
            brIceberg,
            brEmprestimoConsignado,
            brAtendimento,
            onvioBR,
            enablePublishingPublicLink,
            infrastructureAccessControls,
            BR_EnablePublishingPublicLink,
            enableAddClientsMigration,
            contabil_Onvio_Integration,
            newEmployeePortal,
            BR_NewEmployeePortal,
            BlockScreenEmployeePortal,
            BR_BlockScreenEmployeePortal,
            brCertificados,
            importCertificates,
            Platform,
            UberAdmin
        }

        /// <summary>
        /// The name Granted is the exact text compared, ignoring case, against every permission
        /// value.
        /// </summary>
        public enum Valores
        {
            Granted
        }

        /// <summary>
        /// Raw JSON text found at the permissions map path; 꼻(json) stores it and 꼨(key) later
        /// looks keys up inside it.
        /// </summary>
        private string permissionsMap;

        public string 꽍()
        {
            return permissionsMap;
        }

        public void 꽀(string value)
        {
            permissionsMap = value;
        }

        private Guid referenceId;

        public Guid 꼴()
        {
            return referenceId;
        }

        public void 꼨(Guid value)
        {
            referenceId = value;
        }

        private string referenceText;

        public string 꽗()
        {
            return referenceText;
        }

        public void 꽫(string value)
        {
            referenceText = value;
        }

        private Guid sessionKey;

        public Guid 꽮()
        {
            return sessionKey;
        }

        public void 꽒(Guid value)
        {
            sessionKey = value;
        }

        /// <summary>
        /// Set through the implicit DateTime to DateTimeOffset conversion; a parsed value of Local
        /// or Unspecified kind takes the machine's local offset.
        /// </summary>
        private DateTimeOffset timestamp;

        public DateTimeOffset 꽣()
        {
            return timestamp;
        }

        public void 꽀(DateTimeOffset value)
        {
            timestamp = value;
        }

        /// <summary>
        /// Leaves connection and logger null, so 꽃() has no database to read, and failures are not
        /// logged because the catch blocks check for null.
        /// </summary>
        public UdsPermissionsIntegrationLayer()
        {
        }

        private static readonly Propriedades[] sessionBindingKeys = new Propriedades[5]
        {
            Propriedades.udsSessionBindings,
            Propriedades.featureResourcePermissions,
            Propriedades.featureResourcePermissionsMap,
            Propriedades.Platform,
            Propriedades.UberAdmin
        };

        /// <summary>
        /// Connection and logger are kept for 꽃() and for the catch blocks of both entry points.
        /// </summary>
        public UdsPermissionsIntegrationLayer(MultiConexaoSybase connection, 꽀.LogGrupo logger)
        {
            this.connection = connection;
            this.logger = logger;
        }

        private MultiConexaoSybase connection;

        private 꽀.LogGrupo logger;

        /// <summary>
        /// Steps run in a fixed order and stop at the first exception. Fields set before the
        /// failure keep their new values, the rest keep old ones, and false is returned.
        /// </summary>
        public virtual bool 꼻(string json)
        {
            bool result = false;
            try
            {
                // global:: is needed because 꽀 is also a method name in this class; the qualifier
                // makes the name resolve from the root namespace. A missing or unparseable value
                // throws here and ends the parse.
                꽀(DateTime.Parse(global::꽀.RequisicaoRestServico.ValorJsonPorCaminho(json, a.gv.꽃꼞())));
                꽒(new Guid(global::꽀.RequisicaoRestServico.ValorJsonPorCaminho(json, a.gv.꽃꼢())));
                // new Guid throws on text that is not a GUID, which aborts every later step.
                꽀(new Guid(global::꽀.RequisicaoRestServico.ValorJson(json, Propriedades.companyId.ToString())));
                꼨(new Guid(global::꽀.RequisicaoRestServico.ValorJson(json, a.gv.꽃꾏())));
                꽫(global::꽀.RequisicaoRestServico.ValorJsonPorCaminho(json, a.gv.꽃꽈()));
                SetUserId(new Guid(global::꽀.RequisicaoRestServico.ValorJson(json, Propriedades.userId.ToString())));
                SetUdsSessionId(new Guid(global::꽀.RequisicaoRestServico.ValorJson(json, Propriedades.udsSessionId.ToString())));
                // Path segments are concatenated with a.gv.꽷꾅() between them: the permissions map
                // path, then applications, then brCustos. Concatenating enum values with strings
                // uses their member names.
                string permission = global::꽀.RequisicaoRestServico.ValorJsonPorCaminho(json, PermissionsMapPath() + a.gv.꽷꾅() + Propriedades.applications + a.gv.꽷꾅() + Propriedades.brCustos);
                // If the lookup yields null, calling Equals on it throws, and the whole parse
                // returns false.
                SetCustosGranted(permission.Equals(Valores.Granted.ToString(), StringComparison.InvariantCultureIgnoreCase));
                // The employee portal value sits under brEmployeePortal twice, not under
                // applications like the neighbouring grants.
                permission = global::꽀.RequisicaoRestServico.ValorJsonPorCaminho(json, PermissionsMapPath() + a.gv.꽷꾅() + Propriedades.brEmployeePortal + a.gv.꽷꾅() + Propriedades.brEmployeePortal);
                // Keeps the whole map text so 꼨(key) can query keys that are not cached as fields.
                꽀(global::꽀.RequisicaoRestServico.ValorJsonPorCaminho(json, PermissionsMapPath()));
                SetEmployeePortalGranted(permission.Equals(Valores.Granted.ToString(), StringComparison.InvariantCultureIgnoreCase));
                permission = global::꽀.RequisicaoRestServico.ValorJsonPorCaminho(json, PermissionsMapPath() + a.gv.꽷꾅() + Propriedades.applications + a.gv.꽷꾅() + Propriedades.brProcess);
                SetProcessGranted(permission.Equals(Valores.Granted.ToString(), StringComparison.InvariantCultureIgnoreCase));
                permission = global::꽀.RequisicaoRestServico.ValorJsonPorCaminho(json, PermissionsMapPath() + a.gv.꽷꾅() + Propriedades.applications + a.gv.꽷꾅() + Propriedades.brChat);
                SetChatGranted(permission.Equals(Valores.Granted.ToString(), StringComparison.InvariantCultureIgnoreCase));
                permission = global::꽀.RequisicaoRestServico.ValorJsonPorCaminho(json, PermissionsMapPath() + a.gv.꽷꾅() + Propriedades.applications + a.gv.꽷꾅() + Propriedades.brIceberg);
                SetIcebergGranted(permission.Equals(Valores.Granted.ToString(), StringComparison.InvariantCultureIgnoreCase));
                permission = global::꽀.RequisicaoRestServico.ValorJsonPorCaminho(json, PermissionsMapPath() + a.gv.꽷꾅() + Propriedades.applications + a.gv.꽷꾅() + Propriedades.brEmprestimoConsignado);
                SetEmprestimoConsignadoGranted(permission.Equals(Valores.Granted.ToString(), StringComparison.InvariantCultureIgnoreCase));
                permission = global::꽀.RequisicaoRestServico.ValorJsonPorCaminho(json, PermissionsMapPath() + a.gv.꽷꾅() + Propriedades.applications + a.gv.꽷꾅() + Propriedades.brAtendimento);
                SetAtendimentoGranted(permission.Equals(Valores.Granted.ToString(), StringComparison.InvariantCultureIgnoreCase));
                permission = global::꽀.RequisicaoRestServico.ValorJsonPorCaminho(json, PermissionsMapPath() + a.gv.꽷꾅() + Propriedades.applications + a.gv.꽷꾅() + Propriedades.brCertificados);
                SetCertificadosGranted(permission.Equals(Valores.Granted.ToString(), StringComparison.InvariantCultureIgnoreCase));
                // Certificate import is read from the brCertificados group, not from applications.
                permission = global::꽀.RequisicaoRestServico.ValorJsonPorCaminho(json, PermissionsMapPath() + a.gv.꽷꾅() + Propriedades.brCertificados + a.gv.꽷꾅() + Propriedades.importCertificates);
                SetImportCertificatesGranted(permission.Equals(Valores.Granted.ToString(), StringComparison.InvariantCultureIgnoreCase));
                
                // The public link, new employee portal, block screen, clients migration and
                // accounting integration grants all sit under the onvioBR group.
                permission = global::꽀.RequisicaoRestServico.ValorJsonPorCaminho(json, PermissionsMapPath() + a.gv.꽷꾅() + Propriedades.onvioBR + a.gv.꽷꾅() + Propriedades.enablePublishingPublicLink);
                SetPublicLinkGranted(permission.Equals(Valores.Granted.ToString(), StringComparison.InvariantCultureIgnoreCase));
                
                permission = global::꽀.RequisicaoRestServico.ValorJsonPorCaminho(json, PermissionsMapPath() + a.gv.꽷꾅() + Propriedades.onvioBR + a.gv.꽷꾅() + Propriedades.newEmployeePortal);
                SetNewEmployeePortalGranted(permission.Equals(Valores.Granted.ToString(), StringComparison.InvariantCultureIgnoreCase));
                
                permission = global::꽀.RequisicaoRestServico.ValorJsonPorCaminho(json, PermissionsMapPath() + a.gv.꽷꾅() + Propriedades.onvioBR + a.gv.꽷꾅() + Propriedades.BlockScreenEmployeePortal);
                SetBlockScreenGranted(permission.Equals(Valores.Granted.ToString(), StringComparison.InvariantCultureIgnoreCase));
                
                // The value here is a JSON array of strings, not a single Granted value.
                string souGestor = global::꽀.RequisicaoRestServico.ValorJsonPorCaminho(json, InfrastructureAccessControlsPath());
                // A missing value, or one that is not a string array, throws here and fails the
                // parse. Example: ["BR_NewEmployeePortal"] makes only
                // newEmployeePortalControlEnabled true.
                List<string> listaSessoes = JsonConvert.DeserializeObject<List<string>>(souGestor);
                this.SetPublicLinkControlEnabled(listaSessoes.Any(x => x.Equals(Propriedades.BR_EnablePublishingPublicLink.ToString(), StringComparison.InvariantCultureIgnoreCase)));
                SetNewEmployeePortalControlEnabled(listaSessoes.Any(x => x.Equals(Propriedades.BR_NewEmployeePortal.ToString(), StringComparison.InvariantCultureIgnoreCase)));
                SetBlockScreenControlEnabled(listaSessoes.Any(x => x.Equals(Propriedades.BR_BlockScreenEmployeePortal.ToString(), StringComparison.InvariantCultureIgnoreCase)));
                
                permission = global::꽀.RequisicaoRestServico.ValorJsonPorCaminho(json, PermissionsMapPath() + a.gv.꽷꾅() + Propriedades.onvioBR + a.gv.꽷꾅() + Propriedades.enableAddClientsMigration);
                SetAddClientsMigrationGranted(permission.Equals(Valores.Granted.ToString(), StringComparison.InvariantCultureIgnoreCase));
                
                permission = global::꽀.RequisicaoRestServico.ValorJsonPorCaminho(json, PermissionsMapPath() + a.gv.꽷꾅() + Propriedades.onvioBR + a.gv.꽷꾅() + Propriedades.contabil_Onvio_Integration);
                SetContabilIntegrationGranted(permission.Equals(Valores.Granted.ToString(), StringComparison.InvariantCultureIgnoreCase));
                
                // Reached only after every field above has been assigned.
                result = true;
            }
            catch (Exception e)
            {
                if (this.logger != null)
                    this.logger.GravarLog(a.gv.꽃꾓() + e.Message, 1L, 0L, SolutionCodes.None);
            }

            return result;
        }

        /// <summary>
        /// Reconciles the parsed flags with row Id 1. It returns true once the read and the write
        /// steps finish, even when nothing had to change.
        /// </summary>
        public virtual bool 꽃()
        {
            bool result = false;
            try
            {
                꽫.AtendimentoRepositorio repository = new 꽫.AtendimentoRepositorio(this.connection);
                DadosSessaoCompany filter = new DadosSessaoCompany();
                // Only the row with Id 1 is ever read, updated or inserted; the same instance is
                // reused as the new record when no row exists.
                filter.Id = 1;
                string command = ((꽷.DbEntity<DadosSessaoCompany>)filter).BuildSelect(false);
                ODBCManager manager = new ODBCManager()
                {
                    CommandModel = command,
                    TableName = a.gv.꼴꼘()
                };
                // The using block disposes the table after the row has been handed to the update
                // path.
                using (DataTable table = this.connection.GetDataTable(manager, false))
                {
                    // Only the first returned row is used.
                    if (table.Rows.Count > 0)
                    {
                        this.UpdateExisting(table.Rows[0], repository);
                    }
                    else
                    {
                        this.CreateRecord(filter, repository);
                    }
                }

                result = true;
            }
            catch (Exception e)
            {
                if (this.logger != null)
                    this.logger.GravarLog(a.gv.꽦꽀() + e.Message, 1L, 0L, SolutionCodes.None);
            }

            return result;
        }

        /// <summary>
        /// Loads the stored row, applies every difference, and writes it back only when at least
        /// one value changed.
        /// </summary>
        private void UpdateExisting(DataRow row, 꽫.AtendimentoRepositorio repository)
        {
            DadosSessaoCompany record = new DadosSessaoCompany();
            ((꽷.DbEntity<DadosSessaoCompany>)record).LoadFromRow(row);

            // The single | evaluates both sides, so module settings are synced even when an
            // application permission already changed; || would skip them.
            bool applicationsChanged = this.UpdateApplicationPermissions(record) | UpdateModuleSettings();
            bool onvioChanged = this.UpdateOnvioPermissions(record);
            // Nothing differs: no write and no follow-up step.
            if (!(applicationsChanged || onvioChanged))
                return;

            global::꽫.ClienteRestIntegracaoBase.꼨(true);
            // Forces the record written back to be row Id 1, whatever LoadFromRow produced.
            record.Id = 1;
            repository.Executar((꽫.IDbEntity)record);

            // The extra call and log entry happen only when one of the four Onvio columns changed.
            if (onvioChanged)
            {
                new Atendimento.Notificacoes.IndicadoresDestino().DefinirSituacao(this.connection);
                this.logger.GravarLog(a.gv.꽦꽫(), 1L, 0L, SolutionCodes.None);
            }
        }

        /// <summary>
        /// |= does not short-circuit, so every setter runs and all changed columns are updated in
        /// the same pass.
        /// </summary>
        private bool UpdateApplicationPermissions(DadosSessaoCompany record)
        {
            bool result = false;

            result |= UpdateIfChanged(record.CompanyId, this.꽀(), value => record.CompanyId = value);
            result |= UpdateIfChanged(record.PossuiModuloCustos, this.꼨(), value => record.PossuiModuloCustos = value);
            result |= UpdateIfChanged(record.PossuiModuloPortalDoEmpregado, this.꽒(), value => record.PossuiModuloPortalDoEmpregado = value);
            result |= UpdateIfChanged(record.PossuiModuloACPublica, this.꾈(), value => record.PossuiModuloACPublica = value);
            result |= UpdateIfChanged(record.PossuiModuloChat, this.꽷(), value => record.PossuiModuloChat = value);
            result |= UpdatePublicLinkPermission(record);
            result |= UpdateIfChanged(record.PossuiModuloPortalDoCliente, this.꽿(), value => record.PossuiModuloPortalDoCliente = value);

            return result;
        }

        /// <summary>
        /// Returns false only when the stored value is not null and equals both the publishing
        /// grant and its control flag. Example: stored true, grant true, control false fails the
        /// second check, so true OR false = true is written again and true is returned.
        /// </summary>
        private bool UpdatePublicLinkPermission(DadosSessaoCompany record)
        {
            bool? flag = record.PossuiLinkPublico;
            bool flag2 = this.꽋();
            if (flag.GetValueOrDefault() == flag2 && flag.HasValue)
            {
                flag = record.PossuiLinkPublico;
                flag2 = this.꾅();
                if (flag.GetValueOrDefault() == flag2 && flag.HasValue)
                    return false;
            }

            // Grant and control are merged into one column, so either source being on stores true.
            record.PossuiLinkPublico = this.꽋() || 꾅();
            return true;
        }

        /// <summary>
        /// Changes here drive the notification step in UpdateExisting, separately from the
        /// application permissions.
        /// </summary>
        private bool UpdateOnvioPermissions(DadosSessaoCompany record)
        {
            bool result = false;

            result |= UpdateIfChanged(record.PossuiDominioIceberg, this.꼲(), value => record.PossuiDominioIceberg = value);
            result |= UpdateIfChanged(record.PossuiModuloConsignado, this.꼵(), value => record.PossuiModuloConsignado = value);
            result |= UpdateIfChanged(record.PossuiCargaInicialBrClient, this.꾐(), value => record.PossuiCargaInicialBrClient = value);
            result |= UpdateIfChanged(record.PossuiCadastroEmpBrClient, this.꽪(), value => record.PossuiCadastroEmpBrClient = value);

            return result;
        }

        /// <summary>
        /// Pairs four values read from the PublicarDocumentosServico instance with the in-memory
        /// flags (block screen grant or control, new portal grant or control, certificados, import
        /// certificates). Each setter receives the connection. The leading false only seeds the
        /// non-short-circuit OR chain.
        /// </summary>
        private bool UpdateModuleSettings()
        {
            꽷.PublicarDocumentosServico settings = new 꽷.PublicarDocumentosServico(null, this.logger, null, this.connection, 0);
            return false
                | UpdateIfChanged(settings.꼻(), 꽩() || 꼠(), value => settings.꽀(this.connection, value))
                | UpdateIfChanged(settings.꼨(), 꼰() || 꾃(), value => settings.꼻(this.connection, value))
                | UpdateIfChanged(settings.꾈(), 꾉(), value => settings.꽒(this.connection, value))
                | UpdateIfChanged(settings.꽒(), 꽄(), value => settings.꼨(this.connection, value));
        }

        /// <summary>
        /// Only these eight columns are filled on insert. Portal do cliente, carga inicial and
        /// cadastro emp keep whatever the new record holds, and module settings are not synced on
        /// this path.
        /// </summary>
        private void CreateRecord(DadosSessaoCompany record, 꽫.AtendimentoRepositorio repository)
        {
            record.CompanyId = 꽀();
            record.PossuiModuloCustos = 꼨();
            record.PossuiModuloPortalDoEmpregado = 꽒();
            record.PossuiModuloACPublica = 꾈();
            record.PossuiModuloChat = 꽷();
            // Same OR rule as UpdatePublicLinkPermission, so an inserted row matches what an
            // update would store.
            record.PossuiLinkPublico = this.꽋() || 꾅();
            record.PossuiDominioIceberg = 꼲();
            record.PossuiModuloConsignado = 꼵();
            ((꽷.DbEntity<DadosSessaoCompany>)record).Insert(repository.Conexao);
        }

        /// <summary>
        /// A null stored value always counts as changed. Example: stored null and value false calls
        /// setter(false) and returns true. Stored true and value true returns false without calling
        /// the setter.
        /// </summary>
        private static bool UpdateIfChanged<T>(T? stored, T value, Action<T> setter)
            where T : struct
        {
            if (stored.HasValue && EqualityComparer<T>.Default.Equals(stored.Value, value))
                return false;
            setter(value);
            return true;
        }

        /// <summary>
        /// Gives udsSessionBindings, featureResourcePermissions and featureResourcePermissionsMap
        /// joined by a.gv.꽷꾅(); callers append further segments the same way.
        /// </summary>
        private string PermissionsMapPath()
        {
            return Propriedades.udsSessionBindings + a.gv.꽷꾅() + Propriedades.featureResourcePermissions + a.gv.꽷꾅() + Propriedades.featureResourcePermissionsMap;
        }

        /// <summary>
        /// Sibling of the permissions map under udsSessionBindings; the access control list used by
        /// 꼻(json) is read from it.
        /// </summary>
        private string InfrastructureAccessControlsPath()
        {
            return Propriedades.udsSessionBindings + a.gv.꽷꾅() + Propriedades.infrastructureAccessControls;
        }

        /// <summary>
        /// True when the value read for the key equals Granted, ignoring case. Any other value
        /// gives false.
        /// </summary>
        /// <summary>
        /// The value of a key in the permissions map 꼻(json) stored (꽍()); empty when the map or
        /// the key is missing. Written from its caller (꼨(key)): the class had no such member.
        /// </summary>
        private string 꽀(string key, global::꽀.LogGrupo log)
        {
            // Any lookup failure is logged when a log is given and turned into an empty string, so
            // callers never see the exception.
            try
            {
                // The key is resolved inside the stored map text, not the full payload, so it is
                // relative to the permissions map path. A null result becomes empty.
                return global::꽀.RequisicaoRestServico.ValorJsonPorCaminho(this.꽍(), key) ?? string.Empty;
            }
            catch (Exception ex)
            {
                if (log != null)
                {
                    log.GravarLog(ex.Message, 1L, 0L, atendimento.Enums.SolutionCodes.None);
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// True only for Granted in any letter case. An empty or missing value, or any other text,
        /// gives false.
        /// </summary>
        public bool 꼨(string key)
        {
            return string.Equals(this.꽀(key, this.logger), Valores.Granted.ToString(), StringComparison.OrdinalIgnoreCase);
        }
    }
}
