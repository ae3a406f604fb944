/*
 * Wraps one decoded event service with a list id, a chronological position (Order) and a movement
 * id (IdMovto), and is the unit the import service serializes to JSON. DataEvento and NumRecibo
 * both read through EsocialService, so the object must be built with a non-null service before
 * either is read or the object is serialized.
 */
using BririNix.eSocial.Import.Enums;
using BririNix.eSocial.Import.Util;
using System;

namespace BririNix.eSocial.Import.Xml
{
    /// <summary>
    /// Opt-in mode: only the members marked JsonProperty are written to the JSON.
    /// </summary>
    [Newtonsoft.Json.JsonObject(Newtonsoft.Json.MemberSerialization.OptIn)]
    internal class EventoEsocial
    {
        [Newtonsoft.Json.JsonProperty]
        public int Id { get; set; }

        [Newtonsoft.Json.JsonProperty]
        public EventoEsocialService EsocialService { get; set; }

        /// <summary>
        /// Computed on every read from the service's event date, so sorting by it reflects the
        /// decoded XML.
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public DateTime DataEvento
        {
            get
            {
                return EsocialService.GetDateEvento();
            }

            // Any value assigned here is discarded, and reads always recompute the date from
            // EsocialService.
            private set
            {
            }
        }

        [Newtonsoft.Json.JsonProperty]
        public int Order { get; set; }

        /// <summary>
        /// Read from the receipt path inside the parsed return; when the return carries no
        /// receipt, the number assigned here (SetNumeroRecibo*) is read back instead.
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public string NumRecibo
        {
            get
            {
                return EsocialService.EventoEsocial.EsocialRoot?.EventoRecebido?.RetornoEvento?.Recibo?.Esocial?.NumeroRecibo?.NumeroRecibo?.NumeroRecibo ?? numRecibo;
            }
            set
            {
                numRecibo = value;
            }
        }

        /// <summary>
        /// Fallback receipt, returned only when the parsed return holds none.
        /// </summary>
        private string numRecibo;

        [Newtonsoft.Json.JsonProperty]
        public int IdMovto { get; set; }

        /// <summary>
        /// Order starts with whatever the caller passes; the import service passes 0 and numbers
        /// events later.
        /// </summary>
        public EventoEsocial(int id, EventoEsocialService esocial, int order)
        {
            Id = id;
            EsocialService = esocial;
            Order = order;
        }
    }
}
