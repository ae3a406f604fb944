/*
 * Static entry point that keeps per-key import state in memory and forwards calls to it, turning
 * most exceptions into log lines and default return values. The first registry, SocialEventoList,
 * holds one ManagerImport per trimmed document key: CreateImport creates or replaces an entry,
 * AddXml loads XML into its SocialService, RunProcessXml processes it, and the getters and setters
 * then read or change events by order value or by movto id. The second registry,
 * EstabObraServicesList, follows the same pattern keyed by AggregatorService: CreateImportService,
 * then AddXmlServices, OrderServices or ProcessServices, then the size, field and version getters.
 * Calls with a null or empty key fall back to the last key stored in Document or
 * AggregatorService. ErrorLastOperation, shared by all callers, reports whether the last call that
 * resets it failed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using PeldaTix.Esocial.Services.EstabObra;
using BririNix.eSocial.Import.Util;
using BririNix.eSocial.Import.Xml.Services;

namespace BririNix.eSocial.Export
{
    /// <summary>
    /// All state lives in static members, so every caller in the process shares the same two
    /// registries, current keys, error flag and log. A call with an empty key acts on whatever
    /// Create or CreateService stored last.
    /// </summary>
    public static class ImporteSocialExport
    {
        /// <summary>
        /// Holds one ManagerImport per document key, matched by its Document property against a
        /// trimmed key. The list stays null until the first CreateImport. AddXml cannot create it,
        /// because its LongCount check throws on a null list and that exception is caught.
        /// </summary>
        internal static List<ManagerImport> SocialEventoList;
        /// <summary>
        /// Holds one EstabObraServices per AggregatorCurrent value. The list is null until
        /// CreateImportService runs, so every Estab/Obra method fails before that and reports it
        /// through the flag.
        /// </summary>
        internal static List<EstabObraServices> EstabObraServicesList;
        /// <summary>
        /// Mutating operations and the Estab/Obra getters set this false at their start and true in
        /// their catch. It therefore reflects only the most recent call that touches it. The plain
        /// eSocial getters leave it unchanged.
        /// </summary>
        internal static bool ErrorLastOperation = false;

        /// <summary>
        /// Key of the most recently created entry, already trimmed. Every eSocial method given a
        /// null or empty doc uses this value instead. The serialization methods and
        /// ConverterOrderToMovtoA always use it.
        /// </summary>
        internal static string Document { get; set; }
        /// <summary>
        /// Trimmed key set by CreateService. The public Estab/Obra wrappers pass it explicitly, and
        /// the private methods fall back to it when their key argument is empty.
        /// </summary>
        internal static string AggregatorService { get; set; }

        #region Public Methods

        /// <summary>
        /// Reads the flag without resetting it, so call it right after the operation whose outcome
        /// is needed; any later operation may overwrite it.
        /// </summary>
        public static bool HasErrorLastOperation() => ImporteSocialExport.ErrorLastOperation;

        /// <summary>
        /// Serializes from the entry of the current Document only. Any failure, including the
        /// absence of an entry, yields an empty string rather than an exception.
        /// </summary>
        public static string GetLogSerialized(int movto) => ImporteSocialExport.SerializeObject(movto);

        /// <summary>
        /// Same lookup as GetLogSerialized, but calls the service's parameterless
        /// SerializeObjectToString.
        /// </summary>
        public static string GetLogSerializedWithngMovto() => ImporteSocialExport.SerializeObject();

        /// <summary>
        /// Returns the shared LogService content, which both paths write to and which Create and
        /// CreateImportService clear with ClearLog.
        /// </summary>
        public static string GetAllLogLine() => ImporteSocialExport.GetAllLog();

        /// <summary>
        /// Creates or replaces the entry for doc and makes it the current Document. Create catches
        /// its own exceptions, including the one from a null doc, and sets ErrorLastOperation
        /// there, so this outer handler only logs.
        /// </summary>
        public static void CreateImport(string doc)
        {
            try
            {
                ImporteSocialExport.Create(doc);
            }
            catch (Exception ex) { ImporteSocialExport.SetLog("Exception", ex.Message); }
        }

        /// <summary>
        /// Runs RunProcessXml on the selected entry's service, then copies the service's Error
        /// property into ErrorLastOperation. A processing error that the service reports without
        /// throwing therefore still shows through HasErrorLastOperation.
        /// </summary>
        private static void RunProcess(string doc)
        {
            try
            {
                ImporteSocialExport.ErrorLastOperation = false;

                // Key selection shared by the eSocial methods: a non-empty doc is trimmed, and a
                // null or empty doc becomes Document. A doc of "  " is not empty, so it trims to
                // "" and matches only an entry stored under the empty key.
                string doc_current = !string.IsNullOrEmpty(doc) ? doc.Trim() : ImporteSocialExport.Document;

                ImporteSocialExport.SetLog("Iniciando processamento de XMLs", "");

                // Find returns null when no entry has this key. The member access then throws
                // NullReferenceException, which the catch turns into ErrorLastOperation = true and
                // a log line.
                ImporteSocialExport.SocialEventoList.Find(x => x.Document == doc_current).SocialService.RunProcessXml();

                // The entry is looked up a second time. Both lookups resolve to the same entry
                // because nothing between them changes the list.
                ImporteSocialExport.ErrorLastOperation = ImporteSocialExport.SocialEventoList.Find(x => x.Document == doc_current).SocialService.Error;

                ImporteSocialExport.SetLog("Processamento de Xmls encerrado", "");
            }
            catch (Exception ex)
            {
                ImporteSocialExport.ErrorLastOperation = true;
                ImporteSocialExport.SetLog("Exception", ex.Message);
            }
        }

        /// <summary>
        /// The A variant passes an empty string, which makes RunProcess fall back to Document.
        /// </summary>
        public static void RunProcessXml(string doc) => ImporteSocialExport.RunProcess(doc);

        public static void RunProcessXmlA() => ImporteSocialExport.RunProcess(string.Empty);

        /// <summary>
        /// Returns the service's GetLength result for the selected entry and logs it as "valor". An
        /// unknown key or any failure returns 0 without touching the flag, so 0 alone does not tell
        /// an empty entry from a failed lookup.
        /// </summary>
        private static int GetSize(string doc)
        {
            try
            {
                string doc_current = !string.IsNullOrEmpty(doc) ? doc.Trim() : ImporteSocialExport.Document;

                int tam = ImporteSocialExport.SocialEventoList.Find(x => x.Document == doc_current).SocialService.GetLength();

                ImporteSocialExport.SetLog("valor", tam.ToString());

                return tam;
            }
            catch (Exception ex)
            {
                ImporteSocialExport.SetLog("Exception: ", ex.Message);
                return 0;
            }
        }

        /// <summary>
        /// Like the other A forms, GetLengthA passes an empty key and so reads the current
        /// Document.
        /// </summary>
        public static int GetLength(string doc) => ImporteSocialExport.GetSize(doc);

        public static int GetLengthA() => ImporteSocialExport.GetSize(string.Empty);

        /// <summary>
        /// Formats the service's event date with the "yyyy-MM-dd" pattern: four-digit year,
        /// two-digit month and two-digit day joined by hyphens. Any failure returns an empty
        /// string, and ErrorLastOperation is not changed.
        /// </summary>
        private static string GetDataEvento(int evt, string doc)
        {
            try
            {
                string doc_current = !string.IsNullOrEmpty(doc) ? doc.Trim() : ImporteSocialExport.Document;

                string value = ImporteSocialExport.SocialEventoList.Find(x => x.Document == doc_current).SocialService.GetDateEvent(evt).ToString("yyyy-MM-dd");

                ImporteSocialExport.SetLog(evt.ToString(), value);

                return value;
            }
            catch (Exception ex)
            {
                ImporteSocialExport.SetLog("Exception: ", ex.Message);
                return string.Empty;
            }
        }

        /// <summary>
        /// Both forms go through GetDataEvento. The A form names its doc argument as empty to
        /// select the current Document.
        /// </summary>
        public static string GetDateEvent(int evt, string doc) => ImporteSocialExport.GetDataEvento(evt, doc);

        public static string GetDateEventA(int evt) => ImporteSocialExport.GetDataEvento(evt, doc: string.Empty);

        /// <summary>
        /// Looks the event up by its order value evt. This is the same kind of value that
        /// GetOrderByMovto returns for a movto, as SetNmReciboMovto shows. An empty string is
        /// returned on failure.
        /// </summary>
        private static string GetEventoNome(int evt, string doc)
        {
            try
            {
                string doc_current = !string.IsNullOrEmpty(doc) ? doc.Trim() : ImporteSocialExport.Document;

                string value = ImporteSocialExport.SocialEventoList.Find(x => x.Document == doc_current).SocialService.GetEvento(evt);

                ImporteSocialExport.SetLog(evt.ToString(), value);

                return value;
            }
            catch (Exception ex)
            {
                ImporteSocialExport.SetLog("Exception", ex.Message);
                return string.Empty;
            }
        }

        /// <summary>
        /// Same as GetEventoNome, but keyed by the movto id passed to the service's GetEventoMovto.
        /// The id is used as the first part of the log line.
        /// </summary>
        private static string GetEventoNomeMovto(int id_movto, string doc)
        {
            try
            {
                string doc_current = !string.IsNullOrEmpty(doc) ? doc.Trim() : ImporteSocialExport.Document;

                string value = ImporteSocialExport.SocialEventoList.Find(x => x.Document == doc_current).SocialService.GetEventoMovto(id_movto);

                ImporteSocialExport.SetLog(id_movto.ToString(), value);

                return value;
            }
            catch (Exception ex)
            {
                ImporteSocialExport.SetLog("Exception", ex.Message);
                return string.Empty;
            }
        }

        /// <summary>
        /// GetEventoNome already catches every exception, so this handler is a second layer that
        /// only logs. Both layers return an empty string on failure.
        /// </summary>
        public static string GetEventName(int evt, string doc)
        {
            try
            {
                return ImporteSocialExport.GetEventoNome(evt, doc);
            }
            catch (System.Exception ex)
            {
                ImporteSocialExport.SetLog("Exception", ex.Message);
                return string.Empty;
            }
        }

        /// <summary>
        /// Reads the event name by order value from the current Document.
        /// </summary>
        public static string GetEventNameA(int evt)
        {
            try
            {
                return ImporteSocialExport.GetEventoNome(evt, string.Empty);
            }
            catch (System.Exception ex)
            {
                ImporteSocialExport.SetLog("Exception", ex.Message);
                return string.Empty;
            }
        }

        /// <summary>
        /// Reads the event name by movto id for an explicit doc. GetEventNameC does the same for
        /// the current Document.
        /// </summary>
        public static string GetEventNameB(int id_movto, string doc)
        {
            try
            {
                return ImporteSocialExport.GetEventoNomeMovto(id_movto, doc);
            }
            catch (System.Exception ex)
            {
                ImporteSocialExport.SetLog("Exception", ex.Message);
                return string.Empty;
            }
        }

        public static string GetEventNameC(int id_movto)
        {
            try
            {
                return ImporteSocialExport.GetEventoNomeMovto(id_movto, string.Empty);
            }
            catch (System.Exception ex)
            {
                ImporteSocialExport.SetLog("Exception", ex.Message);
                return string.Empty;
            }
        }

        /// <summary>
        /// Reads a field by name with the index array new int[1], that is {0}. This gives the same
        /// call as GetPropertyValueByNameArray with index "0".
        /// </summary>
        private static string GetValueByName(int id_event, string field, string doc)
        {
            try
            {
                string doc_current = !string.IsNullOrEmpty(doc) ? doc.Trim() : ImporteSocialExport.Document;

                string value = ImporteSocialExport.SocialEventoList.Find(x => x.Document == doc_current).SocialService.GetValueByNameField(id_event, field, new int[1]);

                // The log key joins event and field in parentheses: event 4 with field "x" is
                // logged as "(4:x)" followed by the value.
                ImporteSocialExport.SetLog("(" + id_event.ToString() + ":" + field + ")", value);
                return value;
            }
            catch (Exception ex)
            {
                ImporteSocialExport.SetLog("Exception", ex.Message);
                return string.Empty;
            }
        }

        /// <summary>
        /// The inner method already returns an empty string on any exception, so this catch only
        /// adds a second log line if logging itself throws outside it.
        /// </summary>
        public static string GetPropertyValueByName(int id_event, string field, string doc)
        {
            try
            {
                return ImporteSocialExport.GetValueByName(id_event, field, doc);
            }
            catch (Exception ex)
            {
                ImporteSocialExport.SetLog("Exception", ex.Message);
                return string.Empty;
            }
        }

        public static string GetPropertyValueByNameA(int id_event, string field)
        {
            try
            {
                return ImporteSocialExport.GetValueByName(id_event, field, doc: string.Empty);
            }
            catch (Exception ex)
            {
                ImporteSocialExport.SetLog("Exception", ex.Message);
                return string.Empty;
            }
        }

        /// <summary>
        /// Passes a caller-built index array unchanged to GetValueByNameField; the public wrappers
        /// build it from a comma-separated string.
        /// </summary>
        private static string GetValueByNameArray(int id_event, string field, int[] index, string doc)
        {
            try
            {
                string doc_current = !string.IsNullOrEmpty(doc) ? doc.Trim() : ImporteSocialExport.Document;

                string value = ImporteSocialExport.SocialEventoList.Find(x => x.Document == doc_current).SocialService.GetValueByNameField(id_event, field, index);

                ImporteSocialExport.SetLog("(" + id_event.ToString() + ":" + field + ")", value);

                return value;
            }
            catch (Exception ex)
            {
                ImporteSocialExport.SetLog("Exception", ex.Message);
                return string.Empty;
            }
        }

        /// <summary>
        /// Parses index as comma-separated integers: "0,2" becomes {0, 2}. int.Parse accepts
        /// surrounding spaces, so "0, 2" works too. Input such as "", "a" or "1," (the trailing
        /// comma yields an empty piece) makes int.Parse throw. A null index throws on Split. Either
        /// way the method returns an empty string.
        /// </summary>
        public static string GetPropertyValueByNameArray(int id_event, string field, string index, string doc)
        {
            try
            {
                List<int> idx = new List<int>();

                List<string> arr = index.Split(new char[] { ',' }).ToList<string>();

                arr.ForEach(x => idx.Add(int.Parse(x)));

                return ImporteSocialExport.GetValueByNameArray(id_event, field, idx.ToArray(), doc);
            }
            catch(Exception ex)
            {
                ImporteSocialExport.SetLog("Exception", ex.Message);
                return string.Empty;
            }
        }

        /// <summary>
        /// Same strict parsing as GetPropertyValueByNameArray, applied to the current Document.
        /// </summary>
        public static string GetPropertyValueByNameArrayA(int id_event, string field, string index)
        {
            try
            {
                List<int> idx = new List<int>();

                List<string> arr = index.Split(new char[] { ',' }).ToList<string>();

                arr.ForEach(x => idx.Add(int.Parse(x)));

                return ImporteSocialExport.GetValueByNameArray(id_event, field, idx.ToArray(), doc: string.Empty);
            }
            catch(Exception ex)
            {
                ImporteSocialExport.SetLog("Exception", ex.Message);
                return string.Empty;
            }
        }

        /// <summary>
        /// Uses the same strict parsing, but reads through the service's GetValueByNameFieldMovto.
        /// The index is parsed before the key is chosen, so bad index text fails before any lookup
        /// is made.
        /// </summary>
        private static string GetValueNameArrayMovto(int id_event, string field, string index, string doc)
        {
            try
            {
                List<int> idx = new List<int>();

                List<string> arr = index.Split(new char[] { ',' }).ToList<string>();

                arr.ForEach(x => idx.Add(int.Parse(x)));

                string doc_current = !string.IsNullOrEmpty(doc) ? doc.Trim() : ImporteSocialExport.Document;

                string value = ImporteSocialExport.SocialEventoList.Find(x => x.Document == doc_current).SocialService.GetValueByNameFieldMovto(id_event, field, idx.ToArray());

                ImporteSocialExport.SetLog("(" + id_event.ToString() + ":" + field + ")", value);

                return value;
            }
            catch (Exception ex)
            {
                ImporteSocialExport.SetLog("Exception", ex.Message);
                return string.Empty;
            }
        }

        /// <summary>
        /// GetValueNameArrayMovto catches every exception itself, so this outer handler and the one
        /// in the A form only log.
        /// </summary>
        public static string GetPropertyValueByNameArrayMovto(int id_event, string field, string index, string doc)
        {
            try
            {
                return ImporteSocialExport.GetValueNameArrayMovto(id_event, field, index, doc);
            }
            catch(Exception ex)
            {
                ImporteSocialExport.SetLog("Exception", ex.Message);
                return string.Empty;
            }
        }

        public static string GetPropertyValueByNameArrayMovtoA(int id_event, string field, string index)
        {
            try
            {
                return ImporteSocialExport.GetValueNameArrayMovto(id_event, field, index, doc: string.Empty);
            }
            catch (Exception ex)
            {
                ImporteSocialExport.SetLog("Exception", ex.Message);
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns the service's GetSizeByNameField count, logged as "(id_event:field)". Any
        /// failure returns 0 and leaves ErrorLastOperation unchanged.
        /// </summary>
        private static int GetSizeArrayName(int id_event, string field, string doc)
        {
            try
            {
                string doc_current = !string.IsNullOrEmpty(doc) ? doc.Trim() : ImporteSocialExport.Document;

                int count = ImporteSocialExport.SocialEventoList.Find(x => x.Document == doc_current).SocialService.GetSizeByNameField(id_event, field);

                ImporteSocialExport.SetLog("(" + id_event.ToString() + ":" + field + ")", count.ToString());

                return count;
            }
            catch (Exception ex)
            {
                ImporteSocialExport.SetLog("Exception", ex.Message);
                return 0;
            }
        }

        public static int GetSizeArrayByName(int id_event, string field, string doc)
        {
            try
            {
                return ImporteSocialExport.GetSizeArrayName(id_event, field, doc);
            }
            catch (Exception ex)
            {
                ImporteSocialExport.SetLog("Exception", ex.Message);
                return 0;
            }
        }

        public static int GetSizeArrayByNameA(int id_event, string field)
        {
            try
            {
                return ImporteSocialExport.GetSizeArrayName(id_event, field, doc: string.Empty);
            }
            catch (Exception ex)
            {
                ImporteSocialExport.SetLog("Exception", ex.Message);
                return 0;
            }
        }

        /// <summary>
        /// Movto-keyed counterpart of GetSizeArrayName. It calls GetSizeByNameFieldMovto and
        /// returns 0 on failure.
        /// </summary>
        private static int GetSizeArrayNameMovto(int id_movto, string field, string doc)
        {
            try
            {
                string doc_current = !string.IsNullOrEmpty(doc) ? doc.Trim() : ImporteSocialExport.Document;

                int count = ImporteSocialExport.SocialEventoList.Find(x => x.Document == doc_current).SocialService.GetSizeByNameFieldMovto(id_movto, field);

                ImporteSocialExport.SetLog("(" + id_movto.ToString() + ":" + field + ")", count.ToString());

                return count;
            }
            catch (System.Exception ex)
            {
                ImporteSocialExport.SetLog("Exception", ex.Message);
                return 0;
            }
        }

        public static int GetSizeArrayByNameMovto(int id_movto, string field, string doc)
        {
            try
            {
                return ImporteSocialExport.GetSizeArrayNameMovto(id_movto, field, doc);
            }
            catch (System.Exception ex)
            {
                ImporteSocialExport.SetLog("Exception", ex.Message);
                return 0;
            }
        }

        public static int GetSizeArrayByNameMovtoA(int id_movto, string field)
        {
            try
            {
                return ImporteSocialExport.GetSizeArrayNameMovto(id_movto, field, doc: string.Empty);
            }
            catch (System.Exception ex)
            {
                ImporteSocialExport.SetLog("Exception", ex.Message);
                return 0;
            }
        }

        /// <summary>
        /// This method has no try/catch, unlike the other getters. An unknown key, or an exception
        /// from GetVersionEvent, reaches the caller of GetVersionEvent or GetVersionEventA, and no
        /// log line is written for it.
        /// </summary>
        private static string GetVersaoEvento(int id_event, string doc)
        {
            string doc_current = !string.IsNullOrEmpty(doc) ? doc.Trim() : ImporteSocialExport.Document;

            string value = ImporteSocialExport.SocialEventoList.Find(x => x.Document == doc_current).SocialService.GetVersionEvent(id_event);

            ImporteSocialExport.SetLog(id_event.ToString(), value);

            return value;
        }

        public static string GetVersionEvent(int id_event, string doc) => ImporteSocialExport.GetVersaoEvento(id_event, doc);

        public static string GetVersionEventA(int id_event) => ImporteSocialExport.GetVersaoEvento(id_event, doc: string.Empty);

        /// <summary>
        /// Movto-keyed version lookup, also without a handler: failures propagate to the caller.
        /// </summary>
        private static string GetVersaoEventoByMovto(int id_movto, string doc)
        {
            string doc_current = !string.IsNullOrEmpty(doc) ? doc.Trim() : ImporteSocialExport.Document;

            string value = ImporteSocialExport.SocialEventoList.Find(x => x.Document == doc_current).SocialService.GetVersionEventByMovto(id_movto);

            ImporteSocialExport.SetLog(id_movto.ToString(), value);

            return value;
        }

        public static string GetVersionEventByMovto(int id_movto, string doc) => ImporteSocialExport.GetVersaoEventoByMovto(id_movto, doc);

        public static string GetVersionEventByMovtoA(int id_movto) => ImporteSocialExport.GetVersaoEventoByMovto(id_movto, doc: string.Empty);

        /// <summary>
        /// An empty or null XML writes a log line, sets ErrorLastOperation and creates nothing.
        /// </summary>
        private static void AddXmlString(string str_xml, string doc)
        {
            try
            {
                // The flag is reset before any check, so a successful add clears a failure left by
                // an earlier call.
                ImporteSocialExport.ErrorLastOperation = false;

                ImporteSocialExport.SetLog("Iniciando add de xml","");

                if (!String.IsNullOrEmpty(str_xml))
                {
                    string doc_current = !string.IsNullOrEmpty(doc) ? doc.Trim() : ImporteSocialExport.Document;

                    // When no entry exists for the key, Create makes one. This also makes
                    // doc_current the new Document and clears the shared log, so later calls with
                    // an empty doc go to this entry.
                    if (ImporteSocialExport.SocialEventoList.LongCount(x => x.Document == doc_current) == 0)
                    {
                        ImporteSocialExport.Create(doc_current);
                    }

                    // The service may report a failed add through its Error property instead of
                    // throwing. The check below turns that into an exception, so the catch sets
                    // ErrorLastOperation.
                    ImporteSocialExport.SocialEventoList.Find(x => x.Document == doc_current).SocialService.AddXml(str_xml);

                    ImporteSocialExport.SetLog("Xml adicionado", "");

                    if (ImporteSocialExport.SocialEventoList.Find(x => x.Document == doc_current).SocialService.Error)
                    {
                        throw new Exception("Erro adicionando Xml");
                    }
                }
                else
                {
                    ImporteSocialExport.SetLog("Identify não existe.", "");
                    throw new Exception("Identify não existe.");
                }
            }
            catch (Exception ex)
            {
                ImporteSocialExport.ErrorLastOperation = true;
                ImporteSocialExport.SetLog("Exception", ex.Message);
            }
        }

        /// <summary>
        /// The A form passes an empty doc, so the XML goes to the current Document's entry.
        /// </summary>
        public static void AddXml(string str_xml, string doc) => ImporteSocialExport.AddXmlString(str_xml, doc);

        public static void AddXmlA(string str_xml) => ImporteSocialExport.AddXmlString(str_xml, string.Empty);

        /// <summary>
        /// Returns the receipt number stored for the event at order value evt. Any failure returns
        /// an empty string and leaves the flag unchanged.
        /// </summary>
        private static string GetNmRecibo(int evt, string doc)
        {
            try
            {
                string doc_current = !string.IsNullOrEmpty(doc) ? doc.Trim() : ImporteSocialExport.Document;

                string value = ImporteSocialExport.SocialEventoList.Find(x => x.Document == doc_current).SocialService.GetNumeroRecibo(evt);


                ImporteSocialExport.SetLog(evt.ToString(), value);

                return value;
            }
            catch (System.Exception ex)
            {
                ImporteSocialExport.SetLog("Exception: ", ex.Message);
                return string.Empty;
            }
        }

        public static string GetNumeroRecibo(int evt, string doc)
        {
            try
            {
                return ImporteSocialExport.GetNmRecibo(evt, doc);
            }
            catch (System.Exception ex)
            {
                ImporteSocialExport.SetLog("Exception: ", ex.Message);
                return string.Empty;
            }
        }

        public static string GetNumeroReciboA(int evt)
        {
            try
            {
                return ImporteSocialExport.GetNmRecibo(evt, doc: string.Empty);
            }
            catch (System.Exception ex)
            {
                ImporteSocialExport.SetLog("Exception: ", ex.Message);
                return string.Empty;
            }
        }

        /// <summary>
        /// Resets the flag and stores recibo on the event at order value evt. If the service's
        /// Error property is true afterwards, the flag is set. The value is logged before that
        /// check, so the log shows the attempt even when it failed.
        /// </summary>
        private static void SetNmRecibo(int evt, string recibo, string doc)
        {
            try
            {
                ImporteSocialExport.ErrorLastOperation = false;

                string doc_current = !string.IsNullOrEmpty(doc) ? doc.Trim() : ImporteSocialExport.Document;

                ImporteSocialExport.SocialEventoList.Find(x => x.Document == doc_current).SocialService.SetNumeroRecibo(recibo, evt);

                ImporteSocialExport.SetLog(evt.ToString(), recibo);

                if (ImporteSocialExport.SocialEventoList.Find(x => x.Document == doc_current).SocialService.Error)
                {
                    throw new Exception("Erro buscando numero de recibo");
                }
            }
            catch (System.Exception ex)
            {
                ImporteSocialExport.ErrorLastOperation = true;
                ImporteSocialExport.SetLog("Exception: ", ex.Message);
            }
        }

        /// <summary>
        /// Converts id_movto to an order value with GetOrderByMovto, then makes the same
        /// SetNumeroRecibo call as SetNmRecibo. It does not read the service's Error property or
        /// log the value, so ErrorLastOperation becomes true only when an exception is thrown.
        /// </summary>
        private static void SetNmReciboMovto(int id_movto, string recibo, string doc)
        {
            try
            {
                ImporteSocialExport.ErrorLastOperation = false;

                string doc_current = !string.IsNullOrEmpty(doc) ? doc.Trim() : ImporteSocialExport.Document;

                ImportXmleSocialService srvc_import = ImporteSocialExport.SocialEventoList.Find(x => x.Document == doc_current).SocialService;

                int evt = srvc_import.GetOrderByMovto(id_movto);

                srvc_import.SetNumeroRecibo(recibo, evt);
            }
            catch (System.Exception ex)
            {
                ImporteSocialExport.ErrorLastOperation = true;
                ImporteSocialExport.SetLog("Exception: ", ex.Message);
            }
        }

        /// <summary>
        /// Two pairs of setters: by order value, and by movto id. Each A form uses the current
        /// Document.
        /// </summary>
        public static void SetNumeroRecibo(int evt, string recibo, string doc) => ImporteSocialExport.SetNmRecibo(evt, recibo, doc);

        public static void SetNumeroReciboA(int evt, string recibo) => ImporteSocialExport.SetNmRecibo(evt, recibo, doc: string.Empty);

        public static void SetNumeroReciboByMovto(int id_movto, string recibo, string doc) => ImporteSocialExport.SetNmReciboMovto(id_movto, recibo, doc);

        public static void SetNumeroReciboByMovtoA(int id_movto, string recibo) => ImporteSocialExport.SetNmReciboMovto(id_movto, recibo, doc: string.Empty);

        /// <summary>
        /// Both forms forward to SetNumeroReciboDefault; the A form passes an empty doc.
        /// </summary>
        public static void SetNumeroReciboDefaultImportacao(string recibo, string doc) => ImporteSocialExport.SetNumeroReciboDefault(recibo, doc);

        public static void SetNumeroReciboDefaultImportacaoA(string recibo) => ImporteSocialExport.SetNumeroReciboDefault(recibo, doc: string.Empty);

        /// <summary>
        /// Applies the receipt to the service of doc, or of the current Document when doc is empty.
        /// </summary>
        private static void SetNumeroReciboDefault(string recibo, string doc)
        {
            try
            {
                // As in SetNmReciboMovto, only an exception sets the flag here; the service's
                // Error property is not read.
                ImporteSocialExport.ErrorLastOperation = false;

                string doc_current = !string.IsNullOrEmpty(doc) ? doc.Trim() : ImporteSocialExport.Document;

                ImporteSocialExport.SocialEventoList.Find(x => x.Document == doc_current).SocialService.SetNumeroReciboDefault(recibo);
            }
            catch (Exception ex)
            {
                ImporteSocialExport.ErrorLastOperation = true;
                ImporteSocialExport.SetLog("Exception: ", ex.Message);
            }
        }

        

        /// <summary>
        /// Parses index leniently: each comma-separated piece that is not an integer becomes 0. ""
        /// yields {0}, because Split returns one empty piece, and this is what the A variant
        /// passes. "1,x,3" yields {1, 0, 3}. There is no try/catch, so an unknown key or a null
        /// index throws to the caller.
        /// </summary>
        private static string GetValueMovtoName(int id_movto, string field, string index,string doc)
        {
            string value = string.Empty;

            string doc_current = !string.IsNullOrEmpty(doc) ? doc.Trim() : ImporteSocialExport.Document;

            ImportXmleSocialService srvc_import = ImporteSocialExport.SocialEventoList.Find(x => x.Document == doc_current).SocialService;

            List<int> idx = new List<int>();
            
            List<string> arr = index.Split(new char[] { ',' }).ToList<string>();

            arr.ForEach(delegate (string x)
            {
                int number = 0;
                // TryParse sets number to 0 when parsing fails, so a bad piece is added as index 0
                // rather than skipped.
                int.TryParse(x, out number);
                idx.Add(number);
            });

            value = srvc_import.GetValueByMovtoNameField(id_movto, field, idx.ToArray());

            ImporteSocialExport.SetLog("(" + id_movto.ToString() + ":" + field + ")", value);

            return value;
        }

        /// <summary>
        /// The A variant fixes index to "", which parses to {0}. The B variant keeps the index but
        /// uses the current Document. The C variant calls the same method with the same arguments
        /// as GetValueByMovtoNameField.
        /// </summary>
        public static string GetValueByMovtoNameField(int id_movto, string field, string index, string doc) => ImporteSocialExport.GetValueMovtoName(id_movto, field, index,doc);

        public static string GetValueByMovtoNameFieldA(int id_movto, string field) => ImporteSocialExport.GetValueMovtoName(id_movto, field, index: "",doc: string.Empty);

        public static string GetValueByMovtoNameFieldB(int id_movto, string field, string index) => ImporteSocialExport.GetValueMovtoName(id_movto, field, index,doc: string.Empty);

        public static string GetValueByMovtoNameFieldC(int id_movto, string field, string index, string doc) => ImporteSocialExport.GetValueMovtoName(id_movto, field, index, doc);

        /// <summary>
        /// Attaches a movto id to the event identified by the string id_event. Exceptions are only
        /// logged, and ErrorLastOperation is not changed.
        /// </summary>
        private static void SetMovto(string id_event, int id_movto, string doc)
        {
            try
            {
                string doc_current = !string.IsNullOrEmpty(doc) ? doc.Trim() : ImporteSocialExport.Document;

                ImporteSocialExport.SocialEventoList.Find(x => x.Document == doc_current).SocialService.SetIdMovto(id_event, id_movto);
            }
            catch (Exception ex) { ImporteSocialExport.SetLog("Exception", ex.Message); }
        }

        public static void SetIdMovto(string id_event, int id_movto, string doc)
        {
            // The raw arguments are logged joined by "|" before the lookup, for example "A|7|doc",
            // so the log holds the input even when the lookup fails.
            ImporteSocialExport.SetLog("Params", id_event + "|" + id_movto.ToString() + "|" + doc);

            ImporteSocialExport.SetMovto(id_event, id_movto, doc);
        }

        public static void SetIdMovtoA(string id_event, int id_movto)
        {
            ImporteSocialExport.SetLog("Params", id_event + "|" + id_movto.ToString());

            ImporteSocialExport.SetMovto(id_event, id_movto, doc: string.Empty);
        }

        /// <summary>
        /// Failures are written directly with LogService.WriteLineLog at LogType.Error instead of
        /// through SetLog, so the line does not use SetLog's time-and-caller format. An empty
        /// string is returned.
        /// </summary>
        private static string GetVersionEventInitial(string doc)
        {
            try
            {
                string doc_current = !string.IsNullOrEmpty(doc) ? doc.Trim() : ImporteSocialExport.Document;

                return ImporteSocialExport.SocialEventoList.Find(x => x.Document == doc_current).SocialService.GetVersionEventInitial();
            }
            catch (Exception ex)
            {
                LogService.WriteLineLog("Exception", ex.Message, LogType.Error);
                return string.Empty;
            }
        }

        public static string GetVersionEventInitialA(string doc) => ImporteSocialExport.GetVersionEventInitial(doc);

        public static string GetVersionEventInitialB() => ImporteSocialExport.GetVersionEventInitial(doc: string.Empty);

        /// <summary>
        /// No exception handling: a key with no entry, or a failure inside ConverterOrderMovto,
        /// reaches the caller.
        /// </summary>
        public static void ConverterOrderToMovto(string doc)
        {
            string doc_current = !string.IsNullOrEmpty(doc) ? doc.Trim() : ImporteSocialExport.Document;

            ImporteSocialExport.SocialEventoList.Find(x => x.Document == doc_current).SocialService.ConverterOrderMovto();
        }

        /// <summary>
        /// Uses Document directly, with no trimming step, which matches the entry
        /// ConverterOrderToMovto selects for an empty doc.
        /// </summary>
        public static void ConverterOrderToMovtoA()
        {
            ImporteSocialExport.SocialEventoList.Find(x => x.Document == ImporteSocialExport.Document).SocialService.ConverterOrderMovto();
        }

        /// <summary>
        /// The value starts empty, and the catch falls through to return it, so every failure path
        /// yields an empty string.
        /// </summary>
        private static string GetIdEvento(int movto, string doc)
        {
            string value = string.Empty;

            try
            {
                string doc_current = !string.IsNullOrEmpty(doc) ? doc.Trim() : ImporteSocialExport.Document;

                // The null-conditional and ?? return the empty value when the entry's
                // SocialService is null or when GetIdEvento returns null. A missing entry still
                // throws on the access to SocialService and is handled by the catch.
                return ImporteSocialExport.SocialEventoList.Find(x => x.Document == doc_current).SocialService?.GetIdEvento(movto) ?? value;
            }
            catch (Exception ex)
            {
                ImporteSocialExport.SetLog("Exception", ex.Message);
            }

            return value;
        }

        /// <summary>
        /// Both forms go through GetIdEvento; the A form uses the current Document.
        /// </summary>
        public static string GetIdEventoByMovto(int movto, string doc) => GetIdEvento(movto, doc);

        public static string GetIdEventoByMovtoA(int movto) => GetIdEvento(movto, doc: string.Empty);

        #endregion

        #region Private Methods

        /// <summary>
        /// Resets the entry for doc. It trims the key, drops the old entry with its loaded XMLs,
        /// clears the shared log and adds a fresh ManagerImport. Only the trimmed key is stored,
        /// and lookups elsewhere trim doc the same way.
        /// </summary>
        private static void Create(string doc)
        {
            try
            {
                ImporteSocialExport.ErrorLastOperation = false;
                // A null doc throws here, before Document or the list changes, and the catch sets
                // ErrorLastOperation.
                ImporteSocialExport.Document = doc.Trim();
                // This is the only place SocialEventoList is created. Every other eSocial method
                // depends on a Create having run first.
                if (ImporteSocialExport.SocialEventoList == null) ImporteSocialExport.SocialEventoList = new List<ManagerImport>();

                ImporteSocialExport.SetLog("Criando objeto", ImporteSocialExport.Document);

                // Removing before adding keeps at most one entry per key, so Find, which returns
                // the first match, always reaches the new entry.
                ImporteSocialExport.SocialEventoList.RemoveAll(x => x.Document == ImporteSocialExport.Document);

                LogService.ClearLog();

                ImporteSocialExport.SocialEventoList.Add(new ManagerImport(ImporteSocialExport.Document));

                ImporteSocialExport.SetLog("Objecto criado", ImporteSocialExport.Document);
            }
            catch (Exception ex)
            {
                ImporteSocialExport.ErrorLastOperation = true;

                LogService.WriteLineLog("Exception", ex.Message, LogType.Error);
            }
        }

        /// <summary>
        /// Writes every message under the "Exports" category with LogType.Error, whatever its
        /// content. Any logging exception is swallowed, so a logging failure never changes the
        /// result of the calling operation.
        /// </summary>
        private static void SetLog(string msg_log)
        {
            try
            {
                LogService.WriteLineLog("Exports", msg_log, LogType.Error);
            }
            catch (Exception) { }
        }

        private static void SetLog(string part1, string part2)
        {
            // For a call SetLog("valor", "12") from GetSize, the line takes the form "<current
            // time> | GetSize - valor : 12".
            string format = "{0} | {1} - {2} : {3}";

            // Frame 0 is this method and frame 1 is its caller, so the log names the method that
            // called SetLog(part1, part2). The one-argument overload is entered only after this
            // point, so it does not shift the frame.
            string method = new StackTrace().GetFrame(1).GetMethod().Name;

            string value = String.Format(format, System.DateTime.Now.ToString(), method, part1, part2);

            ImporteSocialExport.SetLog(value);
        }

        /// <summary>
        /// There is no doc parameter: the serialization always comes from the entry of the current
        /// Document. Any failure, including a null list, returns an empty string.
        /// </summary>
        private static string SerializeObject(int movto)
        {
            StringBuilder sb = new StringBuilder();

            try
            {
                // The builder holds a single Append, so the result equals the service's string.
                sb.Append(ImporteSocialExport.SocialEventoList.Find(x => x.Document == ImporteSocialExport.Document).SocialService.SerializeObjectToString(movto));
            }
            catch (Exception) { return string.Empty; }

            return sb.ToString();
        }

        private static string SerializeObject()
        {
            StringBuilder sb = new StringBuilder();

            try
            {
                sb.Append(ImporteSocialExport.SocialEventoList.Find(x => x.Document == ImporteSocialExport.Document).SocialService.SerializeObjectToString());
            }
            catch (Exception) { return string.Empty; }

            return sb.ToString();
        }

        private static string GetAllLog()
        {
            return LogService.GetAllLog();
        }

        /// <summary>
        /// Returns the service's GetLastAltContratual result for the selected entry. There is no
        /// handler, so an unknown key throws to the caller.
        /// </summary>
        private static int GetLastAltContratual(string doc)
        {
            string doc_current = !string.IsNullOrEmpty(doc) ? doc.Trim() : ImporteSocialExport.Document;

            var s = ImporteSocialExport.SocialEventoList
                .Find(x => x.Document == doc_current).SocialService;

            var a = s.GetLastAltContratual();

            return a;
        }

        /// <summary>
        /// Explicit-key form and current-Document form of the same lookup; both propagate
        /// exceptions.
        /// </summary>
        public static int GetLastMovtoAltContratual(string doc) => ImporteSocialExport.GetLastAltContratual(doc);

        public static int GetLastMovtoAltContratualA() => ImporteSocialExport.GetLastAltContratual(doc: string.Empty);

        /// <summary>
        /// Same pattern as GetLastAltContratual, calling GetLastAltCadastral; failures propagate.
        /// </summary>
        private static int GetLastAltCadastral(string doc)
        {
            string doc_current = !string.IsNullOrEmpty(doc) ? doc.Trim() : ImporteSocialExport.Document;

            var s = ImporteSocialExport.SocialEventoList
                .Find(x => x.Document == doc_current).SocialService;

            var a = s.GetLastAltCadastral();

            return a;
        }

        public static int GetLastMovtoAltCadastral(string doc) => ImporteSocialExport.GetLastAltCadastral(doc);

        public static int GetLastMovtoAltCadastralA() => ImporteSocialExport.GetLastAltCadastral(doc: string.Empty);

        /// <summary>
        /// Same pattern again, calling GetAdmissao on the selected service; failures propagate.
        /// </summary>
        private static int GetAdmissao(string doc)
        {
            string doc_current = !string.IsNullOrEmpty(doc) ? doc.Trim() : ImporteSocialExport.Document;

            var s = ImporteSocialExport.SocialEventoList
                .Find(x => x.Document == doc_current).SocialService;

            var a = s.GetAdmissao();

            return a;
        }

        /// <summary>
        /// GetMovtoAdmissaoA passes an empty key, so it reads the current Document's entry.
        /// </summary>
        public static int GetMovtoAdmissao(string doc) => ImporteSocialExport.GetAdmissao(doc);

        public static int GetMovtoAdmissaoA() => ImporteSocialExport.GetAdmissao(doc: string.Empty);

        /// <summary>
        /// Mirrors Create for the Estab/Obra registry. It trims and stores the aggregator as the
        /// current key, creates the list on first use, removes any service with that key and adds a
        /// fresh EstabObraServices. Unlike Create, it does not clear the log; CreateImportService
        /// does that before calling it.
        /// </summary>
        private static void CreateService(string aggregator)
        {
            try
            {
                ImporteSocialExport.ErrorLastOperation = false;
                // A null aggregator throws here. The catch sets the flag and logs the exception at
                // LogType.Fatal.
                ImporteSocialExport.AggregatorService = aggregator.Trim();
                if (ImporteSocialExport.EstabObraServicesList == null) ImporteSocialExport.EstabObraServicesList = new List<EstabObraServices>();

                LogService.WriteLineLog("Criando objeto Estabelecimento Obra", "", LogType.Error);

                LogService.WriteLineLog("Limpando dados antigos sobre a inscrição", ImporteSocialExport.AggregatorService, LogType.Error);

                ImporteSocialExport.RemoveService(ImporteSocialExport.EstabObraServicesList, ImporteSocialExport.AggregatorService);

                var service = new EstabObraServices
                {
                    AggregatorCurrent = ImporteSocialExport.AggregatorService
                };

                ImporteSocialExport.EstabObraServicesList.Add(service);

                LogService.WriteLineLog("Objecto Estabelecimento Obra criado", "", LogType.Error);
            }
            catch (Exception ex)
            {
                ImporteSocialExport.ErrorLastOperation = true;

                LogService.WriteLogWithException(ex, LogType.Fatal);
            }
        }

        /// <summary>
        /// Removes only the first service with the given key. Because CreateService always removes
        /// before it adds, that path leaves at most one service per key.
        /// </summary>
        private static void RemoveService(List<EstabObraServices> servicesList, string aggregatorCurrent)
        {
            EstabObraServices obra = servicesList.FirstOrDefault(s => s.AggregatorCurrent == aggregatorCurrent);

            if(obra != null)
            {
                servicesList.Remove(obra);
            }
        }

        /// <summary>
        /// An empty input is logged, sets the error flag and loads nothing.
        /// </summary>
        private static void AddXmlServices(string xmlBase64, string aggregator)
        {
            try
            {
                ImporteSocialExport.ErrorLastOperation = false;

                LogService.WriteLineLog("Iniciando add de xml", "", LogType.Error);

                if (!String.IsNullOrEmpty(xmlBase64))
                {
                    string aggregator_current = !string.IsNullOrEmpty(aggregator) ? aggregator.Trim() : ImporteSocialExport.AggregatorService;

                    // FirstOrDefault throws if the list is still null and returns null for an
                    // unknown key; in that case the AddString call throws. Both cases end in the
                    // catch, which sets the flag.
                    ImporteSocialExport.EstabObraServicesList.FirstOrDefault(x => x.AggregatorCurrent == aggregator_current).AddString(xmlBase64);

                    LogService.WriteLineLog("Xml adicionado", "", LogType.Error);
                }
                else
                {
                    LogService.WriteLineLog("xml não preenchido", "", LogType.Error);
                    throw new Exception("xml não preenchido");
                }
            }
            catch (Exception ex)
            {
                ImporteSocialExport.ErrorLastOperation = true;

                LogService.WriteLogWithException(ex, LogType.Fatal);
            }
        }

        /// <summary>
        /// The guard tests the stored AggregatorService, not the aggregator argument. Ordering
        /// therefore fails until CreateImportService has stored a key, even when a key is passed.
        /// When both are set, the argument wins.
        /// </summary>
        private static void OrderAllServices(string aggregator)
        {
            try
            {
                ImporteSocialExport.ErrorLastOperation = false;

                LogService.WriteLineLog("Verificando eventos do estabelecimento", aggregator, LogType.Error);

                if (!String.IsNullOrEmpty(ImporteSocialExport.AggregatorService))
                {
                    string aggregator_current = !string.IsNullOrEmpty(aggregator) ? aggregator.Trim() : ImporteSocialExport.AggregatorService;

                    // The matched service also receives the key as the argument to OrderEvents.
                    ImporteSocialExport.EstabObraServicesList.Find(x => x.AggregatorCurrent == aggregator_current).OrderEvents(aggregator_current);
                }
                else
                {
                    ImporteSocialExport.SetLog("Identify não existe.", "");
                    throw new Exception("Identify não existe.");
                }
            }
            catch (Exception ex)
            {
                ImporteSocialExport.ErrorLastOperation = true;

                LogService.WriteLogWithException(ex, LogType.Fatal);
            }
        }

        /// <summary>
        /// Returns the event count of the selected service. On failure it returns 0 with the flag
        /// set, so a 0 with HasErrorLastOperation false means the service holds no events.
        /// </summary>
        private static int GetSizeService(string aggregator)
        {
            try
            {
                ImporteSocialExport.ErrorLastOperation = false;

                string aggregator_current = !string.IsNullOrEmpty(aggregator) ? aggregator.Trim() : ImporteSocialExport.AggregatorService;

                int tam = ImporteSocialExport.EstabObraServicesList.Find(x => x.AggregatorCurrent == aggregator_current).GetSize();

                LogService.WriteLineLog("Quantidade de eventos", tam.ToString(), LogType.Error);

                return tam;
            }
            catch (Exception ex)
            {
                ImporteSocialExport.ErrorLastOperation = true;

                LogService.WriteLogWithException(ex, LogType.Fatal);

                return 0;
            }
        }

        /// <summary>
        /// The doc parameter is used as the aggregator key here. On failure the method returns an
        /// empty string with the flag set.
        /// </summary>
        private static string GetFieldServices(int id_event, string field, string doc)
        {
            try
            {
                ImporteSocialExport.ErrorLastOperation = false;

                string aggregator_current = !string.IsNullOrEmpty(doc) ? doc.Trim() : ImporteSocialExport.AggregatorService;

                string value = ImporteSocialExport.EstabObraServicesList.Find(x => x.AggregatorCurrent == aggregator_current).GetField(id_event, field);

                LogService.WriteLineLog($"Evento {id_event}, Campo: {field}, valor ", value, LogType.Error);

                return value;
            }
            catch (Exception ex)
            {
                ImporteSocialExport.ErrorLastOperation = true;

                LogService.WriteLogWithException(ex, LogType.Fatal);

                return string.Empty;
            }
        }

        /// <summary>
        /// Returns the version of the event at index in the selected service, or an empty string
        /// with the flag set on failure.
        /// </summary>
        private static string GetVersionServices(int index, string doc)
        {
            try
            {
                ImporteSocialExport.ErrorLastOperation = false;

                string aggregator_current = !string.IsNullOrEmpty(doc) ? doc.Trim() : ImporteSocialExport.AggregatorService;

                string value = ImporteSocialExport.EstabObraServicesList.Find(x => x.AggregatorCurrent == aggregator_current).GetVersionEvent(index);

                LogService.WriteLineLog("Versão do evento", value, LogType.Error);

                return value;
            }
            catch (Exception ex)
            {
                ImporteSocialExport.ErrorLastOperation = true;

                LogService.WriteLogWithException(ex, LogType.Fatal);

                return string.Empty;
            }
        }

        /// <summary>
        /// Calls Process on every service in the list, not only on the service whose
        /// AggregatorCurrent matches, and each receives the selected key. The same
        /// AggregatorService guard as in OrderAllServices applies.
        /// </summary>
        private static void ProcessServices(string doc)
        {
            try
            {
                ImporteSocialExport.ErrorLastOperation = false;

                if (!String.IsNullOrEmpty(ImporteSocialExport.AggregatorService))
                {
                    string aggregator_current = !string.IsNullOrEmpty(doc) ? doc.Trim() : ImporteSocialExport.AggregatorService;

                    ImporteSocialExport.EstabObraServicesList.ForEach(x => x.Process(aggregator_current));
                }
                else
                {
                    LogService.WriteLineLog("Identify não existe.", "", LogType.Error);
                    throw new Exception("Identify não existe.");
                }
            }
            catch (Exception ex)
            {
                ImporteSocialExport.ErrorLastOperation = true;

                LogService.WriteLogWithException(ex, LogType.Fatal);
            }
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Processes with the stored AggregatorService. The private overload handles its own
        /// exceptions, so "Processamento Finalizado." is logged even after a failure, and the flag
        /// holds the private overload's result.
        /// </summary>
        public static void ProcessServices()
        {
            try
            {
                ImporteSocialExport.ErrorLastOperation = false;

                LogService.WriteLineLog("Iniciando processamento", "", LogType.Error);

                ImporteSocialExport.ProcessServices(ImporteSocialExport.AggregatorService);

                LogService.WriteLineLog("Processamento Finalizado.", "", LogType.Error);
            }
            catch (Exception ex)
            {
                ImporteSocialExport.ErrorLastOperation = true;

                LogService.WriteLogWithException(ex, LogType.Fatal);
            }
        }

        /// <summary>
        /// Always reads from the current aggregator. GetVersionServices catches its own exceptions,
        /// so the flag it sets is the one the caller sees.
        /// </summary>
        public static string GetVersionEventServices(int index)
        {
            try
            {
                ImporteSocialExport.ErrorLastOperation = false;

                LogService.WriteLineLog("Iniciando busca de versão de evento", index.ToString(), LogType.Error);

                return ImporteSocialExport.GetVersionServices(index, ImporteSocialExport.AggregatorService);
            }
            catch (Exception ex)
            {
                ImporteSocialExport.ErrorLastOperation = true;

                LogService.WriteLogWithException(ex, LogType.Fatal);

                return string.Empty;
            }
        }

        /// <summary>
        /// Overload chosen by argument count: this public two-argument form supplies
        /// AggregatorService to the private three-argument form.
        /// </summary>
        public static string GetFieldServices(int id_event, string field)
        {
            try
            {
                ImporteSocialExport.ErrorLastOperation = false;
                return ImporteSocialExport.GetFieldServices(id_event, field, ImporteSocialExport.AggregatorService);
            }
            catch (Exception ex)
            {
                ImporteSocialExport.ErrorLastOperation = true;

                LogService.WriteLogWithException(ex, LogType.Fatal);

                return string.Empty;
            }
        }

        /// <summary>
        /// Takes an explicit key; a null or empty one falls back to AggregatorService inside
        /// GetSizeService.
        /// </summary>
        public static int GetSizeServices(string doc)
        {
            try
            {
                ImporteSocialExport.ErrorLastOperation = false;

                LogService.WriteLineLog("Iniciando busca da quantidade de eventos", "", LogType.Error);

                return ImporteSocialExport.GetSizeService(doc);
            }
            catch (Exception ex)
            {
                ImporteSocialExport.ErrorLastOperation = true;

                LogService.WriteLogWithException(ex, LogType.Fatal);

                return 0;
            }
        }

        /// <summary>
        /// The closing log line is written even when ordering failed, because OrderAllServices
        /// handles its own exceptions. HasErrorLastOperation is what reports the outcome.
        /// </summary>
        public static void OrderServices(string doc)
        {
            try
            {
                ImporteSocialExport.ErrorLastOperation = false;

                LogService.WriteLineLog("Iniciando ordenação de eventos", "", LogType.Error);

                ImporteSocialExport.OrderAllServices(doc);

                LogService.WriteLineLog("Ordenação Finalizada.", "", LogType.Error);
            }
            catch (Exception ex)
            {
                ImporteSocialExport.ErrorLastOperation = true;

                LogService.WriteLogWithException(ex, LogType.Fatal);
            }
        }

        /// <summary>
        /// Always targets the current AggregatorService. "Xml carregado" is logged even after a
        /// failed add, since the private overload catches its own exceptions.
        /// </summary>
        public static void AddXmlServices(string xmlBase64)
        {
            try
            {
                ImporteSocialExport.ErrorLastOperation = false;

                LogService.WriteLineLog("Iniciando importação de xml", "", LogType.Error);

                ImporteSocialExport.AddXmlServices(xmlBase64, ImporteSocialExport.AggregatorService);

                LogService.WriteLineLog("Xml carregado", "", LogType.Error);
            }
            catch (Exception ex)
            {
                ImporteSocialExport.ErrorLastOperation = true;

                LogService.WriteLogWithException(ex, LogType.Fatal);
            }
        }

        /// <summary>
        /// Starts a new Estab/Obra import. Every other Estab/Obra method needs the service that
        /// this call creates and stores as the current key.
        /// </summary>
        public static void CreateImportService(string doc)
        {
            try
            {
                ImporteSocialExport.ErrorLastOperation = false;

                // Both paths write to the same LogService, so this clear also discards lines left
                // by the eSocial path.
                LogService.ClearLog();

                LogService.WriteLineLog("Iniciando importação de Estabelecimentos/Obra", "", LogType.Error);

                LogService.WriteLineLog("Inscrição selecionado", doc, LogType.Error);

                ImporteSocialExport.CreateService(doc);

                LogService.WriteLineLog("Instancia preperada para receber os XML do evento S1005", "", LogType.Error);
            }
            catch (Exception ex)
            {
                ImporteSocialExport.ErrorLastOperation = true;

                LogService.WriteLogWithException(ex, LogType.Fatal);
            }
        }
        #endregion
    }
}
