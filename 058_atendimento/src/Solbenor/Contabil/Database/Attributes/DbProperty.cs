/*
 * Flag set of column roles, combinable bitwise, e.g. PrimaryKey | UniqueKey = 6.
 */
using System;

namespace atendimento.Solbenor.Contabil.Database.Attributes
{
    [Flags]
    public enum DbProperty
    {
        None = 0,
        SimpleColumn = 1,
        PrimaryKey = 2,
        UniqueKey = 4
    }
}
