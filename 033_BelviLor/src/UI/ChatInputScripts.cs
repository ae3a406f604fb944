/*
 * Builds JavaScript text that the host runs in the chat page to drive the chat input, the send and
 * attach buttons, the connection-status pill, the layout and formula copying.
 * GetConfigureChatInputScript installs setChatInputEnabled, resetChatInputHeight and
 * updateDataPlaceholder on window. Most other scripts call these only after a typeof check and
 * then repeat the same DOM edits directly, so they still act if configuration never ran. C# values
 * enter the scripts either as bare true/false literals or as JSON-serialized string literals. The
 * input's data-placeholder attribute carries placeholder text between scripts.
 * GetInitializationScript alone returns HTML markup, a script element.
 */
using System;
using Newtonsoft.Json;
using BelviLor.Core.Models;

namespace BelviLor.UI
{
    /// <summary>
    /// Holds no state: each method only assembles a string from its arguments, so the same
    /// arguments always give the same script, and what that script does depends on the page it runs
    /// in.
    /// </summary>
    public static class ChatInputScripts
    {
        /// <summary>
        /// Returns an immediately invoked function that wires up chatInput. It stops at once if
        /// chatInput is missing. Otherwise it sets the wrapper's attach class, copies the
        /// placeholder into data-placeholder, and defines the window helpers before checking
        /// data-listeners-attached. So a second run replaces the helpers with ones built from the
        /// new arguments, while the listeners, the closing attach-button block and the delayed
        /// height reset run only the first time. Those listeners hide the visible placeholder on
        /// focus, keydown or non-blank input, and restore it from data-placeholder on blur when the
        /// text is blank.
        /// </summary>
        public static string GetConfigureChatInputScript(
            bool isRubricasMode = false,
            bool attachButtonAvailable = false,
            string attachTooltipAvailable = null,
            string attachTooltipUnavailable = null)
        {
            // A null argument falls back to the tooltip text from ChatPersonalization; an empty
            // string is kept as given, since ?? only replaces null.
            attachTooltipAvailable = attachTooltipAvailable ?? ChatPersonalization.AttachTooltipAvailable;
            // Same null fallback for the text shown while attaching is unavailable.
            attachTooltipUnavailable = attachTooltipUnavailable ?? ChatPersonalization.AttachTooltipUnavailable;

            // Serializing gives a quoted, escaped JavaScript string literal, so quotes,
            // backslashes or line breaks in the tooltip cannot end the literal early; it is pasted
            // into the script without added quotes. It becomes the attach tooltip text whenever
            // setChatInputEnabled runs with attaching available.
            string jsonAvail = JsonConvert.SerializeObject(attachTooltipAvailable);
            // Used in two places: inside setChatInputEnabled when attaching is unavailable, and in
            // the first-run block near the end that disables the attach button right after setup.
            string jsonUnavail = JsonConvert.SerializeObject(attachTooltipUnavailable);
            // C# bool.ToString gives True or False, which JavaScript would read as undefined
            // identifiers, so lowercase literals are written out; this one becomes the script
            // variable isRubricasMode.
            string isRubricasJs = isRubricasMode ? "true" : "false";
            // Becomes attachButtonAvailable, which adds or removes the no-attach-button class on
            // the input's parent and decides whether setChatInputEnabled lets the attach button
            // follow the enabled flag or keeps it disabled.
            string attachBtnJs = attachButtonAvailable ? "true" : "false";

            // adjustHeight keeps the input between one and six lines. It sets height to auto to
            // read scrollHeight, keeps that natural height if it is at most 2 px over the six-line
            // height, and otherwise caps it and enables scrolling. For example, 20 px lines with 8
            // px padding give 36 to 136 px, so 137 stays 137 unscrolled and 140 becomes 136 with a
            // scrollbar. Enter without Shift or Ctrl clicks sendButton only if both it and the
            // input are enabled, and a second Enter within 500 ms is ignored. Shift or Ctrl+Enter
            // inserts a newline at the caret.
            return @"
                (function() {
                    var isRubricasMode = " + isRubricasJs + @";
                    var attachButtonAvailable = " + attachBtnJs + @";
                    var input = document.getElementById('chatInput');
                    if (!input) return;

                    var wrapperEl = input.parentElement;
                    if (wrapperEl) {
                        if (attachButtonAvailable) {
                            wrapperEl.classList.remove('no-attach-button');
                        } else {
                            wrapperEl.classList.add('no-attach-button');
                        }
                    }

                    var originalPlaceholder = input.getAttribute('placeholder') || input.getAttribute('data-placeholder') || 'Peça a Domínio IA';
                    input.setAttribute('data-placeholder', originalPlaceholder);
                    
                    window.updateDataPlaceholder = function(newPlaceholder) {
                        if (input) {
                            input.setAttribute('data-placeholder', newPlaceholder);
                        }
                    };
                    
                    var LINES_INIT = 1;
                    var LINES_MAX = 6;
                    function getLineHeightPx() {
                        var cs = getComputedStyle(input);
                        var lh = parseFloat(cs.lineHeight);
                        if (!lh || isNaN(lh)) lh = parseFloat(cs.fontSize) * 1.4;
                        return Math.ceil(lh);
                    }
                    function getHeightForLines(lines) {
                        var lh = getLineHeightPx();
                        var cs = getComputedStyle(input);
                        var pt = parseFloat(cs.paddingTop) || 0;
                        var pb = parseFloat(cs.paddingBottom) || 0;
                        return Math.ceil(lh * lines + pt + pb);
                    }
                    
                    function getBottomReserved() {
                        return 0;
                    }
                    function setWrapperHeight(contentH) {
                        var wrapper = input && input.parentElement;
                        if (wrapper) wrapper.style.height = contentH + 'px';
                    }
                    
                    window.resetChatInputHeight = function() {
                        if (!input) return;
                        var minH = getHeightForLines(LINES_INIT);
                        input.style.height = minH + 'px';
                        input.style.overflow = 'hidden';
                        setWrapperHeight(minH);
                        var scrollEl = document.getElementById('inputScrollbar');
                        if (scrollEl) {
                            scrollEl.classList.remove('visible');
                            scrollEl.style.height = '';
                            scrollEl.style.top = '';
                        }
                    };
                    
                    function adjustHeight() {
                        if (!input) return;
                        var minH = getHeightForLines(LINES_INIT);
                        var maxH = getHeightForLines(LINES_MAX);
                        
                        if (!input.value || input.value.trim() === '') {
                            input.style.height = minH + 'px';
                            input.style.overflowY = 'hidden';
                            setWrapperHeight(minH);
                            return;
                        }
                        
                        input.style.height = 'auto';
                        var naturalH = input.scrollHeight;
                        var tolerance = 2;
                        var contentH = naturalH <= (maxH + tolerance) ? naturalH : maxH;
                        var h = Math.max(minH, contentH);
                        input.style.height = h + 'px';
                        setWrapperHeight(h);
                        if (naturalH > (maxH + tolerance)) {
                            input.style.overflowY = 'auto';
                        } else {
                            input.style.overflowY = 'hidden';
                        }
                    }
                    
                    window.setChatInputEnabled = function(enabled) {
                        if (!input) return;
                        var wrapper = input.parentElement;
                        if (wrapper) {
                            if (enabled) wrapper.classList.remove('chat-input-disabled');
                            else wrapper.classList.add('chat-input-disabled');
                        }
                        input.disabled = !enabled;
                        input.style.opacity = enabled ? '1' : '0.5';
                        input.style.cursor = enabled ? 'text' : 'not-allowed';
                            if (enabled) {
                                input.removeAttribute('disabled');
                                // Ao reabilitar, restaurar placeholder visível só se o input estiver vazio
                                if (!input.value || input.value.trim() === '') {
                                var placeholder = input.getAttribute('data-placeholder');
                                if (placeholder) {
                                    input.setAttribute('placeholder', placeholder);
                                }
                            }
                        } else {
                            input.setAttribute('disabled', 'true');
                        }
                        var btn = document.getElementById('sendButton');
                        if (btn) {
                            btn.disabled = !enabled;
                            if (enabled) {
                                btn.removeAttribute('disabled');
                                btn.style.opacity = '1';
                                btn.style.cursor = 'pointer';
                                btn.style.pointerEvents = 'auto';
                            } else {
                                btn.setAttribute('disabled', 'true');
                                btn.style.opacity = '0.5';
                                btn.style.cursor = 'not-allowed';
                                btn.style.pointerEvents = 'auto';
                            }
                        }
                        var attachBtn = document.getElementById('attachButton');
                        var attachTooltip = document.getElementById('attachButtonTooltip');
                        function setAttachTooltipText(text) {
                            if (attachTooltip) attachTooltip.textContent = text;
                        }
                        if (attachBtn) {
                            if (!attachButtonAvailable) {
                                attachBtn.disabled = true;
                                attachBtn.setAttribute('disabled', 'true');
                                attachBtn.removeAttribute('title');
                                setAttachTooltipText(" + jsonUnavail + @");
                                attachBtn.style.opacity = '0.5';
                                attachBtn.style.cursor = 'not-allowed';
                            } else {
                                attachBtn.disabled = !enabled;
                                attachBtn.removeAttribute('title');
                                setAttachTooltipText(" + jsonAvail + @");
                                if (enabled) {
                                    attachBtn.removeAttribute('disabled');
                                    attachBtn.style.opacity = '1';
                                    attachBtn.style.cursor = 'pointer';
                                } else {
                                    attachBtn.setAttribute('disabled', 'true');
                                    attachBtn.style.opacity = '0.5';
                                    attachBtn.style.cursor = 'not-allowed';
                                }
                            }
                        }
                        var body = document.body;
                        if (body) {
                            if (enabled) body.classList.remove('chat-suggestions-disabled');
                            else body.classList.add('chat-suggestions-disabled');
                        }
                    };
                    
                    function removePlaceholder() {
                        if (input) {
                            input.removeAttribute('placeholder');
                        }
                    }
                    
                    function restorePlaceholderIfEmpty() {
                        if (input && (!input.value || input.value.trim() === '')) {
                            // data-placeholder é atualizado dinamicamente pelo C# quando o modo muda
                            var placeholder = input.getAttribute('data-placeholder');
                            if (!placeholder) {
                                placeholder = input.getAttribute('placeholder') || 'Peça a Domínio IA';
                                input.setAttribute('data-placeholder', placeholder);
                            }
                            input.setAttribute('placeholder', placeholder);
                        }
                    }
                    
                    // data-listeners-attached evita registrar listeners mais de uma vez
                    if (input.hasAttribute('data-listeners-attached')) {
                        return;
                    }
                    input.setAttribute('data-listeners-attached', 'true');
                    
                    input.addEventListener('input', function() {
                        adjustHeight();
                        if (input.value && input.value.trim() !== '') {
                            removePlaceholder();
                        }
                    }, false);
                    
                    var lastSendTrigger = 0;
                    input.addEventListener('keydown', function(e) {
                        removePlaceholder();
                        
                        // Enter = enviar; Shift+Enter ou Ctrl+Enter = quebra de linha
                        if (e.keyCode === 13 || e.which === 13) {
                            var isNewline = e.shiftKey || e.ctrlKey;
                            if (isNewline) {
                                e.preventDefault();
                                var start = input.selectionStart, end = input.selectionEnd, val = input.value;
                                input.value = val.substring(0, start) + '\n' + val.substring(end);
                                input.selectionStart = input.selectionEnd = start + 1;
                                adjustHeight();
                            } else {
                                e.preventDefault();
                                var now = typeof Date.now === 'function' ? Date.now() : new Date().getTime();
                                if (now - lastSendTrigger < 500) { return; }
                                lastSendTrigger = now;
                                var btn = document.getElementById('sendButton');
                                if (btn && !btn.disabled && !input.disabled) {
                                    btn.click();
                                } else {
                                    input.focus();
                                }
                            }
                        }
                    }, false);
                    
                    input.addEventListener('focus', function() {
                        removePlaceholder();
                    }, false);
                    
                    input.addEventListener('blur', function() {
                        restorePlaceholderIfEmpty();
                    }, false);
                    
                    input.addEventListener('paste', function() {
                        setTimeout(function() {
                            adjustHeight();
                            if (input.value && input.value.trim() !== '') {
                                removePlaceholder();
                            }
                        }, 10);
                    }, false);
                    
                    if (document.activeElement === input) {
                        removePlaceholder();
                    }
                    
                    if (!attachButtonAvailable) {
                        var ab = document.getElementById('attachButton');
                        var att = document.getElementById('attachButtonTooltip');
                        if (ab) {
                            ab.disabled = true;
                            ab.setAttribute('disabled', 'true');
                            ab.removeAttribute('title');
                            ab.style.opacity = '0.5';
                            ab.style.cursor = 'not-allowed';
                        }
                        if (att) att.textContent = " + jsonUnavail + @";
                    }
                    
                    setTimeout(function() {
                        resetChatInputHeight();
                    }, 100);
                })();
            ";
        }

