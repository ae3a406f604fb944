namespace atendimento {

    [System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCodeAttribute]
    public class portugues {

        private static System.Resources.ResourceManager resourceMan;

        private static System.Globalization.CultureInfo resourceCulture;

        internal portugues() {
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        public static System.Resources.ResourceManager ResourceManager {
            get {
                if (resourceMan == null) {
                    resourceMan = new System.Resources.ResourceManager("atendimento.portugues", typeof(portugues).Assembly);
                }
                return resourceMan;
            }
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        public static System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        public static string BalloonTipText {
            get { return ResourceManager.GetString("BalloonTipText", resourceCulture); }
        }

        public static string BalloonTipTitle {
            get { return ResourceManager.GetString("BalloonTipTitle", resourceCulture); }
        }

        public static string btnClose {
            get { return ResourceManager.GetString("btnClose", resourceCulture); }
        }

        public static string btnFinish {
            get { return ResourceManager.GetString("btnFinish", resourceCulture); }
        }

        public static string btnLogWindows {
            get { return ResourceManager.GetString("btnLogWindows", resourceCulture); }
        }

        public static string btnSave {
            get { return ResourceManager.GetString("btnSave", resourceCulture); }
        }

        public static string btnServiceStart {
            get { return ResourceManager.GetString("btnServiceStart", resourceCulture); }
        }

        public static string btnServiceStop {
            get { return ResourceManager.GetString("btnServiceStop", resourceCulture); }
        }

        public static string cbProxyConfiguration {
            get { return ResourceManager.GetString("cbProxyConfiguration", resourceCulture); }
        }

        public static string dgvCommunicationField1 {
            get { return ResourceManager.GetString("dgvCommunicationField1", resourceCulture); }
        }

        public static string dgvCommunicationField2 {
            get { return ResourceManager.GetString("dgvCommunicationField2", resourceCulture); }
        }

        public static string dgvField0 {
            get { return ResourceManager.GetString("dgvField0", resourceCulture); }
        }

        public static string dgvField1 {
            get { return ResourceManager.GetString("dgvField1", resourceCulture); }
        }

        public static string dgvField2 {
            get { return ResourceManager.GetString("dgvField2", resourceCulture); }
        }

        public static string dgvGroupsErrors {
            get { return ResourceManager.GetString("dgvGroupsErrors", resourceCulture); }
        }

        public static string dgvHistoric1 {
            get { return ResourceManager.GetString("dgvHistoric1", resourceCulture); }
        }

        public static string dgvHistoric2 {
            get { return ResourceManager.GetString("dgvHistoric2", resourceCulture); }
        }

        public static string dgvHistoric3 {
            get { return ResourceManager.GetString("dgvHistoric3", resourceCulture); }
        }

        public static string dvgitemsCount {
            get { return ResourceManager.GetString("dvgitemsCount", resourceCulture); }
        }

        public static string dvgitemsType {
            get { return ResourceManager.GetString("dvgitemsType", resourceCulture); }
        }

        public static string gbGeneralConnection {
            get { return ResourceManager.GetString("gbGeneralConnection", resourceCulture); }
        }

        public static string gbLogWindows {
            get { return ResourceManager.GetString("gbLogWindows", resourceCulture); }
        }

        public static string gbStartingStartStop {
            get { return ResourceManager.GetString("gbStartingStartStop", resourceCulture); }
        }

        public static string gbStartingType {
            get { return ResourceManager.GetString("gbStartingType", resourceCulture); }
        }

        public static string lblConnectionName {
            get { return ResourceManager.GetString("lblConnectionName", resourceCulture); }
        }

        public static string lblProxyAddress {
            get { return ResourceManager.GetString("lblProxyAddress", resourceCulture); }
        }

        public static string lblProxyPass {
            get { return ResourceManager.GetString("lblProxyPass", resourceCulture); }
        }

        public static string lblProxyPort {
            get { return ResourceManager.GetString("lblProxyPort", resourceCulture); }
        }

        public static string lblProxyUser {
            get { return ResourceManager.GetString("lblProxyUser", resourceCulture); }
        }

        public static string log_view {
            get { return ResourceManager.GetString("log_view", resourceCulture); }
        }

        public static string msgAskForSaveUpdates {
            get { return ResourceManager.GetString("msgAskForSaveUpdates", resourceCulture); }
        }

        public static string msgCloseToTray {
            get { return ResourceManager.GetString("msgCloseToTray", resourceCulture); }
        }

        public static string msgConnectionUpdate {
            get { return ResourceManager.GetString("msgConnectionUpdate", resourceCulture); }
        }

        public static string msgError_1 {
            get { return ResourceManager.GetString("msgError_1", resourceCulture); }
        }

        public static string msgFinishApplication {
            get { return ResourceManager.GetString("msgFinishApplication", resourceCulture); }
        }

        public static string msgMSXML6 {
            get { return ResourceManager.GetString("msgMSXML6", resourceCulture); }
        }

        public static string msgMSXML6_64bits {
            get { return ResourceManager.GetString("msgMSXML6_64bits", resourceCulture); }
        }

        public static string msgNoInternetConnection {
            get { return ResourceManager.GetString("msgNoInternetConnection", resourceCulture); }
        }

        public static string msgNoODBClist {
            get { return ResourceManager.GetString("msgNoODBClist", resourceCulture); }
        }

        public static string msgServiceRunningAnotherStation {
            get { return ResourceManager.GetString("msgServiceRunningAnotherStation", resourceCulture); }
        }

        public static string msgTitleAdvertencia {
            get { return ResourceManager.GetString("msgTitleAdvertencia", resourceCulture); }
        }

        public static string msgTitleAttention {
            get { return ResourceManager.GetString("msgTitleAttention", resourceCulture); }
        }

        public static string msgTitleAviso {
            get { return ResourceManager.GetString("msgTitleAviso", resourceCulture); }
        }

        public static string msgTitleWarning {
            get { return ResourceManager.GetString("msgTitleWarning", resourceCulture); }
        }

        public static string msgUserPermit {
            get { return ResourceManager.GetString("msgUserPermit", resourceCulture); }
        }

        public static string msgVersionStart {
            get { return ResourceManager.GetString("msgVersionStart", resourceCulture); }
        }

        public static string rbTypeAutomatic {
            get { return ResourceManager.GetString("rbTypeAutomatic", resourceCulture); }
        }

        public static string rbTypeManual {
            get { return ResourceManager.GetString("rbTypeManual", resourceCulture); }
        }

        public static string tabCommunication {
            get { return ResourceManager.GetString("tabCommunication", resourceCulture); }
        }

        public static string tabCommunicationsErros {
            get { return ResourceManager.GetString("tabCommunicationsErros", resourceCulture); }
        }

        public static string tabErrors {
            get { return ResourceManager.GetString("tabErrors", resourceCulture); }
        }

        public static string tabGeneral {
            get { return ResourceManager.GetString("tabGeneral", resourceCulture); }
        }

        public static string tabHistory {
            get { return ResourceManager.GetString("tabHistory", resourceCulture); }
        }

        public static string tabInternetConnection {
            get { return ResourceManager.GetString("tabInternetConnection", resourceCulture); }
        }

        public static string tabItemsErros {
            get { return ResourceManager.GetString("tabItemsErros", resourceCulture); }
        }

        public static string tabStarting {
            get { return ResourceManager.GetString("tabStarting", resourceCulture); }
        }

        public static string tbDynamic {
            get { return ResourceManager.GetString("tbDynamic", resourceCulture); }
        }

        public static string title {
            get { return ResourceManager.GetString("title", resourceCulture); }
        }

        public static string trayIcon {
            get { return ResourceManager.GetString("trayIcon", resourceCulture); }
        }

        public static string w_history_Title {
            get { return ResourceManager.GetString("w_history_Title", resourceCulture); }
        }
    }
}
