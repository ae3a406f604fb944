/*
 * Reads single values out of the contract-change object that GetEsocial() exposes as
 * EvtTSVAltContr and returns each as a string. The caller picks the value with a FieldsEmployee
 * key, and the event's Versao decides whether that key is answered at all. Every lookup walks a
 * chain of nested nodes with null-conditional access and falls back to an empty string, so a
 * missing node never throws. Presence checks return "1" or "0" instead of a value. The method
 * shares state with the rest of the partial class only through GetEsocial() and
 * this.EventoEsocial.Versao, and it changes neither.
 */
using Newtonsoft.Json;
using BririNix.eSocial.Import.Enums;
using BririNix.eSocial.Import.Xml.Entities;

namespace BririNix.eSocial.Import.Xml
{
    internal partial class EventoEsocialService
    {
        #region Evento contratual
        /// <summary>
        /// Retornas propriedades do evento S-2306 - Trabalhador Sem Vínculo - Alteração Contratual
        /// </summary>
        internal string GetFieldTSVContratual(FieldsEmployee fieldEmployee, int[] indexador)
        {
            // Shared fallback for every branch: a missing node, a null leaf, a version that does
            // not carry the field, or a key with no case all produce this empty string, so callers
            // cannot tell "absent" from "not applicable" by the result alone.
            var dadosRetorno = string.Empty;

            // The event node is fetched once and reused by every branch below; each later chain
            // starts with ?. so a null event yields the empty fallback rather than an exception.
            var eventoContratual = GetEsocial().EvtTSVAltContr;

            // The outer switch picks the node to read; inside each case a second switch on Versao
            // decides whether that node is read for the current layout or the empty fallback is
            // returned.
            switch (fieldEmployee)
            {
                // The change date sits directly under InfoTSVAlteracao, one level above the
                // InfoComplementares block that most other keys read.
                case FieldsEmployee.EVENTO_DATA_ALTERACAO:
                    // The nine listed versions and the fall-through below run the same expression,
                    // so this key gives the same answer for every Versao value, including ones not
                    // named here.
                    switch (this.EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V2_4_02:
                        case VersaoEsocial.V2_4_03:
                        case VersaoEsocial.V2_5_00:
                        case VersaoEsocial.V2_5_01:
                        case VersaoEsocial.V2_5_02:
                        case VersaoEsocial.V2_6_2:
                        case VersaoEsocial.V2_6_5:
                        case VersaoEsocial.V3_0_9:
                        case VersaoEsocial.V3_1_1:
                            // Null-coalescing covers both a null node anywhere in the chain and a
                            // null DtAlteracao, in each case returning the empty string.
                            return eventoContratual?.InfoTSVAlteracao?.DtAlteracao ?? dadosRetorno;
                    }

                    // Reached for any Versao outside the nine listed; identical to the branch
                    // above, so moving a version in or out of the list changes nothing for this
                    // key.
                    return eventoContratual?.InfoTSVAlteracao?.DtAlteracao ?? dadosRetorno;
                #region Cargo
                // Job title and the other position keys read InfoComplementares.CargoFuncao; if
                // that block is absent every position key returns the empty string.
                case FieldsEmployee.CARGO_NOME:
                    switch (this.EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V2_4_02:
                        case VersaoEsocial.V2_4_03:
                        case VersaoEsocial.V2_5_00:
                        case VersaoEsocial.V2_5_01:
                        case VersaoEsocial.V2_5_02:
                        case VersaoEsocial.V2_6_2:
                        case VersaoEsocial.V2_6_5:
                        case VersaoEsocial.V3_0_9:
                        case VersaoEsocial.V3_1_1:
                            // Example: with InfoComplementares present but CargoFuncao null, the
                            // chain stops at CargoFuncao, yields null, and the ?? turns it into
                            // "".
                            return eventoContratual?.InfoTSVAlteracao?.InfoComplementares?.CargoFuncao?.NmCargo ?? dadosRetorno;
                    }

                    return eventoContratual?.InfoTSVAlteracao?.InfoComplementares?.CargoFuncao?.NmCargo ?? dadosRetorno;
                // The CBO code of the position follows the same path as its name and is answered
                // for every version.
                case FieldsEmployee.CARGO_CBO:
                    switch (this.EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V2_4_02:
                        case VersaoEsocial.V2_4_03:
                        case VersaoEsocial.V2_5_00:
                        case VersaoEsocial.V2_5_01:
                        case VersaoEsocial.V2_5_02:
                        case VersaoEsocial.V2_6_2:
                        case VersaoEsocial.V2_6_5:
                        case VersaoEsocial.V3_0_9:
                        case VersaoEsocial.V3_1_1:
                            return eventoContratual?.InfoTSVAlteracao?.InfoComplementares?.CargoFuncao?.CBOCargo ?? dadosRetorno;
                    }

                    return eventoContratual?.InfoTSVAlteracao?.InfoComplementares?.CargoFuncao?.CBOCargo ?? dadosRetorno;
                // Unlike the name and CBO keys, the position code is read only for the seven 2.x
                // versions; V3_0_9 and V3_1_1 are not listed.
                case FieldsEmployee.CARGO_CODIGO:
                    switch (this.EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V2_4_02:
                        case VersaoEsocial.V2_4_03:
                        case VersaoEsocial.V2_5_00:
                        case VersaoEsocial.V2_5_01:
                        case VersaoEsocial.V2_5_02:
                        case VersaoEsocial.V2_6_2:
                        case VersaoEsocial.V2_6_5:
                            // Returned for V2_4_02 up to V2_6_5 only; a populated CodCargo is
                            // still returned as text exactly as stored.
                            return eventoContratual?.InfoTSVAlteracao?.InfoComplementares?.CargoFuncao?.CodCargo ?? dadosRetorno;
                    }

                    // Example: Versao V3_1_1 with CodCargo set still ends here and returns "",
                    // because no case above matched; adding a version to the list is what makes
                    // the code readable again.
                    return dadosRetorno;
                #endregion
                #region Função
                // Function keys mirror the position keys: name and CBO are read for every version,
                // the code only under the 2.x layouts.
                case FieldsEmployee.FUNCAO_NOME:
                    switch (this.EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V2_4_02:
                        case VersaoEsocial.V2_4_03:
                        case VersaoEsocial.V2_5_00:
                        case VersaoEsocial.V2_5_01:
                        case VersaoEsocial.V2_5_02:
                        case VersaoEsocial.V2_6_2:
                        case VersaoEsocial.V2_6_5:
                        case VersaoEsocial.V3_0_9:
                        case VersaoEsocial.V3_1_1:
                            return eventoContratual?.InfoTSVAlteracao?.InfoComplementares?.CargoFuncao?.NmFuncao ?? dadosRetorno;
                    }

                    return eventoContratual?.InfoTSVAlteracao?.InfoComplementares?.CargoFuncao?.NmFuncao ?? dadosRetorno;
                // Same CargoFuncao node as the function name, so both come back empty together
                // when that node is missing.
                case FieldsEmployee.FUNCAO_CBO:
                    switch (this.EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V2_4_02:
                        case VersaoEsocial.V2_4_03:
                        case VersaoEsocial.V2_5_00:
                        case VersaoEsocial.V2_5_01:
                        case VersaoEsocial.V2_5_02:
                        case VersaoEsocial.V2_6_2:
                        case VersaoEsocial.V2_6_5:
                        case VersaoEsocial.V3_0_9:
                        case VersaoEsocial.V3_1_1:
                            return eventoContratual?.InfoTSVAlteracao?.InfoComplementares?.CargoFuncao?.CBOFuncao ?? dadosRetorno;
                    }

                    return eventoContratual?.InfoTSVAlteracao?.InfoComplementares?.CargoFuncao?.CBOFuncao ?? dadosRetorno;
                // Like CARGO_CODIGO, the function code has no branch for V3_0_9 or V3_1_1.
                case FieldsEmployee.FUNCAO_CODIGO:
                    switch (this.EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V2_4_02:
                        case VersaoEsocial.V2_4_03:
                        case VersaoEsocial.V2_5_00:
                        case VersaoEsocial.V2_5_01:
                        case VersaoEsocial.V2_5_02:
                        case VersaoEsocial.V2_6_2:
                        case VersaoEsocial.V2_6_5:
                            return eventoContratual?.InfoTSVAlteracao?.InfoComplementares?.CargoFuncao?.CodFuncao ?? dadosRetorno;
                    }

                    // Every version not among the seven 2.x entries, the 3.x ones included, gets
                    // the empty fallback here regardless of what CodFuncao holds.
                    return dadosRetorno;
                #endregion
                #region Remuneração
                // Remuneration keys read InfoComplementares.Remuneracao; the salary value is
                // returned as the stored text, with no number parsing or formatting.
                case FieldsEmployee.REMUNERACAO_VAL_SALARIO_FIXO:
                    switch (this.EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V2_4_02:
                        case VersaoEsocial.V2_4_03:
                        case VersaoEsocial.V2_5_00:
                        case VersaoEsocial.V2_5_01:
                        case VersaoEsocial.V2_5_02:
                        case VersaoEsocial.V2_6_2:
                        case VersaoEsocial.V2_6_5:
                        case VersaoEsocial.V3_0_9:
                        case VersaoEsocial.V3_1_1:
                            return eventoContratual?.InfoTSVAlteracao?.InfoComplementares?.Remuneracao?.VrSalFx ?? dadosRetorno;
                    }

                    return eventoContratual?.InfoTSVAlteracao?.InfoComplementares?.Remuneracao?.VrSalFx ?? dadosRetorno;
                // The variable-salary description shares the Remuneracao node with the fixed
                // value, so a missing Remuneracao makes both keys return "".
                case FieldsEmployee.REMUNERACAO_DESC_SALARIO_VARIAVEL:
                    switch (this.EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V2_4_02:
                        case VersaoEsocial.V2_4_03:
                        case VersaoEsocial.V2_5_00:
                        case VersaoEsocial.V2_5_01:
                        case VersaoEsocial.V2_5_02:
                        case VersaoEsocial.V2_6_2:
                        case VersaoEsocial.V2_6_5:
                        case VersaoEsocial.V3_0_9:
                        case VersaoEsocial.V3_1_1:
                            return eventoContratual?.InfoTSVAlteracao?.InfoComplementares?.Remuneracao?.DscSalVar ?? dadosRetorno;
                    }

                    return eventoContratual?.InfoTSVAlteracao?.InfoComplementares?.Remuneracao?.DscSalVar ?? dadosRetorno;
                #endregion
                #region Informações do estagiário
                // Intern keys read InfoComplementares.InfoEstagiario; all of them, and the school,
                // agent and supervisor keys below, depend on that node being present.
                case FieldsEmployee.ESTAGIARIO_NATUREZA:
                    switch (this.EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V2_4_02:
                        case VersaoEsocial.V2_4_03:
                        case VersaoEsocial.V2_5_00:
                        case VersaoEsocial.V2_5_01:
                        case VersaoEsocial.V2_5_02:
                        case VersaoEsocial.V2_6_2:
                        case VersaoEsocial.V2_6_5:
                        case VersaoEsocial.V3_0_9:
                        case VersaoEsocial.V3_1_1:
                            return eventoContratual?.InfoTSVAlteracao?.InfoComplementares?.InfoEstagiario?.NatEstagio ?? dadosRetorno;
                    }

                    return eventoContratual?.InfoTSVAlteracao?.InfoComplementares?.InfoEstagiario?.NatEstagio ?? dadosRetorno;
                // Read the same way for every version; a null InfoEstagiario or NivEstagio gives
                // "".
                case FieldsEmployee.ESTAGIARIO_NIVEL_ESTAGIO:
                    switch (this.EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V2_4_02:
                        case VersaoEsocial.V2_4_03:
                        case VersaoEsocial.V2_5_00:
                        case VersaoEsocial.V2_5_01:
                        case VersaoEsocial.V2_5_02:
                        case VersaoEsocial.V2_6_2:
                        case VersaoEsocial.V2_6_5:
                        case VersaoEsocial.V3_0_9:
                        case VersaoEsocial.V3_1_1:
                            return eventoContratual?.InfoTSVAlteracao?.InfoComplementares?.InfoEstagiario?.NivEstagio ?? dadosRetorno;
                    }

                    return eventoContratual?.InfoTSVAlteracao?.InfoComplementares?.InfoEstagiario?.NivEstagio ?? dadosRetorno;
                // Follows the InfoEstagiario path like the other intern keys and is answered for
                // every version.
                case FieldsEmployee.ESTAGIARIO_AREA_ATUACAO:
                    switch (this.EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V2_4_02:
                        case VersaoEsocial.V2_4_03:
                        case VersaoEsocial.V2_5_00:
                        case VersaoEsocial.V2_5_01:
                        case VersaoEsocial.V2_5_02:
                        case VersaoEsocial.V2_6_2:
                        case VersaoEsocial.V2_6_5:
                        case VersaoEsocial.V3_0_9:
                        case VersaoEsocial.V3_1_1:
                            return eventoContratual?.InfoTSVAlteracao?.InfoComplementares?.InfoEstagiario?.AreaAtuacao ?? dadosRetorno;
                    }

                    return eventoContratual?.InfoTSVAlteracao?.InfoComplementares?.InfoEstagiario?.AreaAtuacao ?? dadosRetorno;
                // Policy number of the internship, read from InfoEstagiario for every version with
                // the empty fallback.
                case FieldsEmployee.ESTAGIARIO_APOLICE:
                    switch (this.EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V2_4_02:
                        case VersaoEsocial.V2_4_03:
                        case VersaoEsocial.V2_5_00:
                        case VersaoEsocial.V2_5_01:
                        case VersaoEsocial.V2_5_02:
                        case VersaoEsocial.V2_6_2:
                        case VersaoEsocial.V2_6_5:
                        case VersaoEsocial.V3_0_9:
                        case VersaoEsocial.V3_1_1:
                            return eventoContratual?.InfoTSVAlteracao?.InfoComplementares?.InfoEstagiario?.NrApol ?? dadosRetorno;
                    }

                    return eventoContratual?.InfoTSVAlteracao?.InfoComplementares?.InfoEstagiario?.NrApol ?? dadosRetorno;
                // The expected end date is returned as the raw stored string; no date parsing
                // happens here, so any format check belongs to the caller.
                case FieldsEmployee.ESTAGIARIO_DATA_PREV_TERMINO:
                    switch (this.EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V2_4_02:
                        case VersaoEsocial.V2_4_03:
                        case VersaoEsocial.V2_5_00:
                        case VersaoEsocial.V2_5_01:
                        case VersaoEsocial.V2_5_02:
                        case VersaoEsocial.V2_6_2:
                        case VersaoEsocial.V2_6_5:
                        case VersaoEsocial.V3_0_9:
                        case VersaoEsocial.V3_1_1:
                            return eventoContratual?.InfoTSVAlteracao?.InfoComplementares?.InfoEstagiario?.DtPrevTerm ?? dadosRetorno;
                    }

                    return eventoContratual?.InfoTSVAlteracao?.InfoComplementares?.InfoEstagiario?.DtPrevTerm ?? dadosRetorno;
                    // Grant value, read for every version; identical expressions in both branches
                    // make the version list here purely informational.
                    case FieldsEmployee.ESTAGIARIO_VALOR_BOLSA:
                        switch (this.EventoEsocial.Versao)
                        {
                            case VersaoEsocial.V2_4_02:
                            case VersaoEsocial.V2_4_03:
                            case VersaoEsocial.V2_5_00:
                            case VersaoEsocial.V2_5_01:
                            case VersaoEsocial.V2_5_02:
                            case VersaoEsocial.V2_6_2:
                            case VersaoEsocial.V2_6_5:
                            case VersaoEsocial.V3_0_9:
                            case VersaoEsocial.V3_1_1:
                                return eventoContratual?.InfoTSVAlteracao?.InfoComplementares?.InfoEstagiario?.VlrBolsa ?? dadosRetorno;
                        }

                        return eventoContratual?.InfoTSVAlteracao?.InfoComplementares?.InfoEstagiario?.VlrBolsa ?? dadosRetorno;
                #endregion
                #region Instituição de ensino
                // School keys read InfoEstagiario.InstEnsino, one level deeper; a null InstEnsino
                // empties all of them while EXISTE_INSTITUICAO_ENSINO reports "0".
                case FieldsEmployee.INSTITUICAO_ENSINO_CNPJ:
                    switch (this.EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V2_4_02:
                        case VersaoEsocial.V2_4_03:
                        case VersaoEsocial.V2_5_00:
                        case VersaoEsocial.V2_5_01:
                        case VersaoEsocial.V2_5_02:
                        case VersaoEsocial.V2_6_2:
                        case VersaoEsocial.V2_6_5:
                        case VersaoEsocial.V3_0_9:
                        case VersaoEsocial.V3_1_1:
                            return eventoContratual?.InfoTSVAlteracao?.InfoComplementares?.InfoEstagiario?.InstEnsino?.CnpjInstEnsino ?? dadosRetorno;
                    }

                    return eventoContratual?.InfoTSVAlteracao?.InfoComplementares?.InfoEstagiario?.InstEnsino?.CnpjInstEnsino ?? dadosRetorno;
                // Presence flag rather than a value: it tells callers whether the empty school
                // fields mean "no school block" or just "blank fields".
                case FieldsEmployee.EXISTE_INSTITUICAO_ENSINO:
                    switch (this.EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V2_4_02:
                        case VersaoEsocial.V2_4_03:
                        case VersaoEsocial.V2_5_00:
                        case VersaoEsocial.V2_5_01:
                        case VersaoEsocial.V2_5_02:
                        case VersaoEsocial.V2_6_2:
                        case VersaoEsocial.V2_6_5:
                        case VersaoEsocial.V3_0_9:
                        case VersaoEsocial.V3_1_1:
                            // Only the node's existence is tested, so an InstEnsino object whose
                            // fields are all null still yields "1"; a null anywhere above it
                            // yields "0", since the ?. chain evaluates to null.
                            return eventoContratual?.InfoTSVAlteracao?.InfoComplementares?.InfoEstagiario?.InstEnsino != null ? "1" : "0";
                    }

                    return eventoContratual?.InfoTSVAlteracao?.InfoComplementares?.InfoEstagiario?.InstEnsino != null ? "1" : "0";
                // School name, read for every version; the school keys keep their full version
                // list, unlike the integration-agent address keys further down.
                case FieldsEmployee.INSTITUICAO_ENSINO_NOME:
                    switch (this.EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V2_4_02:
                        case VersaoEsocial.V2_4_03:
                        case VersaoEsocial.V2_5_00:
                        case VersaoEsocial.V2_5_01:
                        case VersaoEsocial.V2_5_02:
                        case VersaoEsocial.V2_6_2:
                        case VersaoEsocial.V2_6_5:
                        case VersaoEsocial.V3_0_9:
                        case VersaoEsocial.V3_1_1:
                            return eventoContratual?.InfoTSVAlteracao?.InfoComplementares?.InfoEstagiario?.InstEnsino?.NmRazao ?? dadosRetorno;
                    }

                    return eventoContratual?.InfoTSVAlteracao?.InfoComplementares?.InfoEstagiario?.InstEnsino?.NmRazao ?? dadosRetorno;
                #endregion
                #region Agente de integração
                // Agent keys read InfoEstagiario.AgeIntegracao; only the CNPJ and the presence
                // flag are answered for the 3.x versions.
                case FieldsEmployee.AGENTE_INTEGRACAO_CNPJ:
                    switch (this.EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V2_4_02:
                        case VersaoEsocial.V2_4_03:
                        case VersaoEsocial.V2_5_00:
                        case VersaoEsocial.V2_5_01:
                        case VersaoEsocial.V2_5_02:
                        case VersaoEsocial.V2_6_2:
                        case VersaoEsocial.V2_6_5:
                        case VersaoEsocial.V3_0_9:
                        case VersaoEsocial.V3_1_1:
                            return eventoContratual?.InfoTSVAlteracao?.InfoComplementares?.InfoEstagiario?.AgeIntegracao?.CnpjAgntInteg ?? dadosRetorno;
                    }

                    return eventoContratual?.InfoTSVAlteracao?.InfoComplementares?.InfoEstagiario?.AgeIntegracao?.CnpjAgntInteg ?? dadosRetorno;
                // From here through the UF key the agent's name and address are read only for the
                // seven 2.x versions.
                case FieldsEmployee.AGENTE_INTEGRACAO_RAZAO_SOCIAL:
                    switch (this.EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V2_4_02:
                        case VersaoEsocial.V2_4_03:
                        case VersaoEsocial.V2_5_00:
                        case VersaoEsocial.V2_5_01:
                        case VersaoEsocial.V2_5_02:
                        case VersaoEsocial.V2_6_2:
                        case VersaoEsocial.V2_6_5:
                            return eventoContratual?.InfoTSVAlteracao?.InfoComplementares?.InfoEstagiario?.AgeIntegracao?.NmRazao ?? dadosRetorno;
                    }

                    // Example: Versao V3_0_9 with AgeIntegracao.NmRazao populated skips the case
                    // list and returns "", while the CNPJ key above would still return its value.
                    return dadosRetorno;
                // Agent postal code, same 2.x-only rule as the agent name.
                case FieldsEmployee.AGENTE_INTEGRACAO_CEP:
                    switch (this.EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V2_4_02:
                        case VersaoEsocial.V2_4_03:
                        case VersaoEsocial.V2_5_00:
                        case VersaoEsocial.V2_5_01:
                        case VersaoEsocial.V2_5_02:
                        case VersaoEsocial.V2_6_2:
                        case VersaoEsocial.V2_6_5:
                            return eventoContratual?.InfoTSVAlteracao?.InfoComplementares?.InfoEstagiario?.AgeIntegracao?.Cep ?? dadosRetorno;
                    }

                    return dadosRetorno;
                // Street description of the agent; under V3_0_9, V3_1_1 or any unlisted version
                // the result is always "".
                case FieldsEmployee.AGENTE_INTEGRACAO_DESC_LOGRADOURO:
                    switch (this.EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V2_4_02:
                        case VersaoEsocial.V2_4_03:
                        case VersaoEsocial.V2_5_00:
                        case VersaoEsocial.V2_5_01:
                        case VersaoEsocial.V2_5_02:
                        case VersaoEsocial.V2_6_2:
                        case VersaoEsocial.V2_6_5:
                            return eventoContratual?.InfoTSVAlteracao?.InfoComplementares?.InfoEstagiario?.AgeIntegracao?.DscLograd ?? dadosRetorno;
                    }

                    return dadosRetorno;
                // Street number is returned as stored text, 2.x versions only.
                case FieldsEmployee.AGENTE_INTEGRACAO_NUMERO_LOGRADOURO:
                    switch (this.EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V2_4_02:
                        case VersaoEsocial.V2_4_03:
                        case VersaoEsocial.V2_5_00:
                        case VersaoEsocial.V2_5_01:
                        case VersaoEsocial.V2_5_02:
                        case VersaoEsocial.V2_6_2:
                        case VersaoEsocial.V2_6_5:
                            return eventoContratual?.InfoTSVAlteracao?.InfoComplementares?.InfoEstagiario?.AgeIntegracao?.NrLograd ?? dadosRetorno;
                    }

                    return dadosRetorno;
                // District of the agent, 2.x versions only, empty otherwise.
                case FieldsEmployee.AGENTE_INTEGRACAO_BAIRRO:
                    switch (this.EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V2_4_02:
                        case VersaoEsocial.V2_4_03:
                        case VersaoEsocial.V2_5_00:
                        case VersaoEsocial.V2_5_01:
                        case VersaoEsocial.V2_5_02:
                        case VersaoEsocial.V2_6_2:
                        case VersaoEsocial.V2_6_5:
                            return eventoContratual?.InfoTSVAlteracao?.InfoComplementares?.InfoEstagiario?.AgeIntegracao?.Bairro ?? dadosRetorno;
                    }

                    return dadosRetorno;
                // Municipality code is returned as text with no lookup or validation, 2.x versions
                // only.
                case FieldsEmployee.AGENTE_INTEGRACAO_COD_MUNICIPIO:
                    switch (this.EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V2_4_02:
                        case VersaoEsocial.V2_4_03:
                        case VersaoEsocial.V2_5_00:
                        case VersaoEsocial.V2_5_01:
                        case VersaoEsocial.V2_5_02:
                        case VersaoEsocial.V2_6_2:
                        case VersaoEsocial.V2_6_5:
                            return eventoContratual?.InfoTSVAlteracao?.InfoComplementares?.InfoEstagiario?.AgeIntegracao?.CodMunic ?? dadosRetorno;
                    }

                    return dadosRetorno;
                // State of the agent, the last of the 2.x-only address keys.
                case FieldsEmployee.AGENTE_INTEGRACAO_UF:
                    switch (this.EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V2_4_02:
                        case VersaoEsocial.V2_4_03:
                        case VersaoEsocial.V2_5_00:
                        case VersaoEsocial.V2_5_01:
                        case VersaoEsocial.V2_5_02:
                        case VersaoEsocial.V2_6_2:
                        case VersaoEsocial.V2_6_5:
                            return eventoContratual?.InfoTSVAlteracao?.InfoComplementares?.InfoEstagiario?.AgeIntegracao?.Uf ?? dadosRetorno;
                    }

                    return dadosRetorno;

                // Presence flag for the agent block, answered for all versions, so under 3.x a
                // caller can see the agent exists even though its address keys return "".
                case FieldsEmployee.EXISTE_AGENTE_INTEGRACAO:
                    switch (this.EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V2_4_02:
                        case VersaoEsocial.V2_4_03:
                        case VersaoEsocial.V2_5_00:
                        case VersaoEsocial.V2_5_01:
                        case VersaoEsocial.V2_5_02:
                        case VersaoEsocial.V2_6_2:
                        case VersaoEsocial.V2_6_5:
                        case VersaoEsocial.V3_0_9:
                        case VersaoEsocial.V3_1_1:
                            // "1" only when AgeIntegracao is non-null; a null event,
                            // InfoTSVAlteracao, InfoComplementares or InfoEstagiario all give "0".
                            return eventoContratual?.InfoTSVAlteracao?.InfoComplementares?.InfoEstagiario?.AgeIntegracao != null ? "1" : "0";
                    }

                    return eventoContratual?.InfoTSVAlteracao?.InfoComplementares?.InfoEstagiario?.AgeIntegracao != null ? "1" : "0";
                #endregion
                #region Supervisor de estágio
                // Supervisor keys read InfoEstagiario.SupervisorEstagio; the CPF is answered for
                // every version.
                case FieldsEmployee.SUPERVISOR_ESTAGIO_CPF:
                    switch (this.EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V2_4_02:
                        case VersaoEsocial.V2_4_03:
                        case VersaoEsocial.V2_5_00:
                        case VersaoEsocial.V2_5_01:
                        case VersaoEsocial.V2_5_02:
                        case VersaoEsocial.V2_6_2:
                        case VersaoEsocial.V2_6_5:
                        case VersaoEsocial.V3_0_9:
                        case VersaoEsocial.V3_1_1:
                            return eventoContratual?.InfoTSVAlteracao?.InfoComplementares?.InfoEstagiario?.SupervisorEstagio?.CpfSupervisor ?? dadosRetorno;
                    }

                    return eventoContratual?.InfoTSVAlteracao?.InfoComplementares?.InfoEstagiario?.SupervisorEstagio?.CpfSupervisor ?? dadosRetorno;
                // The supervisor name is read only under the seven 2.x layouts.
                case FieldsEmployee.SUPERVISOR_ESTAGIO_NOME:
                    switch (this.EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V2_4_02:
                        case VersaoEsocial.V2_4_03:
                        case VersaoEsocial.V2_5_00:
                        case VersaoEsocial.V2_5_01:
                        case VersaoEsocial.V2_5_02:
                        case VersaoEsocial.V2_6_2:
                        case VersaoEsocial.V2_6_5:
                            return eventoContratual?.InfoTSVAlteracao?.InfoComplementares?.InfoEstagiario?.SupervisorEstagio?.NmSuperv ?? dadosRetorno;
                    }

                    // Versions outside the 2.x list, V3_0_9 and V3_1_1 among them, get "" here
                    // even when NmSuperv is set.
                    return dadosRetorno;
                // Presence flag for the supervisor, answered for every version independently of
                // the name key above.
                case FieldsEmployee.EXISTE_SUPERVISOR_ESTAGIO:
                    switch (this.EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V2_4_02:
                        case VersaoEsocial.V2_4_03:
                        case VersaoEsocial.V2_5_00:
                        case VersaoEsocial.V2_5_01:
                        case VersaoEsocial.V2_5_02:
                        case VersaoEsocial.V2_6_2:
                        case VersaoEsocial.V2_6_5:
                        case VersaoEsocial.V3_0_9:
                        case VersaoEsocial.V3_1_1:
                            return eventoContratual?.InfoTSVAlteracao?.InfoComplementares?.InfoEstagiario?.SupervisorEstagio != null ? "1" : "0";
                    }

                    return eventoContratual?.InfoTSVAlteracao?.InfoComplementares?.InfoEstagiario?.SupervisorEstagio != null ? "1" : "0";
                #endregion
                
                // The school address keys keep the full nine-version list, so they stay readable
                // under 3.x, unlike the matching agent address keys.
                case FieldsEmployee.INSTITUICAO_ENSINO_CEP:
                    switch (this.EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V2_4_02:
                        case VersaoEsocial.V2_4_03:
                        case VersaoEsocial.V2_5_00:
                        case VersaoEsocial.V2_5_01:
                        case VersaoEsocial.V2_5_02:
                        case VersaoEsocial.V2_6_2:
                        case VersaoEsocial.V2_6_5:
                        case VersaoEsocial.V3_0_9:
                        case VersaoEsocial.V3_1_1:
                            return eventoContratual?.InfoTSVAlteracao?.InfoComplementares?.InfoEstagiario?.InstEnsino?.Cep ?? dadosRetorno;
                    }

                    return eventoContratual?.InfoTSVAlteracao?.InfoComplementares?.InfoEstagiario?.InstEnsino?.Cep ?? dadosRetorno;
                // Street description of the school, read from InstEnsino for every version.
                case FieldsEmployee.INSTITUICAO_ENSINO_LOGRADOURO:
                    switch (this.EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V2_4_02:
                        case VersaoEsocial.V2_4_03:
                        case VersaoEsocial.V2_5_00:
                        case VersaoEsocial.V2_5_01:
                        case VersaoEsocial.V2_5_02:
                        case VersaoEsocial.V2_6_2:
                        case VersaoEsocial.V2_6_5:
                        case VersaoEsocial.V3_0_9:
                        case VersaoEsocial.V3_1_1:
                            return eventoContratual?.InfoTSVAlteracao?.InfoComplementares?.InfoEstagiario?.InstEnsino?.DscLograd ?? dadosRetorno;
                    }

                    return eventoContratual?.InfoTSVAlteracao?.InfoComplementares?.InfoEstagiario?.InstEnsino?.DscLograd ?? dadosRetorno;
                // Street number of the school, returned as stored text.
                case FieldsEmployee.INSTITUICAO_ENSINO_LOGRADOURO_NUMERO:
                    switch (this.EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V2_4_02:
                        case VersaoEsocial.V2_4_03:
                        case VersaoEsocial.V2_5_00:
                        case VersaoEsocial.V2_5_01:
                        case VersaoEsocial.V2_5_02:
                        case VersaoEsocial.V2_6_2:
                        case VersaoEsocial.V2_6_5:
                        case VersaoEsocial.V3_0_9:
                        case VersaoEsocial.V3_1_1:
                            return eventoContratual?.InfoTSVAlteracao?.InfoComplementares?.InfoEstagiario?.InstEnsino?.NrLograd ?? dadosRetorno;
                    }

                    return eventoContratual?.InfoTSVAlteracao?.InfoComplementares?.InfoEstagiario?.InstEnsino?.NrLograd ?? dadosRetorno;
                // District of the school; a null InstEnsino gives "" here and "0" from
                // EXISTE_INSTITUICAO_ENSINO.
                case FieldsEmployee.INSTITUICAO_ENSINO_BAIRRO:
                    switch (this.EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V2_4_02:
                        case VersaoEsocial.V2_4_03:
                        case VersaoEsocial.V2_5_00:
                        case VersaoEsocial.V2_5_01:
                        case VersaoEsocial.V2_5_02:
                        case VersaoEsocial.V2_6_2:
                        case VersaoEsocial.V2_6_5:
                        case VersaoEsocial.V3_0_9:
                        case VersaoEsocial.V3_1_1:
                            return eventoContratual?.InfoTSVAlteracao?.InfoComplementares?.InfoEstagiario?.InstEnsino?.Bairro ?? dadosRetorno;
                    }

                    return eventoContratual?.InfoTSVAlteracao?.InfoComplementares?.InfoEstagiario?.InstEnsino?.Bairro ?? dadosRetorno;
                // Municipality code of the school, returned without conversion.
                case FieldsEmployee.INSTITUICAO_ENSINO_MUNICIPIO:
                    switch (this.EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V2_4_02:
                        case VersaoEsocial.V2_4_03:
                        case VersaoEsocial.V2_5_00:
                        case VersaoEsocial.V2_5_01:
                        case VersaoEsocial.V2_5_02:
                        case VersaoEsocial.V2_6_2:
                        case VersaoEsocial.V2_6_5:
                        case VersaoEsocial.V3_0_9:
                        case VersaoEsocial.V3_1_1:
                            return eventoContratual?.InfoTSVAlteracao?.InfoComplementares?.InfoEstagiario?.InstEnsino?.CodMunic ?? dadosRetorno;
                    }

                    return eventoContratual?.InfoTSVAlteracao?.InfoComplementares?.InfoEstagiario?.InstEnsino?.CodMunic ?? dadosRetorno;
                // State of the school, last of the InstEnsino keys.
                case FieldsEmployee.INSTITUICAO_ENSINO_UF:
                    switch (this.EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V2_4_02:
                        case VersaoEsocial.V2_4_03:
                        case VersaoEsocial.V2_5_00:
                        case VersaoEsocial.V2_5_01:
                        case VersaoEsocial.V2_5_02:
                        case VersaoEsocial.V2_6_2:
                        case VersaoEsocial.V2_6_5:
                        case VersaoEsocial.V3_0_9:
                        case VersaoEsocial.V3_1_1:
                            return eventoContratual?.InfoTSVAlteracao?.InfoComplementares?.InfoEstagiario?.InstEnsino?.Uf ?? dadosRetorno;
                    }

                    return eventoContratual?.InfoTSVAlteracao?.InfoComplementares?.InfoEstagiario?.InstEnsino?.Uf ?? dadosRetorno;
                // Activity nature sits directly under InfoTSVAlteracao, so it does not depend on
                // InfoComplementares being present.
                case FieldsEmployee.NATUREZA_ATIVIDADE:
                    switch (this.EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V2_4_02:
                        case VersaoEsocial.V2_4_03:
                        case VersaoEsocial.V2_5_00:
                        case VersaoEsocial.V2_5_01:
                        case VersaoEsocial.V2_5_02:
                        case VersaoEsocial.V2_6_2:
                        case VersaoEsocial.V2_6_5:
                        case VersaoEsocial.V3_0_9:
                        case VersaoEsocial.V3_1_1:
                            return eventoContratual?.InfoTSVAlteracao?.NatAtividade ?? dadosRetorno;
                    }

                    return eventoContratual?.InfoTSVAlteracao?.NatAtividade ?? dadosRetorno;
                // Inscription keys read IdeEmpregador, a sibling of InfoTSVAlteracao, so they can
                // return values even when the whole change block is missing.
                case FieldsEmployee.SERVICO_TIPO_INSCRICAO:
                    switch (this.EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V2_4_02:
                        case VersaoEsocial.V2_4_03:
                        case VersaoEsocial.V2_5_00:
                        case VersaoEsocial.V2_5_01:
                        case VersaoEsocial.V2_5_02:
                        case VersaoEsocial.V2_6_2:
                        case VersaoEsocial.V2_6_5:
                        case VersaoEsocial.V3_0_9:
                        case VersaoEsocial.V3_1_1:
                            return eventoContratual?.IdeEmpregador?.TpInsc ?? dadosRetorno;
                    }

                    return eventoContratual?.IdeEmpregador?.TpInsc ?? dadosRetorno;
                // Inscription number from the same IdeEmpregador node as the type above; both come
                // back empty together when that node is null.
                case FieldsEmployee.SERVICO_TRABALHO_INSCRICAO:
                    switch (this.EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V2_4_02:
                        case VersaoEsocial.V2_4_03:
                        case VersaoEsocial.V2_5_00:
                        case VersaoEsocial.V2_5_01:
                        case VersaoEsocial.V2_5_02:
                        case VersaoEsocial.V2_6_2:
                        case VersaoEsocial.V2_6_5:
                        case VersaoEsocial.V3_0_9:
                        case VersaoEsocial.V3_1_1:
                            return eventoContratual?.IdeEmpregador?.NrInsc ?? dadosRetorno;
                    }

                    return eventoContratual?.IdeEmpregador?.NrInsc ?? dadosRetorno;
                #region TBSoc - Sindicato - NDTI
                // Under the 2.x layouts this field reads the worker's NIS from IdeTrabSemVinculo.
                case FieldsEmployee.TRABALHADOR_NIS:
                    // Only the seven 2.x versions reach the NIS; the node read is
                    // IdeTrabSemVinculo, not the change block.
                    switch (this.EventoEsocial.Versao)
                    {
                        case VersaoEsocial.V2_4_02:
                        case VersaoEsocial.V2_4_03:
                        case VersaoEsocial.V2_5_00:
                        case VersaoEsocial.V2_5_01:
                        case VersaoEsocial.V2_5_02:
                        case VersaoEsocial.V2_6_2:
                        case VersaoEsocial.V2_6_5:
                            return eventoContratual?.IdeTrabSemVinculo?.NisTrab ?? dadosRetorno;
                    }

                    // Under V3_0_9, V3_1_1 or any unlisted version the NIS key returns "" whatever
                    // IdeTrabSemVinculo holds.
                    return dadosRetorno;
                    #endregion
            }

            // Any FieldsEmployee value without a case in the outer switch ends here, so asking
            // this method for a key it does not map gives "" rather than an error.
            return dadosRetorno;
        }
        #endregion
    }
}
