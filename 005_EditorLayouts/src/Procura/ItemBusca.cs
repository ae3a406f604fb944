/*
 * Text search over a Scintilla editor through its target range. encontrar sets TargetStart,
 * TargetEnd and SearchFlags, then returns the match range, or an empty PosicaoItemBusca (both ends
 * 0) when nothing is found. procurar wraps around the document in either direction. encontrarTodos
 * repeats encontrar from each match's end and can paint indicator 16, which limparMarcados clears.
 * Callers detect an empty result by iiInicial == iiFinal or isVazio.
 */
using ScintillaNET;
using System;
using System.Collections.Generic;

namespace EditorLayouts.Procura
{
    public class Localizador
    {
        /// <summary>
        /// Applied to the editor on every encontrar call, so a change takes effect on the next
        /// search.
        /// </summary>
        public SearchFlags iFlags;
        private ScintillaNET.Indicator iIndicator;

        private ScintillaNET.Scintilla iEditorScintilla { get; set; }

        /// <summary>
        /// Sets up indicator 16 as a translucent red rounded box, drawn under the text, for the
        /// marcarTodos highlights.
        /// </summary>
        public Localizador(ScintillaNET.Scintilla aEditorScintilla)
        {
            iEditorScintilla = aEditorScintilla;
            iIndicator = iEditorScintilla.Indicators[16];
            iIndicator.ForeColor = System.Drawing.Color.Red;
            iIndicator.Alpha = 100;
            iIndicator.Style = IndicatorStyle.RoundBox;
            iIndicator.Under = true;
            iFlags = SearchFlags.None;
        }

        /// <summary>
        /// A forward search runs from the caret to the end, then wraps to 0..caret. A backward
        /// search passes a start greater than its end, which the target search runs backward: from
        /// the anchor down to 0, then wrapping from the text end down to the caret.
        /// </summary>
        public PosicaoItemBusca procurar(string searchString, bool abProximo)
        {
            PosicaoItemBusca liRetorno;

            if (abProximo)
            {
                liRetorno = encontrar(iEditorScintilla.CurrentPosition, iEditorScintilla.TextLength, searchString);
                if (liRetorno.iiInicial != liRetorno.iiFinal)
                    return liRetorno;
                else
                    return encontrar(0, iEditorScintilla.CurrentPosition, searchString);
            }
            else
            {
                liRetorno = encontrar(iEditorScintilla.AnchorPosition, 0, searchString);
                if (liRetorno.iiInicial != liRetorno.iiFinal)
                    return liRetorno;
                else
                    return encontrar(iEditorScintilla.TextLength, iEditorScintilla.CurrentPosition, searchString);
            }
        }

        public PosicaoItemBusca encontrar(int aiPosInicial, int aiPosFinal, String asTextoProcura)
        {
            if (String.IsNullOrEmpty(asTextoProcura))
            {
                return new PosicaoItemBusca();
            }

            iEditorScintilla.TargetStart = aiPosInicial;
            iEditorScintilla.TargetEnd = aiPosFinal;
            iEditorScintilla.SearchFlags = iFlags;

            //Pesquisamos o texto

            if (iEditorScintilla.SearchInTarget(asTextoProcura) != -1)
            {
                // On a match, SearchInTarget moves the target onto the found text, which is why
                // TargetStart and TargetEnd are read back as the result.
                return new PosicaoItemBusca(iEditorScintilla.TargetStart, iEditorScintilla.TargetEnd);
            }
            else
            {
                return new PosicaoItemBusca();
            }
        }

        public void limparMarcados()
        {
            // Saves and restores IndicatorCurrent, so clearing indicator 16 over the whole text
            // leaves the editor's active indicator unchanged.
            int indicatorCurrent = iEditorScintilla.IndicatorCurrent;
            iEditorScintilla.IndicatorCurrent = iIndicator.Index;
            iEditorScintilla.IndicatorClearRange(0, iEditorScintilla.TextLength);
            iEditorScintilla.IndicatorCurrent = indicatorCurrent;
        }

        public void marcarTodos(String asTextoProcura)
        {
            encontrarTodos(0, iEditorScintilla.TextLength, asTextoProcura, true);
        }

        /// <summary>
        /// Collects every match in the range by restarting each search at the previous match's end,
        /// so overlapping matches are skipped; for example, "aa" in "aaa" is found once.
        /// IndicatorCurrent is switched to indicator 16 and left there.
        /// </summary>
        public List<PosicaoItemBusca> encontrarTodos(int aiPosInicial, int aiPosFinal, String asTextoProcura, Boolean abDestacar)
        {
            var laListaInformacaoRetorno = new List<PosicaoItemBusca>();

            iEditorScintilla.IndicatorCurrent = iIndicator.Index;

            while (true)
            {
                var laInformacaoRetorno = encontrar(aiPosInicial, aiPosFinal, asTextoProcura);
                if (laInformacaoRetorno.iiInicial != laInformacaoRetorno.iiFinal)
                {
                    laListaInformacaoRetorno.Add(laInformacaoRetorno);

                    if (abDestacar)
                    {
                        // IndicatorFillRange takes a start and a length, hence end minus start.
                        iEditorScintilla.IndicatorFillRange(laInformacaoRetorno.iiInicial, laInformacaoRetorno.iiFinal - laInformacaoRetorno.iiInicial);
                    }

                    aiPosInicial = laInformacaoRetorno.iiFinal;
                }
                else
                {
                    return laListaInformacaoRetorno;
                }
            }
        }
    }

    public class PosicaoItemBusca
    {
        public int iiInicial;
        public int iiFinal;

        public PosicaoItemBusca(int aiInicial, int aiFinal)
        {
            iiInicial = aiInicial;
            iiFinal = aiFinal;
        }

        public PosicaoItemBusca() { }

        /// <summary>
        /// True only for the default (0, 0) state that encontrar returns on no match; a real match
        /// at 0 has iiFinal greater than 0.
        /// </summary>
        public Boolean isVazio()
        {
            return (iiFinal == 0 && iiInicial == 0);
        }
    }
}
