/*
 * Onvio action processing identical to ProcessarAcaoOnvio, except that received data is applied
 * through the Solbenor API receipt controller.
 */
using atendimento.Enums;
using atendimento.AtendimentoSolbenor;

namespace atendimento.AtendimentoOnvio
{
    public class ProcessarAcaoOnvioAPI : ProcessarAcaoOnvio
    {
        public ProcessarAcaoOnvioAPI()
        {
            iAcaoCargaInicial = new AcaoCargaInicialOnvio();
            iControleMontarSelect = new ControleMontarSelectOnvio();
            iControleXml = new ControleXmlOnvio();
            iControleRecebimentoInformacoes = new ControleRecebimentoInformacoesSolbenorAPI();
        }
    }
}
