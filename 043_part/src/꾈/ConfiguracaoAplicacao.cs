/*
 * Reads and writes appSettings entries in an exe configuration file, either the running
 * executable's or one at a given path. Typed readers pass a string default through Ler. Ler
 * returns the default for an empty value or any read error, and writes the default back when the
 * key is absent. Values can be AES-encrypted to Base64 on write and decrypted on read, with the
 * same key source for both directions. Write errors are printed to the console and never rethrown.
 */
using System;
using System.Configuration;

namespace 꾈
{
    public class ConfiguracaoAplicacao
    {
        /// <summary>
        /// Opened once in the constructor; every read and write goes through this instance.
        /// </summary>
        private System.Configuration.Configuration configuracao;

        public ConfiguracaoAplicacao()
        {
            this.configuracao = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
        }

        public ConfiguracaoAplicacao(string arquivo)
        {
            ExeConfigurationFileMap fileMap = new ExeConfigurationFileMap
            {
                ExeConfigFilename = arquivo
            };

            this.configuracao = ConfigurationManager.OpenMappedExeConfiguration(
                fileMap,
                ConfigurationUserLevel.None);
        }

        public void Adicionar(
            string chave,
            string valor = "",
            bool criptografar = false)
        {
            try
            {
                // Encryption always uses alternativo = false, so reading it back needs the same
                // flag.
                if (criptografar)
                {
                    valor = this.Criptografar(valor, false);
                }

                this.configuracao.AppSettings.Settings.Add(chave, valor);
                // Only modified sections are saved; the refresh makes
                // ConfigurationManager.AppSettings return the new value.
                this.configuracao.Save(ConfigurationSaveMode.Modified);
                ConfigurationManager.RefreshSection(this.configuracao.AppSettings.SectionInformation.Name);
            }
            catch (Exception ex)
            {
                // The exception is swallowed, so callers cannot detect a failed write.
                Console.WriteLine(a.gv.꼾꼩() + ex.Message);
            }
        }

        public string Descriptografar(
            string texto,
            bool alternativo = false)
        {
            // A decryption error is not handled here; inside Ler it is caught and the default is
            // returned.
            return Criptografia.CriptografiaAES.descriptografarAESBase64(texto, global::꼻.꼻꼟.꽿(), alternativo);
        }

        public string Criptografar(
            string texto,
            bool alternativo = false)
        {
            return Criptografia.CriptografiaAES.criptografarAESBase64(texto, global::꼻.꼻꼟.꽿(), alternativo);
        }

        public bool LerBool(
            string chave,
            bool descriptografar = false,
            bool valorPadrao = false)
        {
            // The default travels as "True"/"False". A stored value that is not a boolean text
            // throws FormatException here, outside Ler's catch.
            return Convert.ToBoolean(
                this.Ler(
                    chave,
                    descriptografar,
                    Convert.ToString(valorPadrao)));
        }

        public int LerInt(
            string chave,
            bool descriptografar = false,
            int valorPadrao = 0)
        {
            // Likewise, a stored value such as "abc" throws FormatException from Convert.ToInt32.
            return Convert.ToInt32(
                this.Ler(
                    chave,
                    descriptografar,
                    Convert.ToString(valorPadrao)));
        }

        public string LerString(
            string chave,
            bool descriptografar = false,
            string valorPadrao = "")
        {
            return this.Ler(
                chave,
                descriptografar,
                valorPadrao);
        }

        public void Gravar(
            string chave,
            string valor,
            bool criptografar = false)
        {
            try
            {
                if (criptografar)
                {
                    // Encrypted here once; Adicionar is then called with false, so the value is
                    // not encrypted twice.
                    valor = this.Criptografar(valor, false);
                }
                // An absent key goes through Adicionar; an existing key has its value replaced and
                // saved.
                if (this.configuracao.AppSettings.Settings[chave] == null)
                {
                    this.Adicionar(
                        chave,
                        valor,
                        false);
                }
                else
                {
                    this.configuracao.AppSettings.Settings[chave].Value = valor;
                    this.configuracao.Save(ConfigurationSaveMode.Modified);
                    ConfigurationManager.RefreshSection(this.configuracao.AppSettings.SectionInformation.Name);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(a.gv.꼾꼩() + ex.Message);
            }
        }

        private string Ler(
            string chave,
            bool descriptografar = false,
            string valorPadrao = "")
        {
            string valor;
            try
            {
                // Null marks an absent key, which is kept apart from a key present with an empty
                // value.
                valor = this.configuracao
                    .AppSettings
                    .Settings[chave] == null
                        ? null
                        : this.configuracao
                            .AppSettings
                            .Settings[chave]
                            .Value;

                if (valor == null)
                {
                    // An absent key is written with the default. The decrypt flag doubles as the
                    // encrypt flag, so a secret key's default is stored encrypted but returned as
                    // plain text.
                    this.Adicionar(chave, valorPadrao, descriptografar);
                    return valorPadrao;
                }

                // A present but empty value returns the default without writing anything.
                if (string.IsNullOrEmpty(valor))
                {
                    return valorPadrao;
                }

                if (descriptografar)
                {
                    valor = this.Descriptografar(valor, false);
                }
            }
            catch (Exception)
            {
                return valorPadrao;
            }
            return valor;
        }
    }
}
