/*
 * Looks up one value from the TSV start event returned by GetEsocial and returns it as a string.
 * The caller picks the value with a FieldsEmployee member, and the event's layout version decides
 * whether that field is read at all. GetFieldTSVInicio uses two levels of switch: the outer one
 * picks the field, and the inner one checks the version. A matching pair follows a
 * null-conditional chain into the event's nested worker, contract, internship and employer
 * objects. A missing object anywhere on the chain gives an empty string, presence fields give "1"
 * or "0", phone fields go through the Utils phone helpers, and any field or version that isn't
 * listed ends in an empty string.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Xml;
using BririNix.eSocial.Import.Enums;
using BririNix.eSocial.Import.Util;
using BririNix.eSocial.Import.Xml.Entities;

namespace BririNix.eSocial.Import.Xml
{
    partial class EventoEsocialService
    {
        /// <summary>
        /// Maps one FieldsEmployee member to the text stored for it in the TSV start event, and
        /// only reads the event, never writes to it. indexador is read only by the dependant
        /// fields, where its first element picks the dependant; no other branch touches it, so for
        /// those fields its content, even null, has no effect. Example: TRABALHADOR_CPF under
        /// V02_04_01 returns the worker's CpfTrab, or an empty string if the event, the worker
        /// block or the CPF itself is null.
        /// </summary>
        internal string GetFieldTSVInicio(FieldsEmployee fieldEmployee, int[] indexador)
        {
            // Every branch except the RG state one leaves value as the empty string, so each "??
            // value" below falls back to an empty string. The RG state branch overwrites value but
            // returns at once, so no other branch ever sees the changed value.
            string value = String.Empty;
            // GetEsocial is called once per lookup and its EvtTSVInicio is kept in aux. aux may be
            // null; each branch reaches into it only through ?., so a missing event gives the
            // empty or "0" fallback rather than an exception, apart from the indexer rule in the
            // dependant branches.
            EvtTSVInicio aux = GetEsocial().EvtTSVInicio;
            // The outer switch picks the field and each of its cases holds an inner switch on
            // EventoEsocial.Versao that either returns or breaks. A break at either level lands on
            // the final return, so an unhandled field and a handled field under an unlisted
            // version both give an empty string.
            switch (fieldEmployee)
            {
                // Read under all six listed versions: V_S_01_01_00 and the five V02 versions from
                // V02_03_00 to V02_05_00.
                case FieldsEmployee.TRABALHADOR_CPF:
                    switch (EventoEsocial.Versao)
                    {
                        // The stacked case labels share one body, so each of these six versions
                        // runs the same return; adding a version to this field means adding a
                        // label here.
                        case VersaoEsocial.V_S_01_01_00:
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            // The ?? applies to the whole chain, so a null event, a null
                            // Trabalhador and a null CpfTrab all end as the empty string held in
                            // value.
                            return aux?.Trabalhador?.CpfTrab ?? value;
                        // Any version not in the list above leaves the inner switch, and the outer
                        // break then sends it to the empty-string return at the end of the method.
                        default:
                            break;
                    }
                    break;
                // Unlike the CPF, this field lists only the five V02 versions, so under
                // V_S_01_01_00 it yields an empty string whatever the event holds.
                case FieldsEmployee.TRABALHADOR_NIS:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.Trabalhador?.NisTrab ?? value;
                        default:
                            break;
                    }
                    break;
                // Under every listed version the worker's name is returned as stored; no trimming
                // or case change happens here.
                case FieldsEmployee.TRABALHADOR_NOME:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V_S_01_01_00:
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.Trabalhador?.NmTrab ?? value;
                        default:
                            break;
                    }
                    break;
                // Uses the same six versions as the name, but reads NmSoc, so a worker without it
                // gives an empty string even when NmTrab is set.
                case FieldsEmployee.TRABALHADOR_NOME_SOCIAL:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V_S_01_01_00:
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.Trabalhador?.NmSoc ?? value;
                        default:
                            break;
                    }
                    break;
                // TRABALHADOR_SEXO through TRABALHADOR_GRAU_INSTRUCAO copy worker-block values
                // under all six versions with no code mapping, so whatever text the event holds is
                // passed on unchanged.
                case FieldsEmployee.TRABALHADOR_SEXO:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V_S_01_01_00:
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.Trabalhador?.Sexo ?? value;
                        default:
                            break;
                    }
                    break;
                // Read from the same worker block as the sex field, with the same six versions and
                // the same empty fallback.
                case FieldsEmployee.TRABALHADOR_RACA:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V_S_01_01_00:
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.Trabalhador?.RacaCor ?? value;
                        default:
                            break;
                    }
                    break;
                // EstCiv is returned raw; an absent element and an empty one both give an empty
                // string, so the caller can't tell them apart.
                case FieldsEmployee.TRABALHADOR_ESTADO_CIVIL:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V_S_01_01_00:
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.Trabalhador?.EstCiv ?? value;
                        default:
                            break;
                    }
                    break;
                // GrauInstr follows the same pattern: all six versions, raw value, empty on any
                // null along the way.
                case FieldsEmployee.TRABALHADOR_GRAU_INSTRUCAO:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V_S_01_01_00:
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.Trabalhador?.GrauInstr ?? value;
                        default:
                            break;
                    }
                    break;
                // The birth fields read the Nascimento sub-block. A missing Nascimento gives an
                // empty string for each of them, the same as a present block with that one element
                // unset.
                case FieldsEmployee.TRABALHADOR_DATA_NASCIMENTO:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V_S_01_01_00:
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.Trabalhador?.Nascimento?.DtNascto ?? value;
                        default:
                            break;
                    }
                    break;
                // The country of birth and the nationality country just below both come from
                // Nascimento and both list all six versions.
                case FieldsEmployee.TRABALHADOR_PAIS_NASCIMENTO:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V_S_01_01_00:
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.Trabalhador?.Nascimento?.PaisNascto ?? value;
                        default:
                            break;
                    }
                    break;
                case FieldsEmployee.TRABALHADOR_PAIS_NACIONALIDADE:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V_S_01_01_00:
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.Trabalhador?.Nascimento?.PaisNac ?? value;
                        default:
                            break;
                    }
                    break;
                // Unlike the birth state and countries, the birth municipality lists only the V02
                // versions, so under V_S_01_01_00 it is empty even where the birth UF is returned.
                case FieldsEmployee.TRABALHADOR_COD_MUNICIPIO_NASCIMENTO:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.Trabalhador?.Nascimento?.CodMunic ?? value;
                        default:
                            break;
                    }
                    break;
                // The birth UF is read under all six versions, V_S_01_01_00 included.
                case FieldsEmployee.TRABALHADOR_UF_NASCIMENTO:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V_S_01_01_00:
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.Trabalhador?.Nascimento?.Uf ?? value;
                        default:
                            break;
                    }
                    break;
                // A presence flag: "1" when the worker's address has a Brasil part, otherwise "0".
                // Only the V02 versions are listed, so under V_S_01_01_00 this returns an empty
                // string rather than "0", although the Brasil address fields below are still read
                // under that version.
                case FieldsEmployee.TRABALHADOR_RESIDE_BRASIL:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            // The ?. chain turns null at the first missing link, and null compared
                            // with null gives false, so a missing event, worker or address also
                            // gives "0".
                            return aux?.Trabalhador?.Endereco?.Brasil != null ? "1" : "0";
                        default:
                            break;
                    }
                    break;
                // The Brazilian address fields from here down to TRABALHADOR_COD_MUNICIPIO all
                // walk Trabalhador.Endereco.Brasil under all six versions. If that part is absent,
                // each of them comes back empty on its own rather than failing.
                case FieldsEmployee.TRABALHADOR_DESC_LOGRADOURO:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V_S_01_01_00:
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.Trabalhador?.Endereco?.Brasil?.DscLograd ?? value;
                        default:
                            break;
                    }
                    break;
                // The street type is returned as stored, with no lookup or translation of its
                // code.
                case FieldsEmployee.TRABALHADOR_TIPO_LOGRADOURO:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V_S_01_01_00:
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.Trabalhador?.Endereco?.Brasil?.TpLograd ?? value;
                        default:
                            break;
                    }
                    break;
                // The number is a string here like every other value, so a non-numeric entry
                // stored in the event passes through unchanged.
                case FieldsEmployee.TRABALHADOR_NUMERO_ENDERECO:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V_S_01_01_00:
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.Trabalhador?.Endereco?.Brasil?.NrLograd ?? value;
                        default:
                            break;
                    }
                    break;
                // An optional part of the address; when the event leaves it out the result is an
                // empty string, as for a missing Brasil block.
                case FieldsEmployee.TRABALHADOR_COMPLEMENTO_ENDERECO:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V_S_01_01_00:
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.Trabalhador?.Endereco?.Brasil?.Complemento ?? value;
                        default:
                            break;
                    }
                    break;
                // Bairro is read from the Brasil part only; the foreign neighbourhood has its own
                // field further down.
                case FieldsEmployee.TRABALHADOR_BAIRRO:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V_S_01_01_00:
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.Trabalhador?.Endereco?.Brasil?.Bairro ?? value;
                        default:
                            break;
                    }
                    break;
                // The postal code comes back as stored, with no formatting or digit check.
                case FieldsEmployee.TRABALHADOR_BRASIL_CEP:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V_S_01_01_00:
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.Trabalhador?.Endereco?.Brasil?.Cep ?? value;
                        default:
                            break;
                    }
                    break;
                // This municipality code belongs to the Brazilian address; the one under
                // Nascimento is reached through TRABALHADOR_COD_MUNICIPIO_NASCIMENTO.
                case FieldsEmployee.TRABALHADOR_COD_MUNICIPIO:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V_S_01_01_00:
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.Trabalhador?.Endereco?.Brasil?.CodMunic ?? value;
                        default:
                            break;
                    }
                    break;
                // Mirrors TRABALHADOR_RESIDE_BRASIL for the Exterior part: "1" if present,
                // otherwise "0", and an empty string under V_S_01_01_00 because only the V02
                // versions are listed. Both flags can be "0" at once when the address has neither
                // part.
                case FieldsEmployee.TRABALHADOR_RESIDE_EXTERIOR:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.Trabalhador?.Endereco?.Exterior != null ? "1" : "0";
                        default:
                            break;
                    }
                    break;
                // The foreign address fields down to TRABALHADOR_CODIGO_POSTAL_EXTERIOR walk
                // Trabalhador.Endereco.Exterior under all six versions, even though the Exterior
                // presence flag above is empty under V_S_01_01_00.
                case FieldsEmployee.TRABALHADOR_LOGRADOURO_EXTERIOR:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V_S_01_01_00:
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.Trabalhador?.Endereco?.Exterior?.DscLograd ?? value;
                        default:
                            break;
                    }
                    break;
                // PaisResid is the country of the foreign address, separate from the birth and
                // nationality countries read from Nascimento.
                case FieldsEmployee.TRABALHADOR_PAIS_EXTERIOR:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V_S_01_01_00:
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.Trabalhador?.Endereco?.Exterior?.PaisResid ?? value;
                        default:
                            break;
                    }
                    break;
                // Exterior.NrLograd is a different element from Brasil.NrLograd, so a worker with
                // both address parts gets each number from its own field.
                case FieldsEmployee.TRABALHADOR_NUMERO_EXTERIOR:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V_S_01_01_00:
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.Trabalhador?.Endereco?.Exterior?.NrLograd ?? value;
                        default:
                            break;
                    }
                    break;
                // The complement is optional; a missing Exterior part and a missing complement
                // both give an empty string.
                case FieldsEmployee.TRABALHADOR_COMPLEMENTO_EXTERIOR:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V_S_01_01_00:
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.Trabalhador?.Endereco?.Exterior?.Complemento ?? value;
                        default:
                            break;
                    }
                    break;
                // Same pattern as the Brazilian neighbourhood, but read from the foreign part of
                // the address.
                case FieldsEmployee.TRABALHADOR_BAIRRO_EXTERIOR:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V_S_01_01_00:
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.Trabalhador?.Endereco?.Exterior?.Bairro ?? value;
                        default:
                            break;
                    }
                    break;
                // NmCid has no Brazilian counterpart in this method, because the Brazilian address
                // is identified by CodMunic instead.
                case FieldsEmployee.TRABALHADOR_CIDADE_EXTERIOR:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V_S_01_01_00:
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.Trabalhador?.Endereco?.Exterior?.NmCid ?? value;
                        default:
                            break;
                    }
                    break;
                // CodPostal is returned as the event stores it, with no formatting.
                case FieldsEmployee.TRABALHADOR_CODIGO_POSTAL_EXTERIOR:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V_S_01_01_00:
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.Trabalhador?.Endereco?.Exterior?.CodPostal ?? value;
                        default:
                            break;
                    }
                    break;
                // The two TrabImig fields are read under all six versions and give an empty string
                // when the worker has no TrabImig block.
                case FieldsEmployee.IMIGRANTE_TEMPO_RESIDENCIA:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V_S_01_01_00:
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.Trabalhador?.TrabImig?.TmpResid ?? value;
                        default:
                            break;
                    }
                    break;
                // CondIng comes back raw from TrabImig, with the same empty fallback as the
                // residence-time field above.
                case FieldsEmployee.IMIGRANTE_CONDICAO_INGRESSO:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V_S_01_01_00:
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.Trabalhador?.TrabImig?.CondIng ?? value;
                        default:
                            break;
                    }
                    break;
                // A presence flag for InfoDeficiencia, listed under all six versions, unlike the
                // two address flags. A null event or worker gives "0" as well.
                case FieldsEmployee.TRABALHADOR_DEFICIENTE:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V_S_01_01_00:
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.Trabalhador?.InfoDeficiencia != null ? "1" : "0";
                        default:
                            break;
                    }
                    break;
                // The deficiency sub-fields down to TRABALHADOR_DEF_OBSERVACAO return
                // InfoDeficiencia's own stored values under all six versions. When the block is
                // absent they give an empty string while TRABALHADOR_DEFICIENTE gives "0".
                case FieldsEmployee.TRABALHADOR_DEF_FISICA:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V_S_01_01_00:
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.Trabalhador?.InfoDeficiencia?.DefFisica ?? value;
                        default:
                            break;
                    }
                    break;
                // Read from InfoDeficiencia like the other deficiency items, each as its own raw
                // value.
                case FieldsEmployee.TRABALHADOR_DEF_VISUAL:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V_S_01_01_00:
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.Trabalhador?.InfoDeficiencia?.DefVisual ?? value;
                        default:
                            break;
                    }
                    break;
                // The same rules apply: all six versions, and empty when InfoDeficiencia is
                // missing.
                case FieldsEmployee.TRABALHADOR_DEF_AUDITIVA:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V_S_01_01_00:
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.Trabalhador?.InfoDeficiencia?.DefAuditiva ?? value;
                        default:
                            break;
                    }
                    break;
                // DefMental follows the same pattern as the other deficiency items.
                case FieldsEmployee.TRABALHADOR_DEF_MENTAL:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V_S_01_01_00:
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.Trabalhador?.InfoDeficiencia?.DefMental ?? value;
                        default:
                            break;
                    }
                    break;
                // DefIntelectual is returned as stored, with the same fallback as the rest of the
                // block.
                case FieldsEmployee.TRABALHADOR_DEF_INTELECTUAL:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V_S_01_01_00:
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.Trabalhador?.InfoDeficiencia?.DefIntelectual ?? value;
                        default:
                            break;
                    }
                    break;
                // ReabReadap sits in the same block, so it is empty whenever InfoDeficiencia is
                // absent.
                case FieldsEmployee.TRABALHADOR_REABILITADO:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V_S_01_01_00:
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.Trabalhador?.InfoDeficiencia?.ReabReadap ?? value;
                        default:
                            break;
                    }
                    break;
                // InfoCota is returned as stored and isn't converted to the "1"/"0" form the
                // presence flags use.
                case FieldsEmployee.TRABALHADOR_PREENCHE_COTA:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V_S_01_01_00:
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.Trabalhador?.InfoDeficiencia?.InfoCota ?? value;
                        default:
                            break;
                    }
                    break;
                // The free-text observation comes back unchanged, which can be an empty string.
                case FieldsEmployee.TRABALHADOR_DEF_OBSERVACAO:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V_S_01_01_00:
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.Trabalhador?.InfoDeficiencia?.Observacao ?? value;
                        default:
                            break;
                    }
                    break;
                // The first dependant field: indexador[0] picks which entry of
                // Trabalhador.Dependente is read. Callers step through dependants by changing that
                // index and calling again once per field.
                case FieldsEmployee.DEPENDENTE_TIPO:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V_S_01_01_00:
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            // If aux or Trabalhador is null, the whole chain, indexer included,
                            // short-circuits to null and the empty fallback applies. There is no
                            // ?. before the indexer, so a null Dependente, a null or empty
                            // indexador, or an index outside the collection throws here. A null
                            // element at that index gives an empty string.
                            return aux?.Trabalhador?.Dependente[indexador[0]]?.TpDep ?? value;
                        default:
                            break;
                    }
                    break;
                // The TrabEstrangeiro fields down to TRABALHADOR_ESTRANGEIRO_FILHOS list only the
                // V02 versions, so under V_S_01_01_00 they always give an empty string.
                case FieldsEmployee.TRABALHADOR_ESTRANGEIRO_DATA_CHEGADA:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.Trabalhador?.TrabEstrangeiro?.DtChegada ?? value;
                        default:
                            break;
                    }
                    break;
                // ClassTrabEstrang is returned as its stored code, with no translation.
                case FieldsEmployee.TRABALHADOR_ESTRANGEIRO_CLASS_TRAB_ESTRANGEIRO:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.Trabalhador?.TrabEstrangeiro?.ClassTrabEstrang ?? value;
                        default:
                            break;
                    }
                    break;
                // CasadoBr is returned as stored, not turned into "1"/"0", so its format is
                // whatever the event carries.
                case FieldsEmployee.TRABALHADOR_ESTRANGEIRO_CASADO_BR:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.Trabalhador?.TrabEstrangeiro?.CasadoBr ?? value;
                        default:
                            break;
                    }
                    break;
                // FilhosBr follows CasadoBr: raw text, V02 versions only.
                case FieldsEmployee.TRABALHADOR_ESTRANGEIRO_FILHOS:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.Trabalhador?.TrabEstrangeiro?.FilhosBr ?? value;
                        default:
                            break;
                    }
                    break;
                // The three RNE fields read Trabalhador.Documentos.Rne under the V02 versions
                // only; a missing Documentos or Rne block makes each one empty.
                case FieldsEmployee.DOCUMENTOS_RNE_DT_EXPED:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.Trabalhador?.Documentos?.Rne?.DtExped ?? value;
                        default:
                            break;
                    }
                    break;
                // The RNE number is returned as stored, with no formatting.
                case FieldsEmployee.DOCUMENTOS_RNE_NR:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.Trabalhador?.Documentos?.Rne?.NrRne ?? value;
                        default:
                            break;
                    }
                    break;
                // Unlike the RG issuer, the RNE issuing body is returned whole; no state is split
                // out of it.
                case FieldsEmployee.DOCUMENTOS_RNE_ORGAO_EMISSOR:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.Trabalhador?.Documentos?.Rne?.OrgaoEmissor ?? value;
                        default:
                            break;
                    }
                    break;
                // DEPENDENTE_NOME and the four dependant fields after it share DEPENDENTE_TIPO's
                // indexing rule. indexador[0] must be a valid position in a non-null Dependente
                // whenever the worker is present; otherwise the lookup throws instead of giving an
                // empty string.
                case FieldsEmployee.DEPENDENTE_NOME:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V_S_01_01_00:
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.Trabalhador?.Dependente[indexador[0]]?.NmDep ?? value;
                        default:
                            break;
                    }
                    break;
                // Same indexer rule as above; the date text is returned as stored for the chosen
                // dependant.
                case FieldsEmployee.DEPENDENTE_DATA_NASCIMENTO:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V_S_01_01_00:
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.Trabalhador?.Dependente[indexador[0]]?.DtNascto ?? value;
                        default:
                            break;
                    }
                    break;
                // The dependant's CPF, selected by indexador[0]; an entry without CpfDep gives an
                // empty string.
                case FieldsEmployee.DEPENDENTE_CPF:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V_S_01_01_00:
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.Trabalhador?.Dependente[indexador[0]]?.CpfDep ?? value;
                        default:
                            break;
                    }
                    break;
                // DepIRRF is returned raw for the selected dependant and isn't normalised to
                // "1"/"0".
                case FieldsEmployee.DEPENDENTE_IRRF:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V_S_01_01_00:
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.Trabalhador?.Dependente[indexador[0]]?.DepIRRF ?? value;
                        default:
                            break;
                    }
                    break;
                // DepSF is handled like DepIRRF: raw value, same indexer rule.
                case FieldsEmployee.DEPENDENTE_SF:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V_S_01_01_00:
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.Trabalhador?.Dependente[indexador[0]]?.DepSF ?? value;
                        default:
                            break;
                    }
                    break;
                // The last dependant field; IncTrab is returned as stored for the dependant at
                // indexador[0].
                case FieldsEmployee.DEPENDENTE_INCAPACIDADE:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V_S_01_01_00:
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.Trabalhador?.Dependente[indexador[0]]?.IncTrab ?? value;
                        default:
                            break;
                    }
                    break;
                // The stored FonePrinc, or an empty string when it or any parent is missing, goes
                // to Utils.GetPhone. The helper therefore never receives null, and its result is
                // returned directly with no "?? value" after it. Only the V02 versions are listed.
                case FieldsEmployee.TRABALHADOR_TELEFONE_PRINC:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return Utils.GetPhone((aux?.Trabalhador?.Contato?.FonePrinc ?? string.Empty));
                        default:
                            break;
                    }
                    break;
                // The same raw FonePrinc goes to Utils.GetDDD, so the DDD and the phone fields are
                // both worked out from one stored string by the two helpers.
                case FieldsEmployee.TRABALHADOR_DDD_TELEFONE_PRINC:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return Utils.GetDDD((aux?.Trabalhador?.Contato?.FonePrinc ?? string.Empty));
                        default:
                            break;
                    }
                    break;
                // The alternative phone goes through the same path as the main one, with
                // FoneAlternat as the source string.
                case FieldsEmployee.TRABALHADOR_TELEFONE_ALTERNATIVO:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return Utils.GetPhone((aux?.Trabalhador?.Contato?.FoneAlternat ?? string.Empty));
                        default:
                            break;
                    }
                    break;
                // Pairs with the field above: Utils.GetDDD takes the same FoneAlternat text, with
                // an empty string when it is absent.
                case FieldsEmployee.TRABALHADOR_DDD_TELEFONE_ALTERNATIVO:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return Utils.GetDDD((aux?.Trabalhador?.Contato?.FoneAlternat ?? string.Empty));
                        default:
                            break;
                    }
                    break;
                // The main email is listed under all six versions, while the secondary email
                // further down lists only the V02 versions.
                case FieldsEmployee.TRABALHADOR_EMAIL_PRINC:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V_S_01_01_00:
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.Trabalhador?.Contato?.EmailPrinc ?? value;
                        default:
                            break;
                    }
                    break;
                // The contract-level fields read InfoTsvInicio, a sibling of Trabalhador in the
                // event. A missing InfoTsvInicio makes each of them empty, even when the worker
                // block is present.
                case FieldsEmployee.VINCULO_MATRICULA_ESOCIAL:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V_S_01_01_00:
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.InfoTsvInicio?.Matricula ?? value;
                        default:
                            break;
                    }
                    break;
                // CodCateg is returned as its stored code; no category lookup happens here.
                case FieldsEmployee.VINCULO_CONTRATO_COD_CATEGORIA:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V_S_01_01_00:
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.InfoTsvInicio?.CodCateg ?? value;
                        default:
                            break;
                    }
                    break;
                // DtInicio is passed through as text, with no date parsing or reformatting.
                case FieldsEmployee.CONTRATO_DATA_INICIO:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V_S_01_01_00:
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.InfoTsvInicio?.DtInicio ?? value;
                        default:
                            break;
                    }
                    break;
                // The cargo and função fields walk InfoTsvInicio.InfoComplementares.CargoFuncao,
                // so a null at any of those three levels gives an empty string.
                case FieldsEmployee.CARGO_NOME:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V_S_01_01_00:
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.InfoTsvInicio?.InfoComplementares?.CargoFuncao?.NmCargo ?? value;
                        default:
                            break;
                    }
                    break;
                // The cargo CBO is read under all six versions, while the cargo code just below
                // lists only the V02 versions.
                case FieldsEmployee.CARGO_CBO:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V_S_01_01_00:
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.InfoTsvInicio?.InfoComplementares?.CargoFuncao?.CBOCargo ?? value;
                        default:
                            break;
                    }
                    break;
                // CodCargo lists only the V02 versions, so under V_S_01_01_00 it is empty even
                // when the name and CBO above are returned.
                case FieldsEmployee.CARGO_CODIGO:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.InfoTsvInicio?.InfoComplementares?.CargoFuncao?.CodCargo ?? value;
                        default:
                            break;
                    }
                    break;
                // NmFuncao comes from the same CargoFuncao object as the cargo fields and uses the
                // same six versions.
                case FieldsEmployee.FUNCAO_NOME:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V_S_01_01_00:
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.InfoTsvInicio?.InfoComplementares?.CargoFuncao?.NmFuncao ?? value;
                        default:
                            break;
                    }
                    break;
                // CBOFuncao follows the cargo CBO pattern: all six versions, raw value.
                case FieldsEmployee.FUNCAO_CBO:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V_S_01_01_00:
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.InfoTsvInicio?.InfoComplementares?.CargoFuncao?.CBOFuncao ?? value;
                        default:
                            break;
                    }
                    break;
                // As with CodCargo, the função code lists only the V02 versions.
                case FieldsEmployee.FUNCAO_CODIGO:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.InfoTsvInicio?.InfoComplementares?.CargoFuncao?.CodFuncao ?? value;
                        default:
                            break;
                    }
                    break;
                // The three remuneration fields read InfoComplementares.Remuneracao under all six
                // versions. The fixed salary amount is returned as text, so any decimal separator
                // is whatever the event holds.
                case FieldsEmployee.REMUNERACAO_VAL_SALARIO_FIXO:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V_S_01_01_00:
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.InfoTsvInicio?.InfoComplementares?.Remuneracao?.VrSalFx ?? value;
                        default:
                            break;
                    }
                    break;
                // UndSalFixo is returned as its stored code and isn't converted to a description.
                case FieldsEmployee.REMUNERACAO_UN_SALARIO_FIXO:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V_S_01_01_00:
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.InfoTsvInicio?.InfoComplementares?.Remuneracao?.UndSalFixo ?? value;
                        default:
                            break;
                    }
                    break;
                // DscSalVar is free text, returned unchanged or empty.
                case FieldsEmployee.REMUNERACAO_DESC_SALARIO_VARIAVEL:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V_S_01_01_00:
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.InfoTsvInicio?.InfoComplementares?.Remuneracao?.DscSalVar ?? value;
                        default:
                            break;
                    }
                    break;
                // Returns the stored DtOpcFGTS text itself, not a "1"/"0" flag, so an absent Fgts
                // block or a missing date both give an empty string.
                case FieldsEmployee.VINCULO_OPTANTE_FGTS:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V_S_01_01_00:
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.InfoTsvInicio?.InfoComplementares?.Fgts?.DtOpcFGTS ?? value;
                        default:
                            break;
                    }
                    break;
                // NrProcTrab sits directly under InfoTsvInicio, not under InfoComplementares, so
                // it can be present even when the complementary block is absent.
                case FieldsEmployee.NUMERO_PROCESSO_TRABALHISTA:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V_S_01_01_00:
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.InfoTsvInicio?.NrProcTrab ?? value;
                        default:
                            break;
                    }
                    break;
                // The internship fields walk InfoComplementares.InfoEstagiario. A null at any
                // level, including a worker with no internship block, gives an empty string.
                case FieldsEmployee.ESTAGIARIO_NATUREZA:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V_S_01_01_00:
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.InfoTsvInicio?.InfoComplementares?.InfoEstagiario?.NatEstagio ?? value;
                        default:
                            break;
                    }
                    break;
                // NivEstagio is returned as stored, with the same six versions as the nature
                // field.
                case FieldsEmployee.ESTAGIARIO_NIVEL_ESTAGIO:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V_S_01_01_00:
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.InfoTsvInicio?.InfoComplementares?.InfoEstagiario?.NivEstagio ?? value;
                        default:
                            break;
                    }
                    break;
                // AreaAtuacao is free text from InfoEstagiario, returned unchanged.
                case FieldsEmployee.ESTAGIARIO_AREA_ATUACAO:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V_S_01_01_00:
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.InfoTsvInicio?.InfoComplementares?.InfoEstagiario?.AreaAtuacao ?? value;
                        default:
                            break;
                    }
                    break;
                // NrApol is returned raw under all six versions.
                case FieldsEmployee.ESTAGIARIO_APOLICE:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V_S_01_01_00:
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.InfoTsvInicio?.InfoComplementares?.InfoEstagiario?.NrApol ?? value;
                        default:
                            break;
                    }
                    break;
                // Unlike the other internship fields around it, VlrBolsa lists only the V02
                // versions, so under V_S_01_01_00 it is empty.
                case FieldsEmployee.ESTAGIARIO_VALOR_BOLSA:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.InfoTsvInicio?.InfoComplementares?.InfoEstagiario?.VlrBolsa ?? value;
                        default:
                            break;
                    }
                    break;
                // DtPrevTerm comes back as its stored text, with no date parsing.
                case FieldsEmployee.ESTAGIARIO_DATA_PREV_TERMINO:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V_S_01_01_00:
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.InfoTsvInicio?.InfoComplementares?.InfoEstagiario?.DtPrevTerm ?? value;
                        default:
                            break;
                    }
                    break;
                // The teaching institution fields read InfoEstagiario.InstEnsino.
                // EXISTE_INSTITUICAO_ENSINO below reports whether that object exists, so a caller
                // can tell an absent institution from one with an empty CNPJ.
                case FieldsEmployee.INSTITUICAO_ENSINO_CNPJ:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V_S_01_01_00:
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.InfoTsvInicio?.InfoComplementares?.InfoEstagiario?.InstEnsino?.CnpjInstEnsino ?? value;
                        default:
                            break;
                    }
                    break;
                // A presence flag: "1" when InstEnsino exists, otherwise "0", including when the
                // event, InfoTsvInicio, InfoComplementares or InfoEstagiario is null. It is listed
                // under all six versions.
                case FieldsEmployee.EXISTE_INSTITUICAO_ENSINO:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V_S_01_01_00:
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.InfoTsvInicio?.InfoComplementares?.InfoEstagiario?.InstEnsino != null ? "1" : "0";
                        default:
                            break;
                    }
                    break;
                // NmRazao here belongs to InstEnsino; the integration agent has its own NmRazao
                // below.
                case FieldsEmployee.INSTITUICAO_ENSINO_NOME:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V_S_01_01_00:
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.InfoTsvInicio?.InfoComplementares?.InfoEstagiario?.InstEnsino?.NmRazao ?? value;
                        default:
                            break;
                    }
                    break;
                // The integration agent CNPJ is read under all six versions, but most other agent
                // fields below list only the V02 versions.
                case FieldsEmployee.AGENTE_INTEGRACAO_CNPJ:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V_S_01_01_00:
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.InfoTsvInicio?.InfoComplementares?.InfoEstagiario?.AgeIntegracao?.CnpjAgntInteg ?? value;
                        default:
                            break;
                    }
                    break;
                // A presence flag for AgeIntegracao, listed under all six versions. Under
                // V_S_01_01_00 it can say "1" while the agent's name and address fields still come
                // back empty, because those list only the V02 versions.
                case FieldsEmployee.EXISTE_AGENTE_INTEGRACAO:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V_S_01_01_00:
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.InfoTsvInicio?.InfoComplementares?.InfoEstagiario?.AgeIntegracao != null ? "1" : "0";
                        default:
                            break;
                    }
                    break;
                // The agent fields down to AGENTE_INTEGRACAO_UF read AgeIntegracao under the V02
                // versions only.
                case FieldsEmployee.AGENTE_INTEGRACAO_RAZAO_SOCIAL:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.InfoTsvInicio?.InfoComplementares?.InfoEstagiario?.AgeIntegracao?.NmRazao ?? value;
                        default:
                            break;
                    }
                    break;
                // The agent CEP is returned as stored; an absent agent gives an empty string.
                case FieldsEmployee.AGENTE_INTEGRACAO_CEP:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.InfoTsvInicio?.InfoComplementares?.InfoEstagiario?.AgeIntegracao?.Cep ?? value;
                        default:
                            break;
                    }
                    break;
                // The agent's street, read only under the V02 versions.
                case FieldsEmployee.AGENTE_INTEGRACAO_DESC_LOGRADOURO:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.InfoTsvInicio?.InfoComplementares?.InfoEstagiario?.AgeIntegracao?.DscLograd ?? value;
                        default:
                            break;
                    }
                    break;
                // The agent's street number, returned as text.
                case FieldsEmployee.AGENTE_INTEGRACAO_NUMERO_LOGRADOURO:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.InfoTsvInicio?.InfoComplementares?.InfoEstagiario?.AgeIntegracao?.NrLograd ?? value;
                        default:
                            break;
                    }
                    break;
                // The agent's neighbourhood follows the same version list as the other agent
                // address fields.
                case FieldsEmployee.AGENTE_INTEGRACAO_BAIRRO:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.InfoTsvInicio?.InfoComplementares?.InfoEstagiario?.AgeIntegracao?.Bairro ?? value;
                        default:
                            break;
                    }
                    break;
                // The agent's municipality code, returned raw.
                case FieldsEmployee.AGENTE_INTEGRACAO_COD_MUNICIPIO:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.InfoTsvInicio?.InfoComplementares?.InfoEstagiario?.AgeIntegracao?.CodMunic ?? value;
                        default:
                            break;
                    }
                    break;
                // The last agent field; Uf is returned as stored.
                case FieldsEmployee.AGENTE_INTEGRACAO_UF:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.InfoTsvInicio?.InfoComplementares?.InfoEstagiario?.AgeIntegracao?.Uf ?? value;
                        default:
                            break;
                    }
                    break;
                // The supervisor CPF is listed under all six versions, while the supervisor name
                // below lists only the V02 versions.
                case FieldsEmployee.SUPERVISOR_ESTAGIO_CPF:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V_S_01_01_00:
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.InfoTsvInicio?.InfoComplementares?.InfoEstagiario?.SupervisorEstagio?.CpfSupervisor ?? value;
                        default:
                            break;
                    }
                    break;
                // NmSuperv is read only under the V02 versions, so under V_S_01_01_00 a present
                // supervisor yields a CPF but an empty name.
                case FieldsEmployee.SUPERVISOR_ESTAGIO_NOME:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.InfoTsvInicio?.InfoComplementares?.InfoEstagiario?.SupervisorEstagio?.NmSuperv ?? value;
                        default:
                            break;
                    }
                    break;
                // A presence flag for SupervisorEstagio under all six versions; a null anywhere
                // above it also gives "0".
                case FieldsEmployee.EXISTE_SUPERVISOR_ESTAGIO:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V_S_01_01_00:
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.InfoTsvInicio?.InfoComplementares?.InfoEstagiario?.SupervisorEstagio != null ? "1" : "0";
                        default:
                            break;
                    }
                    break;
                // The institution address fields down to INSTITUICAO_ENSINO_UF read InstEnsino
                // under all six versions, unlike the agent address fields, which list only the V02
                // versions.
                case FieldsEmployee.INSTITUICAO_ENSINO_LOGRADOURO:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V_S_01_01_00:
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.InfoTsvInicio?.InfoComplementares?.InfoEstagiario?.InstEnsino?.DscLograd ?? value;
                        default:
                            break;
                    }
                    break;
                // The institution's street number, returned as text.
                case FieldsEmployee.INSTITUICAO_ENSINO_LOGRADOURO_NUMERO:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V_S_01_01_00:
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.InfoTsvInicio?.InfoComplementares?.InfoEstagiario?.InstEnsino?.NrLograd ?? value;
                        default:
                            break;
                    }
                    break;
                // Read from InstEnsino with the same fallback as the other institution fields.
                case FieldsEmployee.INSTITUICAO_ENSINO_BAIRRO:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V_S_01_01_00:
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.InfoTsvInicio?.InfoComplementares?.InfoEstagiario?.InstEnsino?.Bairro ?? value;
                        default:
                            break;
                    }
                    break;
                // The institution CEP is returned as stored.
                case FieldsEmployee.INSTITUICAO_ENSINO_CEP:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V_S_01_01_00:
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.InfoTsvInicio?.InfoComplementares?.InfoEstagiario?.InstEnsino?.Cep ?? value;
                        default:
                            break;
                    }
                    break;
                // The institution's municipality is read from CodMunic, a code, not a name.
                case FieldsEmployee.INSTITUICAO_ENSINO_MUNICIPIO:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V_S_01_01_00:
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.InfoTsvInicio?.InfoComplementares?.InfoEstagiario?.InstEnsino?.CodMunic ?? value;
                        default:
                            break;
                    }
                    break;
                // The institution UF is taken whole, with no slicing, unlike the RG state below.
                case FieldsEmployee.INSTITUICAO_ENSINO_UF:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V_S_01_01_00:
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.InfoTsvInicio?.InfoComplementares?.InfoEstagiario?.InstEnsino?.Uf ?? value;
                        default:
                            break;
                    }
                    break;
                // The CTPS fields read Trabalhador.Documentos.Ctps under the V02 versions only; a
                // missing Documentos or Ctps makes each one empty.
                case FieldsEmployee.DOCUMENTOS_CTPS_NR:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.Trabalhador?.Documentos?.Ctps?.NrCtps ?? value;
                        default:
                            break;
                    }
                    break;
                // SerieCtps is returned raw; an absent series gives an empty string.
                case FieldsEmployee.DOCUMENTOS_CTPS_SERIE:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.Trabalhador?.Documentos?.Ctps?.SerieCtps ?? value;
                        default:
                            break;
                    }
                    break;
                // UfCtps is its own element, so no slicing is needed, unlike the RG state.
                case FieldsEmployee.DOCUMENTOS_CTPS_UF:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.Trabalhador?.Documentos?.Ctps?.UfCtps ?? value;
                        default:
                            break;
                    }
                    break;
                // The CNH fields down to DOCUMENTOS_CNH_NR_REG read Documentos.Cnh under the V02
                // versions only.
                case FieldsEmployee.DOCUMENTOS_CNH_CAT:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.Trabalhador?.Documentos?.Cnh?.CategoriaCnh ?? value;
                        default:
                            break;
                    }
                    break;
                // The CNH issue date is returned as stored text.
                case FieldsEmployee.DOCUMENTOS_CNH_DT_EXPED:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.Trabalhador?.Documentos?.Cnh?.DtExped ?? value;
                        default:
                            break;
                    }
                    break;
                // DtPriHab is returned raw, with the same empty fallback.
                case FieldsEmployee.DOCUMENTOS_CNH_DT_PRI_HAB:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.Trabalhador?.Documentos?.Cnh?.DtPriHab ?? value;
                        default:
                            break;
                    }
                    break;
                // DtValid is passed through without parsing.
                case FieldsEmployee.DOCUMENTOS_CNH_DT_VALID:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.Trabalhador?.Documentos?.Cnh?.DtValid ?? value;
                        default:
                            break;
                    }
                    break;
                // NrRegCnh is returned as stored.
                case FieldsEmployee.DOCUMENTOS_CNH_NR_REG:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.Trabalhador?.Documentos?.Cnh?.NrRegCnh ?? value;
                        default:
                            break;
                    }
                    break;
                // The RG fields read Documentos.Rg under the V02 versions only.
                case FieldsEmployee.DOCUMENTOS_RG_DT_EXPED:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.Trabalhador?.Documentos?.Rg?.DtExped ?? value;
                        default:
                            break;
                    }
                    break;
                // NrRg is returned raw.
                case FieldsEmployee.DOCUMENTOS_RG_NR:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.Trabalhador?.Documentos?.Rg?.NrRg ?? value;
                        default:
                            break;
                    }
                    break;
                // The issuing body is returned whole here; the state field below derives its value
                // from this same text.
                case FieldsEmployee.DOCUMENTOS_RG_ORGAO_EMISSOR:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.Trabalhador?.Documentos?.Rg?.OrgaoEmissor ?? value;
                        default:
                            break;
                    }
                    break;
                // The RG has no separate state element here, so the state is taken as the last two
                // characters of OrgaoEmissor. Example: "SSP-SP" has length 6, Substring(4) gives
                // "SP". A one-character value is returned unchanged, and a null one gives an empty
                // string.
                case FieldsEmployee.DOCUMENTOS_RG_UF_EMISSOR:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            // This overwrites value, so the ?? fallbacks below can't rely on it;
                            // the final "?? String.Empty" supplies the empty string instead.
                            value = aux?.Trabalhador?.Documentos?.Rg?.OrgaoEmissor;
                            // A null value makes value?.Length null, and null > 1 is false, so the
                            // slice is skipped; a length of 0 or 1 also skips it.
                            if (value?.Length > 1)
                            {
                                // Inside this branch value is known to be non-null with at least
                                // two characters, so Substring(Length - 2) can't go out of range.
                                value = value?.Substring(value.Length - 2) ?? String.Empty;
                            }
                            return value ?? String.Empty;
                        default:
                            break;
                    }
                    break;
                // The RIC fields read Documentos.Ric under the V02 versions only.
                case FieldsEmployee.DOCUMENTOS_RIC_DT_EXPED:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.Trabalhador?.Documentos?.Ric?.DtExped ?? value;
                        default:
                            break;
                    }
                    break;
                // NrRic is returned as stored.
                case FieldsEmployee.DOCUMENTOS_RIC_NR:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.Trabalhador?.Documentos?.Ric?.NrRic ?? value;
                        default:
                            break;
                    }
                    break;
                // The RIC issuer is returned whole, with no state slicing, unlike the RG.
                case FieldsEmployee.DOCUMENTOS_RIC_ORGAO_EMISSOR:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.Trabalhador?.Documentos?.Ric?.OrgaoEmissor ?? value;
                        default:
                            break;
                    }
                    break;
                // The parents' names come from Nascimento but list only the V02 versions, unlike
                // the birth date and countries, which include V_S_01_01_00.
                case FieldsEmployee.TRABALHADOR_NOME_PAI:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.Trabalhador?.Nascimento?.NmPai ?? value;
                        default:
                            break;
                    }
                    break;
                // NmMae follows NmPai: V02 versions only, empty when absent.
                case FieldsEmployee.TRABALHADOR_NOME_MAE:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.Trabalhador?.Nascimento?.NmMae ?? value;
                        default:
                            break;
                    }
                    break;
                // The OC fields read Documentos.Oc under the V02 versions only.
                case FieldsEmployee.DOCUMENTOS_OC_DT_EXPED:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.Trabalhador?.Documentos?.Oc?.DtExped ?? value;
                        default:
                            break;
                    }
                    break;
                // DtValid from Oc, returned as text.
                case FieldsEmployee.DOCUMENTOS_OC_DT_VALID:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.Trabalhador?.Documentos?.Oc?.DtValid ?? value;
                        default:
                            break;
                    }
                    break;
                // NrOc is returned as stored.
                case FieldsEmployee.DOCUMENTOS_OC_NR:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.Trabalhador?.Documentos?.Oc?.NrOc ?? value;
                        default:
                            break;
                    }
                    break;
                // The employer fields read IdeEmpregador, a sibling of Trabalhador and
                // InfoTsvInicio, under all six versions.
                case FieldsEmployee.SERVICO_TIPO_INSCRICAO:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V_S_01_01_00:
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.IdeEmpregador?.TpInsc ?? value;
                        default:
                            break;
                    }
                    break;
                // NrInsc is returned raw; together with TpInsc above it gives the employer's
                // registration as the event stores it.
                case FieldsEmployee.SERVICO_TRABALHO_INSCRICAO:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V_S_01_01_00:
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.IdeEmpregador?.NrInsc ?? value;
                        default:
                            break;
                    }
                    break;
                // EmailAlternat lists only the V02 versions, while the main email lists all six.
                case FieldsEmployee.TRABALHADOR_EMAIL_SECUNDARIO:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.Trabalhador?.Contato?.EmailAlternat ?? value;
                        default:
                            break;
                    }
                    break;
                // NatAtividade sits directly on InfoTsvInicio and is read under all six versions.
                case FieldsEmployee.NATUREZA_ATIVIDADE:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V_S_01_01_00:
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            return aux?.InfoTsvInicio?.NatAtividade ?? value;
                        default:
                            break;
                    }
                    break;
            }
            // Reached by every break: a field with no case here, or a handled field under an
            // unlisted version. In both situations the result is an empty string, never null.
            return string.Empty;
        }
    }
}
