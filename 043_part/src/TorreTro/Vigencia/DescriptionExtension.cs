using System;
using System.ComponentModel;
using System.Reflection;

namespace TorreTro.Vigencia
{
    public static class DescriptionExtension
    {
        /// <summary>
        /// Returns the Description attribute text, or the enum name if absent. A value that is not
        /// a defined member has no field, so its name is returned.
        /// </summary>
        public static String ObterDescricao(this Enum valor)
        {
            FieldInfo campo = valor.GetType().GetField(valor.ToString());
            if (campo == null)
                return valor.ToString();

            DescriptionAttribute atributo = (DescriptionAttribute)Attribute.GetCustomAttribute(
                campo,
                typeof(DescriptionAttribute));

            if (atributo != null)
                return atributo.Description;

            return valor.ToString();
        }
    }
}
