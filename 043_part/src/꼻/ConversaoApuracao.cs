using System;
using System.Globalization;

namespace 꼻 {
    /// <summary>
    /// Utilitários de conversão para chave de acesso, datas e inteiros.
    /// </summary>
    public static class ConversaoApuracao {
        /// <summary>
        /// Extrai o valor numérico dos 9 caracteres a partir da posição 25 da chave de acesso.
        /// Retorna nulo se a chave tiver menos de 44 caracteres ou se o trecho não for numérico.
        /// </summary>
        public static decimal? ExtrairNumeroChave(string chave) {
            // The access key must be at least 44 characters. Shorter, null or empty keys give null
            // rather than an exception from Substring.
            if (string.IsNullOrEmpty(chave) || chave.Length < 44) {
                return null;
            }

            // NumberStyles.None accepts digits only, so signs, spaces and decimal points give
            // null. For example "000012345" gives 12345.
            if (!decimal.TryParse(chave.Substring(25, 9), NumberStyles.None, CultureInfo.InvariantCulture, out decimal numero)) {
                return null;
            }

            return numero;
        }

        /// <summary>
        /// Converte o texto para DateTime no formato esperado.
        /// Lança exceção se o formato for inválido.
        /// </summary>
        public static DateTime ConverterData(string texto) {
            // The text must match the format exactly. Null or empty text also throws instead of
            // returning a default date.
            if (string.IsNullOrEmpty(texto) || !DateTime.TryParseExact(texto, a.gv.꾃꽙(), CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime data)) {
                throw new InvalidOperationException(a.gv.꼹꽋() + texto + a.gv.꼨꽻());
            }

            return data;
        }

        /// <summary>Converte int para string com zero à esquerda.</summary>
        public static string FormatarDoisDigitos(int valor) {
            // PadLeft only widens the text and never cuts it. 7 gives "07", 123 stays "123", and
            // -5 gives "-5".
            return valor.ToString(CultureInfo.InvariantCulture).PadLeft(2, '0');
        }
    }
}
