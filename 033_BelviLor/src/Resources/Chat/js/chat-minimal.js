// Página do chat: funções que o controle chama por InvokeScript e ações que o controle lê nos campos
// ocultos (hiddenAction, hiddenFormulaContext). O envio em si é feito pelo controle (clique em sendButton).
(function () {
    var config = window.TRIA_CONFIG || {};

    function byId(id) { return document.getElementById(id); }

    function setHiddenAction(action, context) {
        if (context !== undefined) { var c = byId('hiddenFormulaContext'); if (c) { c.value = context; c.setAttribute('value', context); } }
        var h = byId('hiddenAction');
        if (h) { h.value = action; h.setAttribute('value', action); }
    }

    window.showWelcomeMessage = function () {
        var w = byId('welcomeMessage');
        if (!w) return;
        var user = document.body.getAttribute('data-welcome-user') || '';
        byId('welcomeLine1').innerText = (config.welcomeGreeting || 'Olá') + (user ? ', ' + user : '') + '!';
        byId('welcomeLine2').innerText = document.body.getAttribute('data-welcome-line2') || '';
        w.style.display = 'block';
    };

    window.hideWelcomeMessage = function () {
        var w = byId('welcomeMessage');
        if (w) w.style.display = 'none';
    };

    window.resetChatAndShowWelcome = function () {
        var area = byId('messagesArea');
        var w = byId('welcomeMessage');
        for (var i = area ? area.childNodes.length - 1 : -1; i >= 0; i--) {
            if (area.childNodes[i] !== w) area.removeChild(area.childNodes[i]);
        }
        window.setAttachedFileName(null);
        window.setReportSuggestionsContent(false, []);
        window.showWelcomeMessage();
    };

    window.setMessageApiId = function (streamingId, apiId) {
        var el = byId(streamingId);
        if (el) el.setAttribute('data-api-message-id', apiId);
    };

    window.updateFeedbackState = function (apiId, feedbackType) {
        var msgs = document.querySelectorAll('.chat-message.assistant');
        for (var i = 0; i < msgs.length; i++) {
            if (msgs[i].getAttribute('data-api-message-id') !== apiId && msgs[i].id !== apiId) continue;
            var up = msgs[i].querySelector('.feedback-thumbs-up');
            var down = msgs[i].querySelector('.feedback-thumbs-down');
            if (up) up.className = 'feedback-btn feedback-thumbs-up' + (feedbackType === 'LIKE' ? ' active' : '');
            if (down) down.className = 'feedback-btn feedback-thumbs-down' + (feedbackType === 'DISLIKE' ? ' active' : '');
        }
    };

    // Botão "Usar esta fórmula" abaixo de cada bloco de fórmula da mensagem.
    window.injectFormulaCopyButtons = function (contentDiv) {
        var blocos = contentDiv.querySelectorAll('.formula-text');
        for (var i = 0; i < blocos.length; i++) {
            var container = blocos[i].parentNode;
            if (container.getAttribute('data-formula-button')) continue;
            container.setAttribute('data-formula-button', 'true');
            var botao = document.createElement('button');
            botao.type = 'button';
            botao.className = 'formula-use-button';
            botao.innerText = 'Usar esta fórmula';
            botao.onclick = (function (bloco) {
                return function () { setHiddenAction('confirmFormulaSubstitution', bloco.innerText || bloco.textContent || ''); };
            })(blocos[i]);
            container.parentNode.insertBefore(botao, container.nextSibling);
        }
    };

    window.copyFormulaToClipboard = function (base64) {
        var texto;
        try { texto = decodeURIComponent(escape(atob(base64))); } catch (e) { return; }
        if (window.clipboardData) { window.clipboardData.setData('Text', texto); return; }
        var ta = document.createElement('textarea');
        ta.value = texto;
        document.body.appendChild(ta);
        ta.select();
        try { document.execCommand('copy'); } catch (e) { }
        document.body.removeChild(ta);
    };

    window.setAttachedFileName = function (name) {
        var el = byId('attachedFile');
        if (!el) return;
        el.innerText = name ? '\uD83D\uDCCE ' + name : '';
        el.style.display = name ? 'block' : 'none';
    };

    window.setReportSuggestionsVisible = function (visible) {
        var el = byId('reportSuggestions');
        if (el) el.style.display = visible && el.childNodes.length ? 'flex' : 'none';
    };

    // Cada sugestão vira a mensagem do usuário, enviada pelo botão Enviar.
    window.setReportSuggestionsContent = function (visible, labels) {
        var el = byId('reportSuggestions');
        if (!el) return;
        el.innerHTML = '';
        for (var i = 0; labels && i < labels.length; i++) {
            var b = document.createElement('button');
            b.type = 'button';
            b.className = 'report-suggestion';
            b.innerText = labels[i];
            b.onclick = (function (label) {
                return function () { var input = byId('chatInput'); input.value = label; byId('sendButton').click(); };
            })(labels[i]);
            el.appendChild(b);
        }
        window.setReportSuggestionsVisible(visible);
    };

    function ajustarAltura() {
        var input = byId('chatInput');
        input.style.height = 'auto';
        input.style.height = Math.min(input.scrollHeight, config.maxInputHeight || 120) + 'px';
    }

    document.addEventListener('keydown', function (e) {
        var alvo = e.target || e.srcElement;
        if (alvo && alvo.id === 'chatInput' && (e.key === 'Enter' || e.keyCode === 13) && !e.shiftKey) {
            e.preventDefault();
            byId('sendButton').click();
        }
    });

    document.addEventListener('input', function (e) {
        var alvo = e.target || e.srcElement;
        if (alvo && alvo.id === 'chatInput') ajustarAltura();
    });

    document.addEventListener('click', function (e) {
        var alvo = e.target || e.srcElement;
        if (!alvo || !alvo.getAttribute) return;
        if (alvo.id === 'savePdfButton') { setHiddenAction('saveReportPdf'); return; }
        var acao = alvo.getAttribute('data-rubrica-action');
        if (acao === 'apply') setHiddenAction('confirmRubricaApply');
        else if (acao === 'list') setHiddenAction('confirmRubricaListSimilar');
    });

    function iniciar() {
        var info = byId('aiInfoText');
        if (info && !info.innerText) info.innerText = config.infoText || '';
        window.showWelcomeMessage();
    }

    if (document.readyState === 'loading') document.addEventListener('DOMContentLoaded', iniciar);
    else iniciar();
})();
