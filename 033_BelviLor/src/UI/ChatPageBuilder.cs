using System;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using BelviLor.Core.Models;
using BelviLor.Core.Utils;

namespace BelviLor.UI
{
    /// <summary>
    /// Monta o HTML final do TRIA consumindo recursos embutidos.
    /// </summary>
    public static class ChatPageBuilder
    {
        /// <summary>
        /// Resource names are built as this prefix plus a dotted path. For example,
        /// "styles/chat.css" becomes "BelviLor.Resources.Chat.styles.chat.css".
        /// </summary>
        private const string NamespacePrefix = "BelviLor.Resources.Chat";

        // Apenas config.js e chat-minimal.js são necessários
        private static readonly string[] JsFiles = new[]
        {
            "config.js",
            "chat-minimal.js"
        };

        /// <summary>
        /// Monta o HTML final do chat.
        /// </summary>
        /// <param name="assembly">Assembly que contém os recursos (normalmente BelviLor.UI).</param>
        /// <param name="config">Configuração do chat com dados do usuário e personalização.</param>
        public static string Build(Assembly assembly, AIChatConfig config)
        {
            // 1. Ler HTML base
            string html = EmbeddedResourceReader.Read(assembly,
                NamespacePrefix + ".chat.html");
            
            // 2. Ler CSS
            string css = EmbeddedResourceReader.Read(assembly,
                NamespacePrefix + ".styles.chat.css");
            
            // 3. Ler JS e concatenar (apenas arquivos necessários)
            var jsBuilder = new System.Text.StringBuilder();
            // The order of JsFiles is the order of concatenation, so config.js is always emitted
            // ahead of chat-minimal.js.
            foreach (var jsFile in JsFiles)
            {
                // A failed read under the expected name falls back to FindByName. Only when that
                // also returns null does the build fail, with a FileNotFoundException that carries
                // the first error's message.
                try
                {
                    var jsContent = EmbeddedResourceReader.Read(assembly,
                        NamespacePrefix + ".js." + jsFile);
                    jsBuilder.AppendLine(jsContent);
                    // The blank line between files keeps one file's last statement and the next
                    // file's first from sitting on the same line.
                    jsBuilder.AppendLine(); // Linha em branco entre arquivos
                }
                catch (Exception ex)
                {
                    // Tentar buscar o recurso de forma mais flexível
                    var resourceName = EmbeddedResourceReader.FindByName(assembly, jsFile);
                    if (resourceName != null)
                    {
                        var jsContent = EmbeddedResourceReader.Read(assembly, resourceName);
                        jsBuilder.AppendLine(jsContent);
                        jsBuilder.AppendLine();
                    }
                    else
                    {
                        throw new FileNotFoundException(
                            $"Não foi possível encontrar o recurso JavaScript: {jsFile}. " +
                            $"Erro: {ex.Message}");
                    }
                }
            }
            // All scripts go into a single inline <script> block, appended just before </body>
            // (step 9). The page therefore needs no file access at run time.
            string js = jsBuilder.ToString();
            
            // 4. Substituir link do CSS por <style> inline
            html = Regex.Replace(
                html,
                @"<link\s+rel\s*=\s*[""']stylesheet[""']\s+href\s*=\s*[""']styles/chat\.css[""']\s*>\s*",
                "<style>\n" + css + "\n</style>\n",
                RegexOptions.IgnoreCase | RegexOptions.Multiline
            );
            
            // Também tentar substituir de forma mais simples
            if (html.Contains("href=\"styles/chat.css\""))
            {
                // This only runs when the regex above left a double-quoted href behind. That
                // happens, for example, when href comes before rel or the tag is self-closing with
                // "/>".
                var cssLinkIndex = html.IndexOf("href=\"styles/chat.css\"", StringComparison.OrdinalIgnoreCase);
                if (cssLinkIndex >= 0)
                {
                    // Encontrar o início do <link
                    var linkStartIndex = html.LastIndexOf("<link", cssLinkIndex, StringComparison.OrdinalIgnoreCase);
                    if (linkStartIndex >= 0)
                    {
                        // This looks for the first '>' after the href, not after the <link start.
                        // The tag taken is therefore "<link ... href=...>" up to that point, and
                        // Replace then swaps every identical copy of it.
                        var linkEndIndex = html.IndexOf(">", cssLinkIndex);
                        if (linkEndIndex > linkStartIndex)
                        {
                            var linkTag = html.Substring(linkStartIndex, linkEndIndex - linkStartIndex + 1);
                            // Unlike the regex path, this replacement does not add a trailing
                            // newline after </style>.
                            html = html.Replace(linkTag, "<style>\n" + css + "\n</style>");
                        }
                    }
                }
            }
            
            // 5. Remover references de scripts externos do HTML
            // config.js e chat-minimal.js serão injetados inline
            foreach (var jsFile in JsFiles)
            {
                // This removes the external script tags so that each file is not loaded twice. The
                // file names are escaped, so the dot in "config.js" matches only a literal dot.
                // Any path before the name is allowed, for example "js/config.js".
                html = Regex.Replace(
                    html,
                    @"<script\s+src\s*=\s*[""'][^""']*" + Regex.Escape(jsFile) + @"[""']\s*>\s*</script>",
                    "",
                    RegexOptions.IgnoreCase | RegexOptions.Singleline
                );
            }
            
            // Remover comentários de scripts externos que ficaram órfãos
            html = Regex.Replace(
                html,
                @"<!--\s*JavaScript\s+External[^-]*-->\s*",
                "",
                RegexOptions.IgnoreCase | RegexOptions.Singleline
            );
            
            // 6. Preparar dados
            var userName = StringUtils.ToDisplayName(config?.User ?? "Usuário");
            // Escapar caracteres especiais que podem quebrar atributos HTML
            userName = userName.Replace("&", "&amp;").Replace("\\", "\\\\").Replace("\"", "&quot;")
                               .Replace("<", "&lt;").Replace(">", "&gt;");
            
            // Obter WelcomeLine2 do ChatPersonalization ou do estilo selecionado no TRIA
            var welcomeLine2 = !string.IsNullOrEmpty(config?.Personalization?.WelcomeLine2) 
                ? config.Personalization.WelcomeLine2 
                : ChatPersonalization.GetWelcomeLine2ForStyle(config?.ChatUIStyle ?? ChatUIStyle.Padrao);
            // GetWelcomeLine2ForStyle may return null. Normalising to empty keeps the Replace
            // chain below from throwing, and leaves the attribute as data-welcome-line2="".
            welcomeLine2 = welcomeLine2 ?? string.Empty;
            // Escapar caracteres especiais que podem quebrar atributos HTML
            welcomeLine2 = welcomeLine2.Replace("&", "&amp;").Replace("\\", "\\\\").Replace("\"", "&quot;")
                                       .Replace("<", "&lt;").Replace(">", "&gt;");
            
            // 7. Injetar dados como atributos data-* no body
            html = Regex.Replace(
                html,
                @"<body(\s[^>]*)?>",
                $"<body$1 data-welcome-user=\"{userName}\" data-welcome-line2=\"{welcomeLine2}\">",
                RegexOptions.IgnoreCase
            );
            
            // Se os atributos não foram injetados, substituir a tag <body> simples
            if (!html.Contains("data-welcome-user="))
            {
                // This fallback only matches a bare "<body>". When the regex above has already
                // injected the attributes, this check finds them and the fallback is skipped, so
                // they are never added twice.
                html = html.Replace("<body>", $"<body data-welcome-user=\"{userName}\" data-welcome-line2=\"{welcomeLine2}\">");
            }
            
            // 8. Também injetar via JavaScript para garantir
            string script = ChatInputScripts.GetInitializationScript(
                config?.Personalization != null && !string.IsNullOrEmpty(config.Personalization.Subtitle)
                    ? $@"(function() {{
                    function updateSubtitle() {{
                        try {{
                            var subtitleEl = document.getElementById('triaSubtitle');
                            if (subtitleEl) {{
                                var subtitleText = {JsonConvert.SerializeObject(config.Personalization.Subtitle)};
                                subtitleEl.textContent = subtitleText;
                                if (subtitleText && subtitleText.trim()) {{
                                    subtitleEl.classList.add('has-content');
                                    subtitleEl.style.display = 'block';
                                }} else {{
                                    subtitleEl.classList.remove('has-content');
                                    subtitleEl.style.display = 'none';
                                }}
                            }}
                        }} catch(e) {{
                        }}
                    }}
                    if (document.readyState === 'loading') {{
                        document.addEventListener('DOMContentLoaded', updateSubtitle);
                    }} else {{
                        updateSubtitle();
                    }}
                    setTimeout(updateSubtitle, 100);
                    setTimeout(updateSubtitle, 500);
                    setTimeout(updateSubtitle, 1000);
                }})();"
                    : string.Empty
            );
            
            // 9. Injetar script de inicialização ANTES dos scripts principais
            // Isso garante que config e dados sejam definidos antes do chat.js tentar usá-los
            html = html.Replace("</body>", 
                $"\n{script}\n<script>\n{js}\n</script>\n</body>");
            
            // Personalization runs last, on the fully inlined page, so its regexes also see markup
            // that came in with the CSS and JS. A null config or Personalization returns the page
            // unchanged.
            return ApplyPersonalization(html, config?.Personalization);
        }

        /// <summary>
        /// Aplica personalização pós-build (título, subtítulo, ícone, placeholder).
        /// </summary>
        public static string ApplyPersonalization(string html, ChatPersonalization personalization)
        {
            // A null personalization returns the html untouched. In that case no title, subtitle,
            // icon or placeholder change is made.
            if (personalization == null) return html;

            if (!string.IsNullOrEmpty(personalization.Title))
            {
                // The title is escaped before it goes into both <title> and the tria-title
                // heading. The lazy match (.*?) with Singleline replaces each element separately,
                // even when it spans several lines.
                html = Regex.Replace(html, 
                    @"<title>.*?</title>", 
                    $"<title>{System.Security.SecurityElement.Escape(personalization.Title)}</title>", 
                    RegexOptions.IgnoreCase | RegexOptions.Singleline);
                
                html = Regex.Replace(html, 
                    @"<h1\s+class=[""']tria-title[""']>.*?</h1>", 
                    $"<h1 class=\"tria-title\">{System.Security.SecurityElement.Escape(personalization.Title)}</h1>", 
                    RegexOptions.IgnoreCase | RegexOptions.Singleline);
            }

            // Aplicar subtítulo (sempre, mesmo se vazio, para que o atributo do script funcione)
            var subtitleText = !string.IsNullOrEmpty(personalization.Subtitle) 
                ? System.Security.SecurityElement.Escape(personalization.Subtitle) 
                : string.Empty;
            
            // Garantir que o elemento tenha a classe has-content se tiver conteúdo
            var hasContent = !string.IsNullOrEmpty(subtitleText);
            // The has-content class is what the page's styles can key on to show the subtitle.
            // With an empty subtitle the paragraph is still rewritten, but its text is emptied and
            // it drops that class.
            var subtitleClass = hasContent ? "tria-subtitle has-content" : "tria-subtitle";
            
            // Substituir todos os subtítulos (pode haver múltiplos ocorrências)
            // Primeiro tenta com ambos os atributos
            html = Regex.Replace(html, 
                @"<p\s+[^>]*class=[""']tria-subtitle[""'][^>]*id=[""']triaSubtitle[""'][^>]*>.*?</p>", 
                $"<p class=\"{subtitleClass}\" id=\"triaSubtitle\">{subtitleText}</p>", 
                RegexOptions.IgnoreCase | RegexOptions.Singleline);
            
            // Também tenta com o formato exato
            html = Regex.Replace(html, 
                @"<p\s+class=[""']tria-subtitle[""']\s+id=[""']triaSubtitle[""']>.*?</p>", 
                $"<p class=\"{subtitleClass}\" id=\"triaSubtitle\">{subtitleText}</p>", 
                RegexOptions.IgnoreCase | RegexOptions.Singleline);
            
            // Substituir qualquer elemento restante com id triaSubtitle
            if (html.Contains("id=\"triaSubtitle\""))
            {
                // This fallback only rewrites markup from the id attribute onward. It sets class
                // after id, so a tag that still has its own class ahead of the id keeps that class
                // as well. Its content runs up to the first closing p tag.
                html = Regex.Replace(html, 
                    @"id=[""']triaSubtitle[""'][^>]*>.*?</p>", 
                    $"id=\"triaSubtitle\" class=\"{subtitleClass}\">{subtitleText}</p>", 
                    RegexOptions.IgnoreCase | RegexOptions.Singleline);
            }

            // IconSvg is inserted as raw markup in place of the inner div's content, which runs up
            // to its first </div>.
            if (!string.IsNullOrEmpty(personalization.IconSvg))
            {
                html = Regex.Replace(html, 
                    @"(<div\s+class=[""']sparkle-icon-inner[""']>)(.*?)(</div>)", 
                    $"$1{personalization.IconSvg}$3", 
                    RegexOptions.IgnoreCase | RegexOptions.Singleline);
            }

            if (!string.IsNullOrEmpty(personalization.Placeholder))
            {
                // This matches only the exact default placeholder text. If the page's input uses
                // any other placeholder, it stays as it is.
                html = Regex.Replace(html,
                    @"placeholder=[""']Digite sua pergunta para o TRIA[""']", 
                    $"placeholder=\"{System.Security.SecurityElement.Escape(personalization.Placeholder)}\"", 
                    RegexOptions.IgnoreCase);
            }

            // Each step above is a no-op when its pattern is absent, so the page is returned even
            // if no personalisation matched.
            return html;
        }

    }
}
