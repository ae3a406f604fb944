/*
 * Turns enum values into display text and converts ContabilWarningCode to and from its long code.
 * GetTexto prefers the text of a Texto attribute on the enum member and otherwise falls back to
 * the member name.
 */
using System;
using System.Reflection;

namespace atendimento.AtendimentoSolbenor.Enums
{
    public class Texto : Attribute
    {
        public string Text;
        public Texto(string text)
        {
            Text = text;
        }
    }
    public class UtilContabilWarningCode
    {
        public static string GetTexto(Enum aStatus)
        {
            Type type = aStatus.GetType();
            // A value with no named member, such as a number outside the enum, finds no member, so
            // the method returns its ToString text.
            MemberInfo[] memInfo = type.GetMember(aStatus.ToString());

            if (memInfo != null && memInfo.Length > 0)
            {
                object[] attrs = memInfo[0].GetCustomAttributes(typeof(Texto), false);

                if (attrs != null && attrs.Length > 0)
                {
                    return ((Texto)attrs[0]).Text;
                }
            }
            return aStatus.ToString();
        }

        public static ContabilWarningCode GetWarningCode(long alCodigo)
        {
            // Enum.ToObject accepts any long, so an undefined code yields a value with no named
            // member.
            return (ContabilWarningCode)Enum.ToObject(typeof(ContabilWarningCode), alCodigo);
        }

        public static long GetWarningCode(ContabilWarningCode aStatus)
        {
            return Convert.ToInt64(aStatus);
        }
    }
}
