/*
 * Decodes a Base64 eSocial XML stream, converts the XML to JSON with Newtonsoft and deserializes
 * it into an ESocialRoot graph stored on an EventoEsocialEntity. RunProcess sets the order: build
 * the graph, read the schema version from the last segment of the event's Xmlns, read the event
 * type from the segment containing "evt", then take the event date from whichever event element is
 * present. The SetVersaoEsocial, SetEvt, SetDateEvt, GetSize and GetIdEvent methods all reach the
 * graph through GetEsocial, so they need the graph to have been loaded first. The GetSize methods
 * count repeated groups for a requested field.
 */
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Xml;
using BririNix.eSocial.Import.Enums;
using BririNix.eSocial.Import.Util;
using BririNix.eSocial.Import.Xml.Entities;

namespace BririNix.eSocial.Import.Xml
{
    [JsonObject(MemberSerialization.OptIn)]
    partial class EventoEsocialService
    {
        /// <summary>
        /// Because the class uses opt-in serialization, this is the only member written to JSON;
        /// the raw streams and the XmlDocument are not.
        /// </summary>
        [JsonProperty]
        public EventoEsocialEntity EventoEsocial { get; set; }
        /// <summary>
        /// Decoded XML text; an empty value after decoding is what ErrorDecode reports as a decode
        /// failure.
        /// </summary>
        public string XmlStreamDecode { get; set; }
        public string XmlStreamEncode { get; set; }
        public XmlDocument Document { get; set; }
        /// <summary>
        /// Recomputed on every read from the event type that SetEvt stores, so it is only
        /// meaningful after RunProcess has run.
        /// </summary>
        public bool IgnoreEvent
        {
            get
            {
                return IsIgnoreEvent();
            }
        }
        public bool ErrorDecode
        {
            get
            {
                return string.IsNullOrEmpty(XmlStreamDecode);
            }
        }

        /// <summary>
        /// xml_stream must not be null, since Trim is called on it. The stream is decoded right
        /// away and the decoded text goes to the entity, while Document stays empty until
        /// GetDynamicClass loads it.
        /// </summary>
        public EventoEsocialService(string xml_stream)
        {
            this.XmlStreamEncode = xml_stream;
            XmlStreamDecode = Utils.Base64Decode(XmlStreamEncode.Trim());
            this.EventoEsocial = new EventoEsocialEntity(XmlStreamDecode);
            Document = new XmlDocument();
        }

        /// <summary>
        /// Loads the decoded XML, turns the node tree into JSON and maps that JSON onto
        /// ESocialRoot. Exceptions are logged and not rethrown, so on failure EsocialRoot keeps its
        /// previous value and the later RunProcess steps work on that.
        /// </summary>
        private void GetDynamicClass()
        {
            try
            {
                if (!string.IsNullOrEmpty(XmlStreamEncode.Trim()))
                {
                    // Decodes again only if the constructor's decode produced an empty string.
                    if (string.IsNullOrEmpty(this.XmlStreamDecode)) this.XmlStreamDecode = Utils.Base64Decode(XmlStreamEncode.Trim());
                    this.Document.LoadXml(XmlStreamDecode.Trim());
                    string json = JsonConvert.SerializeXmlNode(Document);
                    this.EventoEsocial.EsocialRoot = JsonConvert.DeserializeObject<ESocialRoot>(json);
                }
                else
                {
                    this.XmlStreamDecode = Utils.Base64Decode(XmlStreamEncode.Trim());
                    GetDynamicClass();
                }
            }
            catch (XmlException xmlEx)
            {
                // Malformed XML is logged as an Alert, while any other failure, such as a JSON
                // mapping error, is logged as Critical.
                LogService.WriteLogWithException(xmlEx, Util.LogType.Alert, "Erro Load Xml");
            }
            catch (Exception ex)
            {
                LogService.WriteLogWithException(ex, Util.LogType.Critical, "Erro convertendo Class");
            }
        }

        /// <summary>
        /// Splits Xmlns on '/' and parses the last segment as a VersaoEsocial name, ignoring case;
        /// for a namespace ending in "/evtX/vY" the text parsed is "vY".
        /// </summary>
        private void SetVersaoEsocial()
        {
            try
            {
                string[] data = GetEsocial().Xmlns.Split('/');
                string linkEsocial = data.Last();
                // The TryParse result is ignored, so an unmatched segment leaves the default enum
                // value. UNQUALIFIED is set only in the catch, for example when Xmlns is null.
                Enum.TryParse(linkEsocial, true, out VersaoEsocial versaoEsocial);
                this.EventoEsocial.Versao = versaoEsocial;
            }
            catch (Exception ex)
            {
                this.EventoEsocial.Versao = VersaoEsocial.UNQUALIFIED;
                LogService.WriteLogWithException(ex, LogType.Alert, "Erro definindo versao do eSocial");
            }
        }

