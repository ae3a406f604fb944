/*
 * Sends one authenticated call to the sales API and turns the HTTP status into the
 * ResultadoOperacao returned to the caller. Requisitar gets the integration account from Processo
 * and passes it, with the URL, method and body, to the inherited 꽀 call. It then classifies the
 * response, and a 401 can trigger one retry through a recursive call with renovarToken set to
 * false.
 */
using ConexoesDBODBC.Sybase;
using a;
using 꽀;
using 꽫;
using 꽷;

namespace 꽋
{
    /// <summary>Chamadas autenticadas a API de vendas, com renovacao do token em 401.</summary>
    public class ServicoApiVendas : 꽇.AtendimentoOnvioMethods
    {
        public ResultadoOperacao Requisitar(string url, string corpo, RequisicaoRestServico.EMethod metodo, bool renovarToken = true)
        {
            // Nothing is sent when Processo fails; its failed result is returned unchanged.
            ResultadoOperacao jo = Processo();
            if (jo.Sucesso())
            {
                RespostaRestServico retorno;
                ContaIntegracao token = (ContaIntegracao)jo.Dados();

                jo = this.꽀(global::꽫.GarveLiaApi.UrlGarveLia, metodo, token, url, corpo, gv.꽵(), gv.꽋꽽());
                if (jo.Sucesso())
                {
                    retorno = (RespostaRestServico)jo.Dados();

                    switch (retorno.GetStatusCode())
                    {
                        case System.Net.HttpStatusCode.OK:
                        case System.Net.HttpStatusCode.Created:
                        case System.Net.HttpStatusCode.Accepted:
                        case System.Net.HttpStatusCode.NoContent:
                        // 400 and 404 also count as success here, with the numeric status stored
                        // as the code, so callers must read the code to tell them apart from 2xx
                        // replies.
                        case System.Net.HttpStatusCode.BadRequest:
                        case System.Net.HttpStatusCode.NotFound:
                            jo.DefinirSucesso(true);
                            jo.DefinirCodigo((long)retorno.GetStatusCode());
                            break;

                        case System.Net.HttpStatusCode.Unauthorized:
                            jo.DefinirSucesso(false);

                            // The retried call passes false, which limits the recursion to a
                            // single retry.
                            if (!renovarToken)
                            {
                                break;
                            }

                            token.꽿();
                            ((ClienteRestIntegracaoBase)this).꽀(true);

                            if (!this.꽋().Parado() && ((ClienteRestIntegracaoBase)this).꼻(token.꼨()))
                            {
                                // The retry's result replaces jo entirely, including its success
                                // flag and code.
                                jo = this.Requisitar(url, corpo, metodo, false);
                                break;
                            }

                            // -2 is set when a 401 is not retried because 꽋().Parado() was true or
                            // 꼻 returned false.
                            jo.DefinirCodigo(-2L);
                            ((DadosAcaoServico)this.꽿꾆).DefinirErro(gv.꼚꾖());
                            jo.DefinirSucesso(false);
                            break;

                        default:
                            jo.DefinirSucesso(false);
                            break;
                    }

                    // This runs after every classified response, including after a retry has
                    // already returned.
                    this.꼻(0);
                }
            }

            return jo;
        }
    }
}
