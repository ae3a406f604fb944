using System;
using System.Net;
using atendimento;
using atendimento.Enums;

namespace TransbordoUniversal
{
    /// <summary>
    /// Sends a package's data to the Auditor Asis service (ExecutorProtocolo): its parameters, and
    /// the company's accounting GUID keys with its destination system and branch. A 2xx answer is a
    /// Success, anything else an Error. The addresses are in the executor's hidden table, which
    /// fails plainly.
    /// </summary>
    public class IntegracaoAuditorAsis
    {
        public GeneralReturns enviarParametros()
        {
            return this.enviar(TextosTransbordo.EnderecoAuditorAsisParametros(), string.Empty);
        }

        public GeneralReturns consultarGUID_Contabil(string chaves, string sistemaDestino, long filial)
        {
            return this.enviar(TextosTransbordo.EnderecoAuditorAsisEmpresa(), string.Format(TextosTransbordo.CorpoAuditorAsisEmpresa(), chaves, sistemaDestino, filial));
        }

        private GeneralReturns enviar(string endereco, string corpo)
        {
            global::꽀.RequisicaoRestServico requisicao = new global::꽀.RequisicaoRestServico(endereco, RequisicaoRESTFul.EMethod.POST);
            requisicao.SetPostData(corpo);
            int status = (int)requisicao.Enviar(string.Empty).GetStatusCode();
            return status >= 200 && status < 300 ? GeneralReturns.Success : GeneralReturns.Error;
        }
    }
}
