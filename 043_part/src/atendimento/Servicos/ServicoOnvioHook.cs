/*
 * Uploads a zipped payload to the Services API, using credentials from GodsPersonalHandler, and
 * turns the HTTP status into the boolean on the returned GenericClassRetorno. An Unauthorized
 * reply can trigger a single retry with refreshed credentials, and error text is written through
 * RetornoService().
 */
using atendimento.Comum;
using atendimento.Servicos.Base;
using System.Net;

namespace atendimento.Servicos
{
    public class ServicoOnvioHook : atendimento.Solbenor.ServicoOnvioBase
    {
        public GenericClassRetorno UploadRawBytesZip(string uri, string jsonData, global::꽀.RequisicaoRestServico.EMethod method = global::꽀.RequisicaoRestServico.EMethod.POST, bool reentry = false)
        {
            // If the credential lookup fails, that result is returned as is and nothing is sent.
            GenericClassRetorno result = GodsPersonalHandler();

            if (result.Success())
            {
                var gp = (GodsPersonal)result.ErrorGetResult();
                result = this.ServicesUploadZipRawBytes(atendimento.Solbenor.Api.ApiOnvio.Services, method, gp, uri, jsonData, string.Empty, a.gv.꽋꽽());
                if (result.Success())
                {
                    switch (((Nucleo.RespostaHttp)result.ErrorGetResult()).StatusCode())
                    {
                        case HttpStatusCode.OK:
                        case HttpStatusCode.Accepted:
                            result.SetTrue(true);
                            break;

                        // A retry happens only when reentry is true, and the retry calls this
                        // method with reentry false, so recursion goes at most one level deep.
                        // Because the default is false, there is no retry unless the caller asks
                        // for it.
                        case HttpStatusCode.Unauthorized:
                            if (reentry)
                            {
                                gp.ReGet();
                                base.GModeloOnvio(true);
                                if (!this.ReRequestOnvio().PersonalIsEmpty() && base.PrimeiraTentativa(gp.ErrorGetResult()))
                                {
                                    result = UploadRawBytesZip(uri, jsonData, method, false);
                                }
                                else
                                {
                                    // Id -2 marks the case where the refreshed credentials were
                                    // empty or PrimeiraTentativa refused the retry.
                                    result.ErrorSetId(-2);
                                    ((GenericClassDados)RetornoService()).DefinirErro(a.gv.꼚꾖());
                                    ((GenericClassDados)RetornoService()).DefinirMensagem(a.gv.꼺꼢());
                                    result.SetTrue(false);
                                }
                            }
                            // Runs after any retry, so an Unauthorized reply that is still
                            // present, whether from the first call or the retry, ends as false.
                            if (((Nucleo.RespostaHttp)result.ErrorGetResult()).StatusCode().Equals(HttpStatusCode.Unauthorized))
                            {
                                result.SetTrue(false);
                            }
                            break;

                        default:
                            ((GenericClassDados)RetornoService()).DefinirErro(a.gv.꽬꾒());
                            ((GenericClassDados)RetornoService()).DefinirMensagem(a.gv.꽬꾒());
                            result.SetTrue(false);
                            break;
                    }
                    // Called after every handled status, but skipped when the upload call itself
                    // fails.
                    SetarAutenticacaoNula(0);
                }
                else
                {
                    ((GenericClassDados)RetornoService()).DefinirErro(a.gv.꽬꾒());
                    ((GenericClassDados)RetornoService()).DefinirMensagem(a.gv.꽬꾒());
                }
            }
            return result;
        }
    }
}
