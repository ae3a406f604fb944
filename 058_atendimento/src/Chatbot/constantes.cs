/*
 * Defines the chatbot's processing and report situations as enums. It also repeats some processing
 * values as long constants, next to action flags and a blocked-document message.
 */
using System.Data.Common;
using System.Data.Odbc;

namespace atendimento.Chatbot
{
    public enum SituacaoProcessamento
    {
        ErroSemMotivo = -2,
        Erro = -1,
        Pendente = 0,
        EmProcessamento = 1,
        Concluido = 2
    }

    public enum SituacaoRelatorio
    {
        OK = 0,
        Inexistente = -1,
        Desatualizado = -2
    }

    public static class ConstantesChatbot
    {
        /// <summary>
        /// These mirror SituacaoProcessamento: -2, -1, 1 and 2 match ErroSemMotivo, Erro,
        /// EmProcessamento and Concluido, and no constant exists for Pendente (0).
        /// </summary>
        public const long SITUACAO_ERRO_SEM_MOTIVO = -2;
        public const long SITUACAO_ERRO = -1;
        public const long SITUACAO_EM_PROCESSAMENTO = 1;
        public const long SITUACAO_CONCLUIDO = 2;
        public const int ACAO_DEPENDE_ESCRITORIO = 1;
        public const int ACAO_NAO_DEPENDE_ESCRITORIO = 0;
        public const string MENSAGEM_DOCUMENTO_BLOQUEADO = "Já existe um documento com mesmo nome na mesma pasta que já foi lido. Para republicar, por favor exclua o documento e clique em 'Repetir'.";
    }
}
