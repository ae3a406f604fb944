/*
 * Reads fields from a decoded TSV termination event for the import service's field dispatcher.
 * Each supported field key maps to one null-safe path in the event, and any missing node or
 * unsupported key gives an empty string.
 */
using System;
using System.Xml.Serialization;
using BririNix.eSocial.Import.Enums;
using BririNix.eSocial.Import.Util;

namespace BririNix.eSocial.Import.Xml
{
    internal partial class EventoEsocialService
    {
        internal string GetFieldTSVTermino(FieldsEmployee fieldsEmployee, int[] indexador)
        {
            string Ret = string.Empty;

            var evtTSVTermino = GetEsocial().EvtTSVTermino;

            // Only the CPF and labour-process keys are handled, and indexador is not read on
            // either path.
            switch (fieldsEmployee)
            {
                case FieldsEmployee.TRABALHADOR_CPF:
                    return evtTSVTermino?.IdeTrabSemVinculo?.CpfTrab ?? Ret;

                case FieldsEmployee.NUMERO_PROCESSO_TRABALHISTA:
                    return evtTSVTermino?.InfoTSVTermino?.NrProcTrab ?? Ret;
            }

            return Ret;
        }

        internal string GetField(FieldsEmployee FieldsEmployee, int[] indexador = null)
        {
            string Ret = string.Empty;

            var evtTSVTermino = GetEsocial().EvtTSVTermino;

            return Ret;
        }
    }
}
