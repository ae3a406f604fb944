using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace 꽀
{
    /// <summary>
    /// The special characters of Portuguese (its accented letters and the cedilla) with their plain
    /// equivalents, for DicionarioEspeciais; the equivalent is the letter without its marks.
    /// </summary>
    public static class CaracteresEspeciais
    {
        private const string LetrasEspeciais = "áàâãäéèêëíìîïóòôõöúùûüçÁÀÂÃÄÉÈÊËÍÌÎÏÓÒÔÕÖÚÙÛÜÇ";

        public static Dictionary<string, string> Equivalentes()
        {
            Dictionary<string, string> especiais = new Dictionary<string, string>();
            foreach (char letra in LetrasEspeciais)
            {
                string decomposta = letra.ToString().Normalize(NormalizationForm.FormD);
                StringBuilder simples = new StringBuilder();
                foreach (char parte in decomposta)
                {
                    if (CharUnicodeInfo.GetUnicodeCategory(parte) != UnicodeCategory.NonSpacingMark)
                    {
                        simples.Append(parte);
                    }
                }
                especiais[letra.ToString()] = simples.ToString();
            }
            return especiais;
        }
    }
}
