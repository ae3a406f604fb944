/*
 * Maps, with Newtonsoft.Json, a JSON document holding a submitted establishment-table event
 * together with its processing receipt. The chain runs from ServicoRootObject through "eSocial"
 * and "retornoEventoCompleto" to two branches. "evento" carries the event as sent: employer, event
 * identification and the establishment data to include or change. "recibo" carries the return:
 * reception, processing result and receipt number. Keys beginning with "@" match the names
 * Json.NET gives XML attributes when it turns XML into JSON. Every leaf value is a string, so no
 * date or number parsing happens on deserialization and leading zeros in codes survive.
 */
using System;
using Newtonsoft.Json;

namespace PeldaTix.Esocial.eSocial.Entities.Servicos
{
        /// <summary>
        /// Groups the rate fields of an establishment; the two process objects stay null when their
        /// keys are absent from the JSON.
        /// </summary>
        public class AliqGilRat
        {
            [JsonProperty("fap")]
            public string Fap { get; set; }

            [JsonProperty("aliqRat")]
            public string AliqRat { get; set; }

            [JsonProperty("procAdmJudRat")]
            public ProcAdmJudRat ProcAdmJudRat { get; set; }

            [JsonProperty("procAdmJudFap")]
            public ProcAdmJudFap ProcAdmJudFap { get; set; }
        }

        /// <summary>
        /// Uses the same "ideEstab" and "dadosEstab" keys as InclusaoInfoEstabelecimento but
        /// exposes them under longer property names, and adds "novaValidade" for the changed
        /// validity period.
        /// </summary>
        public class AlteracaoInfoEstabelecimento
        {
            [JsonProperty("ideEstab")]
            public IdentificacaoEstabelecimento IdentificacaoEstabelecimento { get; set; }

            [JsonProperty("dadosEstab")]
            public DadosEstabelecimento DadosEstabelecimento { get; set; }

            [JsonProperty("novaValidade")]
            public NovaValidade NovaValidade { get; set; }
        }

        /// <summary>
        /// Shared by inclusion and change; each nested object is null unless its key is present, so
        /// callers must null-check before reading into it.
        /// </summary>
        public class DadosEstabelecimento
        {
            [JsonProperty("cnaePrep")]
            public string CnaePrep { get; set; }

            [JsonProperty("cnpjResp")]
            public string CnpjResp { get; set; }

            [JsonProperty("aliqGilrat")]
            public AliqGilRat AliqGilrat { get; set; }

            [JsonProperty("infoCaepf")]
            public InfoCaepf InfoCaepf { get; set; }

            [JsonProperty("infoObra")]
            public InfoObra InfoObra { get; set; }

            [JsonProperty("infoTrab")]
            public InfoTrab InfoTrab { get; set; }
        }

        /// <summary>
        /// Wraps the submitted event under the key "eSocial"; Recibo uses the same key with a
        /// different type, so the two branches must stay separate classes.
        /// </summary>
        public class Evento
        {
            [JsonProperty("eSocial")]
            public EventoESocial ESocial { get; set; }
        }

        public class EventoESocial
        {
            [JsonProperty("evtTabEstab")]
            public EventoTabelaEstabelecimento EvtTabEstab { get; set; }

            [JsonProperty("@xmlns")]
            public string _xmlns { get; set; }
        }

        /// <summary>
        /// Holds the three parts of the event body; InfoEstab decides whether the event adds or
        /// changes an establishment.
        /// </summary>
        public class EventoTabelaEstabelecimento : IDisposable
        {
            [JsonProperty("ideEvento")]
            public IdentificacaoEvento IdeEvento { get; set; }

            [JsonProperty("ideEmpregador")]
            public IdentificacaoEmpregador IdeEmpregador { get; set; }

            [JsonProperty("infoEstab")]
            public InformacoesEstabelecimento InfoEstab { get; set; }

            [JsonProperty("@Id")]
            public string _Id { get; set; }

            public void Dispose()
            {
            }
        }

        /// <summary>
        /// Reused by both the submitted event and Retornoevento, so a change here alters both JSON
        /// shapes.
        /// </summary>
        public class IdentificacaoEmpregador
        {
            [JsonProperty("tpInsc")]
            public string TpInsc { get; set; }

            [JsonProperty("nrInsc")]
            public string NrInsc { get; set; }
        }

        public class IdentificacaoEstabelecimento
        {
            [JsonProperty("tpInsc")]
            public string TpInsc { get; set; }

            [JsonProperty("nrInsc")]
            public string NrInsc { get; set; }

            /// <summary>
            /// Validity bounds are kept as raw text; any format check or comparison has to happen
            /// in the consuming code.
            /// </summary>
            [JsonProperty("iniValid")]
            public string IniValid { get; set; }

            [JsonProperty("fimValid")]
            public string FimValid { get; set; }
        }

        public class IdentificacaoEvento
        {
            [JsonProperty("tpAmb")]
            public string TpAmb { get; set; }

            [JsonProperty("procEmi")]
            public string ProcEmi { get; set; }

            [JsonProperty("verProc")]
            public string VerProc { get; set; }
        }

        public class InclusaoInfoEstabelecimento
        {
            [JsonProperty("ideEstab")]
            public IdentificacaoEstabelecimento IdeEstab { get; set; }

            [JsonProperty("dadosEstab")]
            public DadosEstabelecimento DadosEstab { get; set; }
        }

