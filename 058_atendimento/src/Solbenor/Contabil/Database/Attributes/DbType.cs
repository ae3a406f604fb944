/*
 * Column data kinds, with Unknown as zero, the default of any unset value.
 */
namespace atendimento.Solbenor.Contabil.Database.Attributes
{
    public enum DbType
    {
        Unknown = 0,
        String = 1,
        Number = 2,
        DateTime = 3,
        Date = 4,
        Custom = 5,
        Guid = 6
    }
}
