/*
 * Gathers the MAC addresses of every Ethernet interface that is up into one semicolon-joined
 * string, and the public MAC methods split that string to count the adapters, pick one by position
 * or take the first. The remaining methods wrap DNS lookups and IP parsing. Every method except
 * ValidateIP swallows exceptions and answers with a sentinel: -1 for the count and an empty string
 * for text. Callers therefore cannot tell a failure from an empty result.
 */
using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace Platform
{
    public class Ethernet
    {
        /// <summary>
        /// Retorna a quantidades de NICs na máquina
        /// </summary>
        /// <returns></returns>
        #region Get Count Nic
        public int GetCountNIC()
        {
            // An empty joined string means no Ethernet adapter is up, and that case also yields
            // -1, so this never returns 0; two joined addresses give 2.
            int retorno = -1;
            try
            {
                string mac = this.GetMacAddressConcactenados();
                if (!string.IsNullOrEmpty(mac))
                {
                    retorno = mac.Split(';').Length;
                }
                else
                {
                    retorno = -1;
                }
            }
            catch 
            {
                retorno = -1;
            }
            
            return retorno;
        }
        #endregion

        /// <summary>
        /// Retorna o mac Adress do adaptador desejado caso exista.
        /// </summary>
        /// <param name="aiIndex"></param>
        /// <returns></returns>
        public string GetIndexMacAdress(int aiIndex)
        {
            string retorno = "";
            try
            {
                string mac = this.GetMacAddressConcactenados();
                if (!string.IsNullOrEmpty(mac))
                {
                    string[] tempArray = mac.Split(';');
                    // Bounds check by position: with two adapters, index 1 returns the second
                    // address and index 2 fails the test and returns empty; a negative index
                    // passes the test, throws in the array access and ends in the catch as empty.
                    if (tempArray.Length >= aiIndex+1)
                    {
                        retorno = tempArray[aiIndex];
                    }
                    else
                    {
                        retorno = "";
                    }
                }
            }
            catch              
            {
                retorno = "";               
            }

            return retorno;
        }

        /// <summary>
        /// Retorna o preimeiro endereço Mac da máquina
        /// </summary>
        /// <returns></returns>
        #region Get Mac Address
        public string GetMacAddress()
        {
            string retorno="";
            try
            {
                string mac = this.GetMacAddressConcactenados();
                if (!string.IsNullOrEmpty(mac))
                {
                    string[] tempArray = mac.Split(';');
                    // Split always yields at least one element, so for a non-empty string this
                    // takes the first adapter the enumeration reported.
                    if (tempArray.Length >= 1)
                    {
                        retorno = tempArray[0];
                    }
                    else
                    {
                        retorno = "";
                    }
                }
            }
            catch
            {
                retorno = "";
            }

            return retorno;
        }
        #endregion

        /// <summary>
        /// Retorna o Mac Address da Máquina concatenado
        /// Cada um irá ser separado por ;
        /// </summary>
        /// <returns></returns>
        #region Get Mac Address concatenados
        private String GetMacAddressConcactenados()
        {
            String address="";
            try
            {
                // The order in which the system lists its interfaces decides the positions used by
                // the public methods; wireless, loopback and down adapters are skipped.
                foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
                {
                    if (nic.NetworkInterfaceType == NetworkInterfaceType.Ethernet && nic.OperationalStatus == OperationalStatus.Up)
                    {
                        if(string.IsNullOrEmpty(address))
                        {
                            // PhysicalAddress text is hex digits without separators; the semicolon
                            // is added only after the first entry, so the string never starts with
                            // one.
                            address += nic.GetPhysicalAddress();
                        }
                        else
                        {
                            address += ";" + nic.GetPhysicalAddress();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception discards the addresses already gathered, so callers see no
                // adapters at all.
                address = "";
            }
            return address;
        }
        #endregion

        public string GetMachineNameFromIPAddress(string ipAdress)
        {
            string host = "";
            try
            {
                host = Dns.GetHostEntry(ipAdress).HostName;
            }
            catch (Exception ex)
            {
                return "";
            }
            return host;
        }

        public string GetIPAddressFromMachineName(string machinename)
        {
            string ipadd = string.Empty;
            string Retorno;
            try
            {
                // If the name resolves to several IPv4 addresses, the loop keeps the last one;
                // IPv6 entries are ignored, so a name with only IPv6 addresses returns an empty
                // string.
                foreach (IPAddress addr in Dns.GetHostEntry(machinename).AddressList)
                    if (addr.AddressFamily == AddressFamily.InterNetwork)
                        ipadd = addr.ToString();

                Retorno = ipadd.ToString(); 
            }
            catch (Exception ex)
            {
                return "";
            }
            return Retorno;
        }

        public Boolean ValidateIP(string ipAddress)
        {
            IPAddress ip;
            // Accepts both IPv4 and IPv6 text; the parsed address itself is discarded.
            return IPAddress.TryParse(ipAddress, out ip);
        }
    }

}
