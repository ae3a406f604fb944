/*
 * Looks up one field of the EvtAltContratual node from the parsed document returned by GetEsocial
 * and returns it as a string. The caller picks the field with a FieldsEmployee value. Each case
 * follows a null-conditional chain through the entity tree and falls back to the empty string when
 * any node on that chain is missing. For some fields the path depends on EventoEsocial.Versao. The
 * V02_* layouts keep that data directly under AltContratual, while V_S_01_01_00 and any unlisted
 * version read it under AltContratual.Vinculo, and a few older-layout fields try both places in
 * turn.
 */
using BririNix.eSocial.Import.Enums;
using BririNix.eSocial.Import.Xml.Entities;

namespace BririNix.eSocial.Import.Xml
{
    internal partial class EventoEsocialService
    {
        /// <summary>
        /// Returns the value of the requested field, or the empty string when the event, any node
        /// on the path or the field itself is absent, so the result is never null. Only
        /// TREINAMENTO_CAPACITACAO_COD reads indexador, and only its first element. Field values
        /// with no case below also give the empty string.
        /// </summary>
        internal string GetFieldContratual(FieldsEmployee fieldAltContratual, int[] indexador)
        {
            // This empty string is the fallback for every case. It is also what the code-lookup
            // cases compare against to decide whether to try a second location.
            string valueReturn = string.Empty;
            // The event node is fetched once per call. It may be null, in which case every
            // null-conditional chain below ends at valueReturn, except the flag and month cases,
            // which produce "0" and "00".
            EvtAltContratual esocial = GetEsocial().EvtAltContratual;

            switch (fieldAltContratual)
            {
                case FieldsEmployee.TRABALHADOR_CPF:
                    // Every listed version leaves this switch without returning, so the CPF comes
                    // from IdeVinculo for all versions. IdeVinculo is a sibling of AltContratual,
                    // so it is found even when AltContratual is missing.
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                        case VersaoEsocial.V_S_01_01_00:
                            break;
                    }

                    return esocial?.IdeVinculo?.CpfTrab ?? valueReturn;
                case FieldsEmployee.VINCULO_MATRICULA_ESOCIAL:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                        case VersaoEsocial.V_S_01_01_00:
                            break;
                    }

                    // The registration number also comes from IdeVinculo, so it does not depend on
                    // AltContratual being present.
                    return esocial?.IdeVinculo?.Matricula ?? valueReturn;
                case FieldsEmployee.EVENTO_DATA_ALTERACAO:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                        case VersaoEsocial.V_S_01_01_00:
                            break;
                    }

