/*
 * Both public methods fetch fresh registry and user data through PrepararDados, then wrap them
 * with a solution code and the product and module identifiers in a SolutionCenterComponentsDTO.
 * AbrirSolucao sends that DTO to SupportCreatorUrl to open the solution in the browser.
 * ExibirMensagem sends it to WindowSolutionMessageBox along with a title, message and icon. No
 * state is kept between calls.
 */
namespace Cadastro {
    using Recursos = Agente_comunicacao.Recursos;
    using SolutionCenterComponents;
    using SolutionCenterComponents.Enums;
    using SolutionCenterComponents.Models;
    using SolutionCenterComponents.Views;

    /// <summary>
    /// Abre soluções da central de soluções no navegador e exibe mensagens
    /// vinculadas a um código de solução.
    /// </summary>
    public class CentralSolucoes {

        /// <summary>
        /// Builds new objects on each call, pairing the registry path from ConfiguracaoRegistro
        /// with the field to read there, and the license serial number.
        /// </summary>
        private static void PrepararDados(out RegeditDTO registro, out UserDataDTO usuario) {
            var configuracao = new ConfiguracaoRegistro();
            registro = new RegeditDTO();
            registro.PathRegeditDomain = configuracao.CaminhoRegistro;
            registro.FieldToGetInRegedit = Recursos.Textos.CampoRegistro();
            usuario = new UserDataDTO();
            usuario.serieNumber = global::Sistema.Licenca.NumeroSerie;
        }

        public static void AbrirSolucao(string codigo) {
            RegeditDTO registro;
            UserDataDTO usuario;
            PrepararDados(out registro, out usuario);
            // Title and message are empty and the icon is the enum default, so only the code and
            // identifiers differ per call.
            var dados = new SolutionCenterComponentsDTO(Recursos.Textos.Vazio(), Recursos.Textos.Vazio(), default(IconsMessage), codigo, registro, usuario, Recursos.Textos.IdentificadorProduto(), Recursos.Textos.IdentificadorModulo());
            new SupportCreatorUrl().OpenSolutionInDefaultBrowserByCode(dados);
        }

        public static void ExibirMensagem(string titulo, string mensagem, IconsMessage icone, int codigo) {
            RegeditDTO registro;
            UserDataDTO usuario;
            PrepararDados(out registro, out usuario);
            // The integer code becomes its decimal text, so 42 is passed as "42", the same string
            // form AbrirSolucao receives.
            WindowSolutionMessageBox.show(new SolutionCenterComponentsDTO(titulo, mensagem, icone, codigo.ToString(), registro, usuario, Recursos.Textos.IdentificadorProduto(), Recursos.Textos.IdentificadorModulo()));
        }
    }
}
