namespace BelviLor.Core.Models
{
    /// <summary>
    /// Personalização da UI do chat e, para estilos de tarefa (Rubricas, Fórmulas, etc.), os textos são fixos
    /// por página e alinhados ao identificador do agente na API via <see cref="GetAgentIdForStyle"/>.
    /// </summary>
    public class ChatPersonalization
    {
        /// <summary>Título do chat (ex.: "Domínio IA").</summary>
        public string Title { get; set; } = "Domínio IA";

        /// <summary>Subtítulo exibido no cabeçalho (ex.: "Digitador Ativo"). Não usado na UI atual.</summary>
        public string Subtitle { get; set; }

        /// <summary>Ícone em SVG inline (ex.: sparkles). Não usado na UI atual.</summary>
        public string IconSvg { get; set; }

        /// <summary>Nome do ícone no primeiro card da tela inicial (sparkles, layers, clipboard).</summary>
        public string IconName { get; set; } = "sparkles";

        /// <summary>Texto da segunda linha da tela inicial (sempre exibida; padrão "Como posso ajudar?").</summary>
        public string WelcomeLine2 { get; set; }

        /// <summary>Texto do placeholder do textarea (ex.: "Pergunte sobre impostos ou rodar SPED").</summary>
        public string Placeholder { get; set; } = "Peça a Domínio IA";

        /// <summary>Segunda linha da tela inicial por estilo (Rubricas, Fórmulas, etc.).</summary>
        public static string GetWelcomeLine2ForStyle(ChatUIStyle style)
        {
            // Only Rubricas and Formulas have their own line. Every other style, including new
            // ones, shows the generic greeting.
            switch (style)
            {
                case ChatUIStyle.Rubricas: return "Digite para qual objetivo você deseja criar uma nova rubrica.";
                case ChatUIStyle.Formulas: return "Vamos começar! Digite abaixo ou anexe um documento para editar ou criar uma fórmula.";
                case ChatUIStyle.Padrao:
                default:
                    return "Como posso ajudar?";
            }
        }

        /// <summary>Subtítulo do cabeçalho por estilo.</summary>
        public static string GetSubtitleForStyle(ChatUIStyle style)
        {
            // A null result means no subtitle. Padrao, Orquestrador and unlisted styles fall here,
            // so callers must handle null.
            switch (style)
            {
                case ChatUIStyle.Rubricas: return "Crie uma nova rubrica com IA.";
                case ChatUIStyle.Formulas: return "Crie ou edite uma fórmula com IA.";

                case ChatUIStyle.Consultorias: return "Consulte a legislação com IA.";

                case ChatUIStyle.AnalisadorRelatorios: return "Analise relatórios com IA.";

                case ChatUIStyle.PlanejadorTributario: return "Avalie o planejamento tributário com IA.";

                case ChatUIStyle.VinculoContas: return "Analise os vinculos possíveis com IA.";
                case ChatUIStyle.Dashboard: return "Analise o escritório e crie dashboards com IA.";

                case ChatUIStyle.DemonstrativoINSSEsocial: return "Confira valores com IA.";
                case ChatUIStyle.Orquestrador: return null;

                case ChatUIStyle.Padrao:
                default: return null;
            }
        }

        /// <summary>
        /// These are the tooltip texts for the attach button, in its available and unavailable
        /// states.
        /// </summary>
        public static readonly string AttachTooltipAvailable = "Anexar arquivo";
        public static readonly string AttachTooltipUnavailable = "Indisponível para esta funcionalidade";

        /// <summary>Placeholder do textarea por estilo.</summary>
        public static string GetPlaceholderForStyle(ChatUIStyle style)
        {
            // Only Rubricas and Formulas have example prompts. The remaining cases return the
            // default text and exist only so a style can be customised later.
            switch (style)
            {
                case ChatUIStyle.Rubricas: return "Ex.: Criar uma rubrica de horas extras 200%.";
                case ChatUIStyle.Formulas: return "Ex.: Crie uma fórmula para 10% do PLR";
                case ChatUIStyle.Consultorias: return "Peça a Domínio IA";
                case ChatUIStyle.AnalisadorRelatorios: return "Peça a Domínio IA";
                case ChatUIStyle.PlanejadorTributario: return "Peça a Domínio IA";
                case ChatUIStyle.VinculoContas: return "Peça a Domínio IA";
                case ChatUIStyle.Dashboard: return "Peça a Domínio IA";
                case ChatUIStyle.DemonstrativoINSSEsocial: return "Peça a Domínio IA";
                case ChatUIStyle.Orquestrador: return "Peça a Domínio IA";
                case ChatUIStyle.Padrao:
                default: return "Peça a Domínio IA";
            }
        }

