/*
 * Version comparison outcomes; None is the default zero value.
 */
namespace SyleTor.Enums
{
    public enum VersionSituation
    {
        None,
        Equals,
        Higher,
        Lower
    }
}
