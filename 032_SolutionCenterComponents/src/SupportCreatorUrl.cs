/*
 * Opens the support page for a solution. The base address comes from an environment name read from
 * the registry, the path adds the solution code, and a serial number is appended when present.
 * Process.Start hands the finished URL to the system, and every registry failure falls back to the
 * production address.
 */
using Microsoft.Win32;
using System;
using System.Diagnostics;
using SolutionCenterComponents.Models;
using SolutionCenterComponents.Enums;

namespace SolutionCenterComponents
{
    public class SupportCreatorUrl
    {
        /// <summary>
        /// {environment} is replaced by one of the three suffixes below; production uses the empty
        /// one.
        /// </summary>
        private string urlSupportWithoutEnvironment = "https://help{environment}.vendor-support.example";
        private const string paramUrlIdSolution = "/central/faces/solucao.html?codigo=";
        private const string flagEnvironment = "{environment}";
        private const string demoEnvironment = "-demo-bm";
        private const string qedEnvironment = "-qed-bm";
        private const string prodEnvironment = "";
        public void OpenSolutionInDefaultBrowserByCode(SolutionCenterComponentsDTO centerSolution)
        {
            Process.Start(createURLSolution(centerSolution));
        }

        private string createURLSolution(SolutionCenterComponentsDTO centerSolution)
        {
            // Example: DEMO, code 3148 and serial 123 give the demo host followed by
            // /central/faces/solucao.html?codigo=3148&noSerie=123. A null UserData or an empty
            // serial drops the noSerie part.
            return createBaseURL(centerSolution.Regedit)
                + paramUrlIdSolution
                + centerSolution.SolutionCode
                + (centerSolution.UserData == null || String.IsNullOrEmpty(centerSolution.UserData.serieNumber) ? "" : "&noSerie="+centerSolution.UserData.serieNumber);
        }

        private string createBaseURL(RegeditDTO regedit)
        {
            EnvironmentSolutionCenter envSolution = getEnvironment(regedit);

            // The production address is the default, and it stays for PROD and for any value the
            // switch does not name.
            string urlSupport = urlSupportWithoutEnvironment.Replace(flagEnvironment, prodEnvironment);

            switch (envSolution)
            {
                // QA and QED share the same qed suffix.
                case EnvironmentSolutionCenter.QA:
                case EnvironmentSolutionCenter.QED:
                    {
                        urlSupport = urlSupportWithoutEnvironment.Replace(flagEnvironment, qedEnvironment);
                        break;
                    }
                case EnvironmentSolutionCenter.DEMO:
                    {
                        urlSupport = urlSupportWithoutEnvironment.Replace(flagEnvironment, demoEnvironment);
                        break;
                    }
            }

            return urlSupport;
        }

        private EnvironmentSolutionCenter getEnvironment(RegeditDTO regedit)
        {
            EnvironmentSolutionCenter env = EnvironmentSolutionCenter.PROD;

            // With no RegeditDTO, or with either name empty, the registry is not read and PROD
            // stands.
            if(regedit != null && !String.IsNullOrEmpty(regedit.PathRegeditDomain) && !String.IsNullOrEmpty(regedit.FieldToGetInRegedit))
            {
                try
                {
                    using (RegistryKey hklm = Registry.LocalMachine.OpenSubKey(regedit.PathRegeditDomain))
                    {
                        if (hklm == null)
                        {
                            throw new Exception( "Regedit key not found.");
                        }
                        else
                        {
                            string envStrFromRegedit = (string)hklm.GetValue(regedit.FieldToGetInRegedit);
                            // ToUpper makes case irrelevant, so "demo" parses as DEMO; text that
                            // names no member throws into the catch.
                            env = (EnvironmentSolutionCenter)Enum.Parse(typeof(EnvironmentSolutionCenter), envStrFromRegedit.ToUpper());
                        }
                    }
                }
                catch
                {
                    // A missing key, a missing or non-text value, or an unknown name all end here
                    // as PROD.
                    env = EnvironmentSolutionCenter.PROD;
                }
            }

            return env;
        }
    }
}