        /// <summary>Indica se o estilo exibe o botão de anexar no canto esquerdo do input.</summary>
        public static bool IsStyleWithAutoAttach(ChatUIStyle style)
        {
            // Formulas and Padrao are missing from this list. They attach PDFs manually through
            // IsStyleWithManualPdfAttach instead.
            switch (style)
            {
                case ChatUIStyle.PlanejadorTributario:
                case ChatUIStyle.DemonstrativoINSSEsocial:
                case ChatUIStyle.AnalisadorRelatorios:
                case ChatUIStyle.VinculoContas:
                case ChatUIStyle.Dashboard:
                case ChatUIStyle.Rubricas:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>Estilos Analisador de Relatórios e Dashboards: painel Pb/PDF, botão salvar PDF no header, prompt salvar no topo, conversa em tabs.</summary>
        public static bool IsStyleWithAnalyticsPbHost(ChatUIStyle style)
        {
            // Adding a style here also enables the Pb/PDF panel, the save button and tabs for it.
            // GetAnalyticsPbModeDisplayName must be updated to match.
            return style == ChatUIStyle.AnalisadorRelatorios || style == ChatUIStyle.Dashboard;
        }

        /// <summary>VinculoContas antes do painel geral: enviar/headless são desabilitados (mensagem de opção relatório tem prioridade).</summary>
        public static bool IsStyleComVinculoHeadless(ChatUIStyle style)
        {
            // Only VinculoContas returns true here.
            return style == ChatUIStyle.VinculoContas;
        }

        /// <summary>Nome na UI para fluxo Pb/PDF e suffix do arquivo: só os dois estilos analíticos individuais.</summary>
        public static string GetAnalyticsPbModeDisplayName(ChatUIStyle style)
        {
            // Any style other than Dashboard gets the report analyser name, including styles
            // outside the analytics pair.
            if (style == ChatUIStyle.Dashboard) return "Dashboards";
            return "Analisador de Relatórios";
        }

        /// <summary>Estilos que enviam mensagem inicial automaticamente (não usam arquivo).</summary>
        public static bool IsStyleWithInitialMessageFlow(ChatUIStyle style)
        {
            // These two styles send their first message automatically. They are also in the
            // scan-before-send and report-suggestion lists.
            return style == ChatUIStyle.PlanejadorTributario
                || style == ChatUIStyle.DemonstrativoINSSEsocial;
        }

        /// <summary>
        /// Ao concluir a resposta do agente no envio com anexo, oculta o indicador de arquivo.
        /// Mantido além do fluxo da 1ª mensagem para o caso do usuário enviar em seguida, sem nova mensagem inicial que troque o texto.
        /// </summary>
        public static bool HideUploadStatusWhenAgentResponseCompletes(ChatUIStyle style)
        {
            // Dashboard is added to the initial-message styles for this rule only. The upload
            // indicator is hidden when the answer completes.
            return IsStyleWithInitialMessageFlow(style)
                || style == ChatUIStyle.Dashboard;
        }

        /// <summary>Exportar último relatório em PDF/Pb no header (todos os estilos).</summary>
        public static bool SupportsExportLastReportPdf(ChatUIStyle style)
        {
            // Ignores style. It returns true for every value.
            return true;
        }

        /// <summary>
        /// Vínculo de conta referencial: não envia o arquivo no «Anexar e responder» (só texto).
        /// O DOM só segue o servidor em <c>end_phase1_assistant</c> (salvo a última pergunta) — ver HandleWebSocketControlSignal. Tabs/estilos analíticos
        /// continuam com o fluxo normal. Os dois estilos analíticos individuais usam o mesmo painel Pb/PDF.
        /// </summary>
        public static bool IsStyleWithAnexarQuestionarResponderAutomatico(ChatUIStyle style)
        {
            // Returns false for every style, so no style skips sending the file on this path.
            return false;
        }

        /// <summary>Estilos com scan antes de enviar: bloqueia até "Safety scan passed"/"No threats detected".</summary>
        public static bool IsStyleWithFileScanBeforeSend(ChatUIStyle style)
        {
            // These three styles block sending until the scan passes. AnalisadorRelatorios is not
            // in this list.
            return style == ChatUIStyle.DemonstrativoINSSEsocial
                || style == ChatUIStyle.PlanejadorTributario
                || style == ChatUIStyle.Dashboard;
        }

        /// <summary>Estilos em que o PDF é anexado manualmente por mensagem.</summary>
        public static bool IsStyleWithManualPdfAttach(ChatUIStyle style)
        {
            // The only styles where the user attaches a PDF to each message by hand.
            return style == ChatUIStyle.Formulas || style == ChatUIStyle.Padrao;
        }

        /// <summary>Estilo tem fluxo de análise e sugestão de relatórios (seletor com botão Confirmar).</summary>
        public static bool IsStyleWithReportSuggestions(ChatUIStyle style)
        {
            // This list matches IsStyleWithFileScanBeforeSend except that AnalisadorRelatorios
            // takes the place of DemonstrativoINSSEsocial.
            return style == ChatUIStyle.AnalisadorRelatorios
                || style == ChatUIStyle.PlanejadorTributario
                || style == ChatUIStyle.Dashboard;
        }

        /// <summary>
        /// Retorna o identificador do agente (agentId) para o estilo.
        /// Passar para API: ai.SendMessageAsync(agentId: ChatPersonalization.GetAgentIdForStyle(uiStyle, submode), ...).
        /// Para AnalisadorRelatorios, pode passar o submode: relatoriogeral, relatoriobalanco, relatoriodfc, relatoriodlpa, relatoriodmpl, relatoriodre, relatorioebitda, relatoriolivrocaixa, relatoriobalancete.
        /// </summary>
        /// <param name="style">Estilo da interface (define a aba e o agente).</param>
        /// <param name="relatorioSubmode">Apenas para <see cref="ChatUIStyle.AnalisadorRelatorios"/>: use <see cref="RelatorioSubmode"/>. Se null, usa relatoriogeral.</param>
        public static string GetAgentIdForStyle(ChatUIStyle style, string relatorioSubmode = null)
        {
            // relatorioSubmode is read only in the AnalisadorRelatorios case. Every other style
            // returns a fixed agentId.
            switch (style)
            {
                case ChatUIStyle.Rubricas: return "folhacriarrubricasv2";
                case ChatUIStyle.Formulas: return "folhaformulas";
                case ChatUIStyle.Consultorias: return "folhaencargos";
                // Delegates to RelatorioSubmode, so a null or unknown submode gives
                // "relatoriogeral".
                case ChatUIStyle.AnalisadorRelatorios: return RelatorioSubmode.GetAgentIdForSubmode(relatorioSubmode);
                case ChatUIStyle.PlanejadorTributario: return "relatoriotributario";
                case ChatUIStyle.VinculoContas: return "vinculoscontareferencial";
                case ChatUIStyle.Dashboard: return "dashboardescritorio";
                case ChatUIStyle.DemonstrativoINSSEsocial: return "folhaencargos";
                case ChatUIStyle.Orquestrador: return "dominioorquestrador";
                case ChatUIStyle.Padrao:
                // Padrao and any unlisted value, including out-of-range ints cast from COM, get
                // the "exemplo" agent.
                default: return "exemplo";
            }
        }

        /// <summary>Fase 1 na tela de upload por estilo (2 s após envio com arquivo).</summary>
        public static string GetUploadStatusPhase1(ChatUIStyle style)
        {
            // PlanejadorTributario and DemonstrativoINSSEsocial share their phase texts. Phases 1
            // and 3 must keep the same grouping.
            switch (style)
            {
                case ChatUIStyle.AnalisadorRelatorios: return "Preparando contexto contábil...";
                case ChatUIStyle.Dashboard: return "Preparando dashboard...";
                case ChatUIStyle.PlanejadorTributario:
                case ChatUIStyle.DemonstrativoINSSEsocial: return "Preparando diagnóstico tributário...";

                case ChatUIStyle.Formulas:
                default: return "Preparando assistente...";
            }
        }

        /// <summary>Fase 2 (3 s).</summary>
        public static string GetUploadStatusPhase2()
        {
            // This phase is the same for every style, so it takes no parameter.
            return "Inicializando ambiente seguro...";
        }

        /// <summary>Fase 3 (5 s).</summary>
        public static string GetUploadStatusPhase3(ChatUIStyle style)
        {
            switch (style)
            {
                case ChatUIStyle.AnalisadorRelatorios: return "Carregando dados para análise...";
                case ChatUIStyle.Dashboard: return "Carregando relatório para o dashboard...";
                case ChatUIStyle.PlanejadorTributario:
                case ChatUIStyle.DemonstrativoINSSEsocial: return "Carregando dados da empresa...";

                case ChatUIStyle.Formulas:
                default: return "Carregando seu documento...";
            }
        }

        /// <summary>Exibido até a resposta do agente (com typing compacto). Substitui a linha inteira em uma label.</summary>
        public static string GetUploadStatusPensando()
        {
            // This text is shown until the agent replies, for every style.
            return "Pensando...";
        }
    }
}
