using System;
using atendimento.Enums;

namespace 꼻
{
    /// <summary>
    /// Reads a numeric return code of the services as a GeneralReturns value; a code the enum does
    /// not define gives the default passed in.
    /// </summary>
    public static class ConversorGeneralReturns
    {
        public static GeneralReturns 꽀(long codigo, GeneralReturns padrao)
        {
            if (codigo >= int.MinValue && codigo <= int.MaxValue && Enum.IsDefined(typeof(GeneralReturns), (int)codigo))
            {
                return (GeneralReturns)(int)codigo;
            }
            return padrao;
        }
    }
}
