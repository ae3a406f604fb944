/*
 * Handles portal transfers the same way as the deletion connector. RegraRegistroUnico either takes
 * the response itself, closing the session and flagging failure on code -106, or leaves it to the
 * base handler.
 */
namespace Conectores
{
    using Nucleo;
    using Persistencia;
    using ServicoAtendimento;

    public class ConectorRegistroUnico : ConexaoApiPortal
    {
        protected override void TratarResposta(Retorno retorno, Resposta resposta, Sessao sessao)
        {
            RegraRegistroUnico regra = new RegraRegistroUnico(ObterConexao());
            if (regra.Verificar(retorno, resposta, ObterRegistro()))
            {
                if (retorno.ObterCodigo() == -106)
                {
                    sessao.Encerrar();
                    DefinirFalha(true);
                    return;
                }
            }
            else
            {
                base.TratarResposta(retorno, resposta, sessao);
            }
        }
    }
}
