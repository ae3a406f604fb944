/*
 * Static helpers shared by the services: case-insensitive comparison, quoted date literals, the
 * client identification string sent as User-Agent, and enum conversions that return 0 or null for
 * unknown values.
 */
using System;
using System.Globalization;
using Nucleo;
using Recursos;

namespace Servicos
{
    public static class Utilitarios
    {
        public static int Comparar(string valor, string outro)
        {
            return string.Compare(valor, outro, StringComparison.InvariantCultureIgnoreCase);
        }

        public static string FormatarData(DateTime data)
        {
            // Formats with the invariant culture, so the literal doesn't change with the machine's
            // regional settings.
            return Textos.DelimitadorTexto() + data.ToString(Textos.FormatoDataSql(), CultureInfo.InvariantCulture) + Textos.DelimitadorTexto();
        }

        public static string IdentificacaoCliente()
        {
            return Textos.PrefixoIdentificacaoCliente() + InformacoesAplicacao.Nome() + Textos.AberturaDetalhesCliente() + Environment.OSVersion.ToString() + Textos.SeparadorDetalhesCliente() + Environment.MachineName + Textos.SeparadorDetalhesCliente() + EstadoServico.VersaoAplicacao.ToString() + Textos.SeparadorDetalhesCliente() + EstadoServico.IdentificacaoInstalacao + Textos.FechamentoLista();
        }

        public static long ValorEnum<TEnum>(string nome) where TEnum : Enum
        {
            try
            {
                // Checks names only: a name not defined in TEnum, including a numeric string such
                // as "5", gives 0, and a null name makes IsDefined throw, which the catch also
                // turns into 0.
                if (Enum.IsDefined(typeof(TEnum), nome))
                {
                    return Convert.ToInt64((TEnum)Enum.Parse(typeof(TEnum), nome));
                }
                return 0L;
            }
            catch (Exception)
            {
                return 0L;
            }
        }

        public static TEnum? ConverterEnum<TEnum>(object valor) where TEnum : struct, Enum
        {
            // Nothing is caught here: a null valor, or an integer whose width differs from the
            // enum's underlying type, makes IsDefined throw.
            if (Enum.IsDefined(typeof(TEnum), valor))
            {
                return (TEnum?)Enum.ToObject(typeof(TEnum), valor);
            }
            return null;
        }
    }
}