        public class InfoApr
        {
            [JsonProperty("nrProcJud")]
            public string NrProcJud { get; set; }
        }

        public class InfoCaepf
        {
            [JsonProperty("tpCaepf")]
            public string TpCaepf { get; set; }
        }

        public class InfoEntEduc
        {
            [JsonProperty("nrInsc")]
            public string NrInsc { get; set; }
        }

        public class InfoObra
        {
            [JsonProperty("indSubstPatrObra")]
            public string IndSubstPatrObra { get; set; }
        }

        public class InfoPcd
        {
            [JsonProperty("nrProcJud")]
            public string NrProcJud { get; set; }
        }

        /// <summary>
        /// Holds either "inclusao" or "alteracao"; whichever key is missing deserializes to null,
        /// so callers must test which branch is set.
        /// </summary>
        public class InformacoesEstabelecimento : IDisposable
        {
            [JsonProperty("inclusao")]
            public InclusaoInfoEstabelecimento Inclusao { get; set; }

            [JsonProperty("alteracao")]
            public AlteracaoInfoEstabelecimento Alteracao { get; set; }

            public void Dispose()
            {
            }
        }

        public class InfoTrab
        {
            [JsonProperty("infoApr")]
            public InfoApr InfoApr { get; set; }

            [JsonProperty("infoEntEduc")]
            public InfoEntEduc InfoEntEduc { get; set; }

            [JsonProperty("infoPCD")]
            public InfoPcd InfoPcd { get; set; }
        }

        public class NovaValidade
        {
            [JsonProperty("iniValid")]
            public string IniValid { get; set; }

            [JsonProperty("fimValid")]
            public string FimValid { get; set; }
        }

        /// <summary>
        /// Same three fields as ProcAdmJudRat but a separate type, bound through the
        /// "procAdmJudFap" key.
        /// </summary>
        public class ProcAdmJudFap
        {
            [JsonProperty("tpProc")]
            public string TpProc { get; set; }

            [JsonProperty("nrProc")]
            public string NrProc { get; set; }

            [JsonProperty("codSusp")]
            public string CodSusp { get; set; }
        }

        public class ProcAdmJudRat
        {
            [JsonProperty("tpProc")]
            public string TpProc { get; set; }

            [JsonProperty("nrProc")]
            public string NrProc { get; set; }

            [JsonProperty("codSusp")]
            public string CodSusp { get; set; }
        }

        /// <summary>
        /// The JSON name here starts with a capital V, unlike "versaoAppRecepcao" in Recepcao; the
        /// attribute text is the name written back on serialization.
        /// </summary>
        public class Processamento
        {
            [JsonProperty("cdResposta")]
            public string CdResposta { get; set; }

            [JsonProperty("descResposta")]
            public string DescResposta { get; set; }

            [JsonProperty("VersaoAppProcessamento")]
            public string VersaoAppProcessamento { get; set; }

            [JsonProperty("dhProcessamento")]
            public string DhProcessamento { get; set; }
        }

        public class Recepcao
        {
            [JsonProperty("tpAmb")]
            public string TpAmb { get; set; }

            [JsonProperty("dhRecepcao")]
            public string DhRecepcao { get; set; }

            [JsonProperty("versaoAppRecepcao")]
            public string VersaoAppRecepcao { get; set; }

            [JsonProperty("protocoloEnvioLote")]
            public string ProtocoloEnvioLote { get; set; }
        }

        /// <summary>
        /// Receipt side of RetornoEventoCompleto, nested under its own "eSocial" key.
        /// </summary>
        public class Recibo
        {
            [JsonProperty("eSocial")]
            public ReciboEsocial ESocial { get; set; }
        }

        public class ReciboEsocial : IDisposable
        {
            [JsonProperty("retornoEvento")]
            public Retornoevento RetornoEvento { get; set; }

            public void Dispose()
            {
            }
        }

        public class ReciboProcessamento
        {
            [JsonProperty("nrRecibo")]
            public string NrRecibo { get; set; }

            [JsonProperty("hash")]
            public string Hash { get; set; }
        }

        public class Retornoevento
        {
            [JsonProperty("ideEmpregador")]
            public IdentificacaoEmpregador IdeEmpregador { get; set; }

            [JsonProperty("recepcao")]
            public Recepcao Recepcao { get; set; }

            [JsonProperty("processamento")]
            public Processamento Processamento { get; set; }

            [JsonProperty("recibo")]
            public ReciboProcessamento Recibo { get; set; }

            [JsonProperty("@Id")]
            public string Id { get; set; }
        }

        /// <summary>
        /// Pairs the submitted event with its receipt so both are read from one document.
        /// </summary>
        public class RetornoEventoCompleto
        {
            [JsonProperty("evento")]
            public Evento Evento { get; set; }

            [JsonProperty("recibo")]
            public Recibo Recibo { get; set; }
        }

        public class ServicoRooteSocial
        {
            [JsonProperty("retornoEventoCompleto")]
            public RetornoEventoCompleto RetornoEventoCompleto { get; set; }
        }

        /// <summary>
        /// Deserialization entry point; the rest of the graph is reached through RooteSocial.
        /// </summary>
        public class ServicoRootObject
        {
            [JsonProperty("eSocial")]
            public ServicoRooteSocial RooteSocial { get; set; }
        }
}
