/*
 * Collects decoded eSocial XML events and answers field, size, version and receipt queries about
 * them for a caller that addresses events either by chronological order or by movement id. The
 * expected sequence is AddXml for each document, then RunProcessXml, which processes each event,
 * drops the ignored ones and numbers the rest by event date; SetIdMovto or ConverterOrderMovto
 * then attach movement ids. Lookups by movement go through GetOrderByMovto and then
 * GetEventByOrder. Most public methods catch exceptions, log them and return an empty string, 0,
 * -1 or true instead of throwing.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BririNix.eSocial.Import.Enums;
using BririNix.eSocial.Import.Util;

namespace BririNix.eSocial.Import.Xml.Services
{
    public class ImportXmleSocialService
    {
        /// <summary>
        /// Kept in insertion order; the Order fields, not the list position, give the chronological
        /// sequence starting at 1 once RunProcessXml has run.
        /// </summary>
        private List<EventoEsocial> Evento { get; set; }

        /// <summary>
        /// AddXml, RunProcessXml and the order-based SetNumeroRecibo reset this first, so it
        /// reflects only the most recent of those calls.
        /// </summary>
        public bool Error { get; set; }

        public ImportXmleSocialService()
        {
            Evento = new List<EventoEsocial>();
        }

        /// <summary>
        /// Numbers events 1 to n by ascending DataEvento; OrderBy is stable, so events with equal
        /// dates keep their list order. Example: if event Id 1 is later than Id 2, Id 2 gets Order
        /// 1 and Id 1 gets Order 2. Changing Order inside the loop does not disturb the sort,
        /// because the key is DataEvento.
        /// </summary>
        private void OrderEvent()
        {
            try
            {
                int i = 0;

                var obs = Evento.OrderBy(x => x.DataEvento);

                foreach (var item in obs)
                {

                    i++;
                    // The match by Id assumes ids are unique in the list.
                    Evento.First(x => x.Id == item.Id).Order = i;

                }
            }
            catch (Exception exp)
            {
                LogService.WriteLogWithException(exp, LogType.Alert);
            }
        }

        /// <summary>
        /// When no event has this order, FirstOrDefault yields null and reading EsocialService on
        /// it throws; the exception is logged and the placeholder built from an empty string is
        /// returned instead of null.
        /// </summary>
        private EventoEsocialService GetEvent(long id_order)
        {
            EventoEsocialService Ret = new EventoEsocialService(string.Empty);

            try
            {
                Ret = Evento.FirstOrDefault(y => y.Order == id_order).EsocialService;
            }
            catch (Exception exp)
            {
                LogService.WriteLogWithException(exp, LogType.Alert);
            }

            return Ret;
        }

        /// <summary>
        /// Returns null for an order outside 1 to GetLength(), for example the -1 that
        /// GetOrderByMovto gives for an unknown movement, or when no event has that order yet, as
        /// before RunProcessXml.
        /// </summary>
        private EventoEsocialService GetEventByOrder(int id_order)
        {
            int leng;

            try
            {
                leng = GetLength();
                if (id_order > 0 && id_order <= leng)
                {
                    var obj = from x in Evento where x.Order.Equals(id_order) select x;
                    return obj.FirstOrDefault()?.EsocialService;
                }
            }
            catch (Exception exp)
            {
                LogService.WriteLogWithException(exp, LogType.Alert);
            }

            return null;
        }

        /// <summary>
        /// Dispatches to the field reader for the event's type. A null evtBase, or a field name
        /// that is not a FieldsEmployee member, throws; the exception is logged and the result
        /// stays empty.
        /// </summary>
        private string GetField(EventoEsocialService evtBase, string field, int[] indexador)
        {
            string Ret = string.Empty;

            try
            {
                // Case-insensitive: "trabalhador_cpf" and "TRABALHADOR_CPF" give the same key.
                var FieldKey = (FieldsEmployee)Enum.Parse(typeof(FieldsEmployee), field, true);

                switch (evtBase.GetEvento())
                {
                    case TypeEvent.evtAdmissao:
                        Ret = evtBase.GetFieldAdmissao(FieldKey, indexador);
                        break;

                    case TypeEvent.evtAltCadastral:
                        Ret = evtBase.GetFieldCadastral(FieldKey, indexador);
                        break;

                    case TypeEvent.evtAltContratual:
                        Ret = evtBase.GetFieldContratual(FieldKey, indexador);
                        break;

                    case TypeEvent.evtTSVInicio:
                        Ret = evtBase.GetFieldTSVInicio(FieldKey, indexador);
                        break;

                    case TypeEvent.evtTSVAltContr:
                        Ret = evtBase.GetFieldTSVContratual(FieldKey, indexador);
                        break;

                    case TypeEvent.evtTSVTermino:
                        Ret = evtBase.GetFieldTSVTermino(FieldKey, indexador);
                        break;

                    default:
                        // Event types without a reader give null rather than empty, and the trim
                        // below passes null through.
                        Ret = null;
                        break;
                }
            }
            catch (Exception exp)
            {
                LogService.WriteLogWithException(exp, LogType.Alert);
            }

            return Ret?.Trim();
        }

        /// <summary>
        /// Unlike GetField, an unknown field name does not throw: it falls back to
        /// FieldsEmployee.NONE and still reaches the size method for the event type. Unknown event
        /// types and any exception give 0.
        /// </summary>
        private int GetSize(EventoEsocialService evtBase, string field, int[] indexador = null)
        {
            int Ret = 0;

            try
            {
                if (!Enum.TryParse<FieldsEmployee>(field, true, out FieldsEmployee fieldKey)) fieldKey = FieldsEmployee.NONE;

                switch (evtBase.GetEvento())
                {
                    case TypeEvent.evtAdmissao:
                        return evtBase.GetSizeEvtAdmissao(fieldKey, indexador);

                    case TypeEvent.evtAltCadastral:
                        return evtBase.GetSizeEvtCadastral(fieldKey, indexador);

                    case TypeEvent.evtAltContratual:
                        return evtBase.GetSizeEvtContratual(fieldKey, indexador);

                    case TypeEvent.evtTSVInicio:
                        return evtBase.GetSizeTsvInicio(fieldKey, indexador);

                    case TypeEvent.evtTSVAltContr:
                        return evtBase.GetSizeTsvContratual(fieldKey, indexador);

                    case TypeEvent.evtTSVTermino:
                        return evtBase.GetSizeTsvTermino(fieldKey, indexador);

                    default:
                        return Ret;
                }
            }
            catch (Exception exp)
            {
                LogService.WriteLogWithException(exp, LogType.Alert);

                return 0;
            }
        }

        /// <summary>
        /// Every event goes through the NumRecibo setter; events whose return has a receipt keep it.
        /// </summary>
        public void SetNumeroReciboDefault(string recibo)
        {
            Evento.ForEach(x => x.NumRecibo = recibo);
        }

        /// <summary>
        /// Serializes the first event with this movement id; when none matches, Find returns null
        /// and Json.NET writes the text null.
        /// </summary>
        public string SerializeObjectToString(int movto)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append(JsonConvert.SerializeObject(Evento.Find(x => x.IdMovto == movto)));

            return sb.ToString();
        }

        /// <summary>
        /// Appends each event's JSON object with no separator or brackets, so the result is a
        /// concatenation and not a JSON array.
        /// </summary>
        public string SerializeObjectToString()
        {
            StringBuilder sb = new StringBuilder();

            Evento.ForEach(x => sb.Append(JsonConvert.SerializeObject(x)));

            return sb.ToString();
        }

        /// <summary>
        /// Returns -1 when no event has this movement id, because the null result's Order access
        /// throws and is caught. Until movement ids are assigned every IdMovto is 0, so asking for
        /// 0 matches the first event in the list.
        /// </summary>
        public int GetOrderByMovto(int id_movto)
        {
            try
            {
                return Evento.FirstOrDefault(y => y.IdMovto == id_movto).Order;
            }
            catch (Exception exp)
            {
                LogService.WriteLogWithException(exp, LogType.Alert);
            }

            return -1;
        }

        /// <summary>
        /// Matches by Order, so it finds nothing before RunProcessXml has numbered the events; a
        /// miss sets Error and is logged.
        /// </summary>
        public void SetNumeroRecibo(string numRecibo, long id_order)
        {
            try
            {
                Error = false;

                Evento.FirstOrDefault(y => y.Order == id_order).NumRecibo = numRecibo;
            }
            catch (Exception exp)
            {
                Error = true;

                LogService.WriteLogWithException(exp, LogType.Alert);
            }
        }

        /// <summary>
        /// Matches by the event id taken from the decoded XML; First throws when none matches, and
        /// that is logged without touching Error.
        /// </summary>
        public void SetNumeroRecibo(string numRecibo, string id_event)
        {
            try
            {
                Evento.First(y => y.EsocialService.GetIdEvent() == id_event).NumRecibo = numRecibo;
            }
            catch (Exception exp)
            {
                LogService.WriteLogWithException(exp, LogType.Alert);
            }
        }

        /// <summary>
        /// An unknown movement gives an empty string; otherwise the NumRecibo getter prefers the
        /// receipt inside the return over an assigned one.
        /// </summary>
        public string GetNumeroRecibo(long id_movto)
        {
            EventoEsocial obj = null;

            try
            {
                obj = Evento.FirstOrDefault(y => y.IdMovto == id_movto);
            }
            catch (Exception exp)
            {
                LogService.WriteLogWithException(exp, LogType.Alert);
            }

            return obj?.NumRecibo ?? string.Empty;
        }

        /// <summary>
        /// An unknown movement, or a null event id, gives an empty string.
        /// </summary>
        public string GetIdEvento(long id_movto)
        {
            EventoEsocial obj = null;

            try
            {
                obj = Evento.FirstOrDefault(y => y.IdMovto == id_movto);
            }
            catch (Exception exp)
            {
                LogService.WriteLogWithException(exp, LogType.Alert);
            }

            return obj?.EsocialService?.GetIdEvent() ?? string.Empty;
        }

        /// <summary>
        /// Processes every event first, because IgnoreEvent is read only after processing; ignored
        /// events are then removed before numbering, so Order runs from 1 to n over the kept events
        /// only. Having none left is treated as an error and skips the ordering.
        /// </summary>
        public void RunProcessXml()
        {
            try
            {
                Error = false;

                Evento.ForEach(x => x.EsocialService.RunProcess());

                Evento.RemoveAll(x => x.EsocialService.IgnoreEvent);

                if (Evento.Count == 0)
                    throw new Exception("Xmls não correspondentes ao processamento esperado para o eSocial");

                OrderEvent();
            }
            catch (Exception exp)
            {
                Error = true;

                LogService.WriteLogWithException(exp, LogType.Alert);
            }
        }

        /// <summary>
        /// Id is the count plus one, so ids stay unique only while nothing is removed. An XML that
        /// fails to decode is refused and not added.
        /// </summary>
        public void AddXml(string str_xml)
        {
            try
            {
                Error = false;

                // Order starts at 0 and only OrderEvent changes it, so order-based lookups find
                // nothing until RunProcessXml runs.
                EventoEsocial esocial = new EventoEsocial(Evento.Count + 1, new EventoEsocialService(str_xml), 0);

                if (!esocial.EsocialService.ErrorDecode)
                {
                    Evento.Add(esocial);
                }
                else
                    throw new Exception("Xml em formato invalido para decoder");
            }
            catch (Exception exp)
            {
                Error = true;

                LogService.WriteLogWithException(exp, LogType.Alert);
            }
        }

        /// <summary>
        /// AddXml refuses events whose ErrorDecode is set when they are added, so this is true only
        /// if the flag changes on an event after it was added.
        /// </summary>
        public bool HasErrorDecode()
        {
            var value = from x in Evento where x.EsocialService.ErrorDecode select x;

            return value.Count() != 0;
        }

        /// <summary>
        /// Count of kept events; it also bounds the valid orders in GetEventByOrder.
        /// </summary>
        public int GetLength()
        {
            try
            {
                return Evento != null ? Evento.Count : 0;
            }
            catch (Exception exp)
            {
                LogService.WriteLogWithException(exp, LogType.Alert);

                return -1;
            }
        }

        /// <summary>
        /// An order no event has gives default(DateTime), which is DateTime.MinValue, through
        /// FirstOrDefault rather than through the catch.
        /// </summary>
        public DateTime GetDateEvent(int id_order)
        {
            DateTime Ret;

            try
            {
                Ret = (from x in Evento where x.Order == id_order select x).Select(y => y.DataEvento).FirstOrDefault();
            }
            catch (Exception exp)
            {
                LogService.WriteLogWithException(exp, LogType.Alert);

                Ret = DateTime.MinValue;
            }

            return Ret;
        }

        /// <summary>
        /// Returns the event type's name, or empty when the value is not a defined TypeEvent member
        /// or a lookup throws.
        /// </summary>
        public string GetEvento(int id_order)
        {
            try
            {
                TypeEvent typeEvent = GetEvent(id_order).GetEvento();
                return Enum.IsDefined(typeof(TypeEvent), typeEvent) ? typeEvent.ToString() : string.Empty;
            }
            catch (Exception exp)
            {
                LogService.WriteLogWithException(exp, LogType.Alert);

                return string.Empty;
            }
        }

        /// <summary>
        /// An unknown movement passes -1 on as the order.
        /// </summary>
        public string GetEventoMovto(int id_movto)
        {
            int id_order = GetOrderByMovto(id_movto);

            return GetEvento(id_order);
        }

        /// <summary>
        /// Order 0 returns empty at once; any other order out of range makes GetEventByOrder return
        /// null, and the caught null access also returns empty. A version outside VersaoEsocial
        /// gives empty.
        /// </summary>
        public string GetVersionEvent(int id_order)
        {
            try
            {
                if (id_order == 0) return string.Empty;

                var ev = GetEventByOrder(id_order);
                var version = ev.GetVersionEvent();

                return Enum.IsDefined(typeof(VersaoEsocial), version) ? version.ToString() : string.Empty;
            }
            catch (Exception exp)
            {
                LogService.WriteLogWithException(exp, LogType.Alert);

                return string.Empty;
            }
        }

        /// <summary>
        /// Same as GetVersionEvent, except the movement id is first mapped to its order.
        /// </summary>
        public string GetVersionEventByMovto(int id_movto)
        {
            try
            {
                // An unknown movement gives order -1, GetEventByOrder returns null, and the null
                // access is caught, so the result is empty.
                if (id_movto == 0) return string.Empty;

                int order = GetOrderByMovto(id_movto);

                var ev = GetEventByOrder(order);
                var version = ev.GetVersionEvent();

                return Enum.IsDefined(typeof(VersaoEsocial), version) ? version.ToString() : string.Empty;
            }
            catch (Exception exp)
            {
                LogService.WriteLogWithException(exp, LogType.Alert);

                return string.Empty;
            }
        }

        /// <summary>
        /// A blank field returns empty without a lookup; a null field makes Trim throw, which is
        /// logged and also gives empty. An unknown order reaches GetField as null and ends there as
        /// empty.
        /// </summary>
        public string GetValueByNameField(int id_order, string field, int[] index)
        {
            try
            {
                if (string.IsNullOrEmpty(field.Trim())) return string.Empty;

                var ev = GetEventByOrder(id_order);

                return GetField(ev, field, index);
            }
            catch (Exception exp)
            {
                LogService.WriteLogWithException(exp, LogType.Alert);

                return string.Empty;
            }
        }

        /// <summary>
        /// An unknown movement gives order -1, GetEventByOrder returns null, and GetField catches
        /// the null access and returns empty.
        /// </summary>
        public string GetValueByNameFieldMovto(int id_movto, string field, int[] index)
        {
            try
            {
                if (string.IsNullOrEmpty(field.Trim())) return string.Empty;

                int order = GetOrderByMovto(id_movto);

                var ev = GetEventByOrder(order);

                return GetField(ev, field, index);
            }
            catch (Exception exp)
            {
                LogService.WriteLogWithException(exp, LogType.Alert);

                return string.Empty;
            }
        }

        /// <summary>
        /// Returns 0 for a blank field, an unknown order or any exception.
        /// </summary>
        public int GetSizeByNameField(int id_order, string field)
        {
            try
            {
                if (string.IsNullOrEmpty(field.Trim())) return 0;

                var ev = GetEventByOrder(id_order);

                return GetSize(ev, field);
            }
            catch (Exception exp)
            {
                LogService.WriteLogWithException(exp, LogType.Alert);

                return 0;
            }
        }

        /// <summary>
        /// Unlike the value lookup by movement, this rejects an unknown movement explicitly with a
        /// logged error before any event lookup.
        /// </summary>
        public int GetSizeByNameFieldMovto(int id_movto, string field)
        {
            try
            {
                if (string.IsNullOrEmpty(field.Trim())) return 0;

                int order = GetOrderByMovto(id_movto);

                if (order == -1)
                    throw new Exception("Movimento invalido: " + id_movto);

                var ev = GetEventByOrder(order);

                return GetSize(ev, field);
            }
            catch (Exception exp)
            {
                LogService.WriteLogWithException(exp, LogType.Alert);

                return 0;
            }
        }

        /// <summary>
        /// Links the event whose XML id matches to a movement id; no match makes the null result
        /// throw, which is only logged. Calling ConverterOrderMovto afterwards overwrites these
        /// ids.
        /// </summary>
        public void SetIdMovto(string id_event, int id_movto)
        {
            try
            {
                Evento.FirstOrDefault(y => y.EsocialService.GetIdEvent() == id_event).IdMovto = id_movto;
            }
            catch (Exception exp)
            {
                LogService.WriteLogWithException(exp, LogType.Alert);
            }
        }

        /// <summary>
        /// The blank-field check is left to GetValueByNameField, which runs it after the order
        /// lookup.
        /// </summary>
        public string GetValueByMovtoNameField(int id_movto, string field, int[] index)
        {
            try
            {
                int order = GetOrderByMovto(id_movto);

                return GetValueByNameField(order, field, index);
            }
            catch (Exception exp)
            {
                LogService.WriteLogWithException(exp, LogType.Alert);

                return string.Empty;
            }
        }

        /// <summary>
        /// Returns true for a blank or null field, a failed lookup, or a value that is null or
        /// empty; whitespace-only values count as empty because GetField trims them.
        /// </summary>
        public bool IsNullOrEmpty(int id_movto, string field, int[] index)
        {
            int order = 0;

            try
            {
                if (string.IsNullOrEmpty(field.Trim())) return true;

                order = GetOrderByMovto(id_movto);

                var ev = GetEventByOrder(order);

                var returnValue = GetField(ev, field, index);

                return returnValue == null || returnValue == string.Empty;
            }
            catch (Exception exp)
            {
                LogService.WriteLogWithException(exp, LogType.Alert);

                return true;
            }
        }

        /// <summary>
        /// Takes the version of the first admission or TSV start event in list order, not by date;
        /// when there is none, First throws to the caller, since no try block surrounds it.
        /// </summary>
        public string GetVersionEventInitial()
        {
            return (from x in Evento where x.EsocialService.EventoEsocial.Evento == TypeEvent.evtAdmissao || x.EsocialService.EventoEsocial.Evento == TypeEvent.evtTSVInicio select x)
                .Select(s => s.EsocialService.EventoEsocial.Versao).First().ToString();
        }

        /// <summary>
        /// Assigns movement ids in reverse chronological order: with 3 events, Order 1 gets IdMovto
        /// 3, Order 2 gets 2 and Order 3 gets 1. Any ids set earlier by SetIdMovto are overwritten.
        /// </summary>
        public void ConverterOrderMovto()
        {
            int lenght = Evento.Count;

            foreach (var item in Evento.OrderBy(x => x.Order))
            {
                item.IdMovto = lenght--;
            }
        }

        /// <summary>
        /// IdMovto of the latest contract change by DataEvento, over both the employee and TSV
        /// variants; when there is none, FirstOrDefault yields null and the caught access returns
        /// 0.
        /// </summary>
        public int GetLastAltContratual()
        {
            try
            {
                return (from x in Evento where x.EsocialService.GetEvento() == TypeEvent.evtAltContratual
                        || x.EsocialService.GetEvento() == TypeEvent.evtTSVAltContr select x).OrderByDescending(x => x.DataEvento)
                        .FirstOrDefault().IdMovto;
            }
            catch (Exception exp)
            {
                LogService.WriteLogWithException(exp, LogType.Alert);

                return 0;
            }
        }

        /// <summary>
        /// IdMovto of the latest registration change by date; when there is none, the caught null
        /// access returns 0.
        /// </summary>
        public int GetLastAltCadastral()
        {
            try
            {
                return (from x in Evento where x.EsocialService.GetEvento() == TypeEvent.evtAltCadastral select x)
                    .OrderByDescending(x => x.DataEvento).FirstOrDefault().IdMovto;
            }
            catch (Exception exp)
            {
                LogService.WriteLogWithException(exp, LogType.Alert);

                return 0;
            }
        }

        /// <summary>
        /// Largest IdMovto among admission and TSV start events, not the latest by date; when there
        /// is none, Max on an empty int sequence throws and 0 is returned.
        /// </summary>
        public int GetAdmissao()
        {
            try
            {
                return (from x in Evento where x.EsocialService.GetEvento() == TypeEvent.evtAdmissao
                        || x.EsocialService.GetEvento() == TypeEvent.evtTSVInicio select x).Max(x => x.IdMovto);
            }
            catch (Exception exp)
            {
                LogService.WriteLogWithException(exp, LogType.Alert);

                return 0;
            }
        }
    }
}
