using System;
using System.Data;
using System.Text;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꽀
{
    /// <summary>
    /// Gerencia credenciais OAuth 2.0 para Connect API
    /// Singleton thread-safe
    /// </summary>
    internal class ConnectCredentials
    {
        private static ConnectCredentials instance;
        private static readonly object syncRoot = new object();

        /// <summary>
        /// Client ID do banco
        /// </summary>
        private string clientId;

        /// <summary>
        /// Client Secret do banco
        /// </summary>
        private string clientSecret;

        /// <summary>
        /// Username do banco
        /// </summary>
        private string userName;

        private ConnectCredentials()
        {
            this.Initialize();
        }

        /// <summary>
        /// Retorna instância singleton
        /// </summary>
        public static ConnectCredentials GetInstance()
        {
            // Double-checked locking: the second null test stops two threads that both passed the
            // first test from each creating an instance.
            if (instance == null)
            {
                lock (syncRoot)
                {
                    if (instance == null)
                    {
                        instance = new ConnectCredentials();
                    }
                }
            }

            return instance;
        }

        /// <summary>
        /// As credenciais são carregadas explicitamente via Load.
        /// </summary>
        private void Initialize()
        {
        }

        /// <summary>
        /// Carrega as credenciais criptografadas do banco usando a conexão já existente.
        /// </summary>
        public void Load(ConexoesDBODBC.Sybase.MultiConexaoSybase connection)
        {
            try
            {
                string encodedKey = global::꼻.꼻꼟.꽗();
                // The stored key is Base64 text decoded as UTF-8 before being used to decrypt the
                // columns.
                string key = System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(encodedKey));

                // Determinar valor de filtro a partir do ambiente
                string matchValue = this.GetMatchValue(BenefitsFeatureFlag.ConnectEnvironment.GetEnvironment());

                System.Text.StringBuilder command = new System.Text.StringBuilder();
                command.Append(a.gv.꼨꽏());
                command.Append(a.gv.꼨꾑());
                command.Append(a.gv.꼨꼱());

                var manager = new ODBCManager
                {
                    CommandModel = command.ToString(),
                    TableName = a.gv.꼨꾊()
                };
                manager.AddArgumentsValue(a.gv.꼨꽟(), matchValue);

                using (var table = connection.GetDataTable(manager, false))
                {
                    // With no matching row, credentials keep their previous values, which are
                    // empty on first load.
                    if (table.Rows.Count == 0)
                        return;

                    // A failure on any column leaves earlier fields set and later ones unchanged,
                    // since the catch stops the assignments partway.
                    this.clientId = Criptografia.CriptografiaAES.descriptografarAESBase64(table.Rows[0][a.gv.꼨꽌()].ToString(), key, false);
                    this.clientSecret = Criptografia.CriptografiaAES.descriptografarAESBase64(table.Rows[0][a.gv.꽫꾏()].ToString(), key, false);
                    this.userName = Criptografia.CriptografiaAES.descriptografarAESBase64(table.Rows[0][a.gv.꼨꼫()].ToString(), key, false);
                }
            }
            catch
            {
                // Não interrompe o fluxo — credenciais permanecem vazias
            }
        }

        /// <summary>
        /// Deriva o valor usado no filtro das credenciais a partir do ambiente.
        /// </summary>
        private string GetMatchValue(string environment)
        {
            // Checks use Contains, not equality, and run in order, so the first match wins;
            // anything unmatched gets the default value.
            if (environment.Contains(a.gv.꼨꽤()))
                return a.gv.꼨꾂();
            if (environment.Contains(a.gv.꼨꽖()) || environment.Contains(a.gv.꼨꾔()))
                return a.gv.꼨꽢();

            return a.gv.꼨꽐();
        }

        /// <summary>
        /// Retorna Client ID para OAuth 2.0
        /// </summary>
        public string GetClientId()
        {
            // Null becomes an empty string so the token form is always built, and the server
            // rejects it instead of the request throwing.
            return clientId ?? string.Empty;
        }

        /// <summary>
        /// Retorna Client Secret para OAuth 2.0
        /// </summary>
        public string GetClientSecret()
        {
            return clientSecret ?? string.Empty;
        }

        /// <summary>
        /// Retorna Username para OAuth 2.0
        /// </summary>
        public string GetUserName()
        {
            return userName ?? string.Empty;
        }
    }
} 
