/*
 * Names an entity class's table; DbEntity.GetTableName reads it from T0.
 */
using atendimento.Solbenor.Contabil.Database.Attributes;
using 꽫;
using System;

namespace 꽷
{
    [AttributeUsage(AttributeTargets.Class)]
    public class DbTableAttribute : DbNamedAttribute
    {
        public DbTableAttribute(String name) : base(name)
        {
        }
    }
}
