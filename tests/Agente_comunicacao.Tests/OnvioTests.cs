using System.Net;
using atendimento;
using atendimento.Enums;
using atendimento.Operations;
using Xunit;

// Results of the Onvio operations requests for the HTTP statuses the server answers with.
public class OnvioTests
{
    class ConsultaOperation : ControleRequisicaoOperationsRecebimento
    {
        public ConsultaOperation() : base(false, null, null, null, new GravaLog(), null) { }

        public GeneralReturns Tratar(HttpStatusCode status, int tentativa, out bool repetir)
        {
            return HandleRequestResult(status, tentativa, out repetir);
        }
    }

    [Fact]
    public void ConsultaOperationNaoAutorizadaSemNovoLoginNaoTemSucesso()
    {
        Assert.Equal(GeneralReturns.InvalidLogin, new ConsultaOperation().Tratar(HttpStatusCode.Unauthorized, 2, out bool repetir));
        Assert.False(repetir);
    }
}
