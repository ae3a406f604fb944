/*
 * Turns protection of a named configuration section on or off, using the provider name from
 * Literals, then saves the whole configuration. Calling it with the current state changes nothing
 * but still saves.
 */
using System.Configuration;
using App.Constants;

namespace App.Settings
{
    public class ConfigurationSectionManager
    {
        public void SetProtection(bool enabled, string sectionName, ConfigurationExtensions config)
        {
            var doec = config.GetConfiguration();
            var section = doec.GetSection(sectionName);

            // An unknown section name is ignored and nothing is saved.
            if (section != null)
            {
                if (enabled && !section.SectionInformation.IsProtected)
                    section.SectionInformation.ProtectSection(Literals.ProtectionProvider());
                
                if (!enabled && section.SectionInformation.IsProtected) 
                    section.SectionInformation.UnprotectSection();

                // ForceSave with Full mode writes the section out even when its protection did not
                // change.
                section.SectionInformation.ForceSave = true;
                doec.Save(ConfigurationSaveMode.Full);
            }
        }
    }
}