        /// <summary>
        /// Keeps the segments that contain "evt" in any case and parses the last of them as a
        /// TypeEvent, matching case. There is no try here, so Last throws InvalidOperationException
        /// out of RunProcess when no segment matches.
        /// </summary>
        private void SetEvt()
        {
            string[] data = GetEsocial().Xmlns.Split('/');
            string link = data.Where(x => x.ToLower().Contains("evt")).Last();
            Enum.TryParse(link, out TypeEvent evento);
            this.EventoEsocial.Evento = evento;
        }

        /// <summary>
        /// Backs the IgnoreEvent property.
        /// </summary>
        private bool IsIgnoreEvent()
        {
            return this.EventoEsocial.Evento == TypeEvent.NotRecognized;
        }

        /// <summary>
        /// Returns the item count of the repeated group named by the field, or 0 when any link in
        /// the path is null or the field is not handled. The version switch has only a default
        /// branch, and indexador is not read here.
        /// </summary>
        internal int GetSizeEvtAdmissao(FieldsEmployee evtAdmissao, int[] indexador = null)
        {
            int size = 0; EvtAdmissao evtAdm = GetEsocial().EvtAdmissao;
            switch (evtAdmissao)
            {
                case FieldsEmployee.TRABALHADOR_DEPENDENTES:
                    switch (GetVersionEvent())
                    {
                        default: return evtAdm?.Trabalhador?.Dependente?.Count ?? size;
                    }
                // Substituted CPFs are always reported as 0 for this event.
                case FieldsEmployee.TRABALHADOR_CPF_SUBSTITUIDOS:
                    switch (GetVersionEvent())
                    {
                        default: return 0;
                    }
                case FieldsEmployee.TRABALHADOR_OBSERVACAO:
                    switch (GetVersionEvent())
                    {
                        default: return evtAdm?.Vinculo?.InfoContrato?.Observacoes?.Count ?? size;
                    }
                default: return size;
            }
        }

        /// <summary>
        /// Only dependents are counted for a registration change; every other field gives 0.
        /// </summary>
        internal int GetSizeEvtCadastral(FieldsEmployee evtCadastral, int[] indexador = null)
        {
            int size = 0; EvtAltCadastral evtCadastro = GetEsocial().EvtAltCadastral;
            switch (evtCadastral)
            {
                case FieldsEmployee.TRABALHADOR_DEPENDENTES:
                    VersaoEsocial versaoEsocial = GetVersionEvent();
                    switch (versaoEsocial)
                    {
                        default: return evtCadastro?.Alteracao?.DadosTrabalhador?.Dependente?.Count ?? size;
                    }

                default: return size;
            }
        }

        /// <summary>
        /// Counts observations or training entries in the contract change; any other field gives 0.
        /// </summary>
        internal int GetSizeEvtContratual(FieldsEmployee evtContratual, int[] indexador = null)
        {
            int size = 0; EvtAltContratual evt = GetEsocial().EvtAltContratual;
            switch (evtContratual)
            {
                case FieldsEmployee.OBSERVACOES:
                    switch (GetVersionEvent())
                    {
                        default: return evt?.AltContratual?.Vinculo?.InfoContrato?.Observacoes?.Count ?? size;
                    }
                case FieldsEmployee.TREINAMENTOS_CAPACITACOES:
                    switch (GetVersionEvent())
                    {
                        default: return evt?.AltContratual?.Vinculo?.InfoContrato?.TreiCap?.Count ?? size;
                    }

                default: return 0;
            }
        }

        /// <summary>
        /// Only dependents are counted for the start of a non-employee worker; any other field
        /// gives 0.
        /// </summary>
        internal int GetSizeTsvInicio(FieldsEmployee evtTsvInicio, int[] indexador = null)
        {
            int size = 0; EvtTSVInicio evt = GetEsocial().EvtTSVInicio;
            switch (evtTsvInicio)
            {
                case FieldsEmployee.TRABALHADOR_DEPENDENTES:
                    switch (GetVersionEvent())
                    {
                        default: return evt?.Trabalhador?.Dependente?.Count ?? size;
                    }
                default: return size;
            }
        }

        /// <summary>
        /// Every field returns 0 for this event.
        /// </summary>
        internal int GetSizeTsvContratual(FieldsEmployee evtTSVAltContr, int[] indexador = null)
        {
            int size = 0; EvtTSVAltContr evt = GetEsocial().EvtTSVAltContr;
            switch (evtTSVAltContr)
            {
                default: return size;
            }
        }

