/*
 * Converts numeric codes into the enums ActionStatus, GeneralReturns, XmlReturns and
 * ContabilWarningCode, and reads text attached to enum members through the Texto, Url and
 * RegEditKey attributes. The attribute readers use reflection to look up the member named by the
 * value's ToString and return the first matching attribute's Text, falling back to that ToString.
 * A value with no named member gives its number as text, so GetMember finds nothing and the number
 * itself is returned.
 */
using System;
using System.Reflection;

namespace atendimento.Enums
{
    public static class UtilActionStatus
    {
        /// <summary>
        /// Narrows the code to int and casts it to ActionStatus. The result is used as it is,
        /// whether or not a member carries that value.
        /// </summary>
        public static ActionStatus TryParse(long al_action_status, ActionStatus a_default_action_status = ActionStatus.Error)
        {
            try
            {
                return (ActionStatus)((int)al_action_status);
            }
            catch
            {
                return a_default_action_status;
            }
        }
    }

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
        /// <summary>
        /// Returns the member's Texto text, or its name when it has none. Example: a member marked
        /// Texto("x") returns "x"; a member without the attribute returns its name.
        /// </summary>
        public static String GetTexto(Enum aStatus)
        {
            Type type = aStatus.GetType();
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

        /// <summary>
        /// Enum.ToObject converts the long to the enum's underlying type, so any code yields a
        /// value even without a matching member.
        /// </summary>
        public static ContabilWarningCode GetWarningCode(long alCodigo)
        {
            return (ContabilWarningCode)Enum.ToObject(typeof(ContabilWarningCode), alCodigo);
        }

        /// <summary>
        /// Inverse of GetWarningCode(long): widens the member's value to long.
        /// </summary>
        public static long GetWarningCode(ContabilWarningCode aStatus)
        {
            return Convert.ToInt64(aStatus);
        }
    }

    public static class UtilDorleVexUrlType
    {
        /// <summary>
        /// Reads the member's RegEditKey text and falls back to the member name.
        /// </summary>
        public static string GetRegEditKey(DorleVexUrlType param)
        {
            Type type = param.GetType();
            MemberInfo[] memInfo = type.GetMember(param.ToString());
            if (memInfo != null && memInfo.Length > 0)
            {
                object[] attrs = memInfo[0].GetCustomAttributes(typeof(RegEditKey), false);
                if (attrs != null && attrs.Length > 0)
                {
                    return ((RegEditKey)attrs[0]).Text;
                }
            }
            return param.ToString();
        }

        /// <summary>
        /// Same lookup for the Url attribute; a member that has only RegEditKey returns its name
        /// here.
        /// </summary>
        public static string GetUrl(DorleVexUrlType param)
        {
            Type type = param.GetType();
            MemberInfo[] memInfo = type.GetMember(param.ToString());
            if (memInfo != null && memInfo.Length > 0)
            {
                object[] attrs = memInfo[0].GetCustomAttributes(typeof(Url), false);
                if (attrs != null && attrs.Length > 0)
                {
                    return ((Url)attrs[0]).Text;
                }
            }
            return param.ToString();
        }
    }

    public class Url : Attribute
    {
        public string Text;

        public Url(string text)
        {
            Text = text;
        }

        /// <summary>
        /// Does the same as UtilDorleVexUrlType.GetUrl.
        /// </summary>
        public static string GetUrl(DorleVexUrlType param)
        {
            Type type = param.GetType();
            MemberInfo[] memInfo = type.GetMember(param.ToString());
            if (memInfo != null && memInfo.Length > 0)
            {
                object[] attrs = memInfo[0].GetCustomAttributes(typeof(Url), false);
                if (attrs != null && attrs.Length > 0)
                {
                    return ((Url)attrs[0]).Text;
                }
            }
            return param.ToString();
        }
    }

    public class RegEditKey : Attribute
    {
        public string Text;

        public RegEditKey(string text)
        {
            Text = text;
        }
    }

    public static class UtilGeneralReturns
    {
        /// <summary>
        /// Same int-narrowing cast as UtilActionStatus.TryParse, targeting GeneralReturns.
        /// </summary>
        public static GeneralReturns TryParse(long al_retorno, GeneralReturns a_retorno_default = GeneralReturns.Error)
        {
            try
            {
                return (GeneralReturns)((int)al_retorno);
            }
            catch
            {
                return a_retorno_default;
            }
        }
    }

    public static class UtilXmlReturns
    {
        /// <summary>
        /// Presets the out value to XmlReturns.Error so it is assigned on every path before the
        /// cast result replaces it.
        /// </summary>
        public static bool TryParse(long al_retorno, out XmlReturns a_retorno)
        {
            a_retorno = XmlReturns.Error;
            try
            {
                a_retorno = (XmlReturns)((int)al_retorno);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Overload that returns the value directly. A call with only the code binds here, because
        /// the other overload needs the out argument.
        /// </summary>
        public static XmlReturns TryParse(long al_retorno, XmlReturns a_retorno_default = XmlReturns.Error)
        {
            try
            {
                return (XmlReturns)((int)al_retorno);
            }
            catch
            {
                return a_retorno_default;
            }
        }
    }
}
