namespace BelviLor.Core.Utils
{
    /// <summary>
    /// Constantes de mensagens de erro exibidas ao usuário na UI do chat.
    /// Centralizadas aqui para facilitar ajustes futuros e padronização entre todas as funções que mostram erro ao usuário.
    /// </summary>
    public static class ErroMensagens
    {
        /// <summary>Usada na etapa do scan: exibe "Arquivo com falha de segurança" via ShowError.</summary>
        public const string ArquivoFalhaSeguranca = "Arquivo com falha de segurança";

        /// <summary>Ao falhar criar sessão antes do upload: texto em InvokeUploadFailureAndResetUI/ErroMensagem text box.</summary>
        public const string NaoFoiPossivelCriarSessao = "Não foi possível criar sessão.";

        /// <summary>Fluxo pós-upload: falha WS dedicado; exibida em InvokeUploadFailureAndResetUI.</summary>
        public const string NaoFoiPossivelConectarWebSocket = "Não foi possível conectar WebSocket dedicado para esta sessão.";

        /// <summary>SendInitialWithFileMessage: falha ao ler o arquivo.</summary>
        public const string ArquivoNaoEncontradoOuNaoLegivel = "Arquivo não encontrado ou não legível.";

        /// <summary>Catches de upload (Falha no envio + mensagem); InvokeUploadFailureAndResetUI.</summary>
        public const string ErroNoUpload = "Erro no upload.";

        /// <summary>Erro HTTP/400 da API, mensagem "O loop foi abortado.", e catch genéricos do auto-attach/upload.</summary>
        public const string FalhaAoCarregarDados = "Houve uma falha ao carregar seus dados. Por favor, tente novamente mais tarde.";

        /// <summary>Scan task exceção/timeout; updateStatusOnError = false, apenas remove arquivo e mostra mensagem.</summary>
        public const string TimeoutVerificacaoSeguranca = "Tempo esgotado aguardando a verificação de segurança do arquivo. Tente novamente.";

        /// <summary>HTTP 401/403 ao iniciar mensagem ou conversa se a IA/agente recusa autenticação ("unauthorized" no corpo). {0} = código.</summary>
        public const string IaAcessoNaoAutorizado = "Não foi autorizado o acesso ao assistente de IA. Feche e abra o Domínio para renovar sua sessão; se continuar, o suporte precisa liberar o assistente para este ambiente. (código {0} · partner-token)";

        /// <summary>Cliente HTTP expira o tempo (ex.: 504 Gateway Timeout no token Okta). Não confundir com ArquivoNaoEncontrado.</summary>
        public const string IaAutenticacaoSemResposta = "O serviço de autenticação do assistente de IA não respondeu. Tente novamente em alguns instantes. (código: tempo esgotado · partner-token)";

        /// <summary>Falha HTTP na autenticação (ex.: 502). {0}: número.</summary>
        public const string IaServicoIndisponivel = "O assistente de IA está indisponível: o serviço de autenticação não respondeu corretamente. Isso é do ambiente, não do seu acesso — tente novamente em alguns minutos e avise o suporte se persistir. (código {0} · partner-token)";
    }
}
