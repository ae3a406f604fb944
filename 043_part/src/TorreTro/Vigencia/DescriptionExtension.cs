using System;
using System.ComponentModel;

namespace TorreTro.Vigencia
{
    public static class DescriptionExtension
    {
        /// <summary>
        /// Returns the Description attribute text, or the enum name if absent. A value that is not
        /// a defined member has no field, so it is given as a null member to GetCustomAttribute.
        /// </summary>
        public static String ObterDescricao(this Enum valor)
        {
            DescriptionAttribute atributo = (DescriptionAttribute)Attribute.GetCustomAttribute(
                valor.GetType().GetField(valor.ToString()),
                typeof(DescriptionAttribute));

            if (atributo != null)
                return atributo.Description;

            return valor.ToString();
        }
    }
}
