namespace OpenArenaControlChat.Managers
{
    /// <summary>
    /// Textos, marcadores e formatos da tela do chat (português).
    /// </summary>
    public class LanguageManager
    {
        private static readonly LanguageManager instance = new LanguageManager();

        public static LanguageManager GetInstance() => instance;

        // Tela
        public string FontFamilyName => "Segoe UI";
        public string HeaderTitle => "Arena Intelligence";
        public string SendText => "Enviar";
        public string SendingText => "Enviando...";
        public string CancelButtonText => "";
        public string CancelButtonToolTip => "Cancelar a resposta";
        public string AgentsToggleToolTip => "Ativar a Arena Intelligence";
        public string InputPlaceholder => "";
        public string SqlRichTextBoxNamePrefix => "sqlRichTextBox";

        // Mensagens da conversa
        public string SystemName => "Arena Intelligence";
        public string YouName => "Você";
        public string ArenaIntelligenceTitle => "* Arena Intelligence";
        public string SystemsPrefixWithAsterisk => "* ";
        public string UserPrefixWithSpaces => "  Você (";
        public string TimestampSeparator => " (";
        public string TimestampFormat => "HH:mm";
        public string MessageSuffix => "):\n";
        public string LineBreak => "\n";
        public string AgentPrefixWithSpace => "Agente: ";
        public string AgentPrefixNoSpace => "Agente:";
        public string AgentPrefixLowerCase => "agente:";
        public string WelcomeMessage => "Olá! Ative a Arena Intelligence no botão acima para começar.";
        public string ActivatingArenaIntelligence => "Ativando a Arena Intelligence...";
        public string DeactivatingArenaIntelligence => "Desativando a Arena Intelligence...";
        public string ArenaIntelligenceActivatedWebSocket => "Arena Intelligence ativada. Faça sua pergunta.";
        public string ConnectionEstablished => "Conexão estabelecida.";
        public string ConnectionFailedTitle => "❌ Não foi possível conectar à Arena Intelligence.";
        public string ConnectionClosed => "Conexão encerrada.";
        public string AIManagerNotInitialized => "❌ A conexão com a IA não foi inicializada.";
        public string NotConnectedCannotSend => "Sem conexão: ative a Arena Intelligence para enviar mensagens.";
        public string ProcessingMessage => "Processando sua pergunta...";
        public string RequestCancelledByUser => "Requisição cancelada pelo usuário.";

        // Erros
        public string Error => "Erro";
        public string ErrorSuffix => ". Tente novamente.";
        public string ProcessingError => "❌ Erro ao processar: ";
        public string SendErrorPrefix => "❌ Erro ao enviar a mensagem: ";
        public string InnerErrorSeparator => " - ";
        public string WebSocketDisconnectionError => "❌ Erro ao desconectar: ";
        public string TransferSqlError => "Não foi possível transferir o SQL.";
        public string ErrorDetailsTitle => "Detalhes do erro";
        public string ErrorDetailsTypePrefix => "Tipo: ";
        public string ErrorDetailsMessageSeparator => "\nMensagem: ";
        public string ErrorDetailsStackSeparator => "\nPilha: ";

        // Markdown e blocos de SQL da resposta
        public string SqlBlockMarker => "```";
        public string MarkdownH3 => "###";
        public string MarkdownH4 => "####";
        public string MarkdownBoldOpen => "**";
        public string MarkdownBoldClose => "**";
        public string MarkdownBoldItalicClose => "***";
    }
}
