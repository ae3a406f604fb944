/*
 * Attribute that names the database table a class maps to.
 */
namespace atendimento.Solbenor.Contabil.Database.Attributes
{
    using System;

    [AttributeUsage(AttributeTargets.Class)]
    public class DbTableAttribute : DbAttribute
    {
        public DbTableAttribute(string dbName)
            : base(dbName)
        {
        }
    }
}
