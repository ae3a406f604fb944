namespace atendimento.Compartilhados
{
    /// <summary>
    /// An event written to the spreadsheet import log (IEscreveArquivoLogPlanilhaExcel.Escrever). The interface that names it has no implementer or caller in the
    /// project, so nothing reads or sets a member of it and it carries none.
    /// </summary>
    public class EventoLogPlanilha
    {
    }
}
