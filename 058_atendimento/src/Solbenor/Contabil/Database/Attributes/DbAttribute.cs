/*
 * Base attribute that stores the database name of a table or column.
 */
namespace atendimento.Solbenor.Contabil.Database.Attributes
{
    using System;

    public abstract class DbAttribute : Attribute
    {
        public string DbName
        {
            get;
            private set;
        }

        public DbAttribute(string dbName)
        {
            DbName = dbName;
        }
    }
}
