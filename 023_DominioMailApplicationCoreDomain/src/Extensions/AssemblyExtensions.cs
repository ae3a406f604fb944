/*
 * Reads the GuidAttribute applied to the assembly that contains this code and returns its value as
 * a Guid, or null when that assembly has no such attribute.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Dominio.Mail.ApplicationCore.DomainServices.Extensions
{
    public static class AssemblyExtensions
    {
        #region Methods

        public static System.Guid? GetAssemblyGuid()
        {
            var attribute = (GuidAttribute)Attribute.GetCustomAttribute(System.Reflection.Assembly.GetExecutingAssembly(), typeof(GuidAttribute));
            return attribute != null ? new System.Guid(attribute.Value) : default(System.Guid?);
        }

        #endregion
    }
}
