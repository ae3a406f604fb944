/*
 * Keeps an encrypted document in one appSettings entry, either in the executable's config or in a
 * mapped config under the user's application data folder. ImportFile copies a file's text into
 * that entry, saves, and turns on section protection. Restore decrypts the entry into a JSON
 * object keyed by the SHA-256 of a password, then decrypts the selected value. Both decryption
 * keys come from hashing two file lists, or from a fixed literal when IsConv is true.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using App.Constants;
using Newtonsoft.Json.Linq;

namespace App.Settings
{
    public class ConfigurationExtensions
    {
        private readonly string _filePath;
        private readonly string _key;
        private readonly string _exePath;
        private readonly bool _useTempDir;

        public ConfigurationExtensions(string filePath, string key, string exePath, bool useTempDir = false)
        {
            _filePath = filePath;
            _key = key;
            _exePath = exePath;
            _useTempDir = useTempDir;
        }

        public void ImportFile(string pwd)
        {
            // A missing import file leaves the configuration untouched.
            if (System.IO.File.Exists(_filePath))
            {
                var config = GetConfiguration();
                var doec = System.IO.File.ReadAllText(_filePath);
                // Removing first ensures the entry holds only the new file text.
                config.AppSettings.Settings.Remove(_key);
                config.AppSettings.Settings.Add(_key, doec);
                config.Save(ConfigurationSaveMode.Modified);
                // pwd is passed through as the name of the section to protect.
                new ConfigurationSectionManager().SetProtection(true, pwd, this);
                // In temp-directory mode the source file is kept.
                if(!_useTempDir) System.IO.File.Delete(_filePath);
            }
        }

        /// <summary>
        /// 암호화 파일 복원
        /// </summary>
        public string Restore(string pwd, List<string> conpwds, List<string> pwds)
        {
            return Restore(pwd, conpwds, pwds, false);
        }

        /// <summary>
        /// 암호화 파일 복원 (고정 키 사용여부)
        /// </summary>
        public string Restore(string pwd, List<string> conpwds, List<string> pwds, bool IsConv)
        {
            // The files in conpwds key the outer decryption; the files in pwds key the inner one.
            var conpwd = new PublicHashHelper().ComputeFilesHash(conpwds.ToArray());
            if (IsConv) conpwd = Literals.ConversionKey();
            var doec = GetConfiguration().AppSettings.Settings[_key].Value;
            var file = JObject.Parse(new AesCryptoProvider().Decrypt(conpwd, doec));
            HashHelper hashHelper = new HashHelper();
            // If no JSON property matches the hashed password, the indexer yields null and
            // ToString throws.
            var dpwd = file[hashHelper.ComputeHash(pwd)].ToString();

            conpwd = new PublicHashHelper().ComputeFilesHash(pwds.ToArray());
            if (IsConv) conpwd = Literals.ConversionKey();
            return new AesCryptoProvider().Decrypt(conpwd, dpwd);
        }

        /// <summary>
        /// 컨피그 접근
        /// </summary>
        public Configuration GetConfiguration()
        {
            // The mapped path is the application data folder, then Literals.DataFolder, then
            // Literals.ConfigFileName.
            if (_useTempDir)
            {
                var appDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                var tarPth = Path.Combine(appDataFolder, Literals.DataFolder(), Literals.ConfigFileName());
                var fileMap = new ExeConfigurationFileMap { ExeConfigFilename = tarPth };

                return ConfigurationManager.OpenMappedExeConfiguration(fileMap, ConfigurationUserLevel.None);
            }

            return ConfigurationManager.OpenExeConfiguration(_exePath);
        }
    }
}
