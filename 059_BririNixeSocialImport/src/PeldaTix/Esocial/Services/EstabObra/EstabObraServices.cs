/*
 * Groups base64-encoded eSocial establishment XML events into named groups and runs operations on
 * one group at a time. Callers add encoded documents to a group, call Process to decode and parse
 * each one, then call OrderEvents to number them by validity start date, and finally read fields
 * or versions by that number. Overloads without an aggregator argument act on the group named by
 * AggregatorCurrent, so it must be set first. Every lookup takes the first group whose name
 * matches. A missing group yields 0, an empty string or a log line, not an exception.
 */
using System.Collections.Generic;
using System.Linq;
using PeldaTix.Esocial.Enums;
using BririNix.eSocial.Import.Util;

namespace PeldaTix.Esocial.Services.EstabObra
{
    public class EstabObraServices
    {
        #region Variables

        /// <summary>
        /// Groups are kept in insertion order. Only AddString(string) creates groups, and it reuses
        /// an existing name, so each name appears at most once.
        /// </summary>
        private List<ServiceEntry> ServiceEntries { get; set; }

        public string AggregatorCurrent { get; set; }

        public EstabObraServices()
        {
            ServiceEntries = new List<ServiceEntry>();            
        }

        #endregion Variables

        #region Methods

        /// <summary>
        /// Appends the encoded document to the current group and creates that group on first use.
        /// Repeated calls with the same AggregatorCurrent therefore fill a single group.
        /// </summary>
        public void AddString(string txtBase64)
        {
            var result = ServiceEntries.FirstOrDefault(x => x.Aggregator == AggregatorCurrent);
            if (result != null)
            {
                LogService.WriteLineLog("Adicionando dados ao agrupamento:", AggregatorCurrent);
                result.AddString(txtBase64);
            }
            else
            {
                LogService.WriteLineLog("Adicionando novo agrupamento:", AggregatorCurrent);
                var inscrEntry = new ServiceEntry
                {
                    Aggregator = AggregatorCurrent,
                };
                LogService.WriteLineLog("Adicionando dados ao agrupamento:", AggregatorCurrent);
                inscrEntry.AddString(txtBase64);
                ServiceEntries.Add(inscrEntry);
            }
        }

        /// <summary>
        /// Unlike the single-argument overload, an unknown aggregator is ignored silently: nothing
        /// is created or logged.
        /// </summary>
        public void AddString(string aggregator, string service)
        {
            var result = ServiceEntries.FirstOrDefault(x => x.Aggregator == aggregator);
            if (result != null)
            {
                var serviceManager = new ServicesManager(service);
                result.ServiceManager.Add(serviceManager);
            }
        }

        /// <summary>
        /// Run Process on the group first. Before parsing, every event reports DateTime.MinValue as
        /// its date, so the result would simply be insertion order.
        /// </summary>
        public void OrderEvents(string aggregator)
        {
            var result = ServiceEntries.FirstOrDefault(x => x.Aggregator == aggregator);

            if (result != null)
            {                
                result.OrderEvents();
            }
            else
            {
                LogService.WriteLineLog("Documento não encontrado para ordenação:", aggregator);
            }
        }

        public int GetSize(string aggregator)
        {
            var result = ServiceEntries.FirstOrDefault(x => x.Aggregator == aggregator);
            if (result != null)
            {
                return result.ServiceManager.Count;
            }
            return 0;
        }

        public int GetSize()
        {
            var result = ServiceEntries.FirstOrDefault(x => x.Aggregator == AggregatorCurrent);
            if (result != null)
            {
                return result.ServiceManager.Count;
            }
            return 0;
        }

        /// <summary>
        /// The index is the 1-based Order set by OrderEvents. Before ordering, every event has
        /// Order 0, so only index 0 finds anything: the first event added.
        /// </summary>
        public string GetField(int index, string fieldName, int[] indexador = null)
        {
            var result = ServiceEntries.FirstOrDefault(x => x.Aggregator == AggregatorCurrent);
            if (result != null)
            {
                return result.GetField(index, fieldName, indexador);
            }
            return string.Empty;
        }

        public string GetField(string aggregator, int index, string fieldName, int[] indexador = null)
        {
            var result = ServiceEntries.FirstOrDefault(x => x.Aggregator == aggregator);
            if (result != null)
            {
                return result.GetField(index, fieldName, indexador);
            }
            return string.Empty;
        }

        public string GetVersionEvent(string aggregator, int index)
        {
            var result = ServiceEntries.FirstOrDefault(x => x.Aggregator == aggregator);
            if (result != null)
            {
                // Returns null, not an empty string, when no event in the group has this order.
                // Before Process, the version is the enum's default value.
                return result.ServiceManager?.FirstOrDefault(x => x.Order == index)?.VersaoESocial.ToString();
            }
            return string.Empty;
        }

        public string GetVersionEvent(int index)
        {
            var result = ServiceEntries.FirstOrDefault(x => x.Aggregator == AggregatorCurrent);
            if (result != null)
            {
                return result.ServiceManager?.FirstOrDefault(x => x.Order == index)?.VersaoESocial.ToString();
            }
            return string.Empty;

        }
        public void Process(string aggregator)
        {
            var result = ServiceEntries.FirstOrDefault(x => x.Aggregator == aggregator);

            if (result != null)
            {
                LogService.WriteLineLog("Iniciando processamento dos Xml da Inscrição", aggregator);
                // ProcessXml rethrows parse errors, so one bad document stops the loop and the
                // events after it in the group stay unparsed.
                result.ServiceManager?.ForEach(x => x.ProcessXml());
            }
        }

        public void Process()
        {
            var result = ServiceEntries.FirstOrDefault(x => x.Aggregator == AggregatorCurrent);

            if (result != null)
            {

                result.ServiceManager?.ForEach(x => x.ProcessXml());
            }
        }


        #endregion Methods
    }
}
