using System.Net;

namespace Garvelia
{
    /// <summary>
    /// Sends a package's data to Garvelia (ExecutorProtocolo): the service's Garvelia client
    /// 꽷.GarveLiaHttp, posting the package's parameters, its keys, or its notes to the Content REST
    /// destination. Addresses and paths are in the executor's hidden table, which fails plainly.
    /// </summary>
    public class IntegracaoGarvelia : 꽷.GarveLiaHttp
    {
        public bool enviarParametrosParaGarvelia(TransbordoUniversal.Transbordo transbordo)
        {
            HttpStatusCode status;
            return this.enviar(TextosGarvelia.CaminhoParametros(), transbordo.parametrosJSON(), out status);
        }

        public bool enviarPostGarvelia(string chaves, TransbordoUniversal.Transbordo transbordo, out HttpStatusCode status)
        {
            return this.enviar(TextosGarvelia.CaminhoChaves(), chaves, out status);
        }

        public bool sendDataToDestinationContentREST(string notas, TransbordoUniversal.Transbordo transbordo, out HttpStatusCode status)
        {
            return this.enviar(TextosGarvelia.CaminhoContentRest(), notas, out status);
        }

        private bool enviar(string caminho, string corpo, out HttpStatusCode status)
        {
            global::꽀.RespostaRestServico resposta;
            return this.Post(TextosGarvelia.Endereco(), caminho, corpo, out resposta, out status);
        }
    }
}
