/*
 * Reads a layout-described text line at the editor's cursor column. lerLayout dispatches on the
 * Config's tipoIdentificador, and each reader first takes the line's record identifier with
 * getIdentificador. It then looks up that identifier's field list and picks the field under the
 * cursor, by separator count or by column range. The result is null when no identifier is read
 * (or, in separator mode, when the line has no separator). When no field matches, it carries the
 * identifier without a description.
 */
using System;
using System.Linq;

namespace EditorLayouts.Layout
{
    public class LeitorLayouts
    {
        /// <summary>
        /// Separator mode splits the line on the first character of tipoSeparador and takes the
        /// piece at index numIdentificador; for example, "A|B|C" with index 1 gives "B". An index
        /// past the pieces throws into the catch and yields "". Position mode cuts the column range
        /// instead and yields null when the range doesn't fit.
        /// </summary>
        public string getIdentificador(Config aConfig, string asLinha)
        {
            string lsIdentificador = "";

            if (aConfig.dados.tipoIdentificador.Equals(ConstantesTipoLayouts.TIPO_SEPARADOR))
            {
                char lcSeparador = aConfig.dados.tipoSeparador.ToCharArray()[0];
                String[] lsdados = asLinha.Split(lcSeparador);
                try
                {
                    Int64 lliIndice = Convert.ToInt16(aConfig.dados.numIdentificador);
                    lsIdentificador = lsdados[lliIndice];
                }
                catch
                {
                    lsIdentificador = "";
                }
            }
            else
            {
                lsIdentificador = selecionaStringPos(aConfig.dados.colunaInicial, aConfig.dados.colunaFinal, asLinha);
            }

            return lsIdentificador;
        }

        /// <summary>
        /// The field is chosen by how many separators lie before the cursor, matched against
        /// numSeparador, so isDescricao stays null when no entry has that number.
        /// </summary>
        private retornoLayout lerLayoutPIPE(Config aConfig, String asLinha, ControladorScintilla aControlador)
        {
            retornoLayout laRetorno = null;

            if (asLinha.Contains(aConfig.dados.tipoSeparador))
            {
                if (asLinha.Split(aConfig.dados.tipoSeparador.ToCharArray()[0]).Length > 0)
                {
                    String lsIdentificador = this.getIdentificador(aConfig, asLinha);
                    if (!string.IsNullOrEmpty(lsIdentificador))
                    {
                        laRetorno = new retornoLayout();
                        laRetorno.isIdentificador = lsIdentificador;

                        var lsDadosTipoIdentificadores = aConfig.dados.dadosTiposIdentificadores.Find(find => find.tipoIdentificador.Equals(lsIdentificador));
                        if (lsDadosTipoIdentificadores != null)
                        {
                            char lcSeparador = aConfig.dados.tipoSeparador.ToCharArray()[0];
                            Int64 llPipe = getPipePos(aControlador.GetColuna(), asLinha, lcSeparador);
                            var loDadosIdentificador = lsDadosTipoIdentificadores.dadosIdentificador.Find(find => find.numSeparador == llPipe);
                            if (loDadosIdentificador != null)
                            {
                                laRetorno.isDescricao = loDadosIdentificador.identificadorDescricao;
                            }
                        }
                    }
                }
            }
            return laRetorno;
        }

        /// <summary>
        /// Moves right from the cursor column in the trimmed line until it reaches a separator or
        /// the end, stopping at once at column 0, then counts the separators in the untrimmed line
        /// before that index. For "A|BB|C" with cursor 3: index 3 is 'B' and index 4 is '|', so
        /// Substring(0,4) is "A|BB" and the result is 1. A cursor sitting on a separator counts
        /// with the field before it.
        /// </summary>
        private Int32 getPipePos(long alPosAtual, String asTexto, char acSeparador)
        {
            int liCursorAtual = (int)alPosAtual;
            char[] laTexto = asTexto.Trim().ToCharArray();

            while (true)
            {
                if (liCursorAtual >= laTexto.Length || liCursorAtual == 0 || laTexto[liCursorAtual] == acSeparador)
                {
                    break;
                }
                liCursorAtual++;
            }

            return asTexto.Substring(0, liCursorAtual).Count(c => c == acSeparador);
        }

        /// <summary>
        /// Treats colunaFinal as exclusive: start 2 and end 5 on "ABCDEFG" give Substring(2, 3) =
        /// "CDE". Any range that doesn't fit the text lands in the catch and returns null.
        /// </summary>
        private string selecionaStringPos(Int32? aiColunaInicial, Int32? aiColunaFinal, string asTexto)
        {
            string lsRetorno = null;

            try
            {
                Int32? loTamanho = aiColunaFinal - aiColunaInicial;
                lsRetorno = asTexto.Substring(Convert.ToInt16(aiColunaInicial), Convert.ToInt16(loTamanho));
            }
            catch
            {
                lsRetorno = null;
            }
            return lsRetorno;
        }

        /// <summary>
        /// The cursor column must lie within a field's colunaInicial..colunaFinal, both ends
        /// inclusive. Fields with a null bound never match, because lifted comparisons with null
        /// are false. On a match, the field's range is returned along with its description.
        /// </summary>
        private retornoLayout lerLayoutPOS(Config aConfig, String asLinha, ControladorScintilla aControlador)
        {
            retornoLayout laRetorno = null;

            String lsIdentificador = this.getIdentificador(aConfig, asLinha);
            if (!String.IsNullOrEmpty(lsIdentificador))
            {
                laRetorno = new retornoLayout();
                laRetorno.isIdentificador = lsIdentificador;

                var lsDadosTipoIdentificadores = aConfig.dados.dadosTiposIdentificadores.Find(find => find.tipoIdentificador.Equals(lsIdentificador));
                if (lsDadosTipoIdentificadores != null)
                {
                    Int64 llPosCursorAtual = aControlador.GetColuna();
                    var loDadosIdentificador = lsDadosTipoIdentificadores.dadosIdentificador.Find(find => llPosCursorAtual >= find.colunaInicial && llPosCursorAtual <= find.colunaFinal);
                    if (loDadosIdentificador != null)
                    {
                        laRetorno.isDescricao = loDadosIdentificador.identificadorDescricao;
                        laRetorno.iiPosInicial = loDadosIdentificador.colunaInicial;
                        laRetorno.iiPosFinal = loDadosIdentificador.colunaFinal;
                    }
                }
            }

            return laRetorno;
        }

        /// <summary>
        /// Only the two layout constants are handled; any other tipoIdentificador returns null.
        /// </summary>
        public retornoLayout lerLayout(Config aConfig, String asLinha, ControladorScintilla aControlador)
        {
            switch (aConfig.dados.tipoIdentificador)
            {
                case ConstantesTipoLayouts.TIPO_SEPARADOR:
                    return lerLayoutPIPE(aConfig, asLinha, aControlador);

                case ConstantesTipoLayouts.TIPO_POS:
                    return lerLayoutPOS(aConfig, asLinha, aControlador);
            }
            return null;
        }
    }
}
