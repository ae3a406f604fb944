/*
 * Extends the base API response handling for company transfers. After the base handler runs, a
 * company-table transfer rejected with HTTP 400 is queued to repeat if the company has neither a
 * record nor a link and the verifier still allows repeating.
 */
namespace Conectores
{
    using atendimento.Enums;
    using Nucleo;
    using Persistencia;

    public class ConectorEmpresa : ConexaoApi
    {
        protected override void TratarResposta(Retorno retorno, Resposta resposta, Sessao sessao)
        {
            VerificadorEmpresa verificador = new VerificadorEmpresa(ObterConexao());

            base.TratarResposta(retorno, resposta, sessao);

            // The && operators stop at the first false test, so the three verifier queries run
            // only once table type and status match.
            if (((Transferencia)ObterRegistro()).ObterTabela().ObterTipo() == TransferTables.EmpresaOnvio && resposta.ObterStatus() == System.Net.HttpStatusCode.BadRequest && !verificador.PossuiCadastro(((Transferencia)ObterRegistro()).ObterEmpresa()) && !verificador.PossuiVinculo(((Transferencia)ObterRegistro()).ObterEmpresa()) && verificador.PodeRepetir(ObterRegistro()))
            {
                ObterGrupoExecucao().AlterarStatus(ExecutionGroupStatus.Started);
                // Reopens the execution group and marks the return for repetition with code -5.
                retorno.DefinirRepetir(true);
                retorno.DefinirCodigo(-5);
            }
        }
    }
}