                    // The change date is returned as the raw text stored in the entity, with no
                    // date parsing or reformatting.
                    return esocial?.AltContratual?.DtAlteracao ?? valueReturn;
                case FieldsEmployee.EVENTO_DATA_EFEITO:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                        case VersaoEsocial.V_S_01_01_00:
                        default:
                            break;
                    }

                    // The effective date is passed through unparsed, like the change date above,
                    // and comes from the same AltContratual node for every version.
                    return esocial?.AltContratual?.DtEf ?? valueReturn;
                case FieldsEmployee.EVENTO_DESCRICAO_ALTERACAO:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                        case VersaoEsocial.V_S_01_01_00:
                        default:
                            break;
                    }

                    return esocial?.AltContratual?.DscAlt ?? valueReturn;
                case FieldsEmployee.VINCULO_TIPO_REGIME_PREVIDENCIARIO:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                        case VersaoEsocial.V_S_01_01_00:
                        default:
                            break;
                    }

                    // The social security regime type is read under Vinculo whatever the version,
                    // unlike the sindicate CNPJ below, which moves between layouts.
                    return esocial?.AltContratual?.Vinculo?.TpRegPrev ?? valueReturn;
                case FieldsEmployee.JORNADA_TIPO_REGIME_TRABALHO:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                        case VersaoEsocial.V_S_01_01_00:
                        default:
                            break;
                    }

                    // TpRegJor exists only under InfoCeletista. A document whose InfoRegimeTrab
                    // has no InfoCeletista child gives the empty string here.
                    return esocial?.AltContratual?.Vinculo?.InfoRegimeTrab?.InfoCeletista?.TpRegJor ?? valueReturn;

                case FieldsEmployee.VINCULO_MES_DATABASE:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                        case VersaoEsocial.V_S_01_01_00:
                        default:
                            break;
                    }

                    // A missing DtBase is replaced by "0" before parsing, and text that does not
                    // parse as an integer leaves retConvert at 0. For example, a missing value or
                    // "ab" both end as 0.
                    int.TryParse(esocial?.AltContratual?.Vinculo?.InfoRegimeTrab?.InfoCeletista?.DtBase ?? "0", out int retConvert);
                    // The "00" format pads to two digits. A DtBase of "3" becomes "03", "11" stays
                    // "11", 0 becomes "00", and a three-digit value such as 123 is kept whole as
                    // "123".
                    return retConvert.ToString("00") ?? valueReturn;
                case FieldsEmployee.SINDICATO_CNPJ:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            // Older layouts read the sindicate CNPJ from InfoRegimeTrab directly
                            // under AltContratual, with no fallback to the Vinculo path.
                            return esocial?.AltContratual?.InfoRegimeTrab?.InfoCeletista?.CnpjSindCategProf ?? valueReturn;
                        case VersaoEsocial.V_S_01_01_00:
                        default:
                            // V_S_01_01_00 and unknown versions read the same field one level
                            // deeper, under Vinculo.
                            return esocial?.AltContratual?.Vinculo?.InfoRegimeTrab?.InfoCeletista?.CnpjSindCategProf ?? valueReturn;
                    }

                case FieldsEmployee.TRAB_TEMP_JUSTIFICATIVA_PRORROGACAO:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                        case VersaoEsocial.V_S_01_01_00:
                        default:
                            break;
                    }

                    // The extension justification sits under TrabTemporario inside InfoCeletista,
                    // so it is empty when either node is missing.
                    return esocial?.AltContratual?.Vinculo?.InfoRegimeTrab?.InfoCeletista?.TrabTemporario?.JustProrr ?? valueReturn;
                case FieldsEmployee.CARGO_NOME:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                        case VersaoEsocial.V_S_01_01_00:
                        default:
                            break;
                    }

                    // The job title name is read under Vinculo for every version. This differs
                    // from CARGO_CODIGO, which also checks AltContratual.InfoContrato in older
                    // layouts.
                    return esocial?.AltContratual?.Vinculo?.InfoContrato?.NmCargo ?? valueReturn;
                case FieldsEmployee.CARGO_CBO:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                        case VersaoEsocial.V_S_01_01_00:
                        default:
                            break;
                    }

                    // The job title CBO uses the same Vinculo path for all versions.
                    return esocial?.AltContratual?.Vinculo?.InfoContrato?.CBOCargo ?? valueReturn;
                case FieldsEmployee.CARGO_CODIGO:
                    {
                        switch (EventoEsocial.Versao)
                        {
                            case VersaoEsocial.V02_03_00:
                            case VersaoEsocial.V02_04_00:
                            case VersaoEsocial.V02_04_01:
                            case VersaoEsocial.V02_04_02:
                            case VersaoEsocial.V02_05_00:
                                // For older layouts the job title code is looked up first under
                                // Vinculo.InfoContrato. This is the reverse of the function cases
                                // below, which try AltContratual.InfoContrato first.
                                string codCargo = esocial?.AltContratual?.Vinculo?.InfoContrato?.CodCargo ?? valueReturn;
                                // The fallback runs on an empty result. A present but empty
                                // CodCargo element is therefore treated the same as a missing one,
                                // and the second location is tried.
                                if (codCargo == string.Empty)
                                {
                                    codCargo = esocial?.AltContratual?.InfoContrato?.CodCargo ?? valueReturn;
                                }
                                return codCargo;
                            // V_S_01_01_00 and unknown versions leave the switch without a value,
                            // so this case returns valueReturn from the line after the block.
                            case VersaoEsocial.V_S_01_01_00:
                            default:
                                break;
                        }
                    }
                    return valueReturn;
                case FieldsEmployee.FUNCAO_NOME:
                    {
                        switch (EventoEsocial.Versao)
                        {
                            case VersaoEsocial.V02_03_00:
                            case VersaoEsocial.V02_04_00:
                            case VersaoEsocial.V02_04_01:
                            case VersaoEsocial.V02_04_02:
                            case VersaoEsocial.V02_05_00:
                                // Function fields in older layouts are tried under
                                // AltContratual.InfoContrato first and under Vinculo.InfoContrato
                                // second. If the first location gives an empty string, the second
                                // one's value, possibly also empty, is returned.
                                string nmFuncao = esocial?.AltContratual?.InfoContrato?.NmFuncao ?? valueReturn;
                                if (nmFuncao == string.Empty)
                                {
                                    nmFuncao = esocial?.AltContratual?.Vinculo?.InfoContrato?.NmFuncao ?? valueReturn;
                                }
                                return nmFuncao;
                            case VersaoEsocial.V_S_01_01_00:
                            default:
                                // Newer and unknown versions check only the Vinculo location for
                                // the function name.
                                return esocial?.AltContratual?.Vinculo?.InfoContrato?.NmFuncao ?? valueReturn;
                        }
                    }
                case FieldsEmployee.FUNCAO_CBO:
                    {
                        switch (EventoEsocial.Versao)
                        {
                            case VersaoEsocial.V02_03_00:
                            case VersaoEsocial.V02_04_00:
                            case VersaoEsocial.V02_04_01:
                            case VersaoEsocial.V02_04_02:
                            case VersaoEsocial.V02_05_00:
                                // Uses the same two-step lookup as the function name:
                                // AltContratual.InfoContrato first, then Vinculo when the first
                                // gives an empty string.
                                string cbo = esocial?.AltContratual?.InfoContrato?.CBOFuncao ?? valueReturn;
                                if (cbo == string.Empty)
                                {
                                    cbo = esocial?.AltContratual?.Vinculo?.InfoContrato?.CBOFuncao ?? valueReturn;
                                }
                                return cbo;
                            case VersaoEsocial.V_S_01_01_00:
                            default:
                                // For V_S_01_01_00 and unlisted versions only the Vinculo path is
                                // read.
                                return esocial?.AltContratual?.Vinculo?.InfoContrato?.CBOFuncao ?? valueReturn;
                        }

                    }
                case FieldsEmployee.FUNCAO_CODIGO:
                    {
                        switch (EventoEsocial.Versao)
                        {
                            case VersaoEsocial.V02_03_00:
                            case VersaoEsocial.V02_04_00:
                            case VersaoEsocial.V02_04_01:
                            case VersaoEsocial.V02_04_02:
                            case VersaoEsocial.V02_05_00:
                                // The function code follows the same order as the other function
                                // fields: the AltContratual.InfoContrato node first, then Vinculo.
                                string codCargo = esocial?.AltContratual?.InfoContrato?.CodFuncao ?? valueReturn;
                                if (codCargo == string.Empty)
                                {
                                    codCargo = esocial?.AltContratual?.Vinculo?.InfoContrato?.CodFuncao ?? valueReturn;
                                }
                                return codCargo;
                            case VersaoEsocial.V_S_01_01_00:
                            default:
                                // As with the job title code, newer and unknown versions break out
                                // here and the case returns the empty string below.
                                break;
                        }
                    }
                    return valueReturn;
                case FieldsEmployee.VINCULO_CONTRATO_COD_CATEGORIA:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                        case VersaoEsocial.V_S_01_01_00:
                        default:
                            break;
                    }

                    // The category code is read under Vinculo.InfoContrato for all versions.
                    return esocial?.AltContratual?.Vinculo?.InfoContrato?.CodCateg ?? valueReturn;
                case FieldsEmployee.REMUNERACAO_VAL_SALARIO_FIXO:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            // In older layouts the fixed salary value is read only from
                            // AltContratual.InfoContrato. Unlike the salary unit below, it has no
                            // fallback to Vinculo.
                            return esocial?.AltContratual?.InfoContrato?.Remuneracao?.VrSalFx ?? valueReturn;
                        case VersaoEsocial.V_S_01_01_00:
                        default:
                            return esocial?.AltContratual?.Vinculo?.InfoContrato?.Remuneracao?.VrSalFx ?? valueReturn;
                    }
                case FieldsEmployee.REMUNERACAO_UN_SALARIO_FIXO:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            // The ?? chain returns the first non-null of the two locations. A
                            // present but empty UndSalFixo in the first node is returned as is and
                            // does not trigger the Vinculo lookup, unlike the empty-string checks
                            // used for the codes.
                            return esocial?.AltContratual?.InfoContrato?.Remuneracao?.UndSalFixo ?? esocial?.AltContratual?.Vinculo?.InfoContrato?.Remuneracao?.UndSalFixo ?? valueReturn;
                        case VersaoEsocial.V_S_01_01_00:
                        default:
                            break;
                    }

                    // For older versions UndSalFixo is read from the same node as VrSalFx first,
                    // then under Vinculo. Newer and unknown versions read it under Vinculo.
                    return esocial?.AltContratual?.Vinculo?.InfoContrato?.Remuneracao?.UndSalFixo ?? valueReturn;
                case FieldsEmployee.REMUNERACAO_DESC_SALARIO_VARIAVEL:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                        case VersaoEsocial.V_S_01_01_00:
                        default:
                            break;
                    }

                    // The variable salary description has one path, under Vinculo, for every
                    // version.
                    return esocial?.AltContratual?.Vinculo?.InfoContrato?.Remuneracao?.DscSalVar ?? valueReturn;
                case FieldsEmployee.DURACAO_DATA_TERMINO:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            // Older layouts keep the contract duration under
                            // AltContratual.InfoContrato. The end date is returned as raw text.
                            return esocial?.AltContratual?.InfoContrato?.Duracao?.DtTerm ?? valueReturn;
                        case VersaoEsocial.V_S_01_01_00:
                        default:
                            // Newer and unknown versions read the duration block under
                            // Vinculo.InfoContrato.
                            return esocial?.AltContratual?.Vinculo?.InfoContrato?.Duracao?.DtTerm ?? valueReturn;
                    }
                case FieldsEmployee.DURACAO_TIPO_CONTRATO:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            // The contract type follows the same split by version as the end date.
                            return esocial?.AltContratual?.InfoContrato?.Duracao?.TpContr ?? valueReturn;
                        case VersaoEsocial.V_S_01_01_00:
                        default:
                            // For V_S_01_01_00 and unlisted versions the contract type is read
                            // from Vinculo.InfoContrato.Duracao.
                            return esocial?.AltContratual?.Vinculo?.InfoContrato?.Duracao?.TpContr ?? valueReturn;
                    }
                case FieldsEmployee.DURACAO_CLAUSULA_ASSECURATORIA:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                        case VersaoEsocial.V_S_01_01_00:
                            break;
                    }

                    // Unlike the other duration fields, ClauAssec is read under Vinculo for every
                    // version, including the older layouts.
                    return esocial?.AltContratual?.Vinculo?.InfoContrato?.Duracao?.ClauAssec ?? valueReturn;
                case FieldsEmployee.DURACAO_OBJETO_DETERMINANTE_CONTRATACAO:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                        case VersaoEsocial.V_S_01_01_00:
                        default:
                            break;
                    }

                    // The determining object is also read only under Vinculo, whatever the
                    // version.
                    return esocial?.AltContratual?.Vinculo?.InfoContrato?.Duracao?.ObjDet ?? valueReturn;
                case FieldsEmployee.SERVICO_TRABALHO_INSCRICAO:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            // The older layout keeps the workplace under
                            // AltContratual.InfoContrato, and newer versions read it under
                            // Vinculo. The inscription type further below reads this same node
                            // first for older documents.
                            return esocial?.AltContratual?.InfoContrato?.LocalTrabalho?.LocalTrabGeral?.NrInsc ?? valueReturn;
   
                        case VersaoEsocial.V_S_01_01_00:
                        default:
                            // Newer and unknown versions read the workplace inscription under
                            // Vinculo.InfoContrato.
                            return esocial?.AltContratual?.Vinculo?.InfoContrato?.LocalTrabalho?.LocalTrabGeral?.NrInsc ?? valueReturn;
                    }
                case FieldsEmployee.JORNADA_QUANTIDADE_HORAS_SEMANAIS:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            // Weekly hours come from HorContratual under
                            // AltContratual.InfoContrato in older layouts, and the value is
                            // returned as text, not converted to a number.
                            return esocial?.AltContratual?.InfoContrato?.HorContratual?.QtdHrsSem ?? valueReturn;
                        case VersaoEsocial.V_S_01_01_00:
                        default:
                            // For V_S_01_01_00 and unlisted versions the weekly hours are read
                            // under Vinculo.
                            return esocial?.AltContratual?.Vinculo?.InfoContrato?.HorContratual?.QtdHrsSem ?? valueReturn;
                    }

                case FieldsEmployee.JORNADA_TIPO:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            // The working-hours type follows the same older/newer path split as
                            // the weekly hours.
                            return esocial?.AltContratual?.InfoContrato?.HorContratual?.TpJornada ?? valueReturn;
                        case VersaoEsocial.V_S_01_01_00:
                        default:
                            // Newer and unknown versions read TpJornada under
                            // Vinculo.InfoContrato.HorContratual.
                            return esocial?.AltContratual?.Vinculo?.InfoContrato?.HorContratual?.TpJornada ?? valueReturn;
                    }
                case FieldsEmployee.JORNADA_DESCRICAO:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                        case VersaoEsocial.V_S_01_01_00:
                        default:
                            break;
                    }

                    // The working-hours description has a single path under Vinculo for all
                    // versions, unlike the other HorContratual fields.
                    return esocial?.AltContratual?.Vinculo?.InfoContrato?.HorContratual?.DscJorn ?? valueReturn;
                case FieldsEmployee.TREINAMENTO_CAPACITACAO_COD:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                        case VersaoEsocial.V_S_01_01_00:
                        default:
                            break;
                    }

                    // indexador[0] picks the TreiCap entry. When TreiCap is null the index is not
                    // evaluated and the result is empty. When TreiCap exists, indexador must be
                    // non-null with at least one element, and that element must be a valid
                    // position in the collection, or the access throws. A null entry at that
                    // position gives the empty string.
                    return esocial?.AltContratual?.Vinculo?.InfoContrato?.TreiCap?[indexador[0]]?.CodTreiCap ?? valueReturn;
                case FieldsEmployee.ALVARA_JUDICIAL_NUMERO_PROCESSO:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                        case VersaoEsocial.V_S_01_01_00:
                        default:
                            break;
                    }

                    // The court authorization process number is read under Vinculo.InfoContrato
                    // for every version.
                    return esocial?.AltContratual?.Vinculo?.InfoContrato?.AlvaraJudicial?.NrProcJud ?? valueReturn;
                case FieldsEmployee.ALVARA_JUDICIAL_POSSUI:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                        case VersaoEsocial.V_S_01_01_00:
                        default:
                            break;
                    }

                    // The flag reflects only whether the AlvaraJudicial node exists, not its
                    // contents. A missing event, AltContratual, Vinculo or InfoContrato also gives
                    // "0".
                    return esocial?.AltContratual?.Vinculo?.InfoContrato?.AlvaraJudicial == null ? "0" : "1";

                case FieldsEmployee.VINCULO_NATUREZA_ATIVIDADE:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                        case VersaoEsocial.V_S_01_01_00:
                        default:
                            break;
                    }

                    // The activity nature is read under InfoCeletista, so it is empty when that
                    // node is absent.
                    return esocial?.AltContratual?.Vinculo?.InfoRegimeTrab?.InfoCeletista?.NatAtividade ?? valueReturn;
                case FieldsEmployee.CARGO_ACUMULAVEL:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                        case VersaoEsocial.V_S_01_01_00:
                        default:
                            break;
                    }

                    // AcumCargo is read from Vinculo.InfoContrato for every version and returned
                    // as stored.
                    return esocial?.AltContratual?.Vinculo?.InfoContrato?.AcumCargo ?? valueReturn;
                case FieldsEmployee.SERVICO_TIPO_INSCRICAO:
                    switch (EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V02_03_00:
                        case VersaoEsocial.V02_04_00:
                        case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
                            // For older layouts the inscription type is read from
                            // AltContratual.InfoContrato first and from Vinculo second, using ??
                            // so that only a null value moves on to the next location.
                            return esocial?.AltContratual?.InfoContrato?.LocalTrabalho?.LocalTrabGeral?.TpInsc ?? esocial?.AltContratual?.Vinculo?.InfoContrato?.LocalTrabalho?.LocalTrabGeral?.TpInsc ?? valueReturn;
                        case VersaoEsocial.V_S_01_01_00:
                        default:
                            break;
                    }

                    // Newer and unknown versions break out of the switch and read the inscription
                    // type only under Vinculo.
                    return esocial?.AltContratual?.Vinculo?.InfoContrato?.LocalTrabalho?.LocalTrabGeral?.TpInsc ?? valueReturn;

            }
            // Reached only for FieldsEmployee values that have no case in this method.
            return valueReturn;
        }
    }
}
