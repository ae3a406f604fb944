/*
 * Handles deletion transfers. RegraExclusao decides whether the connector answers a response
 * itself or leaves it to the base handler. MontarConteudo builds the request body either from the
 * record's stored content or from the table's template.
 */
namespace Conectores
{
    using atendimento.Enums;
    using Nucleo;
    using Persistencia;
    using ServicoAtendimento;

    public class ConectorExclusao : ConexaoApi
    {
        protected override void TratarResposta(Retorno retorno, Resposta resposta, Sessao sessao)
        {
            RegraExclusao regra = new RegraExclusao(ObterConexao());

            // When the rule takes the response, base handling is skipped. Only code -106 then
            // triggers anything more.
            if (regra.Verificar(retorno, resposta, ObterRegistro()))
            {
                if (retorno.ObterCodigo() == -106)
                {
                    sessao.Encerrar();
                    // Closes the session and raises the shared Globais flag that the groupers read
                    // in PossuiFalha.
                    DefinirFalha(true);
                    return;
                }
            }
            else
            {
                base.TratarResposta(retorno, resposta, sessao);
            }
        }

        public override string MontarConteudo(RegistroTransferencia registro)
        {
            string conteudo = string.Empty;
            if (registro != null)
            {
                Transferencia models = (Transferencia)registro;
                // Example: for a table with code 12 and a record identifier 345, both markers in
                // the template become 12 and 345. Delete actions send the stored content
                // unchanged, and a null record yields an empty string.
                conteudo = models.ObterAcao() == ActionType.Delete
                    ? registro.ObterConteudo()
                    : models.ObterTabela().ObterModelo().Replace(Constantes.Envio.MarcadorCodigo, models.ObterTabela().ObterCodigo().ToString()).Replace(Constantes.Envio.MarcadorIdentificador, registro.ObterIdentificador().ToString());
            }
            return conteudo;
        }
    }
}
