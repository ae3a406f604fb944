/*
 * Contract for writing a spreadsheet log, either for one given event or with no argument.
 */
namespace atendimento.Compartilhados
{
    internal interface IEscreveArquivoLogPlanilhaExcel
    {
        void Escrever(EventoLogPlanilha evento);
        void Escrever();
    }
}