        /// <summary>
        /// The nested demonstrative fields use indexador as a path: [0] picks the DmDev entry and
        /// [1] picks the IdeEstabLot entry inside it. For example, {2, 0} counts the DetVerbas of
        /// the third DmDev's first IdeEstabLot, so indexador must hold that many in-range indexes
        /// for those fields.
        /// </summary>
        internal int GetSizeTsvTermino(FieldsEmployee evtTSVTermino, int[] indexador = null)
        {
            int size = 0; EvtTSVTermino evt = GetEsocial().EvtTSVTermino;
            switch (evtTSVTermino)
            {
                case FieldsEmployee.DEMONSTRATIVO_VALORES_DEVIDO:
                    switch (GetVersionEvent())
                    {
                        default: return evt?.InfoTSVTermino?.VerbasResc?.DmDev?.Count ?? size;
                    }

                case FieldsEmployee.DEMONSTRATIVO_INFORRA_ADVOGADOS:
                    switch (GetVersionEvent())
                    {
                        default: return evt?.InfoTSVTermino?.VerbasResc?.DmDev[indexador[0]]?.InfoRRA?.IdeAdv?.Count ?? size;
                    }

                case FieldsEmployee.DEMONSTRATIVO_ESTAB_LOTE:
                    switch (GetVersionEvent())
                    {
                        default: return evt?.InfoTSVTermino?.VerbasResc?.DmDev[indexador[0]]?.IdeEstabLot.Count ?? size;
                    }

                case FieldsEmployee.DEMONSTRATIVO_DETALHE_VERBAS:
                    switch (GetVersionEvent())
                    {
                        default: return evt?.InfoTSVTermino?.VerbasResc?.DmDev[indexador[0]]?.IdeEstabLot[indexador[1]].DetVerbas?.Count ?? size;
                    }

                case FieldsEmployee.PROCESSOS_JURIDICOS:
                    switch (GetVersionEvent())
                    {
                        default: return evt?.InfoTSVTermino?.VerbasResc?.ProcJudTrab?.Count ?? size;
                    }

                case FieldsEmployee.REMUNERACAO_OUTRA_EMPRESA:
                    switch (GetVersionEvent())
                    {
                        default: return evt?.InfoTSVTermino?.VerbasResc?.InfoMV?.RemunOutrEmpr?.Count ?? size;
                    }
                default: return size;
            }
        }

        /// <summary>
        /// Checks the event types in a fixed order and lets later matches overwrite earlier ones.
        /// DateTime.Parse uses the current culture and throws on a null or badly formatted date, so
        /// the present event must carry its date field.
        /// </summary>
        private void SetDateEvt()
        {
            if (GetEsocial().EvtAdmissao != null)
            {
                this.EventoEsocial.DataEvento = DateTime.Parse(GetEsocial().EvtAdmissao?.Vinculo?.InfoRegimeTrab?.InfoCeletista?.DtAdm);
            }
            if (GetEsocial().EvtAltCadastral != null)
            {
                this.EventoEsocial.DataEvento = DateTime.Parse(GetEsocial().EvtAltCadastral?.Alteracao?.DtAlteracao);
            }
            if (GetEsocial().EvtAltContratual != null)
            {
                this.EventoEsocial.DataEvento = DateTime.Parse(GetEsocial().EvtAltContratual?.AltContratual?.DtAlteracao);
            }
            if (GetEsocial().EvtTSVInicio != null)
            {
                this.EventoEsocial.DataEvento = DateTime.Parse(GetEsocial().EvtTSVInicio?.InfoTsvInicio?.DtInicio);
            }
            if (GetEsocial().EvtTSVAltContr != null)
            {
                this.EventoEsocial.DataEvento = DateTime.Parse(GetEsocial().EvtTSVAltContr?.InfoTSVAlteracao?.DtAlteracao);
            }
            if (GetEsocial().EvtTSVTermino != null)
            {
                this.EventoEsocial.DataEvento = DateTime.Parse(GetEsocial().EvtTSVTermino?.InfoTSVTermino?.DtTerm);
            }
        }

        /// <summary>
        /// The order is required: the version, type and date steps read the graph that
        /// GetDynamicClass builds. When the encoded stream is blank, nothing runs and Versao,
        /// Evento and DataEvento keep their defaults.
        /// </summary>
        internal void RunProcess()
        {
            if (!string.IsNullOrEmpty(XmlStreamEncode.Trim()))
            {
                GetDynamicClass();
                SetVersaoEsocial();
                SetEvt();
                SetDateEvt();
            }
        }

        internal DateTime GetDateEvento() => this.EventoEsocial.DataEvento;

        internal TypeEvent GetEvento() => this.EventoEsocial.Evento;

        /// <summary>
        /// Follows a fixed path from the root to the eSocial element and throws
        /// NullReferenceException if any link is null, for example before the graph has been
        /// loaded.
        /// </summary>
        internal ESocial GetEsocial() => this.EventoEsocial.EsocialRoot.EventoRecebido.RetornoEvento.Evento.EventoESocial;
        
        internal VersaoEsocial GetVersionEvent() => this.EventoEsocial.Versao;
        
        /// <summary>
        /// Returns the Id of the first non-null event, checked in the same order as SetDateEvt, or
        /// an empty string when none is present.
        /// </summary>
        internal string GetIdEvent()
        {
            ESocial esocial = GetEsocial();
            if (esocial.EvtAdmissao != null) return esocial.EvtAdmissao.Id;
            else if (esocial.EvtAltCadastral != null) return esocial.EvtAltCadastral.Id;
            else if (esocial.EvtAltContratual != null) return esocial.EvtAltContratual.Id;
            else if (esocial.EvtTSVInicio != null) return esocial.EvtTSVInicio.Id;
            else if (esocial.EvtTSVAltContr != null) return esocial.EvtTSVAltContr.Id;
            else if (esocial.EvtTSVTermino != null) return esocial.EvtTSVTermino.Id;
            else return string.Empty;
        }
    }
}
