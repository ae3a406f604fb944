using atendimento.AtendimentoOnvio.Publicacao.Util.Enum;
using Newtonsoft.Json;

namespace atendimento.AtendimentoOnvio.Publicacao.Util
{
    /// <summary>
    /// Estrutura de contratos do processo de publicação dos produtos
    /// </summary>
    public class ContratoPublicacao
    {
        /// <summary>
        /// Identifica o tipo de contrato a ser preenchido pelo produto com os dados para publicação
        /// </summary>
        [JsonProperty("contractType")]
        public TipoContrato iTipoContrato;
    }

    /// <summary>
    /// Contrato do processo de publicação com uso de generics para definir o conteúdo do contrato
    /// </summary>
    /// <typeparam name="TContrato">Contrato-generics a ser preenchido pelo produto</typeparam>
    public class ContratoPublicacao<TContrato> : ContratoPublicacao
    {
        /// <summary>
        /// Generics param para definir o contrato que será preenchido
        /// </summary>
        [JsonProperty("contract")]
        public TContrato contrato;
    }
}
