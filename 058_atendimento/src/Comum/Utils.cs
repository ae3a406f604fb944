using System;
using System.Configuration;
using System.Globalization;
using System.Windows.Forms;

namespace atendimento.Comum {
    public static class Utils {
        /// <summary>
        /// Método que compara duas strings
        /// </summary>
        /// <param name="string1">String 1</param>
        /// <param name="string2">String 2</param>
        /// <returns>0 quando as strings são iguais</returns>
        public static int CompararString(string string1, string string2) {
            // The comparison ignores case and uses the invariant culture, so the result does not
            // depend on the machine's locale.
            return String.Compare(string1, string2, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// <p>Método que retorna o parâmetro de data/hora recebido no padrão para a inserção no banco de dados.</p>
        /// </summary>
        /// <param name="dateTime">Parâmetro de data e hora que será transformada em string.</param>
        /// <returns>Data/hora no formato Padrão banco.</returns>
        public static string GetDateTimeFormatoBanco(DateTime dateTime) {
            // The value is wrapped in quotes for direct use in SQL text. The invariant culture
            // keeps the separators fixed regardless of the locale, and milliseconds are kept. For
            // example, 5 March 2024 at 14:07:09.120 becomes '2024-03-05 14:07:09.120'.
            return "'" + dateTime.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture) + "'";
        }

        /// <summary>
        /// Método que retorna o valor do campo de configuração, caso o campo não exista
        /// na configuração, será criado o mesmo com valor padrão (nulo)
        /// </summary>
        /// <param name="propriedade">Campo da configuração que será retornada</param>
        /// <returns>Valor do campo na configuração</returns>
        public static string GetConfiguracao(string propriedade) {
            try {
                string value = ConfigurationManager.AppSettings.Get(propriedade);
                // A missing key is added to the exe config with an empty value, so later reads
                // find it. An empty string is returned both for a missing key and on error, so
                // callers cannot tell the two cases apart.
                if (value == null) {
                    CriaConfiguracao(propriedade);
                    return "";
                }
                return value;
            }
            catch (Exception) {
                return "";
            }
        }

        /// <summary>
        /// Método que cria um campo de configuração e insere na configuração
        /// o mesmo com valor padrão (nulo)
        /// </summary>
        /// <param name="propriedade">Campo da configuração que será criado</param>
        public static void CriaConfiguracao(string propriedade) {
            try {
                Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                // Add is only reached when the key is absent from AppSettings.
                config.AppSettings.Settings.Add(propriedade, "");
                config.Save(ConfigurationSaveMode.Modified);

                // The section is refreshed so that the next AppSettings read sees the saved change
                // instead of the cached values.
                ConfigurationManager.RefreshSection(config.AppSettings.SectionInformation.Name);
            }
            catch (Exception ex) {
                // Failures are shown in a message box rather than thrown, so a call made without a
                // UI can block on that dialog.
                MessageBox.Show(ex.StackTrace, ex.Message);
            }
        }

        /// <summary>
        /// Método que altera um valor de um campo de configuração
        /// </summary>
        /// <param name="propriedade">Campo da configuração que será alterado</param>
        /// <param name="valor">Novo valor do campo (valor)</param>
        public static void SetConfiguracao(string propriedade, string valor) {
            try {
                Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);

                // Altera
                config.AppSettings.Settings[propriedade].Value = valor;
                
                //Grava em disco.
                config.Save(ConfigurationSaveMode.Modified);

                // Without this refresh, ConfigurationManager.AppSettings would keep returning the
                // old value until the process restarts.
                ConfigurationManager.RefreshSection(config.AppSettings.SectionInformation.Name);
            }
            catch (Exception ex) {
                MessageBox.Show(ex.StackTrace, ex.Message);
            }
        }
    }
}
