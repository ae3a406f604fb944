using atendimento.Enums;

namespace Constants
{
    /// <summary>The table an operation-log row is about: the two Reinf transfer tables.</summary>
    public enum OperationTables
    {
        EfdReinfEnvio = (int)TransferTables.EfdReinfEnvioInformativo,
        EfdReinfRetorno = (int)TransferTables.EfdReinfConsultaRetorno,
    }
}
