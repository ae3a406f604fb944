/*
 * Reads one value from a parsed eSocial establishment-table event, or from the receipt returned
 * for it, and returns it as a string. GetFieldEstObra first looks inside the EvtTabEstab event
 * held in the ServicesManager graph, choosing the property path that matches the requested
 * FieldsServices member. Only if that leaves nothing does it look at the receipt's RetornoEvento
 * section. Every path uses null-conditional access, so an absent branch yields null rather than an
 * exception, and the final result is never null: missing data comes back as an empty string. The
 * only state is the Evento reference given to the constructor, which is read again on every call.
 */
using PeldaTix.Esocial.Enums;
using Payroll = BririNix; // the original name of BririNix.eSocial.Import, still written below
using PeldaTix.Esocial.Services.EstabObra;

namespace PeldaTix.Esocial.eSocial.GetField
{
    /// <summary>
    /// The class is internal, so only this assembly creates it. One instance can serve any number
    /// of lookups because GetFieldEstObra stores nothing between calls; each call walks the object
    /// graph again.
    /// </summary>
    internal class GetFieldEvtEstabObra
    {
        /// <summary>
        /// The setter is public, so replacing Evento, or changing the graph under its RootObject,
        /// changes what later calls return, since no value is cached. VersaoESocial is read from
        /// this same object inside the switches below.
        /// </summary>
        public ServicesManager Evento { get; set; }

        /// <summary>
        /// There is no null check here. A null evento is accepted and makes both lookup blocks see
        /// null, so every call to GetFieldEstObra on that instance returns an empty string.
        /// </summary>
        public GetFieldEvtEstabObra(ServicesManager evento)
        {
            Evento = evento;
        }

