using atendimento.Enums;
using System.Data;

namespace atendimento.AtendimentoOnvio.Publicacao.Util
{
    /// <summary>
    /// Template for one publication destination. It runs three steps in order, and each step runs
    /// only if the previous one returned Success.
    /// </summary>
    public abstract class ControlePublicar
    {
        protected int iiTipoPublicao { get; set; }
        /// <summary>
        /// Construtor
        /// </summary>
        /// <param name="aiTipoPublicacao">Tipo de publicação</param>
        public ControlePublicar(int aiTipoPublicacao)
        {
            iiTipoPublicao = aiTipoPublicacao;
        }
        /// <summary>
        /// método que publica um documento no onvio
        /// </summary>
        /// <param name="aDataRowPublicacao">informações do documento</param>
        public GeneralReturns publicarDocumento(DataRow aDataRowPublicacao)
        {
            GeneralReturns lRetorno;
            lRetorno = antesPublicacao(aDataRowPublicacao);
            // Any non-Success result, including Warning from the pre-check, stops the chain and is
            // returned unchanged.
            if (lRetorno == GeneralReturns.Success)
            {
                lRetorno = uploadArquivo(aDataRowPublicacao);
            }
            if (lRetorno == GeneralReturns.Success)
            {
                lRetorno = depoisPublicacao(aDataRowPublicacao);
            }
            return lRetorno;
        }

        protected abstract GeneralReturns antesPublicacao(DataRow aDataRowPublicacao);

        /// <summary>
        /// Publica documento no Onvio
        /// </summary>
        /// <param name="aDataRow">linha atual da grid com os dados a serem salvos precisa conter as chaves
        /// I_DOCUMENTO e EMPRESA</param>
        /// <returns>Retorna o resultado da publicação</returns>
        protected abstract GeneralReturns uploadArquivo(DataRow aDataRow);

        /// <summary>
        /// Processamento pós publicação
        /// </summary>
        /// <param name="aDataRowPublicacao">linha atual da grid com os dados a serem salvos precisa conter as chaves
        /// I_DOCUMENTO e EMPRESA</param>
        protected abstract GeneralReturns depoisPublicacao(DataRow aDataRowPublicacao);

    }
}
