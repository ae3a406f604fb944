namespace BelviLor.Core.Models
{
    /// <summary>
    /// Qual "funcionalidade" do chat o host escolheu no menu (Padrão, Rubricas ou Relatórios).
    /// Não faz nada na rede por si só: quem lê essa opção segue com título, ícones, placeholder, validações
    /// no Relatórios, envio de arquivo conforme o caso, etc. O identificador enviado na API vem de
    /// <see cref="ChatPersonalization.GetAgentIdForStyle(ChatUIStyle, string)"/>.
    /// </summary>
    public enum ChatUIStyle
    {
        /// <summary>
        /// The host sends these as plain ints through COM SetChatUIStyle, so the numeric values are
        /// part of the contract and must not be renumbered.
        /// </summary>
        Padrao = 0,
        Rubricas = 1,
        Formulas = 2,
        Consultorias = 3,
        AnalisadorRelatorios = 4,
        PlanejadorTributario = 5,
        /// <summary>
        /// Any value not handled in a switch, such as Orquestrador in most style switches, falls
        /// through to the Padrao texts.
        /// </summary>
        Orquestrador = 6,

        /// <summary>
        /// Uses the same agentId as Consultorias, "folhaencargos". Only the UI texts and flows
        /// differ.
        /// </summary>
        DemonstrativoINSSEsocial = 7,
        /// <summary>Vínculo de conta referencial: foco Formulários/Vínculos, textos de configuração, header visível sem painel relatório; configuração lateral/programa omitidas (igual Padrão).</summary>
        VinculoContas = 8,

        /// <summary>Dashboards; paridade Padrão/Fórmulas, link_analytics_ia, PDF em sucesso do agente, prompt salvar aba/tela no sucesso, guia inline (cartões abaixo do input).</summary>
        Dashboard = 9
    }
}