        /// <summary>
        /// Turns chat input on. It calls setChatInputEnabled(true) when that exists, then enables
        /// the input wrapper, chatInput and sendButton directly, so the page ends up enabled even
        /// without the configure script. Any exception is swallowed.
        /// </summary>
        public static string GetEnableChatScript()
        {
            // Besides what setChatInputEnabled does, this also sets the input's pointerEvents to
            // auto. The wrapper is found by the input-wrapper class rather than as the input's
            // parent.
            return @"(function(){ try { if (typeof setChatInputEnabled === 'function') setChatInputEnabled(true); var w = document.querySelector('.input-wrapper'); if (w) w.classList.remove('chat-input-disabled'); var i = document.getElementById('chatInput'); if (i) { i.removeAttribute('disabled'); i.disabled = false; i.style.opacity = '1'; i.style.cursor = 'text'; i.style.pointerEvents = 'auto'; } var b = document.getElementById('sendButton'); if (b) { b.removeAttribute('disabled'); b.disabled = false; b.style.opacity = '1'; b.style.cursor = 'pointer'; b.style.pointerEvents = 'auto'; } } catch (e) {} })();";
        }

        /// <summary>
        /// Turns chat input off through setChatInputEnabled when it is defined, then disables
        /// sendButton directly.
        /// </summary>
        public static string GetDisableChatScript()
        {
            // Here the send button gets pointerEvents none, where setChatInputEnabled(false)
            // leaves it at auto, so after this script the disabled button receives no pointer
            // events. Without the configure script only the button is disabled and the input stays
            // as it was.
            return @"(function() {
                try {
                    if (typeof setChatInputEnabled === 'function') setChatInputEnabled(false);
                    var btn = document.getElementById('sendButton');
                    if (btn) { btn.setAttribute('disabled', 'true'); btn.disabled = true; btn.style.opacity = '0.5'; btn.style.cursor = 'not-allowed'; btn.style.pointerEvents = 'none'; }
                } catch (e) { }
            })();";
        }

        /// <summary>
        /// Only forwards the flag to setChatInputEnabled. Unlike the enable and disable scripts it
        /// has no direct fallback, so it does nothing on a page where the configure script has not
        /// run.
        /// </summary>
        public static string GetSetChatInputEnabledOnlyScript(bool enabled)
        {
            // Lowercase literal, since the value is spliced in as JavaScript source.
            string jsBool = enabled ? "true" : "false";
            return "(function(){ try { if (typeof setChatInputEnabled === 'function') setChatInputEnabled(" + jsBool + "); } catch (e) {} })();";
        }

        /// <summary>
        /// Empties chatInput, sets both its visible placeholder and the stored data-placeholder to
        /// the given text, and shrinks the input back to one line. The result is a plain statement
        /// list, not wrapped in a function, so its var input is declared in whatever scope the host
        /// evaluates it in.
        /// </summary>
        public static string GetClearInputAndSetPlaceholderScript(string placeholder)
        {
            // A null placeholder becomes an empty string, which then blanks the placeholder;
            // serializing makes it a quoted, escaped literal.
            string jsonPh = Newtonsoft.Json.JsonConvert.SerializeObject(placeholder ?? string.Empty);
            // The input is cleared through innerText, value and textContent, so it is emptied
            // whether chatInput is a form field or an editable element. updateDataPlaceholder
            // writes the same attribute when the configure script has run. resetChatInputHeight is
            // called outside the if, guarded only by its typeof check.
            return "var input = document.getElementById('chatInput'); if (input) { input.innerText = ''; input.value = ''; input.textContent = ''; input.setAttribute('data-placeholder', " + jsonPh + "); input.setAttribute('placeholder', " + jsonPh + "); if (typeof window.updateDataPlaceholder === 'function') window.updateDataPlaceholder(" + jsonPh + "); } if (typeof resetChatInputHeight === 'function') resetChatInputHeight();";
        }

        /// <summary>
        /// Like the clear-and-placeholder script, but it also disables the input and removes its
        /// focus, all inside a function so its variables stay local.
        /// </summary>
        public static string GetClearInputDisableAndSetPlaceholderScript(string placeholder)
        {
            // Null becomes an empty string before serializing.
            string jsonPh = Newtonsoft.Json.JsonConvert.SerializeObject(placeholder ?? string.Empty);
            // setChatInputEnabled(false) also disables the send and attach buttons and adds
            // chat-suggestions-disabled to the body. The height reset sits inside the if here, so
            // nothing at all happens when chatInput is missing.
            return @"(function() {
                var input = document.getElementById('chatInput');
                if (input) {
                    input.innerText = ''; input.value = ''; input.textContent = '';
                    input.setAttribute('data-placeholder', " + jsonPh + @");
                    input.setAttribute('placeholder', " + jsonPh + @");
                    if (typeof window.updateDataPlaceholder === 'function') window.updateDataPlaceholder(" + jsonPh + @");
                    if (typeof setChatInputEnabled === 'function') setChatInputEnabled(false);
                    input.blur();
                    if (typeof resetChatInputHeight === 'function') resetChatInputHeight();
                }
            })();";
        }

        /// <summary>
        /// Returns the chat text to the host as the script's completion value. value is preferred,
        /// and innerText is the fallback for elements whose value is undefined or null; anything
        /// that is not a string becomes empty. The text is trimmed, so a whitespace-only message,
        /// or a missing chatInput, comes back as an empty string.
        /// </summary>
        public static string GetGetChatInputValueScript()
        {
            return "(function(){ var i = document.getElementById('chatInput'); if (!i) return ''; var v = (i.value != null ? i.value : (i.innerText != null ? i.innerText : '')); return (typeof v === 'string' ? v : '').trim(); })();";
        }

        /// <summary>
        /// Puts a message back into chatInput, then re-enables and focuses it; sendButton and the
        /// wrapper are left untouched.
        /// </summary>
        public static string GetRestoreMessageToInputScript(string message)
        {
            // JSON serialization quotes and escapes the message, so quotes or line breaks inside
            // it arrive as the same text; null becomes empty.
            string jsonMsg = Newtonsoft.Json.JsonConvert.SerializeObject(message ?? string.Empty);
            // Setting value from script does not fire the input event, so the height listener does
            // not run and the input keeps its height until the next typing or reset. focus
            // triggers the configure script's focus listener, which removes the visible
            // placeholder.
            return "(function(){ try {\r\n                var el = document.getElementById('chatInput');\r\n                if (el) {\r\n                    el.innerText = " + jsonMsg + ";\r\n                    el.value = " + jsonMsg + ";\r\n                    el.textContent = " + jsonMsg + ";\r\n                    el.removeAttribute('disabled');\r\n                    el.disabled = false;\r\n                    el.style.opacity = '1';\r\n                    el.style.cursor = 'text';\r\n                    el.style.pointerEvents = 'auto';\r\n                    el.focus();\r\n                }\r\n            } catch(e) {} })();";
        }

        /// <summary>
        /// Enables the input and the send button, sets the placeholder and resets the input to one
        /// line. It calls setChatInputEnabled when present and also applies the same changes
        /// directly.
        /// </summary>
        public static string GetEnableInputWithPlaceholderScript(string placeholder)
        {
            // Null becomes an empty string before serializing.
            string jsonPh = Newtonsoft.Json.JsonConvert.SerializeObject(placeholder ?? string.Empty);
            // The placeholder is written to both attributes without checking whether the input
            // already holds text, and resetChatInputHeight shrinks the input to one line even if
            // text remains. contentEditable is set to true only when the element exposes that
            // property.
            return "(function(){ try {\r\n                if (typeof setChatInputEnabled === 'function') setChatInputEnabled(true);\r\n                var input = document.getElementById('chatInput');\r\n                if (input) {\r\n                    input.removeAttribute('disabled');\r\n                    input.disabled = false;\r\n                    input.style.opacity = '1';\r\n                    input.style.cursor = 'text';\r\n                    input.style.pointerEvents = 'auto';\r\n                    if (typeof input.contentEditable !== 'undefined') input.contentEditable = 'true';\r\n                    var ph = " + jsonPh + ";\r\n                    input.setAttribute('placeholder', ph);\r\n                    input.setAttribute('data-placeholder', ph);\r\n                    if (typeof window.updateDataPlaceholder === 'function') window.updateDataPlaceholder(ph);\r\n                }\r\n                var btn = document.getElementById('sendButton');\r\n                if (btn) { btn.removeAttribute('disabled'); btn.disabled = false; btn.style.opacity = '1'; btn.style.cursor = 'pointer'; btn.style.pointerEvents = 'auto'; }\r\n                if (typeof resetChatInputHeight === 'function') resetChatInputHeight();\r\n            } catch(e) {} })();";
        }

        /// <summary>
        /// Shows the connecting state. It disables chatInput and sendButton directly, with
        /// pointerEvents none, and sets a fixed placeholder literal.
        /// </summary>
        public static string GetDisableChatInputConnectingScript()
        {
            // It neither calls setChatInputEnabled nor touches data-placeholder, so a later blur
            // or enable on an empty input brings back the stored placeholder. setChatInputEnabled
            // alone does not undo pointerEvents none on the input. GetEnableChatScript,
            // GetEnableInputWithPlaceholderScript and GetSetInputEnabledWithPlaceholderScript
            // reset it to auto.
            return "(function(){ try {\r\n                var input = document.getElementById('chatInput');\r\n                if (input) {\r\n                    input.setAttribute('disabled', 'true');\r\n                    input.disabled = true;\r\n                    input.style.opacity = '0.5';\r\n                    input.style.cursor = 'not-allowed';\r\n                    input.style.pointerEvents = 'none';\r\n                    input.setAttribute('placeholder', 'Conectando...');\r\n                }\r\n                var btn = document.getElementById('sendButton');\r\n                if (btn) {\r\n                    btn.setAttribute('disabled', 'true');\r\n                    btn.disabled = true;\r\n                    btn.style.opacity = '0.5';\r\n                    btn.style.cursor = 'not-allowed';\r\n                    btn.style.pointerEvents = 'none';\r\n                }\r\n            } catch(e) {} })();";
        }

        /// <summary>
        /// Returns a script that enables sendButton for true and null for false, so callers must
        /// check for null before running the result.
        /// </summary>
        public static string GetSetSendButtonEnabledScript(bool enabled)
        {
            if (enabled)
            {
                // Does not call setChatInputEnabled, so the input, the attach button and the body
                // class stay as they are.
                return "var btn = document.getElementById('sendButton'); if(btn) { btn.removeAttribute('disabled'); btn.disabled = false; btn.style.opacity = '1'; btn.style.cursor = 'pointer'; btn.style.pointerEvents = 'auto'; }";
            }
            // A false argument yields no script at all rather than one that disables the button.
            return null;
        }

        /// <summary>
        /// Puts the page into a not-ready state: it disables and clears the input and disables
        /// sendButton, with a placeholder that falls back to a fixed literal when null.
        /// </summary>
        public static string GetSetButtonStateDisabledScript(string placeholder)
        {
            // Here null falls back to a fixed text instead of empty; an empty string still passes
            // through.
            string jsonPh = Newtonsoft.Json.JsonConvert.SerializeObject(placeholder ?? "Configure o sistema antes de usar");
            // The send button keeps pointerEvents auto. The input is disabled through its
            // attribute, but data-placeholder is not changed and setChatInputEnabled is not
            // called. So a later blur restore or enable call on the empty input can show the
            // earlier stored placeholder instead of this one.
            return @"(function() {
                var btn = document.getElementById('sendButton');
                if (btn) { btn.setAttribute('disabled', 'true'); btn.disabled = true; btn.style.opacity = '0.5'; btn.style.cursor = 'not-allowed'; btn.style.pointerEvents = 'auto'; }
                var input = document.getElementById('chatInput');
                if (input) {
                    input.setAttribute('disabled', 'true');
                    input.setAttribute('value', '');
                    input.innerText = '';
                    input.value = '';
                    input.textContent = '';
                    input.setAttribute('placeholder', " + jsonPh + @");
                    input.style.opacity = '0.5';
                    input.style.cursor = 'not-allowed';
                }
            })();";
        }

        /// <summary>
        /// Enables the input and stores a new placeholder, but shows it only when the input is
        /// empty, leaving typed text and the input height alone.
        /// </summary>
        public static string GetSetInputEnabledWithPlaceholderScript(string placeholder)
        {
            // Null becomes an empty string before serializing.
            string jsonPh = Newtonsoft.Json.JsonConvert.SerializeObject(placeholder ?? string.Empty);
            // setChatInputEnabled(true) runs first and may put the old data-placeholder back as
            // the visible placeholder. The lines after it then overwrite data-placeholder and, for
            // an empty input, the visible placeholder, so the new text wins.
            return @"(function() {
                if (typeof setChatInputEnabled === 'function') setChatInputEnabled(true);
                var input = document.getElementById('chatInput');
                if (input) {
                    input.removeAttribute('disabled');
                    input.disabled = false;
                    input.style.opacity = '1';
                    input.style.cursor = 'text';
                    input.style.pointerEvents = 'auto';
                    var placeholderText = " + jsonPh + @";
                    input.setAttribute('data-placeholder', placeholderText);
                    if (typeof window.updateDataPlaceholder === 'function') window.updateDataPlaceholder(placeholderText);
                    if (!input.value || input.value.trim() === '') input.setAttribute('placeholder', placeholderText);
                }
            })();";
        }

        /// <summary>
        /// Updates the connection pill. Its class becomes connection-status- plus the status, and
        /// its text becomes the label. In the disconnected state the wrapper gets the tooltip
        /// class, and clicking the pill writes retryConnection into the hiddenAction field. Any
        /// other status clears that click handler.
        /// </summary>
        public static string GetSetConnectionStatusScript(string statusNormalized, string label)
        {
            // Both values go into single-quoted JavaScript literals, so backslashes are doubled
            // first and single quotes escaped after. In the other order, the backslash added
            // before a quote would be doubled too and the quote would end the literal. Example:
            // the label it's becomes it\'s.
            string jsonLabel = (label ?? string.Empty).Replace("\\", "\\\\").Replace("'", "\\'");
            // A null status is treated as disconnected, which also turns on the retry click
            // handler. The status is also spliced into the class name, so connected gives
            // connection-status-connected.
            string jsonStatus = (statusNormalized ?? "disconnected").Replace("\\", "\\\\").Replace("'", "\\'");
            // The comparison with disconnected happens inside the script on the escaped text; the
            // pill's title attribute is removed in both branches.
            return "(function(){ try {\r\n                var pill = document.getElementById('connectionStatusPill');\r\n                var text = document.getElementById('connectionStatusText');\r\n                var wrapper = document.getElementById('connectionStatusPillWrapper');\r\n                if (pill) { pill.className = 'connection-status connection-status-" + jsonStatus + "'; }\r\n                if (text) { text.innerText = '" + jsonLabel + "'; }\r\n                if (wrapper) {\r\n                    if ('" + jsonStatus + "' === 'disconnected') wrapper.classList.add('connection-status-has-tooltip');\r\n                    else wrapper.classList.remove('connection-status-has-tooltip');\r\n                }\r\n                if (pill && '" + jsonStatus + "' === 'disconnected') {\r\n                    pill.removeAttribute('title');\r\n                    pill.onclick = function() { var h = document.getElementById('hiddenAction'); if (h) h.value = 'retryConnection'; };\r\n                } else if (pill) {\r\n                    pill.onclick = null;\r\n                    pill.removeAttribute('title');\r\n                }\r\n            } catch(e) {} })();";
        }

        /// <summary>
        /// Shows or hides the connection pill wrapper and keeps aria-hidden in step with it, so a
        /// hidden pill is also hidden from assistive technology.
        /// </summary>
        public static string GetSetConnectionStatusVisibilityScript(bool visible)
        {
            string jsBool = visible ? "true" : "false";
            // The boolean is inlined as a literal, so the ternaries are settled by it: true gives
            // display inline-flex and aria-hidden false, false gives none and true.
            return "(function(){ try {\r\n                var wrapper = document.getElementById('connectionStatusPillWrapper');\r\n                if (!wrapper) return;\r\n                wrapper.style.display = " + jsBool + " ? 'inline-flex' : 'none';\r\n                wrapper.setAttribute('aria-hidden', " + jsBool + " ? 'false' : 'true');\r\n            } catch(e) {} })();";
        }

        /// <summary>
        /// Fills the title and the info text with fixed literals only when their innerText is
        /// empty, so text already set by the page or host is kept.
        /// </summary>
        public static string GetPopulateDefaultTextsScript()
        {
            // A missing element is skipped, and any exception is swallowed.
            return "(function(){ try {\r\n                var title = document.getElementById('triaTitle');\r\n                if (title && !title.innerText) title.innerText = 'Domínio IA';\r\n                var info = document.getElementById('aiInfoText');\r\n                if (info && !info.innerText) info.innerText = 'Este assistente gera conteúdo através da IA  ';\r\n            } catch(e) {} })();";
        }

        /// <summary>
        /// Stores the user name on the body as data-welcome-user, then calls
        /// window.resetChatAndShowWelcome if the page defines it; the attribute is written before
        /// that call.
        /// </summary>
        public static string GetResetChatAndShowWelcomeScript(string userName)
        {
            // Null falls back to a fixed default name; serialization quotes and escapes it for the
            // setAttribute argument.
            string jsonUserName = Newtonsoft.Json.JsonConvert.SerializeObject(userName ?? "Usuário");
            // Not wrapped in a function, so it runs as a bare try statement in the host's
            // evaluation scope.
            return "try { var b = document.body; if (b) b.setAttribute('data-welcome-user', " + jsonUserName + "); if (typeof window.resetChatAndShowWelcome === 'function') window.resetChatAndShowWelcome(); } catch(e) {}";
        }

        /// <summary>
        /// Lays out the chat area in pixels. The container fills the body below the header and the
        /// date bar, the messages area is absolutely positioned above the input area, and the input
        /// area is pinned to the container's bottom.
        /// </summary>
        public static string GetAdjustMessagesAreaHeightScript()
        {
            // Example: body 800, header 60, date bar 20 and input area 90 give a 720 px container
            // and a 630 px messages area. Nothing changes when the available height is 100 or
            // less, or when the messages area, input area or container is missing. An input area
            // with zero offsetHeight is counted as 70. Running the script again after the input
            // grows moves the messages bottom and customScrollbar to the new input height.
            return @"
                try {
                    var messagesArea = document.getElementById('messagesArea');
                    var inputArea = document.querySelector('.input-area');
                    var header = document.querySelector('.tria-header');
                    var datetime = document.querySelector('.datetime-info');
                    var chatContainer = document.querySelector('.chat-container');

                    if (messagesArea && inputArea && chatContainer) {
                        var bodyHeight = document.body.clientHeight || document.documentElement.clientHeight;
                        var headerHeight = header ? header.offsetHeight : 0;
                        var datetimeHeight = datetime ? datetime.offsetHeight : 0;
                        var inputHeight = inputArea.offsetHeight || 70;

                        var containerHeight = bodyHeight - headerHeight - datetimeHeight;
                        var availableHeight = containerHeight - inputHeight;

                        if (availableHeight > 100) {
                            chatContainer.style.position = 'relative';
                            chatContainer.style.height = containerHeight + 'px';
                            chatContainer.style.overflow = 'hidden';

                            var sideGap = '12px';
                            messagesArea.style.position = 'absolute';
                            messagesArea.style.top = '0px';
                            messagesArea.style.left = sideGap;
                            messagesArea.style.right = '12px';
                            messagesArea.style.bottom = inputHeight + 'px';
                            messagesArea.style.height = availableHeight + 'px';
                            messagesArea.style.maxHeight = availableHeight + 'px';
                            messagesArea.style.overflowY = 'scroll';
                            messagesArea.style.overflowX = 'hidden';

                            inputArea.style.position = 'absolute';
                            inputArea.style.bottom = '0px';
                            inputArea.style.left = '0px';
                            inputArea.style.right = '0px';
                            inputArea.style.zIndex = '10';
                            inputArea.style.paddingLeft = '0.75rem';
                            inputArea.style.paddingRight = '0.75rem';

                            var customScrollbar = document.getElementById('customScrollbar');
                            if (customScrollbar) {
                                customScrollbar.style.bottom = inputHeight + 'px';
                            }
                        }
                    }
                } catch(e) {
                }
            ";
        }

        /// <summary>
        /// Finds the most recent formula in the assistant messages and passes it base64-encoded to
        /// copyFormulaToClipboard when that function exists. It returns the plain text, or null
        /// when no formula is found or anything throws.
        /// </summary>
        public static string GetCopyLastFormulaToClipboardScript()
        {
            // Search order: the last .formula-text in the last assistant message, then that
            // message's last .formula-container, then the same two checks in each earlier message
            // from newest to oldest. encodeURIComponent plus unescape turns the text into UTF-8
            // bytes that btoa can encode, since btoa throws on characters above 0xFF; é, for
            // instance, becomes two bytes first.
            return @"
                    (function() {
                        try {
                            var messagesArea = document.getElementById('messagesArea');
                            if (!messagesArea) return null;
                            var assistantMsgs = messagesArea.querySelectorAll ? messagesArea.querySelectorAll('.chat-message.assistant') : [];
                            if (!assistantMsgs.length) return null;
                            var lastMsg = assistantMsgs[assistantMsgs.length - 1];
                            var contentDiv = lastMsg.querySelector ? lastMsg.querySelector('.message-content') : null;
                            if (!contentDiv) return null;
                            var formulaText = null;
                            var formulaEls = contentDiv.querySelectorAll ? contentDiv.querySelectorAll('.formula-text') : [];
                            var formulaEl = formulaEls.length ? formulaEls[formulaEls.length - 1] : null;
                            if (formulaEl) formulaText = (formulaEl.textContent || formulaEl.innerText || '').trim();
                            if (!formulaText) {
                                var containers = contentDiv.querySelectorAll ? contentDiv.querySelectorAll('.formula-container') : [];
                                if (containers.length) {
                                    var last = containers[containers.length - 1];
                                    formulaText = (last.textContent || last.innerText || '').trim();
                                }
                            }
                            if (!formulaText) {
                                for (var i = assistantMsgs.length - 1; i >= 0; i--) {
                                    var msg = assistantMsgs[i];
                                    var div = msg.querySelector ? msg.querySelector('.message-content') : null;
                                    if (!div) continue;
                                    var els = div.querySelectorAll ? div.querySelectorAll('.formula-text') : [];
                                    var el = els.length ? els[els.length - 1] : null;
                                    if (el) formulaText = (el.textContent || el.innerText || '').trim();
                                    if (!formulaText) {
                                        var cont = div.querySelectorAll ? div.querySelectorAll('.formula-container') : [];
                                        if (cont.length) formulaText = (cont[cont.length - 1].textContent || cont[cont.length - 1].innerText || '').trim();
                                    }
                                    if (formulaText) break;
                                }
                            }
                            if (!formulaText) return null;
                            var encoded = null;
                            try { encoded = btoa(unescape(encodeURIComponent(formulaText))); } catch (e) { return null; }
                            if (typeof copyFormulaToClipboard === 'function') copyFormulaToClipboard(encoded);
                            return formulaText;
                        } catch (e) { return null; }
                    })();
                ";
        }

        /// <summary>
        /// Returns HTML: a script element holding two self-contained handler blocks followed by
        /// subtitleJs. subtitleJs is concatenated as is, so it must be valid JavaScript on its own.
        /// </summary>
        public static string GetInitializationScript(string subtitleJs)
        {
            // The first block replaces the browser context menu everywhere. On chatInput it shows
            // a single paste item at the pointer and moves it back inside the viewport after
            // layout; elsewhere it only suppresses the native menu. Any click outside the menu, or
            // Escape, hides it. Paste uses document.execCommand when it exists, and only otherwise
            // reads navigator.clipboard, inserting at the caret and dispatching an input event so
            // the height listener runs. The second block copies a clicked button's
            // data-transferir-dados value into a hidden input, creating that input on first use.
            return @"
                <script>

                    (function() {
                        var contextMenu = null;
                        
                        function createContextMenu() {
                            if (contextMenu) return contextMenu;
                            
                            contextMenu = document.createElement('div');
                            contextMenu.id = 'customContextMenu';
                            contextMenu.style.cssText = 'position: fixed; background: white; border: 1px solid #ccc; border-radius: 4px; box-shadow: 0 2px 8px rgba(0,0,0,0.15); padding: 4px 0; z-index: 10000; display: none; min-width: 120px;';
                            
                            var pasteItem = document.createElement('div');
                            pasteItem.textContent = 'Colar';
                            pasteItem.style.cssText = 'padding: 8px 16px; cursor: pointer; font-family: ""Source Sans 3"", sans-serif; font-size: 14px; color: #1F1F1F;';
                            pasteItem.onmouseover = function() { this.style.backgroundColor = '#F2F2F2'; };
                            pasteItem.onmouseout = function() { this.style.backgroundColor = 'transparent'; };
                            pasteItem.onclick = function(e) {
                                e.preventDefault();
                                e.stopPropagation();
                                var input = document.getElementById('chatInput');
                                if (input) {
                                    input.focus();
                                    if (document.execCommand) {
                                        document.execCommand('paste');
                                    } else if (navigator.clipboard && navigator.clipboard.readText) {
                                        navigator.clipboard.readText().then(function(text) {
                                            var start = input.selectionStart || 0;
                                            var end = input.selectionEnd || 0;
                                            var value = input.value || '';
                                            input.value = value.substring(0, start) + text + value.substring(end);
                                            input.selectionStart = input.selectionEnd = start + text.length;
                                            // dispatch input para que adjustHeight() rode e o textarea cresça
                                            var event = new Event('input', { bubbles: true });
                                            input.dispatchEvent(event);
                                        }).catch(function(err) {
                                        });
                                    }
                                }
                                hideContextMenu();
                            };
                            
                            contextMenu.appendChild(pasteItem);
                            document.body.appendChild(contextMenu);
                            return contextMenu;
                        }
                        
                        function showContextMenu(e, target) {
                            if (target && target.id === 'chatInput') {
                                e.preventDefault();
                                e.stopPropagation();
                                
                                var menu = createContextMenu();
                                menu.style.display = 'block';
                                menu.style.left = e.pageX + 'px';
                                menu.style.top = e.pageY + 'px';
                                
                                // Reposicionar se o menu ultrapassar viewport
                                setTimeout(function() {
                                    var rect = menu.getBoundingClientRect();
                                    if (rect.right > window.innerWidth) {
                                        menu.style.left = (e.pageX - rect.width) + 'px';
                                    }
                                    if (rect.bottom > window.innerHeight) {
                                        menu.style.top = (e.pageY - rect.height) + 'px';
                                    }
                                }, 0);
                            } else {
                                // Só exibimos menu customizado no chatInput; no resto da página, esconder menu nativo
                                e.preventDefault();
                                e.stopPropagation();
                            }
                        }
                        
                        function hideContextMenu() {
                            if (contextMenu) {
                                contextMenu.style.display = 'none';
                            }
                        }
                        
                        document.addEventListener('contextmenu', function(e) {
                            var target = e.target || e.srcElement;
                            showContextMenu(e, target);
                        }, true);
                        
                        document.addEventListener('click', function(e) {
                            if (contextMenu && e.target !== contextMenu && !contextMenu.contains(e.target)) {
                                hideContextMenu();
                            }
                        }, true);
                        
                        document.addEventListener('keydown', function(e) {
                            if (e.key === 'Escape' || e.keyCode === 27) {
                                hideContextMenu();
                            }
                        }, true);
                    })();

                    (function() {
                        function handleTransferirDadosClick(e) {
                            var target = e.target || e.srcElement;
                            if (target && target.tagName === 'BUTTON') {
                                var conteudo = target.getAttribute('data-transferir-dados');
                                if (conteudo) {
                                    var hiddenInput = document.getElementById('hiddenTransferirDados');
                                    if (!hiddenInput) {
                                        hiddenInput = document.createElement('input');
                                        hiddenInput.type = 'hidden';
                                        hiddenInput.id = 'hiddenTransferirDados';
                                        hiddenInput.value = '';
                                        document.body.appendChild(hiddenInput);
                                    }
                                    hiddenInput.value = conteudo;
                                }
                            }
                        }

                        if (document.addEventListener) {
                            document.addEventListener('click', handleTransferirDadosClick, true);
                        } else if (document.attachEvent) {
                            document.attachEvent('onclick', handleTransferirDadosClick);
                        }
                    })();
                    " + subtitleJs + @"
                </script>
            ";
        }
    }
}