        /// <summary>
        /// Maps fieldEvtEstabObra to one property of the event or of its receipt. The graph under
        /// Evento must be filled in before the call. Any FieldsServices member that has no case in
        /// either switch falls through both and returns an empty string, as does any field whose
        /// containing element is absent.
        /// </summary>
        internal string GetFieldEstObra(FieldsServices fieldEvtEstabObra, int[] indexador)
        {
            // Null means nothing has been found yet. The receipt block tests for exactly this, and
            // the return line turns a remaining null into an empty string. Every `?? s` in the
            // event switch runs while s is still null, so there it simply leaves s null when the
            // path is broken.
            string s = null;
            /// ************************************ Evento Evento ************************************ ///
            using (var tabEstabelecimento = Evento?.RootObject?.RooteSocial?.RetornoEventoCompleto?.Evento?.ESocial?.EvtTabEstab)
            {
                // The chain above collapses to null if Evento, RootObject, RooteSocial,
                // RetornoEventoCompleto, the inner Evento, ESocial or EvtTabEstab is missing. A
                // using statement accepts a null resource and skips Dispose for it, so this test
                // is what keeps the switch from touching null. Getting past it also proves that
                // Evento is non-null, which is why Evento.VersaoESocial is read below without a
                // null-conditional operator.
                if (tabEstabelecimento != null)
                {
                    // Exactly one case runs per call. A field with no case here leaves s null and
                    // lets the receipt block try it.
                    switch (fieldEvtEstabObra)
                    {
                        /// Evento TPAMB
                        case FieldsServices.EVENTO_TPAMB:
                            switch (Evento.VersaoESocial)
                            {
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_5:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_4_2:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_04_00:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_05_00:
                                    break;
                            }
                            // If IdeEvento is absent, the chain yields null and `?? s` keeps s
                            // null. For example, an event with no IdeEvento asked for EVENTO_TPAMB
                            // reaches the receipt block, finds no matching case there, and returns
                            // an empty string.
                            s = tabEstabelecimento.IdeEvento?.TpAmb ?? s;
                            break;
                        /// Evento PROCEMI
                        case FieldsServices.EVENTO_PROCEMI:
                            switch (Evento.VersaoESocial)
                            {
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_5:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_4_2:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_04_00:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_05_00:
                                    break;
                            }
                            // ProcEmi is returned as the stored string, with no parsing or
                            // checking of its content. It follows the same null path as the
                            // environment case above.
                            s = tabEstabelecimento.IdeEvento?.ProcEmi ?? s;
                            break;
                        /// Evento VERPROC
                        case FieldsServices.EVENTO_VERPROC:
                            switch (Evento.VersaoESocial)
                            {
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_5:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_4_2:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_04_00:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_05_00:
                                    break;
                            }
                            // Like the other IdeEvento reads, a missing VerProc gives an empty
                            // string only after the receipt block has also run. That block has no
                            // case for this member, so it cannot supply a value.
                            s = tabEstabelecimento.IdeEvento?.VerProc ?? s;
                            break;
                        /// Evento TPINSC
                        case FieldsServices.EMPREGADOR_TPINSC:
                            switch (Evento.VersaoESocial)
                            {
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_5:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_4_2:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_04_00:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_05_00:
                                    break;
                            }
                            // Employer identity is read from IdeEmpregador on the event itself.
                            // The receipt carries its own IdeEmpregador, but that copy is reached
                            // only through the RECIBO_EMPREGADOR_* members further down. Asking
                            // for this member therefore never reads the receipt copy, even when
                            // the event's copy is missing.
                            s = tabEstabelecimento.IdeEmpregador?.TpInsc ?? s;
                            break;
                        /// Evento NRINSC
                        case FieldsServices.EMPREGADOR_NRINSC:
                            switch (Evento.VersaoESocial)
                            {
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_5:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_4_2:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_04_00:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_05_00:
                                    break;
                            }
                            // NrInsc is returned exactly as stored, so any formatting it carries
                            // reaches the caller unchanged. A missing IdeEmpregador gives null
                            // here and an empty string in the end.
                            s = tabEstabelecimento.IdeEmpregador?.NrInsc ?? s;
                            break;
                        /// ************************************ Estabelecimento ************************************ ///
                        case FieldsServices.ESTABLECIMENTO_INCLUSAO:
                            switch (Evento.VersaoESocial)
                            {
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_5:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_4_2:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_04_00:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_05_00:
                                    break;
                            }
                            // This is a presence test rather than a value: "1" when an Inclusao
                            // element exists, "0" otherwise. If InfoEstab itself is null,
                            // InfoEstab?.Inclusao is null and the result is "0", not null. Because
                            // s is then non-null, the receipt block is skipped. This member
                            // returns an empty string only when EvtTabEstab is missing altogether.
                            s = tabEstabelecimento.InfoEstab?.Inclusao is not null ? "1" : "0";
                            break;
                        case FieldsServices.ESTABELECIMENTO_ALTERACAO:
                            switch (Evento.VersaoESocial)
                            {
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_5:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_4_2:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_04_00:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_05_00:
                                    break;
                            }
                            // This is the same presence test for Alteracao. The two flags are
                            // computed independently: an event holding both elements gives "1" for
                            // each, and one holding neither gives "0" for each.
                            s = tabEstabelecimento.InfoEstab?.Alteracao is not null ? "1" : "0";
                            break;
                        /// Inclusão do IdeEstab
                        case FieldsServices.INCLUSAO_ESTABELECIMENTO_NRINSC:
                            switch (Evento.VersaoESocial)
                            {
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_5:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_4_2:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_04_00:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_05_00:
                                    break;
                            }
                            // This is the NrInsc of the establishment under Inclusao.IdeEstab,
                            // separate from the employer NrInsc under IdeEmpregador. For example,
                            // if Inclusao is present but IdeEstab is absent, the chain stops at
                            // IdeEstab and the call returns an empty string.
                            s = tabEstabelecimento.InfoEstab?.Inclusao?.IdeEstab?.NrInsc ?? s;
                            break;
                        case FieldsServices.INCLUSAO_ESTABELECIMENTO_TPINSC:
                            switch (Evento.VersaoESocial)
                            {
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_5:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_4_2:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_04_00:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_05_00:
                                    break;
                            }
                            // TpInsc is read from the same IdeEstab node as NrInsc. When IdeEstab
                            // is missing, both come back empty. Either one can still be empty on
                            // its own if only that property was absent.
                            s = tabEstabelecimento.InfoEstab?.Inclusao?.IdeEstab?.TpInsc ?? s;
                            break;
                        case FieldsServices.INCLUSAO_ESTABELECIMENTO_INIVALID:
                            switch (Evento.VersaoESocial)
                            {
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_5:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_4_2:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_04_00:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_05_00:
                                    break;
                            }
                            // IniValid is returned as the stored string, with no date parsing.
                            // Whatever period format the event carried is what the caller
                            // receives.
                            s = tabEstabelecimento.InfoEstab?.Inclusao?.IdeEstab?.IniValid ?? s;
                            break;
                        case FieldsServices.INCLUSAO_ESTABELECIMENTO_FIMVALID:
                            switch (Evento.VersaoESocial)
                            {
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_5:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_4_2:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_04_00:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_05_00:
                                    break;
                            }
                            // FimValid can be absent while IniValid is set. In that case this
                            // returns an empty string, which the caller cannot tell apart from a
                            // missing IdeEstab or Inclusao.
                            s = tabEstabelecimento.InfoEstab?.Inclusao?.IdeEstab?.FimValid ?? s;
                            break;
                        /// Inclusão do DadosEstab
                        case FieldsServices.INCLUSAO_DADOS_ESTABELECIMENTO_CNAEPREP:
                            switch (Evento.VersaoESocial)
                            {
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_5:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_4_2:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_04_00:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_05_00:
                                    break;
                            }
                            // CnaePrep sits directly on DadosEstab, so only Inclusao and
                            // DadosEstab need to be present for a value.
                            s = tabEstabelecimento.InfoEstab?.Inclusao?.DadosEstab?.CnaePrep ?? s;
                            break;
                        case FieldsServices.INCLUSAO_DADOS_ESTABELECIMENTO_CNPJRESP:
                            switch (Evento.VersaoESocial)
                            {
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_5:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_4_2:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_04_00:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_05_00:
                                    break;
                            }
                            // CnpjResp is read from the same DadosEstab node. When it is absent
                            // the result is an empty string, the same as for a missing DadosEstab.
                            s = tabEstabelecimento.InfoEstab?.Inclusao?.DadosEstab?.CnpjResp ?? s;
                            break;
                        case FieldsServices.INCLUSAO_DADOS_ESTABELECIMENTO_GILRAT_FAP:
                            switch (Evento.VersaoESocial)
                            {
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_5:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_4_2:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_04_00:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_05_00:
                                    break;
                            }
                            // Fap is read from the AliqGilrat node and returned as the stored
                            // string. No numeric conversion or decimal-separator handling happens
                            // here.
                            s = tabEstabelecimento.InfoEstab?.Inclusao?.DadosEstab?.AliqGilrat?.Fap ?? s;
                            break;
                        case FieldsServices.INCLUSAO_DADOS_ESTABELECIMENTO_GILRAT_ALIQRAT:
                            switch (Evento.VersaoESocial)
                            {
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_5:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_4_2:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_04_00:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_05_00:
                                    break;
                            }
                            // AliqRat shares the AliqGilrat node with Fap. A DadosEstab without
                            // AliqGilrat makes both of these come back empty, along with all six
                            // ProcAdmJud* reads below.
                            s = tabEstabelecimento.InfoEstab?.Inclusao?.DadosEstab?.AliqGilrat?.AliqRat ?? s;
                            break;
                        case FieldsServices.INCLUSAO_DADOS_ESTABELECIMENTO_GILRAT_ADMJUDRAT_TPPROC:
                            switch (Evento.VersaoESocial)
                            {
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_5:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_4_2:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_04_00:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_05_00:
                                    break;
                            }
                            // ProcAdmJudRat is nested one level under AliqGilrat. The chain from
                            // EvtTabEstab here has six links, and a null at any of them gives an
                            // empty string.
                            s = tabEstabelecimento.InfoEstab?.Inclusao?.DadosEstab?.AliqGilrat?.ProcAdmJudRat?.TpProc ?? s;
                            break;
                        case FieldsServices.INCLUSAO_DADOS_ESTABELECIMENTO_GILRAT_ADMJUDRAT_NRPROC:
                            switch (Evento.VersaoESocial)
                            {
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_5:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_4_2:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_04_00:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_05_00:
                                    break;
                            }
                            // NrProc comes from the same ProcAdmJudRat node as TpProc. It is not
                            // looked up in ProcAdmJudFap, even when that node holds a process
                            // number.
                            s = tabEstabelecimento.InfoEstab?.Inclusao?.DadosEstab?.AliqGilrat?.ProcAdmJudRat?.NrProc ?? s;
                            break;
                        case FieldsServices.INCLUSAO_DADOS_ESTABELECIMENTO_GILRAT_ADMJUDRAT_CODSUSP:
                            switch (Evento.VersaoESocial)
                            {
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_5:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_4_2:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_04_00:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_05_00:
                                    break;
                            }
                            // CodSusp is the last of the three ProcAdmJudRat reads. Like the
                            // others, it is returned verbatim.
                            s = tabEstabelecimento.InfoEstab?.Inclusao?.DadosEstab?.AliqGilrat?.ProcAdmJudRat?.CodSusp ?? s;
                            break;
                        case FieldsServices.INCLUSAO_DADOS_ESTABELECIMENTO_GILRAT_ADMJUDFAP_TPPROC:
                            switch (Evento.VersaoESocial)
                            {
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_5:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_4_2:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_04_00:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_05_00:
                                    break;
                            }
                            // These are the same three fields as the ProcAdmJudRat cases, but read
                            // from the sibling ProcAdmJudFap node. The two sets can therefore hold
                            // different values for one event.
                            s = tabEstabelecimento.InfoEstab?.Inclusao?.DadosEstab?.AliqGilrat?.ProcAdmJudFap?.TpProc ?? s;
                            break;
                        case FieldsServices.INCLUSAO_DADOS_ESTABELECIMENTO_GILRAT_ADMJUDFAP_NRPROC:
                            switch (Evento.VersaoESocial)
                            {
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_5:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_4_2:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_04_00:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_05_00:
                                    break;
                            }
                            // NrProc is read from ProcAdmJudFap. An event with only ProcAdmJudRat
                            // filled returns an empty string here, while the RAT variant returns a
                            // value.
                            s = tabEstabelecimento.InfoEstab?.Inclusao?.DadosEstab?.AliqGilrat?.ProcAdmJudFap?.NrProc ?? s;
                            break;
                        case FieldsServices.INCLUSAO_DADOS_ESTABELECIMENTO_GILRAT_ADMJUDFAP_CODSUSP:
                            switch (Evento.VersaoESocial)
                            {
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_5:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_4_2:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_04_00:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_05_00:
                                    break;
                            }
                            // CodSusp is read from ProcAdmJudFap and returned verbatim. A gap
                            // anywhere along the chain ends as an empty string.
                            s = tabEstabelecimento.InfoEstab?.Inclusao?.DadosEstab?.AliqGilrat?.ProcAdmJudFap?.CodSusp ?? s;
                            break;
                        case FieldsServices.INCLUSAO_DADOS_ESTABELECIMENTO_INFOCAEPF_TPCAEPF:
                            switch (Evento.VersaoESocial)
                            {
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_5:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_4_2:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_04_00:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_05_00:
                                    break;
                            }
                            // InfoCaepf hangs directly off DadosEstab, outside AliqGilrat, so it
                            // can be read even when no rate data was given.
                            s = tabEstabelecimento.InfoEstab?.Inclusao?.DadosEstab?.InfoCaepf?.TpCaepf ?? s;
                            break;
                        case FieldsServices.INCLUSAO_DADOS_ESTABELECIMENTO_INFOOBRA_INDSUBSTPATROBRA:
                            switch (Evento.VersaoESocial)
                            {
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_5:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_4_2:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_04_00:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_05_00:
                                    break;
                            }
                            // IndSubstPatrObra is read from InfoObra. An establishment without
                            // that node yields an empty string.
                            s = tabEstabelecimento.InfoEstab?.Inclusao?.DadosEstab?.InfoObra?.IndSubstPatrObra ?? s;
                            break;
                        case FieldsServices.INCLUSAO_DADOS_ESTABELECIMENTO_INFOTRAB_INFOAPR_NRPROCJUD:
                            switch (Evento.VersaoESocial)
                            {
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_5:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_4_2:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_04_00:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_05_00:
                                    break;
                            }
                            // InfoTrab has three sub-nodes read by this case and the next two:
                            // InfoApr, InfoEntEduc and InfoPcd. Each chain is checked on its own,
                            // so one missing sub-node does not empty the others.
                            s = tabEstabelecimento.InfoEstab?.Inclusao?.DadosEstab?.InfoTrab?.InfoApr?.NrProcJud ?? s;
                            break;
                        case FieldsServices.INCLUSAO_DADOS_ESTABELECIMENTO_INFOTRAB_INFOENTEDUC_NRINSC:
                            switch (Evento.VersaoESocial)
                            {
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_5:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_4_2:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_04_00:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_05_00:
                                    break;
                            }
                            // This NrInsc belongs to InfoEntEduc, a third NrInsc in the event
                            // beside the employer and establishment ones. The enum member alone
                            // decides which of them is read.
                            s = tabEstabelecimento.InfoEstab?.Inclusao?.DadosEstab?.InfoTrab?.InfoEntEduc?.NrInsc ?? s;
                            break;
                        case FieldsServices.INCLUSAO_DADOS_ESTABELECIMENTO_INFOTRAB_INFOPCD_NRPROCJUD:
                            switch (Evento.VersaoESocial)
                            {
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_5:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_4_2:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_04_00:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_05_00:
                                    break;
                            }
                            // NrProcJud is read from InfoPcd, separate from the InfoApr value
                            // above. With InfoTrab present but InfoPcd absent, this returns an
                            // empty string while the InfoApr case can still return a value.
                            s = tabEstabelecimento.InfoEstab?.Inclusao?.DadosEstab?.InfoTrab?.InfoPcd?.NrProcJud ?? s;
                            break;
                        /// Alteração do IdentificacaoEstabelecimento
                        case FieldsServices.ALTERACAO_ESTABELECIMENTO_NRINSC:
                            switch (Evento.VersaoESocial)
                            {
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_5:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_4_2:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_04_00:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_05_00:
                                    break;
                            }
                            // Alteration reads start from InfoEstab.Alteracao. There the
                            // identification node is IdentificacaoEstabelecimento, not IdeEstab as
                            // under Inclusao. An inclusion-only event returns an empty string for
                            // every ALTERACAO_* member.
                            s = tabEstabelecimento.InfoEstab?.Alteracao?.IdentificacaoEstabelecimento?.NrInsc ?? s;
                            break;
                        case FieldsServices.ALTERACAO_ESTABELECIMENTO_TPINSC:
                            switch (Evento.VersaoESocial)
                            {
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_5:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_4_2:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_04_00:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_05_00:
                                    break;
                            }
                            // TpInsc of the establishment under change is read from the same node
                            // as the NrInsc above. A missing IdentificacaoEstabelecimento empties
                            // both.
                            s = tabEstabelecimento.InfoEstab?.Alteracao?.IdentificacaoEstabelecimento?.TpInsc ?? s;
                            break;
                        case FieldsServices.ALTERACAO_ESTABELECIMENTO_INIVALID:
                            switch (Evento.VersaoESocial)
                            {
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_5:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_4_2:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_04_00:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_05_00:
                                    break;
                            }
                            // IniValid identifies the period being changed. The new period, if
                            // there is one, is read separately from NovaValidade below.
                            s = tabEstabelecimento.InfoEstab?.Alteracao?.IdentificacaoEstabelecimento?.IniValid ?? s;
                            break;
                        case FieldsServices.ALTERACAO_ESTABELECIMENTO_FIMVALID:
                            switch (Evento.VersaoESocial)
                            {
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_5:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_4_2:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_04_00:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_05_00:
                                    break;
                            }
                            // FimValid of the period being changed is returned as stored. If it is
                            // absent, the result is an empty string.
                            s = tabEstabelecimento.InfoEstab?.Alteracao?.IdentificacaoEstabelecimento?.FimValid ?? s;
                            break;
                        /// Alteração do Nova Validade
                        case FieldsServices.ALTERACAO_ESTABELECIMENTO_NOVA_VALIDADE_INIVALID:
                            switch (Evento.VersaoESocial)
                            {
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_5:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_4_2:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_04_00:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_05_00:
                                    break;
                            }
                            // NovaValidade is a sibling of IdentificacaoEstabelecimento under
                            // Alteracao. An alteration without it still answers the identification
                            // fields above but returns an empty string here.
                            s = tabEstabelecimento.InfoEstab?.Alteracao?.NovaValidade?.IniValid ?? s;
                            break;
                        case FieldsServices.ALTERACAO_ESTABELECIMENTO_NOVA_VALIDADE_FIMVALID:
                            switch (Evento.VersaoESocial)
                            {
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_5:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_4_2:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_04_00:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_05_00:
                                    break;
                            }
                            // FimValid of the new validity period is returned as stored. If it is
                            // absent, the result is an empty string, as with IniValid.
                            s = tabEstabelecimento.InfoEstab?.Alteracao?.NovaValidade?.FimValid ?? s;
                            break;
                        /// Alteração do DadosEstabelecimento
                        case FieldsServices.ALTERACAO_DADOS_ESTABELECIMENTO_CNAEPREP:
                            switch (Evento.VersaoESocial)
                            {
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_5:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_4_2:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_04_00:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_05_00:
                                    break;
                            }
                            // Alteration data sits under DadosEstabelecimento, not DadosEstab as
                            // in the inclusion branch. Below it, the same AliqGilrat, InfoCaepf,
                            // InfoObra and InfoTrab paths are repeated, one case per field.
                            s = tabEstabelecimento.InfoEstab?.Alteracao?.DadosEstabelecimento?.CnaePrep ?? s;
                            break;
                        case FieldsServices.ALTERACAO_DADOS_ESTABELECIMENTO_CNPJRESP:
                            switch (Evento.VersaoESocial)
                            {
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_5:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_4_2:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_04_00:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_05_00:
                                    break;
                            }
                            // CnpjResp is read from the alteration data. The inclusion value is
                            // never used as a fallback, even when both branches are present.
                            s = tabEstabelecimento.InfoEstab?.Alteracao?.DadosEstabelecimento?.CnpjResp ?? s;
                            break;
                        case FieldsServices.ALTERACAO_DADOS_ESTABELECIMENTO_GILRAT_FAP:
                            switch (Evento.VersaoESocial)
                            {
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_5:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_4_2:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_04_00:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_05_00:
                                    break;
                            }
                            // Fap is read from the alteration's AliqGilrat and returned verbatim.
                            // A missing AliqGilrat gives an empty string.
                            s = tabEstabelecimento.InfoEstab?.Alteracao?.DadosEstabelecimento?.AliqGilrat?.Fap ?? s;
                            break;
                        case FieldsServices.ALTERACAO_DADOS_ESTABELECIMENTO_GILRAT_ALIQRAT:
                            switch (Evento.VersaoESocial)
                            {
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_5:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_4_2:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_04_00:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_05_00:
                                    break;
                            }
                            // AliqRat shares that AliqGilrat node. If the node is absent, this
                            // read and every ProcAdmJud* read below come back empty.
                            s = tabEstabelecimento.InfoEstab?.Alteracao?.DadosEstabelecimento?.AliqGilrat?.AliqRat ?? s;
                            break;
                        case FieldsServices.ALTERACAO_DADOS_ESTABELECIMENTO_GILRAT_ADMJUDRAT_TPPROC:
                            switch (Evento.VersaoESocial)
                            {
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_5:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_4_2:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_04_00:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_05_00:
                                    break;
                            }
                            // TpProc is read from ProcAdmJudRat under the alteration. All six
                            // links after EvtTabEstab must be non-null for a value to come back.
                            s = tabEstabelecimento.InfoEstab?.Alteracao?.DadosEstabelecimento?.AliqGilrat?.ProcAdmJudRat?.TpProc ?? s;
                            break;
                        case FieldsServices.ALTERACAO_DADOS_ESTABELECIMENTO_GILRAT_ADMJUDRAT_NRPROC:
                            switch (Evento.VersaoESocial)
                            {
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_5:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_4_2:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_04_00:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_05_00:
                                    break;
                            }
                            // NrProc is read from the same ProcAdmJudRat node as the TpProc above,
                            // never from the FAP node.
                            s = tabEstabelecimento.InfoEstab?.Alteracao?.DadosEstabelecimento?.AliqGilrat?.ProcAdmJudRat?.NrProc ?? s;
                            break;
                        case FieldsServices.ALTERACAO_DADOS_ESTABELECIMENTO_GILRAT_ADMJUDRAT_CODSUSP:
                            switch (Evento.VersaoESocial)
                            {
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_5:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_4_2:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_04_00:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_05_00:
                                    break;
                            }
                            // CodSusp is read from ProcAdmJudRat and returned verbatim.
                            s = tabEstabelecimento.InfoEstab?.Alteracao?.DadosEstabelecimento?.AliqGilrat?.ProcAdmJudRat?.CodSusp ?? s;
                            break;
                        case FieldsServices.ALTERACAO_DADOS_ESTABELECIMENTO_GILRAT_ADMJUDFAP_TPPROC:
                            switch (Evento.VersaoESocial)
                            {
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_5:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_4_2:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_04_00:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_05_00:
                                    break;
                            }
                            // From here, the three reads switch to ProcAdmJudFap, the sibling of
                            // the RAT node above. An alteration that fills only one of the two
                            // nodes answers only that set.
                            s = tabEstabelecimento.InfoEstab?.Alteracao?.DadosEstabelecimento?.AliqGilrat?.ProcAdmJudFap?.TpProc ?? s;
                            break;
                        case FieldsServices.ALTERACAO_DADOS_ESTABELECIMENTO_GILRAT_ADMJUDFAP_NRPROC:
                            switch (Evento.VersaoESocial)
                            {
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_5:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_4_2:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_04_00:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_05_00:
                                    break;
                            }
                            // NrProc is read from ProcAdmJudFap under the alteration. If the node
                            // is missing, the result is an empty string.
                            s = tabEstabelecimento.InfoEstab?.Alteracao?.DadosEstabelecimento?.AliqGilrat?.ProcAdmJudFap?.NrProc ?? s;
                            break;
                        case FieldsServices.ALTERACAO_DADOS_ESTABELECIMENTO_GILRAT_ADMJUDFAP_CODSUSP:
                            switch (Evento.VersaoESocial)
                            {
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_5:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_4_2:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_04_00:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_05_00:
                                    break;
                            }
                            // CodSusp is read from ProcAdmJudFap and returned verbatim.
                            s = tabEstabelecimento.InfoEstab?.Alteracao?.DadosEstabelecimento?.AliqGilrat?.ProcAdmJudFap?.CodSusp ?? s;
                            break;
                        case FieldsServices.ALTERACAO_DADOS_ESTABELECIMENTO_INFOCAEPF_TPCAEPF:
                            switch (Evento.VersaoESocial)
                            {
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_5:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_4_2:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_04_00:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_05_00:
                                    break;
                            }
                            // InfoCaepf is read directly under DadosEstabelecimento, so it does
                            // not depend on AliqGilrat being present.
                            s = tabEstabelecimento.InfoEstab?.Alteracao?.DadosEstabelecimento?.InfoCaepf?.TpCaepf ?? s;
                            break;
                        case FieldsServices.ALTERACAO_DADOS_ESTABELECIMENTO_INFOOBRA_INDSUBSTPATROBRA:
                            switch (Evento.VersaoESocial)
                            {
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_5:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_4_2:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_04_00:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_05_00:
                                    break;
                            }
                            // IndSubstPatrObra is read from the alteration's InfoObra. If that
                            // node is absent, the result is an empty string.
                            s = tabEstabelecimento.InfoEstab?.Alteracao?.DadosEstabelecimento?.InfoObra?.IndSubstPatrObra ?? s;
                            break;
                        case FieldsServices.ALTERACAO_DADOS_ESTABELECIMENTO_INFOTRAB_INFOAPR_NRPROCJUD:
                            switch (Evento.VersaoESocial)
                            {
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_5:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_4_2:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_04_00:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_05_00:
                                    break;
                            }
                            // NrProcJud is read from InfoApr under the alteration's InfoTrab. Each
                            // of the three InfoTrab sub-nodes is reached independently.
                            s = tabEstabelecimento.InfoEstab?.Alteracao?.DadosEstabelecimento?.InfoTrab?.InfoApr?.NrProcJud ?? s;
                            break;
                        case FieldsServices.ALTERACAO_DADOS_ESTABELECIMENTO_INFOTRAB_INFOENTEDUC_NRINSC:
                            switch (Evento.VersaoESocial)
                            {
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_5:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_4_2:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_04_00:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_05_00:
                                    break;
                            }
                            // This NrInsc belongs to InfoEntEduc under the alteration, distinct
                            // from the employer and establishment NrInsc values.
                            s = tabEstabelecimento.InfoEstab?.Alteracao?.DadosEstabelecimento?.InfoTrab?.InfoEntEduc?.NrInsc ?? s;
                            break;
                        case FieldsServices.ALTERACAO_DADOS_ESTABELECIMENTO_INFOTRAB_INFOPCD_NRPROCJUD:
                            switch (Evento.VersaoESocial)
                            {
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_5:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_4_2:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_04_00:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_05_00:
                                    break;
                            }
                            // This is the last event case. Any member not matched up to here
                            // leaves s null for the receipt block.
                            s = tabEstabelecimento.InfoEstab?.Alteracao?.DadosEstabelecimento?.InfoTrab?.InfoPcd?.NrProcJud ?? s;
                            break;
                    }
                }
            }
            /// ************************************ Recibo Esocial ************************************ ///
            using (var recibo = Evento?.RootObject?.RooteSocial?.RetornoEventoCompleto?.Recibo?.ESocial)
            {
                // The receipt is consulted only when s is still null. That is true for every
                // receipt member, since the event switch has no case labelled with one, and for
                // event members whose path was missing. The chain branches from the event chain at
                // RetornoEventoCompleto, so a receipt can be read even when EvtTabEstab is absent.
                if (recibo != null && s == null)
                {
                    // Only RECIBO_* members have cases here. An event member that reached this
                    // block falls through and keeps s null.
                    switch (fieldEvtEstabObra)
                    {
                        case FieldsServices.RECIBO_EMPREGADOR_TPINSC:
                            switch (Evento.VersaoESocial)
                            {
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_5:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_4_2:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_04_00:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_05_00:
                                    break;
                            }
                            // Employer data is read from the receipt's
                            // RetornoEvento.IdeEmpregador, independent of the event's own
                            // IdeEmpregador.
                            s = recibo?.RetornoEvento?.IdeEmpregador?.TpInsc ?? s;
                            break;
                        case FieldsServices.RECIBO_EMPREGADOR_NRINSC:
                            switch (Evento.VersaoESocial)
                            {
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_5:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_4_2:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_04_00:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_05_00:
                                    break;
                            }
                            // NrInsc is read from the receipt's employer node. If RetornoEvento or
                            // IdeEmpregador is absent, the result is an empty string.
                            s = recibo?.RetornoEvento?.IdeEmpregador?.NrInsc ?? s;
                            break;
                        case FieldsServices.RECIBO_RECEPCAO_TPAMB:
                            switch (Evento.VersaoESocial)
                            {
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_5:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_4_2:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_04_00:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_05_00:
                                    break;
                            }
                            // This is the TpAmb recorded in the receipt's Recepcao node. The
                            // event's own TpAmb is read through EVENTO_TPAMB instead.
                            s = recibo?.RetornoEvento?.Recepcao?.TpAmb ?? s;
                            break;
                        case FieldsServices.RECIBO_RECEPCAO_DHRECEPCAO:
                            switch (Evento.VersaoESocial)
                            {
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_5:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_4_2:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_04_00:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_05_00:
                                    break;
                            }
                            // DhRecepcao is passed through as its stored string, without parsing.
                            s = recibo?.RetornoEvento?.Recepcao?.DhRecepcao ?? s;
                            break;
                        case FieldsServices.RECIBO_RECEPCAO_VERSAOAPPRECEPCAO:
                            switch (Evento.VersaoESocial)
                            {
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_5:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_4_2:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_04_00:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_05_00:
                                    break;
                            }
                            // VersaoAppRecepcao is read from the same Recepcao node and returned
                            // verbatim.
                            s = recibo?.RetornoEvento?.Recepcao?.VersaoAppRecepcao ?? s;
                            break;
                        case FieldsServices.RECIBO_RECEPCAO_PROTOCOLOENVIOLOTE:
                            switch (Evento.VersaoESocial)
                            {
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_5:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_4_2:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_04_00:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_05_00:
                                    break;
                            }
                            // ProtocoloEnvioLote is read from Recepcao. A receipt without a
                            // Recepcao node empties this and the three reads above.
                            s = recibo?.RetornoEvento?.Recepcao?.ProtocoloEnvioLote ?? s;
                            break;
                        case FieldsServices.RECIBO_PROCESSAMENTO_CDRESPOSTA:
                            switch (Evento.VersaoESocial)
                            {
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_5:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_4_2:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_04_00:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_05_00:
                                    break;
                            }
                            // CdResposta is returned as the stored string. No response code is
                            // mapped to an outcome here.
                            s = recibo?.RetornoEvento?.Processamento?.CdResposta ?? s;
                            break;
                        case FieldsServices.RECIBO_PROCESSAMENTO_DESCRESPOSTA:
                            switch (Evento.VersaoESocial)
                            {
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_5:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_4_2:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_04_00:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_05_00:
                                    break;
                            }
                            // DescResposta is read from the same Processamento node as CdResposta
                            // and returned verbatim.
                            s = recibo?.RetornoEvento?.Processamento?.DescResposta ?? s;
                            break;
                        case FieldsServices.RECIBO_PROCESSAMENTO_DHPROCESSAMENTO:
                            switch (Evento.VersaoESocial)
                            {
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_5:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_4_2:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_04_00:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_05_00:
                                    break;
                            }
                            // DhProcessamento is passed through as stored, with no parsing.
                            s = recibo?.RetornoEvento?.Processamento?.DhProcessamento ?? s;
                            break;
                        case FieldsServices.RECIBO_PROCESSAMENTO_VERSAOAPPPROCESSAMENTO:
                            switch (Evento.VersaoESocial)
                            {
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_5:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_4_2:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_04_00:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_05_00:
                                    break;
                            }
                            // VersaoAppProcessamento is read from Processamento. A receipt without
                            // that node empties this and the three reads above.
                            s = recibo?.RetornoEvento?.Processamento?.VersaoAppProcessamento ?? s;
                            break;
                        case FieldsServices.RECIBO_NRRECIBO:
                            switch (Evento.VersaoESocial)
                            {
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_5:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_4_2:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_04_00:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_05_00:
                                    break;
                            }
                            // NrRecibo is read from RetornoEvento.Recibo, a node distinct from the
                            // outer Recibo that holds this ESocial object.
                            s = recibo?.RetornoEvento?.Recibo?.NrRecibo ?? s;
                            break;
                        case FieldsServices.RECIBO_HASH:
                            switch (Evento.VersaoESocial)
                            {
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_5:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v2_4_2:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_04_00:
                                    break;
                                case Payroll.eSocial.Import.Enums.VersaoEsocial.v02_05_00:
                                    break;
                            }
                            // Hash is read from the same inner Recibo node and returned verbatim;
                            // no hash is computed or checked here.
                            s = recibo?.RetornoEvento?.Recibo?.Hash ?? s;
                            break;
                    }
                }
            }
            // Any remaining null becomes an empty string, so callers never receive null. An absent
            // value and a value stored as an empty string look the same to them.
            return s ?? string.Empty;
        }
    }
}
