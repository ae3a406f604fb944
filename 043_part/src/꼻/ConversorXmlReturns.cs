using System;
using atendimento.Enums;

namespace 꼻
{
    /// <summary>
    /// Reads the numeric result of an XML service answer as an XmlReturns value.
    /// </summary>
    public static class ConversorXmlReturns
    {
        /// <summary>
        /// Any number that fits is taken, defined in the enum or not (the callers report an
        /// unknown one by its number); false only when it does not fit.
        /// </summary>
        public static bool 꽀(long codigo, out XmlReturns retorno)
        {
            if (codigo < int.MinValue || codigo > int.MaxValue)
            {
                retorno = default(XmlReturns);
                return false;
            }
            retorno = (XmlReturns)(int)codigo;
            return true;
        }

        /// <summary>
        /// The value for the number, or the default passed in when the enum does not define it.
        /// </summary>
        public static XmlReturns 꽀(long codigo, XmlReturns padrao)
        {
            if (codigo >= int.MinValue && codigo <= int.MaxValue && Enum.IsDefined(typeof(XmlReturns), (int)codigo))
            {
                return (XmlReturns)(int)codigo;
            }
            return padrao;
        }
    }
}
