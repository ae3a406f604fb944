// Configuração da página do chat (lida por chat-minimal.js).
window.TRIA_CONFIG = {
    welcomeGreeting: 'Olá',
    maxInputHeight: 120,
    infoText: 'Este assistente gera conteúdo através da IA  '
};
