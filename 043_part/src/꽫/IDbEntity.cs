using atendimento.Solbenor.Contabil.Database.Attributes;

namespace 꽫
{
    /// <summary>
    /// A mapped record whose update and delete commands the repositories build and run without
    /// knowing its type (DbEntity implements it).
    /// </summary>
    public interface IDbEntity
    {
        string BuildUpdate(bool includeKeys = false, bool useParameters = false);

        string BuildDelete(DbProperty properties = DbProperty.PrimaryKey, bool useParameters = false);
    }
}
