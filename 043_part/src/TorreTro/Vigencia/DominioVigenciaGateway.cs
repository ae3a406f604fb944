/*
 * Classifies date strings against a fixed transition month, parsing them with the machine's
 * current culture. Unparseable or empty input counts as before the transition and as not in the
 * transition month.
 */
using System;
using System.Globalization;

namespace TorreTro.Vigencia
{
    public static class DominioVigenciaGateway
    {
        public static readonly DateTime FimVigencia = new DateTime(2026, 8, 31, 23, 59, 59, DateTimeKind.Local);

        public static readonly DateTime InicioMesTransicao = new DateTime(2026, 8, 1, 0, 0, 0, DateTimeKind.Local);

        public static System.Boolean EstaAntesDaTransicao(System.String data)
        {
            if (TentarConverterData(data, out DateTime dataConvertida) == false)
                return true;

            return dataConvertida < InicioMesTransicao;
        }

        public static System.Boolean EstaNoMesTransicao(System.String data)
        {
            if (TentarConverterData(data, out DateTime dataConvertida) == false)
                return false;

            // FimVigencia, the last second of the transition month, is excluded even though it
            // falls within that month.
            if (dataConvertida == FimVigencia)
                return false;

            return dataConvertida.Year == InicioMesTransicao.Year &&
                   dataConvertida.Month == InicioMesTransicao.Month;
        }

        public static DateTime ObterInicioAviso()
        {
            // One month before InicioMesTransicao.
            return new DateTime(2026, 7, 1, 0, 0, 0, DateTimeKind.Local);
        }

        private static System.Boolean TentarConverterData(System.String data,
            out DateTime dataConvertida)
        {
            dataConvertida = DateTime.MinValue;

            if (System.String.IsNullOrEmpty(data))
                return false;

            // The current culture decides day and month order, so the same text can yield
            // different dates on differently configured machines.
            return DateTime.TryParse(data.Trim(),
                CultureInfo.CurrentCulture,
                DateTimeStyles.None,
                out dataConvertida);
        }
    }
}
