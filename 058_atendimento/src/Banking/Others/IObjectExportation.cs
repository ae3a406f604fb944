/*
 * Internal contract that exports to an ExportationResult, optionally indented, and can be cleared.
 */
namespace atendimento.Banking.Others
{
    internal interface IObjectExportation
    {
        ExportationResult Export(bool indented);
        void Clear();
    }
}
