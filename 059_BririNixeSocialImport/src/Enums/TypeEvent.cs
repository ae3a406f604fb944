/*
 * Enumerates event kinds, plus one fallback member.
 */
namespace BririNix.eSocial.Import.Enums
{
    enum TypeEvent
    {
        /// <summary>
        /// Zero, so an unset TypeEvent defaults to it.
        /// </summary>
        NotRecognized,
        evtAdmissao,
        evtAltCadastral,
        evtAltContratual,
        evtTSVInicio,
        evtTSVAltContr,
        evtTSVTermino
    }
}
