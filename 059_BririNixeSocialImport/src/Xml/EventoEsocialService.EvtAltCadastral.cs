/*
 * Reads one worker field out of the parsed cadastral-change event and returns it as a string. The
 * field is chosen by a FieldsEmployee value, and for some fields the reading rule also depends on
 * EventoEsocial.Versao. GetFieldCadastral fetches the event once through
 * GetEsocial().EvtAltCadastral and then walks a null-conditional path into Alteracao,
 * DadosTrabalhador and their child nodes, so most missing nodes yield string.Empty instead of an
 * exception. Fields this event does not carry fall through to a final return of string.Empty, as
 * do fields read only for the older listed versions when another version is active. indexador is
 * read only by the dependent fields, where its first element picks the entry.
 */
using Newtonsoft.Json;
using System.Xml;
using BririNix.eSocial.Import.Enums;
using BririNix.eSocial.Import.Util;
using BririNix.eSocial.Import.Xml.Entities;

namespace BririNix.eSocial.Import.Xml
{
    internal partial class EventoEsocialService
    {
        #region GetField Information
        /// <summary>
        /// Returns the requested field as a string. The direct property reads never return null,
        /// because each ends in ?? result. The inner switch on EventoEsocial.Versao decides which
        /// versions read the field. For most fields, every listed version and the default path
        /// share one expression. The version only matters for the retirement, birth, foreign-worker
        /// and NIS fields, the deficiency flags and the RG issuing state. indexador is touched only
        /// by the DEPENDENTE_* cases, so other fields may pass any array.
        /// </summary>
        internal string GetFieldCadastral(FieldsEmployee FieldsEmployee, int[] indexador)
        {
            // Fallback for every miss: it is never reassigned, so a missing node, a field without
            // a reading rule and an unlisted version all come back as string.Empty. Each ?? result
            // operand below relies on this value, so giving it another initial value would change
            // what every absent field reports.
            string result = string.Empty;

            // GetEsocial() is dereferenced without ?., so it must return an object, but
            // EvtAltCadastral itself may be null. Each read below starts with cadatralEmployee?.,
            // so a document without this event still produces string.Empty for the plain fields.
            // The residence flags give "0" in that case, and the older-version deficiency flags
            // give "N".
            var cadatralEmployee = GetEsocial().EvtAltCadastral;

            // Each case does one of three things: it returns inside its own version switch,
            // returns right after that switch, or breaks out to the final return of result. A
            // FieldsEmployee value with no case lands in default and also yields string.Empty.
            switch (FieldsEmployee)
            {
                // The change date is read from Alteracao directly, not from DadosTrabalhador, so
                // it is still returned when the worker data block is null. If Alteracao is present
                // but has no DtAlteracao, string.Empty is returned.
                case FieldsEmployee.EVENTO_DATA_ALTERACAO:
                    // The inner switch lists the six known versions, and here they all fall
                    // through to one return. Any other version value reaches the identical
                    // expression after the switch, so for this field the version has no effect.
                    // Most cases below repeat this shape.
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                        case VersaoEsocial.V_S_01_01_00:
                            return cadatralEmployee?.Alteracao?.DtAlteracao ?? result;
                        default:
                            break;
                    }
                    // Reached only for version values outside the list; it reads the same path as
                    // the listed versions.
                    return cadatralEmployee?.Alteracao?.DtAlteracao ?? result;

                // The CPF is read from IdeTrabalhador, a sibling of Alteracao, so it is the one
                // worker field here that does not pass through Alteracao. A null Alteracao does
                // not blank it.
                case FieldsEmployee.TRABALHADOR_CPF:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                        case VersaoEsocial.V_S_01_01_00:
                            return cadatralEmployee?.IdeTrabalhador?.CpfTrab ?? result;
                        default:
                            break;
                    }
                    return cadatralEmployee?.IdeTrabalhador?.CpfTrab ?? result;

                // The name and most personal fields below sit under Alteracao.DadosTrabalhador. If
                // either of those nodes is null, the chain stops and string.Empty is returned for
                // every version.
                case FieldsEmployee.TRABALHADOR_NOME:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                        case VersaoEsocial.V_S_01_01_00:
                            return cadatralEmployee?.Alteracao?.DadosTrabalhador?.NmTrab ?? result;
                        default:
                            break;
                    }
                    return cadatralEmployee?.Alteracao?.DadosTrabalhador?.NmTrab ?? result;

