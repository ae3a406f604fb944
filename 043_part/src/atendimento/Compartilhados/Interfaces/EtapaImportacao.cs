namespace atendimento.Compartilhados.Interfaces
{
    /// <summary>
    /// A stage of a spreadsheet import (IPlanilhaExcel.RegistrarEtapa). The interface that names it has no implementer or caller in the
    /// project, so nothing reads or sets a member of it and it carries none.
    /// </summary>
    public class EtapaImportacao
    {
    }
}
