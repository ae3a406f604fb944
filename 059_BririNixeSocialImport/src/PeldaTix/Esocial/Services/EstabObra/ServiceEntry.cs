/*
 * Holds one named group of encoded events and the list of their managers. OrderEvents replaces
 * that list with a date-sorted copy and numbers its items from 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BririNix.eSocial.Import.Util;

namespace PeldaTix.Esocial.Services.EstabObra
{
    internal class ServiceEntry
    {
        #region Variables

        public string Aggregator;
        public List<ServicesManager> ServiceManager;

        public ServiceEntry()
        {
            ServiceManager = new List<ServicesManager>();            
        }

        #endregion Variables

        #region Methods

        /// <summary>
        /// Lists are compared by reference, so two entries are equal only when they share the same
        /// list object. Because OrderEvents replaces the list, an entry stops equaling an earlier
        /// copy and its hash code changes.
        /// </summary>
        public override bool Equals(object obj)
        {
            ServiceEntry s = obj as ServiceEntry;

            return s != null &&
                Aggregator == s.Aggregator &&
              EqualityComparer<List<ServicesManager>>.Default.Equals(ServiceManager, s.ServiceManager);
        }

        public override int GetHashCode()
        {
            int hashCode = -190436497;
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Aggregator);
            hashCode = hashCode * -1521134295 + EqualityComparer<List<ServicesManager>>.Default.GetHashCode(ServiceManager);
            return hashCode;
        }

        public void AddString(string service)
        {
            var serviceManager = new ServicesManager(service);
            LogService.WriteLineLog("Adicionando xml codificado", service.Substring(0, 100) + "...");
            ServiceManager.Add(serviceManager);            
        }

        public void OrderEvents()
        {
            // OrderBy is stable, so events with equal dates keep their insertion order. For
            // example, events added as latest, earliest, then middle date receive orders 3, 1 and
            // 2 respectively.
            ServiceManager = ServiceManager.OrderBy(x => x.DateEvent).ToList();            
            for (int i = 1; i <= ServiceManager.Count; i++)
            {
                LogService.WriteLineLog("Ordenando eventos",
                    string.Format("Evento de data: {0} recebendo ordem {1}", ServiceManager[i - 1].DateEvent, i));
                ServiceManager[i - 1].Order = i;
            }
        }

        /// <summary>
        /// Picks the first manager whose Order equals index. If none matches, the result is an
        /// empty string.
        /// </summary>
        public string GetField(int index, string fieldName, int[] indexador = null)
        {
            ServicesManager service = ServiceManager.FirstOrDefault(x => x.Order == index);
            if (service != null)
                return service.GetField(fieldName, indexador);
            return string.Empty;
        }

        #endregion Methods
    }
}