                // The sex code is returned exactly as stored, with no translation. This differs
                // from the deficiency flags further down, which remap "1" to "S" for older
                // versions.
                case FieldsEmployee.TRABALHADOR_SEXO:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                        case VersaoEsocial.V_S_01_01_00:
                            return cadatralEmployee?.Alteracao?.DadosTrabalhador?.Sexo ?? result;
                        default:
                            break;
                    }
                    return cadatralEmployee?.Alteracao?.DadosTrabalhador?.Sexo ?? result;

                // RacaCor is passed through unchanged for every version; a missing value gives
                // string.Empty.
                case FieldsEmployee.TRABALHADOR_RACA:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                        case VersaoEsocial.V_S_01_01_00:
                            return cadatralEmployee?.Alteracao?.DadosTrabalhador?.RacaCor ?? result;
                        default:
                            break;
                    }
                    return cadatralEmployee?.Alteracao?.DadosTrabalhador?.RacaCor ?? result;

                // The marital-status code is read as stored from DadosTrabalhador.EstCiv; every
                // version takes the same path.
                case FieldsEmployee.TRABALHADOR_ESTADO_CIVIL:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                        case VersaoEsocial.V_S_01_01_00:
                            return cadatralEmployee?.Alteracao?.DadosTrabalhador?.EstCiv ?? result;
                        default:
                            break;
                    }
                    return cadatralEmployee?.Alteracao?.DadosTrabalhador?.EstCiv ?? result;

                // The education-level code is returned raw from GrauInstr; the shared fallback
                // after the switch makes the version irrelevant here.
                case FieldsEmployee.TRABALHADOR_GRAU_INSTRUCAO:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                        case VersaoEsocial.V_S_01_01_00:
                            return cadatralEmployee?.Alteracao?.DadosTrabalhador?.GrauInstr ?? result;
                        default:
                            break;
                    }
                    return cadatralEmployee?.Alteracao?.DadosTrabalhador?.GrauInstr ?? result;

                // The nationality country is read from PaisNac on DadosTrabalhador itself, not
                // from the Nascimento node. For that reason it is still returned under
                // V_S_01_01_00, while the birth-country field further down is not.
                case FieldsEmployee.TRABALHADOR_PAIS_NACIONALIDADE:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                        case VersaoEsocial.V_S_01_01_00:
                            return cadatralEmployee?.Alteracao?.DadosTrabalhador?.PaisNac ?? result;
                        default:
                            break;
                    }
                    return cadatralEmployee?.Alteracao?.DadosTrabalhador?.PaisNac ?? result;

                // This is a presence test, not a stored value: it gives "1" when Endereco.Brasil
                // exists and "0" otherwise. A null anywhere earlier in the chain also makes the
                // is-null test true. So a missing event, Alteracao, DadosTrabalhador or Endereco
                // all report "0", and this field is never string.Empty.
                case FieldsEmployee.TRABALHADOR_RESIDE_BRASIL:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                        case VersaoEsocial.V_S_01_01_00:
                            // Example: an Endereco holding only an Exterior block has Brasil null,
                            // so this returns "0", while TRABALHADOR_RESIDE_EXTERIOR returns "1"
                            // for the same record.
                            return cadatralEmployee?.Alteracao?.DadosTrabalhador?.Endereco?.Brasil is null ? "0" : "1";
                        default:
                            break;
                    }
                    return cadatralEmployee?.Alteracao?.DadosTrabalhador?.Endereco?.Brasil is null ? "0" : "1";

                // The retirement flag is read only for the five 2.x versions. V_S_01_01_00 is not
                // listed, so under that version control goes to the inner default. It then leaves
                // the inner switch, and the break below sends it to the final return of
                // string.Empty.
                case FieldsEmployee.TRABALHADOR_APOSENTADO:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return cadatralEmployee?.Alteracao?.DadosTrabalhador?.Aposentadoria?.TrabAposent ?? result;
                        default:
                            break;
                    }
                    // This break, rather than a return, is what makes unlisted versions yield
                    // string.Empty for this field instead of reading the Aposentadoria node.
                    break;

                // This mirrors TRABALHADOR_RESIDE_BRASIL for the foreign address block: "1" only
                // when Endereco.Exterior is present. The two flags are computed independently. A
                // record holding both blocks therefore yields "1" for each, and one holding
                // neither yields "0" for each.
                case FieldsEmployee.TRABALHADOR_RESIDE_EXTERIOR:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                        case VersaoEsocial.V_S_01_01_00:
                            return cadatralEmployee?.Alteracao?.DadosTrabalhador?.Endereco?.Exterior is null ? "0" : "1";
                        default:
                            break;
                    }
                    return cadatralEmployee?.Alteracao?.DadosTrabalhador?.Endereco?.Exterior is null ? "0" : "1";

                // The postal code comes from Endereco.Brasil. When the worker has only a foreign
                // address, that node is null and string.Empty is returned rather than the foreign
                // postal code.
                case FieldsEmployee.TRABALHADOR_BRASIL_CEP:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                        case VersaoEsocial.V_S_01_01_00:
                            return cadatralEmployee?.Alteracao?.DadosTrabalhador?.Endereco?.Brasil?.Cep ?? result;
                        default:
                            break;
                    }
                    return cadatralEmployee?.Alteracao?.DadosTrabalhador?.Endereco?.Brasil?.Cep ?? result;

                // The street-type code is read as stored from the Brazilian address block. It is
                // not checked against any list here.
                case FieldsEmployee.TRABALHADOR_TIPO_LOGRADOURO:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                        case VersaoEsocial.V_S_01_01_00:
                            return cadatralEmployee?.Alteracao?.DadosTrabalhador?.Endereco?.Brasil?.TpLograd ?? result;
                        default:
                            break;
                    }
                    return cadatralEmployee?.Alteracao?.DadosTrabalhador?.Endereco?.Brasil?.TpLograd ?? result;

                // The street description comes from the Brazilian block. Its foreign counterpart
                // is TRABALHADOR_LOGRADOURO_EXTERIOR, which reads the same property name from
                // Endereco.Exterior.
                case FieldsEmployee.TRABALHADOR_DESC_LOGRADOURO:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                        case VersaoEsocial.V_S_01_01_00:
                            return cadatralEmployee?.Alteracao?.DadosTrabalhador?.Endereco?.Brasil?.DscLograd ?? result;
                        default:
                            break;
                    }
                    return cadatralEmployee?.Alteracao?.DadosTrabalhador?.Endereco?.Brasil?.DscLograd ?? result;

                // The street number is returned as a string exactly as stored, so values that are
                // not digits pass through unchanged.
                case FieldsEmployee.TRABALHADOR_NUMERO_ENDERECO:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                        case VersaoEsocial.V_S_01_01_00:
                            return cadatralEmployee?.Alteracao?.DadosTrabalhador?.Endereco?.Brasil?.NrLograd ?? result;
                        default:
                            break;
                    }
                    return cadatralEmployee?.Alteracao?.DadosTrabalhador?.Endereco?.Brasil?.NrLograd ?? result;

                // The address complement comes from the Brazilian block; it is empty whenever that
                // block or the complement itself is missing.
                case FieldsEmployee.TRABALHADOR_COMPLEMENTO_ENDERECO:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                        case VersaoEsocial.V_S_01_01_00:
                            return cadatralEmployee?.Alteracao?.DadosTrabalhador?.Endereco?.Brasil?.Complemento ?? result;
                        default:
                            break;
                    }
                    return cadatralEmployee?.Alteracao?.DadosTrabalhador?.Endereco?.Brasil?.Complemento ?? result;

                // The district is read from Endereco.Brasil.Bairro; the foreign district is a
                // separate field read from Exterior.
                case FieldsEmployee.TRABALHADOR_BAIRRO:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                        case VersaoEsocial.V_S_01_01_00:
                            return cadatralEmployee?.Alteracao?.DadosTrabalhador?.Endereco?.Brasil?.Bairro ?? result;
                        default:
                            break;
                    }
                    return cadatralEmployee?.Alteracao?.DadosTrabalhador?.Endereco?.Brasil?.Bairro ?? result;

                // The address state is read from Endereco.Brasil.Uf. It is unrelated to the RG
                // issuing-state field below, which derives a state from OrgaoEmissor instead.
                case FieldsEmployee.TRABALHADOR_UF:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                        case VersaoEsocial.V_S_01_01_00:
                            return cadatralEmployee?.Alteracao?.DadosTrabalhador?.Endereco?.Brasil?.Uf ?? result;
                        default:
                            break;
                    }
                    return cadatralEmployee?.Alteracao?.DadosTrabalhador?.Endereco?.Brasil?.Uf ?? result;

                // The municipality code is returned raw from the Brazilian address; no lookup or
                // formatting is applied.
                case FieldsEmployee.TRABALHADOR_COD_MUNICIPIO:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                        case VersaoEsocial.V_S_01_01_00:
                            return cadatralEmployee?.Alteracao?.DadosTrabalhador?.Endereco?.Brasil?.CodMunic ?? result;
                        default:
                            break;
                    }
                    return cadatralEmployee?.Alteracao?.DadosTrabalhador?.Endereco?.Brasil?.CodMunic ?? result;

                // The foreign address fields that follow are read from Endereco.Exterior, the
                // counterpart of the Brasil block. For a worker with only a Brazilian address,
                // each of them returns string.Empty.
                case FieldsEmployee.TRABALHADOR_PAIS_EXTERIOR:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                        case VersaoEsocial.V_S_01_01_00:
                            return cadatralEmployee?.Alteracao?.DadosTrabalhador?.Endereco?.Exterior?.PaisResid ?? result;
                        default:
                            break;
                    }
                    return cadatralEmployee?.Alteracao?.DadosTrabalhador?.Endereco?.Exterior?.PaisResid ?? result;

                // This field reads DscLograd, the same property name used by
                // TRABALHADOR_DESC_LOGRADOURO, but from the foreign block. Swapping the node would
                // silently mix the two addresses.
                case FieldsEmployee.TRABALHADOR_LOGRADOURO_EXTERIOR:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                        case VersaoEsocial.V_S_01_01_00:
                            return cadatralEmployee?.Alteracao?.DadosTrabalhador?.Endereco?.Exterior?.DscLograd ?? result;
                        default:
                            break;
                    }
                    return cadatralEmployee?.Alteracao?.DadosTrabalhador?.Endereco?.Exterior?.DscLograd ?? result;

                // The foreign street number is returned as stored from Exterior.NrLograd.
                case FieldsEmployee.TRABALHADOR_NUMERO_EXTERIOR:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                        case VersaoEsocial.V_S_01_01_00:
                            return cadatralEmployee?.Alteracao?.DadosTrabalhador?.Endereco?.Exterior?.NrLograd ?? result;
                        default:
                            break;
                    }
                    return cadatralEmployee?.Alteracao?.DadosTrabalhador?.Endereco?.Exterior?.NrLograd ?? result;

                // The foreign complement is read from Exterior.Complemento; it is empty when the
                // worker has no foreign address.
                case FieldsEmployee.TRABALHADOR_COMPLEMENTO_EXTERIOR:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                        case VersaoEsocial.V_S_01_01_00:
                            return cadatralEmployee?.Alteracao?.DadosTrabalhador?.Endereco?.Exterior?.Complemento ?? result;
                        default:
                            break;
                    }
                    return cadatralEmployee?.Alteracao?.DadosTrabalhador?.Endereco?.Exterior?.Complemento ?? result;

                // The foreign district is read from Exterior.Bairro and is independent of the
                // Brazilian district field.
                case FieldsEmployee.TRABALHADOR_BAIRRO_EXTERIOR:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                        case VersaoEsocial.V_S_01_01_00:
                            return cadatralEmployee?.Alteracao?.DadosTrabalhador?.Endereco?.Exterior?.Bairro ?? result;
                        default:
                            break;
                    }
                    return cadatralEmployee?.Alteracao?.DadosTrabalhador?.Endereco?.Exterior?.Bairro ?? result;

                // The foreign city name comes from Exterior.NmCid; the Brazilian block is read
                // only by code, through CodMunic, not by name.
                case FieldsEmployee.TRABALHADOR_CIDADE_EXTERIOR:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                        case VersaoEsocial.V_S_01_01_00:
                            return cadatralEmployee?.Alteracao?.DadosTrabalhador?.Endereco?.Exterior?.NmCid ?? result;
                        default:
                            break;
                    }
                    return cadatralEmployee?.Alteracao?.DadosTrabalhador?.Endereco?.Exterior?.NmCid ?? result;

                // The foreign postal code is read from Exterior.CodPostal. It is kept separate
                // from the Brazilian Cep, so each field is empty when its own block is missing.
                case FieldsEmployee.TRABALHADOR_CODIGO_POSTAL_EXTERIOR:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                        case VersaoEsocial.V_S_01_01_00:
                            return cadatralEmployee?.Alteracao?.DadosTrabalhador?.Endereco?.Exterior?.CodPostal ?? result;
                        default:
                            break;
                    }
                    return cadatralEmployee?.Alteracao?.DadosTrabalhador?.Endereco?.Exterior?.CodPostal ?? result;

                // The ?? result sits inside the argument, so Utils.GetPhone receives either the
                // stored FonePrinc or string.Empty, never a null from a missing node. How the
                // number is split is left to Utils.GetPhone.
                case FieldsEmployee.TRABALHADOR_TELEFONE_PRINC:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                        case VersaoEsocial.V_S_01_01_00:
                            return Utils.GetPhone(cadatralEmployee?.Alteracao?.DadosTrabalhador?.Contato?.FonePrinc ?? result);
                        default:
                            break;
                    }
                    return Utils.GetPhone(cadatralEmployee?.Alteracao?.DadosTrabalhador?.Contato?.FonePrinc ?? result);

                // This uses the same source string as TRABALHADOR_TELEFONE_PRINC, handed to
                // Utils.GetDDD instead. The two fields are two views of one stored FonePrinc, so
                // changing that path here means changing it in both cases.
                case FieldsEmployee.TRABALHADOR_DDD_TELEFONE_PRINC:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                        case VersaoEsocial.V_S_01_01_00:
                            return Utils.GetDDD(cadatralEmployee?.Alteracao?.DadosTrabalhador?.Contato?.FonePrinc ?? result);
                        default:
                            break;
                    }
                    return Utils.GetDDD(cadatralEmployee?.Alteracao?.DadosTrabalhador?.Contato?.FonePrinc ?? result);

                // The alternate phone follows the same pattern as the main phone, reading
                // FoneAlternat from Contato and passing it to Utils.GetPhone. A missing Contato
                // passes string.Empty.
                case FieldsEmployee.TRABALHADOR_TELEFONE_ALTERNATIVO:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                        case VersaoEsocial.V_S_01_01_00:
                            return Utils.GetPhone(cadatralEmployee?.Alteracao?.DadosTrabalhador?.Contato?.FoneAlternat ?? result);
                        default:
                            break;
                    }
                    return Utils.GetPhone(cadatralEmployee?.Alteracao?.DadosTrabalhador?.Contato?.FoneAlternat ?? result);

                // The area code of the alternate phone comes from the same FoneAlternat string as
                // the case above.
                case FieldsEmployee.TRABALHADOR_DDD_TELEFONE_ALTERNATIVO:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                        case VersaoEsocial.V_S_01_01_00:
                            return Utils.GetDDD(cadatralEmployee?.Alteracao?.DadosTrabalhador?.Contato?.FoneAlternat ?? result);
                        default:
                            break;
                    }
                    return Utils.GetDDD(cadatralEmployee?.Alteracao?.DadosTrabalhador?.Contato?.FoneAlternat ?? result);

                // The main e-mail is returned raw from Contato.EmailPrinc; it is not split or
                // checked.
                case FieldsEmployee.TRABALHADOR_EMAIL_PRINC:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                        case VersaoEsocial.V_S_01_01_00:
                            return cadatralEmployee?.Alteracao?.DadosTrabalhador?.Contato?.EmailPrinc ?? result;
                        default:
                            break;
                    }
                    return cadatralEmployee?.Alteracao?.DadosTrabalhador?.Contato?.EmailPrinc ?? result;

                // The alternate e-mail is read from Contato.EmailAlternat.
                // TRABALHADOR_EMAIL_SECUNDARIO further down is a different field and is not read
                // from this property.
                case FieldsEmployee.TRABALHADOR_EMAIL_ALTERNATIVO:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                        case VersaoEsocial.V_S_01_01_00:
                            return cadatralEmployee?.Alteracao?.DadosTrabalhador?.Contato?.EmailAlternat ?? result;
                        default:
                            break;
                    }
                    return cadatralEmployee?.Alteracao?.DadosTrabalhador?.Contato?.EmailAlternat ?? result;

                // For versions up to V02_04_02 the flag becomes a letter: exactly "1" gives "S",
                // and anything else gives "N", including a missing InfoDeficiencia or a missing
                // event. For V02_05_00, V_S_01_01_00 and any other version, the stored value is
                // returned unchanged, or string.Empty when absent. Example: DefFisica "1" under
                // V02_04_00 returns "S", while the same value under V02_05_00 returns "1".
                case FieldsEmployee.TRABALHADOR_DEF_FISICA:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                            // The == comparison is ordinal string equality, so values such as "01"
                            // or " 1" also map to "N".
                            return cadatralEmployee?.Alteracao?.DadosTrabalhador?.InfoDeficiencia?.DefFisica == "1" ? "S" : "N";
                        case VersaoEsocial.V02_05_00:
                        case VersaoEsocial.V_S_01_01_00:
                            return cadatralEmployee?.Alteracao?.DadosTrabalhador?.InfoDeficiencia?.DefFisica ?? result;
                        default:
                            break;
                    }
                    return cadatralEmployee?.Alteracao?.DadosTrabalhador?.InfoDeficiencia?.DefFisica ?? result;

                // The visual-deficiency flag uses the same rule as DefFisica: "1" becomes "S" and
                // everything else "N" for the four older versions, and the value is returned raw
                // from V02_05_00 on.
                case FieldsEmployee.TRABALHADOR_DEF_VISUAL:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                            return cadatralEmployee?.Alteracao?.DadosTrabalhador?.InfoDeficiencia?.DefVisual == "1" ? "S" : "N";
                        case VersaoEsocial.V02_05_00:
                        case VersaoEsocial.V_S_01_01_00:
                            return cadatralEmployee?.Alteracao?.DadosTrabalhador?.InfoDeficiencia?.DefVisual ?? result;
                        default:
                            break;
                    }
                    return cadatralEmployee?.Alteracao?.DadosTrabalhador?.InfoDeficiencia?.DefVisual ?? result;

                // DefAuditiva follows the same two-branch rule. Under the older versions this case
                // can return "N" even when the whole event is absent.
                case FieldsEmployee.TRABALHADOR_DEF_AUDITIVA:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                            return cadatralEmployee?.Alteracao?.DadosTrabalhador?.InfoDeficiencia?.DefAuditiva == "1" ? "S" : "N";
                        case VersaoEsocial.V02_05_00:
                        case VersaoEsocial.V_S_01_01_00:
                            return cadatralEmployee?.Alteracao?.DadosTrabalhador?.InfoDeficiencia?.DefAuditiva ?? result;
                        default:
                            break;
                    }
                    return cadatralEmployee?.Alteracao?.DadosTrabalhador?.InfoDeficiencia?.DefAuditiva ?? result;

                // DefMental follows the same letter mapping for the versions up to V02_04_02 and
                // is returned raw otherwise.
                case FieldsEmployee.TRABALHADOR_DEF_MENTAL:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                            return cadatralEmployee?.Alteracao?.DadosTrabalhador?.InfoDeficiencia?.DefMental == "1" ? "S" : "N";
                        case VersaoEsocial.V02_05_00:
                        case VersaoEsocial.V_S_01_01_00:
                            return cadatralEmployee?.Alteracao?.DadosTrabalhador?.InfoDeficiencia?.DefMental ?? result;
                        default:
                            break;
                    }
                    return cadatralEmployee?.Alteracao?.DadosTrabalhador?.InfoDeficiencia?.DefMental ?? result;

                // DefIntelectual follows the same rule. Example: a missing InfoDeficiencia under
                // V02_04_02 gives "N", while under V_S_01_01_00 it gives string.Empty.
                case FieldsEmployee.TRABALHADOR_DEF_INTELECTUAL:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                            return cadatralEmployee?.Alteracao?.DadosTrabalhador?.InfoDeficiencia?.DefIntelectual == "1" ? "S" : "N";
                        case VersaoEsocial.V02_05_00:
                        case VersaoEsocial.V_S_01_01_00:
                            return cadatralEmployee?.Alteracao?.DadosTrabalhador?.InfoDeficiencia?.DefIntelectual ?? result;
                        default:
                            break;
                    }
                    return cadatralEmployee?.Alteracao?.DadosTrabalhador?.InfoDeficiencia?.DefIntelectual ?? result;

                // ReabReadap, read from InfoDeficiencia, is also turned into "S" or "N" for the
                // older versions and passed through raw from V02_05_00 on.
                case FieldsEmployee.TRABALHADOR_REABILITADO:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                            return cadatralEmployee?.Alteracao?.DadosTrabalhador?.InfoDeficiencia?.ReabReadap == "1" ? "S" : "N";
                        case VersaoEsocial.V02_05_00:
                        case VersaoEsocial.V_S_01_01_00:
                            return cadatralEmployee?.Alteracao?.DadosTrabalhador?.InfoDeficiencia?.ReabReadap ?? result;
                        default:
                            break;
                    }
                    return cadatralEmployee?.Alteracao?.DadosTrabalhador?.InfoDeficiencia?.ReabReadap ?? result;

                // Unlike the deficiency flags above, the quota indicator in InfoDeficiencia is
                // returned raw for every version, with no "1" to "S" mapping.
                case FieldsEmployee.TRABALHADOR_PREENCHE_COTA:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                        case VersaoEsocial.V_S_01_01_00:
                            return cadatralEmployee?.Alteracao?.DadosTrabalhador?.InfoDeficiencia?.InfoCota ?? result;
                        default:
                            break;
                    }
                    return cadatralEmployee?.Alteracao?.DadosTrabalhador?.InfoDeficiencia?.InfoCota ?? result;

                // The deficiency observation text is returned unchanged for every version; it is
                // empty when InfoDeficiencia or Observacao is missing.
                case FieldsEmployee.TRABALHADOR_DEF_OBSERVACAO:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                        case VersaoEsocial.V_S_01_01_00:
                            return cadatralEmployee?.Alteracao?.DadosTrabalhador?.InfoDeficiencia?.Observacao ?? result;
                        default:
                            break;
                    }
                    return cadatralEmployee?.Alteracao?.DadosTrabalhador?.InfoDeficiencia?.Observacao ?? result;

                // The birth data under Nascimento is read only for the 2.x versions. Under
                // V_S_01_01_00 or any other version, this case breaks to string.Empty.
                // TRABALHADOR_DATA_NASCIMENTO is the exception: it reads the same Nascimento node
                // for every version.
                case FieldsEmployee.TRABALHADOR_UF_NASCIMENTO:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return cadatralEmployee?.Alteracao?.DadosTrabalhador?.Nascimento?.Uf ?? result;
                        default:
                            break;
                    }
                    break;

                // The birth municipality code is limited to the five 2.x versions, like the birth
                // state.
                case FieldsEmployee.TRABALHADOR_COD_MUNICIPIO_NASCIMENTO:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return cadatralEmployee?.Alteracao?.DadosTrabalhador?.Nascimento?.CodMunic ?? result;
                        default:
                            break;
                    }
                    break;

                // The birth country comes from Nascimento.PaisNascto and is limited to the 2.x
                // versions. By contrast, the nationality field reads DadosTrabalhador.PaisNac for
                // all versions.
                case FieldsEmployee.TRABALHADOR_PAIS_NASCIMENTO:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return cadatralEmployee?.Alteracao?.DadosTrabalhador?.Nascimento?.PaisNascto ?? result;
                        default:
                            break;
                    }
                    break;

                // The father's name is read from Nascimento for the 2.x versions only; other
                // versions get string.Empty through the break below.
                case FieldsEmployee.TRABALHADOR_NOME_PAI:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return cadatralEmployee?.Alteracao?.DadosTrabalhador?.Nascimento?.NmPai ?? result;
                        default:
                            break;
                    }
                    break;

                // The mother's name follows the same version limit as the father's name.
                case FieldsEmployee.TRABALHADOR_NOME_MAE:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return cadatralEmployee?.Alteracao?.DadosTrabalhador?.Nascimento?.NmMae ?? result;
                        default:
                            break;
                    }
                    break;

                // The foreign-worker fields read the TrabEstrangeiro node and only for the five
                // 2.x versions. The immigrant fields further down read TrabImig for every version,
                // including V_S_01_01_00.
                case FieldsEmployee.TRABALHADOR_ESTRANGEIRO_CASADO_BR:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return cadatralEmployee?.Alteracao?.DadosTrabalhador?.TrabEstrangeiro?.CasadoBr ?? result;
                        default:
                            break;
                    }
                    break;

                // The foreign-worker classification is returned raw for the 2.x versions; other
                // versions break to string.Empty.
                case FieldsEmployee.TRABALHADOR_ESTRANGEIRO_CLASS_TRAB_ESTRANGEIRO:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return cadatralEmployee?.Alteracao?.DadosTrabalhador?.TrabEstrangeiro?.ClassTrabEstrang ?? result;
                        default:
                            break;
                    }
                    break;

                // The arrival date is returned as the stored string, with no date parsing, for the
                // 2.x versions only.
                case FieldsEmployee.TRABALHADOR_ESTRANGEIRO_DATA_CHEGADA:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return cadatralEmployee?.Alteracao?.DadosTrabalhador?.TrabEstrangeiro?.DtChegada ?? result;
                        default:
                            break;
                    }
                    break;

                // The indicator for children in Brazil is read from TrabEstrangeiro.FilhosBr with
                // the same version limit.
                case FieldsEmployee.TRABALHADOR_ESTRANGEIRO_FILHOS:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return cadatralEmployee?.Alteracao?.DadosTrabalhador?.TrabEstrangeiro?.FilhosBr ?? result;
                        default:
                            break;
                    }
                    break;

                // indexador[0] selects the entry of DadosTrabalhador.Dependente to read; for
                // example, {1} reads the second dependent. When DadosTrabalhador is null, the
                // whole chain short-circuits and indexador is not even read. Otherwise indexador
                // must hold at least one element, and Dependente must be non-null with that
                // position valid. A null entry at that position gives string.Empty.
                case FieldsEmployee.DEPENDENTE_CPF:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                        case VersaoEsocial.V_S_01_01_00:
                            return cadatralEmployee?.Alteracao?.DadosTrabalhador?.Dependente[indexador[0]]?.CpfDep ?? result;
                        default:
                            break;
                    }
                    return cadatralEmployee?.Alteracao?.DadosTrabalhador?.Dependente[indexador[0]]?.CpfDep ?? result;

                // The dependent's name follows the same indexing rules as DEPENDENTE_CPF, so
                // callers must pass the same index to read matching CPF and name.
                case FieldsEmployee.DEPENDENTE_NOME:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                        case VersaoEsocial.V_S_01_01_00:
                            return cadatralEmployee?.Alteracao?.DadosTrabalhador?.Dependente[indexador[0]]?.NmDep ?? result;
                        default:
                            break;
                    }
                    return cadatralEmployee?.Alteracao?.DadosTrabalhador?.Dependente[indexador[0]]?.NmDep ?? result;

                // The dependent's birth date is returned as the stored string for the entry
                // selected by indexador[0].
                case FieldsEmployee.DEPENDENTE_DATA_NASCIMENTO:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                        case VersaoEsocial.V_S_01_01_00:
                            return cadatralEmployee?.Alteracao?.DadosTrabalhador?.Dependente[indexador[0]]?.DtNascto ?? result;
                        default:
                            break;
                    }
                    return cadatralEmployee?.Alteracao?.DadosTrabalhador?.Dependente[indexador[0]]?.DtNascto ?? result;

                // The dependent-type code for the selected entry is returned raw; every version
                // takes this path.
                case FieldsEmployee.DEPENDENTE_TIPO:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                        case VersaoEsocial.V_S_01_01_00:
                            return cadatralEmployee?.Alteracao?.DadosTrabalhador?.Dependente[indexador[0]]?.TpDep ?? result;
                        default:
                            break;
                    }
                    return cadatralEmployee?.Alteracao?.DadosTrabalhador?.Dependente[indexador[0]]?.TpDep ?? result;

                // The income-tax dependency indicator for the selected dependent is returned as
                // stored.
                case FieldsEmployee.DEPENDENTE_IRRF:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                        case VersaoEsocial.V_S_01_01_00:
                            return cadatralEmployee?.Alteracao?.DadosTrabalhador?.Dependente[indexador[0]]?.DepIRRF ?? result;
                        default:
                            break;
                    }
                    return cadatralEmployee?.Alteracao?.DadosTrabalhador?.Dependente[indexador[0]]?.DepIRRF ?? result;

                // The DepSF indicator for the selected dependent is returned as stored, with no
                // mapping to "S" or "N" here.
                case FieldsEmployee.DEPENDENTE_SF:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                        case VersaoEsocial.V_S_01_01_00:
                            return cadatralEmployee?.Alteracao?.DadosTrabalhador?.Dependente[indexador[0]]?.DepSF ?? result;
                        default:
                            break;
                    }
                    return cadatralEmployee?.Alteracao?.DadosTrabalhador?.Dependente[indexador[0]]?.DepSF ?? result;

                // The incapacity indicator is read from IncTrab on the selected dependent; it is
                // empty when the entry or the value is missing.
                case FieldsEmployee.DEPENDENTE_INCAPACIDADE:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                        case VersaoEsocial.V_S_01_01_00:
                            return cadatralEmployee?.Alteracao?.DadosTrabalhador?.Dependente[indexador[0]]?.IncTrab ?? result;
                        default:
                            break;
                    }
                    return cadatralEmployee?.Alteracao?.DadosTrabalhador?.Dependente[indexador[0]]?.IncTrab ?? result;

                // The social name is read from NmSoc on DadosTrabalhador for every version; an
                // absent social name gives string.Empty rather than falling back to NmTrab.
                case FieldsEmployee.TRABALHADOR_NOME_SOCIAL:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                        case VersaoEsocial.V_S_01_01_00:
                            return cadatralEmployee?.Alteracao?.DadosTrabalhador?.NmSoc ?? result;
                        default:
                            break;
                    }
                    return cadatralEmployee?.Alteracao?.DadosTrabalhador?.NmSoc ?? result;

                // The immigrant fields read the TrabImig node, and unlike TrabEstrangeiro they are
                // listed for V_S_01_01_00 as well, so they are read under every version.
                case FieldsEmployee.IMIGRANTE_TEMPO_RESIDENCIA:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                        case VersaoEsocial.V_S_01_01_00:
                            return cadatralEmployee?.Alteracao?.DadosTrabalhador?.TrabImig?.TmpResid ?? result;
                        default:
                            break;
                    }
                    return cadatralEmployee?.Alteracao?.DadosTrabalhador?.TrabImig?.TmpResid ?? result;

                // The entry condition is returned raw from TrabImig.CondIng; it is empty when the
                // worker has no TrabImig block.
                case FieldsEmployee.IMIGRANTE_CONDICAO_INGRESSO:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                        case VersaoEsocial.V_S_01_01_00:
                            return cadatralEmployee?.Alteracao?.DadosTrabalhador?.TrabImig?.CondIng ?? result;
                        default:
                            break;
                    }
                    return cadatralEmployee?.Alteracao?.DadosTrabalhador?.TrabImig?.CondIng ?? result;

                // The document fields below all sit under DadosTrabalhador.Documentos, one child
                // node per document. A missing document node blanks only that document's fields.
                case FieldsEmployee.DOCUMENTOS_CTPS_NR:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                        case VersaoEsocial.V_S_01_01_00:
                            return cadatralEmployee?.Alteracao?.DadosTrabalhador?.Documentos?.Ctps?.NrCtps ?? result;
                        default:
                            break;
                    }
                    return cadatralEmployee?.Alteracao?.DadosTrabalhador?.Documentos?.Ctps?.NrCtps ?? result;

                // The CTPS series is returned as stored from the same Ctps node as the number.
                case FieldsEmployee.DOCUMENTOS_CTPS_SERIE:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                        case VersaoEsocial.V_S_01_01_00:
                            return cadatralEmployee?.Alteracao?.DadosTrabalhador?.Documentos?.Ctps?.SerieCtps ?? result;
                        default:
                            break;
                    }
                    return cadatralEmployee?.Alteracao?.DadosTrabalhador?.Documentos?.Ctps?.SerieCtps ?? result;

                // The CTPS issuing state is read from its own UfCtps property, unlike the RG
                // state, which is cut from OrgaoEmissor.
                case FieldsEmployee.DOCUMENTOS_CTPS_UF:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                        case VersaoEsocial.V_S_01_01_00:
                            return cadatralEmployee?.Alteracao?.DadosTrabalhador?.Documentos?.Ctps?.UfCtps ?? result;
                        default:
                            break;
                    }
                    return cadatralEmployee?.Alteracao?.DadosTrabalhador?.Documentos?.Ctps?.UfCtps ?? result;

                // The RIC number comes from Documentos.Ric and is read for every version.
                case FieldsEmployee.DOCUMENTOS_RIC_NR:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                        case VersaoEsocial.V_S_01_01_00:
                            return cadatralEmployee?.Alteracao?.DadosTrabalhador?.Documentos?.Ric?.NrRic ?? result;
                        default:
                            break;
                    }
                    return cadatralEmployee?.Alteracao?.DadosTrabalhador?.Documentos?.Ric?.NrRic ?? result;

                // The RIC issuing body is returned whole; no state is derived from it, unlike the
                // RG case.
                case FieldsEmployee.DOCUMENTOS_RIC_ORGAO_EMISSOR:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                        case VersaoEsocial.V_S_01_01_00:
                            return cadatralEmployee?.Alteracao?.DadosTrabalhador?.Documentos?.Ric?.OrgaoEmissor ?? result;
                        default:
                            break;
                    }
                    return cadatralEmployee?.Alteracao?.DadosTrabalhador?.Documentos?.Ric?.OrgaoEmissor ?? result;

                // The RIC issue date is returned as the stored string.
                case FieldsEmployee.DOCUMENTOS_RIC_DT_EXPED:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                        case VersaoEsocial.V_S_01_01_00:
                            return cadatralEmployee?.Alteracao?.DadosTrabalhador?.Documentos?.Ric?.DtExped ?? result;
                        default:
                            break;
                    }
                    return cadatralEmployee?.Alteracao?.DadosTrabalhador?.Documentos?.Ric?.DtExped ?? result;

                // The RG number is read from Documentos.Rg.NrRg for every version.
                case FieldsEmployee.DOCUMENTOS_RG_NR:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                        case VersaoEsocial.V_S_01_01_00:
                            return cadatralEmployee?.Alteracao?.DadosTrabalhador?.Documentos?.Rg?.NrRg ?? result;
                        default:
                            break;
                    }
                    return cadatralEmployee?.Alteracao?.DadosTrabalhador?.Documentos?.Rg?.NrRg ?? result;

                // The RG issuing body is returned in full here. DOCUMENTOS_RG_UF_EMISSOR reads the
                // same property and keeps only its last two characters.
                case FieldsEmployee.DOCUMENTOS_RG_ORGAO_EMISSOR:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                        case VersaoEsocial.V_S_01_01_00:
                            return cadatralEmployee?.Alteracao?.DadosTrabalhador?.Documentos?.Rg?.OrgaoEmissor ?? result;
                        default:
                            break;
                    }
                    return cadatralEmployee?.Alteracao?.DadosTrabalhador?.Documentos?.Rg?.OrgaoEmissor ?? result;

                // No separate issuing-state property is read; the state is taken as the last two
                // characters of OrgaoEmissor. Example: "SSPSP" has length 5, so Substring(3) gives
                // "SP". A one-character value is returned whole, and a null OrgaoEmissor returns
                // string.Empty.
                case FieldsEmployee.DOCUMENTOS_RG_UF_EMISSOR:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                        case VersaoEsocial.V_S_01_01_00:
                            {
                                string partr = cadatralEmployee?.Alteracao?.DadosTrabalhador?.Documentos?.Rg?.OrgaoEmissor;

                                // With a null partr, the lifted comparison null > 1 is false. The
                                // Substring branch therefore runs only on strings of two or more
                                // characters, which keeps Length - 2 at zero or above.
                                if (partr?.Length > 1)
                                {
                                    partr = partr?.Substring(partr.Length - 2) ?? result;
                                }

                                // Covers a null partr: a missing Rg node or a missing OrgaoEmissor
                                // returns string.Empty.
                                return partr ?? result;
                            }
                        default:
                            break;
                    }
                    // Versions outside the six listed get string.Empty here instead of the derived
                    // state. So, unlike the other RG fields, this one depends on the version being
                    // listed.
                    return result;

                // The RG issue date is returned as stored, for every version.
                case FieldsEmployee.DOCUMENTOS_RG_DT_EXPED:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                        case VersaoEsocial.V_S_01_01_00:
                            return cadatralEmployee?.Alteracao?.DadosTrabalhador?.Documentos?.Rg?.DtExped ?? result;
                        default:
                            break;
                    }
                    return cadatralEmployee?.Alteracao?.DadosTrabalhador?.Documentos?.Rg?.DtExped ?? result;

                // The OC fields come from Documentos.Oc; each is returned raw and empty when the
                // node is missing.
                case FieldsEmployee.DOCUMENTOS_OC_NR:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                        case VersaoEsocial.V_S_01_01_00:
                            return cadatralEmployee?.Alteracao?.DadosTrabalhador?.Documentos?.Oc?.NrOc ?? result;
                        default:
                            break;
                    }
                    return cadatralEmployee?.Alteracao?.DadosTrabalhador?.Documentos?.Oc?.NrOc ?? result;

                // The OC issue date is returned as the stored string.
                case FieldsEmployee.DOCUMENTOS_OC_DT_EXPED:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                        case VersaoEsocial.V_S_01_01_00:
                            return cadatralEmployee?.Alteracao?.DadosTrabalhador?.Documentos?.Oc?.DtExped ?? result;
                        default:
                            break;
                    }
                    return cadatralEmployee?.Alteracao?.DadosTrabalhador?.Documentos?.Oc?.DtExped ?? result;

                // The OC validity date is read from Oc.DtValid without parsing or comparison
                // against any date.
                case FieldsEmployee.DOCUMENTOS_OC_DT_VALID:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                        case VersaoEsocial.V_S_01_01_00:
                            return cadatralEmployee?.Alteracao?.DadosTrabalhador?.Documentos?.Oc?.DtValid ?? result;
                        default:
                            break;
                    }
                    return cadatralEmployee?.Alteracao?.DadosTrabalhador?.Documentos?.Oc?.DtValid ?? result;

                // The CNH fields come from Documentos.Cnh and are read the same way for every
                // version.
                case FieldsEmployee.DOCUMENTOS_CNH_NR_REG:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                        case VersaoEsocial.V_S_01_01_00:
                            return cadatralEmployee?.Alteracao?.DadosTrabalhador?.Documentos?.Cnh?.NrRegCnh ?? result;
                        default:
                            break;
                    }
                    return cadatralEmployee?.Alteracao?.DadosTrabalhador?.Documentos?.Cnh?.NrRegCnh ?? result;

                // The CNH issue date is returned as stored.
                case FieldsEmployee.DOCUMENTOS_CNH_DT_EXPED:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                        case VersaoEsocial.V_S_01_01_00:
                            return cadatralEmployee?.Alteracao?.DadosTrabalhador?.Documentos?.Cnh?.DtExped ?? result;
                        default:
                            break;
                    }
                    return cadatralEmployee?.Alteracao?.DadosTrabalhador?.Documentos?.Cnh?.DtExped ?? result;

                // The CNH validity date is returned raw; no check against the current date is
                // made.
                case FieldsEmployee.DOCUMENTOS_CNH_DT_VALID:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                        case VersaoEsocial.V_S_01_01_00:
                            return cadatralEmployee?.Alteracao?.DadosTrabalhador?.Documentos?.Cnh?.DtValid ?? result;
                        default:
                            break;
                    }
                    return cadatralEmployee?.Alteracao?.DadosTrabalhador?.Documentos?.Cnh?.DtValid ?? result;

                // The CNH first-licence date is read from Cnh.DtPriHab.
                case FieldsEmployee.DOCUMENTOS_CNH_DT_PRI_HAB:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                        case VersaoEsocial.V_S_01_01_00:
                            return cadatralEmployee?.Alteracao?.DadosTrabalhador?.Documentos?.Cnh?.DtPriHab ?? result;
                        default:
                            break;
                    }
                    return cadatralEmployee?.Alteracao?.DadosTrabalhador?.Documentos?.Cnh?.DtPriHab ?? result;

                // The CNH category is returned as stored from CategoriaCnh.
                case FieldsEmployee.DOCUMENTOS_CNH_CAT:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                        case VersaoEsocial.V_S_01_01_00:
                            return cadatralEmployee?.Alteracao?.DadosTrabalhador?.Documentos?.Cnh?.CategoriaCnh ?? result;
                        default:
                            break;
                    }
                    return cadatralEmployee?.Alteracao?.DadosTrabalhador?.Documentos?.Cnh?.CategoriaCnh ?? result;

                // The NIS is read only for the five 2.x versions. Under V_S_01_01_00 the break
                // below returns string.Empty, even though the CPF is still available through
                // TRABALHADOR_CPF.
                case FieldsEmployee.TRABALHADOR_NIS:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return cadatralEmployee?.Alteracao?.DadosTrabalhador?.NisTrab ?? result;
                        default:
                            break;
                    }
                    break;

                // The birth date is read from Nascimento for all six versions and the default
                // path. This differs from the other Nascimento fields above, which stop at
                // V02_05_00.
                case FieldsEmployee.TRABALHADOR_DATA_NASCIMENTO:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                        case VersaoEsocial.V_S_01_01_00:
                            return cadatralEmployee?.Alteracao?.DadosTrabalhador?.Nascimento?.DtNascto ?? result;
                        default:
                            break;
                    }
                    return cadatralEmployee?.Alteracao?.DadosTrabalhador?.Nascimento?.DtNascto ?? result;

                // No value is read for the cases from here on. Each one breaks straight to the
                // final return, so callers get string.Empty for these fields whatever the version.
                // Listing them explicitly keeps them apart from the default case, although both
                // end the same way.
                case FieldsEmployee.TRABALHADOR_DEFICIENTE:
                    break;
                case FieldsEmployee.TRABALHADOR_DEPENDENTES:
                    break;

                // The service, union and court-permit fields are not read from this event and
                // yield string.Empty.
                case FieldsEmployee.SERVICO_TRABALHO_INSCRICAO:
                    break;
                case FieldsEmployee.SINDICATO_CNPJ:
                    break;
                case FieldsEmployee.ALVARA_JUDICIAL_NUMERO_PROCESSO:
                    break;

                // The integration-agent fields have no path into EvtAltCadastral here and return
                // string.Empty.
                case FieldsEmployee.EXISTE_AGENTE_INTEGRACAO:
                    break;
                case FieldsEmployee.AGENTE_INTEGRACAO_CNPJ:
                    break;

                // The job and function fields give string.Empty from this event; reading them
                // needs a path added in place of the break.
                case FieldsEmployee.CARGO_ACUMULAVEL:
                    break;
                case FieldsEmployee.CARGO_NOME:
                    break;
                case FieldsEmployee.CARGO_CBO:
                    break;
                case FieldsEmployee.FUNCAO_NOME:
                    break;
                case FieldsEmployee.FUNCAO_CBO:
                    break;

                // None of the education-institution fields are read here; each returns
                // string.Empty.
                case FieldsEmployee.EXISTE_INSTITUICAO_ENSINO:
                    break;
                case FieldsEmployee.INSTITUICAO_ENSINO_CNPJ:
                    break;
                case FieldsEmployee.INSTITUICAO_ENSINO_NOME:
                    break;
                case FieldsEmployee.INSTITUICAO_ENSINO_LOGRADOURO:
                    break;
                case FieldsEmployee.INSTITUICAO_ENSINO_LOGRADOURO_NUMERO:
                    break;
                case FieldsEmployee.INSTITUICAO_ENSINO_BAIRRO:
                    break;
                case FieldsEmployee.INSTITUICAO_ENSINO_MUNICIPIO:
                    break;
                case FieldsEmployee.INSTITUICAO_ENSINO_UF:
                    break;
                case FieldsEmployee.INSTITUICAO_ENSINO_CEP:
                    break;

                // The internship-supervisor fields are not read from this event.
                case FieldsEmployee.EXISTE_SUPERVISOR_ESTAGIO:
                    break;
                case FieldsEmployee.SUPERVISOR_ESTAGIO_CPF:
                    break;

                // The working-hours fields return string.Empty from this method.
                case FieldsEmployee.JORNADA_DESCRICAO:
                    break;
                case FieldsEmployee.JORNADA_QUANTIDADE_HORAS_SEMANAIS:
                    break;
                case FieldsEmployee.JORNADA_TIPO:
                    break;
                case FieldsEmployee.JORNADA_TIPO_REGIME_TRABALHO:
                    break;

                // The first-job indicator is not read from the cadastral-change event.
                case FieldsEmployee.TRABALHADOR_PRIMEIRO_EMPREGO:
                    break;

                // The admission indicator is not read here and returns string.Empty.
                case FieldsEmployee.VINCULO_INDICATIVO_ADMISSAO:
                    break;

                // The RNE document fields have no read path under Documentos in this method,
                // unlike CTPS, RIC, RG, OC and CNH.
                case FieldsEmployee.DOCUMENTOS_RNE_NR:
                    break;
                case FieldsEmployee.DOCUMENTOS_RNE_ORGAO_EMISSOR:
                    break;
                case FieldsEmployee.DOCUMENTOS_RNE_DT_EXPED:
                    break;

                // The employer registration number is not read from this event.
                case FieldsEmployee.EMPREGADOR_NR_INCRICAO:
                    break;

                // The activity-nature field returns string.Empty here.
                case FieldsEmployee.NATUREZA_ATIVIDADE:
                    break;

                // This secondary e-mail is separate from TRABALHADOR_EMAIL_ALTERNATIVO and is not
                // read here, so it returns string.Empty even when an alternate e-mail exists.
                case FieldsEmployee.TRABALHADOR_EMAIL_SECUNDARIO:
                    break;

                // The internship stipend is not read from this event.
                case FieldsEmployee.ESTAGIARIO_VALOR_BOLSA:
                    break;

                // The contract-duration type is not read here and returns string.Empty.
                case FieldsEmployee.DURACAO_TIPO_CONTRATO:
                    break;

                // Any FieldsEmployee value without its own case ends here and yields string.Empty.
                default:
                    break;
            }

            // This is the single exit for every break above; it returns the untouched string.Empty
            // from the start of the method.
            return result;
        }
        #endregion
    }
}
