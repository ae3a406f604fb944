/*
 * Runs a folder-picker session against the remote document storage. It resolves the environment,
 * loads the client's root folders, opens FormPrincipal as a modal dialog and turns the dialog
 * result into a Retorno. Navigation state is iPastaAtual, a chain of DadosPasta linked through
 * pastaPai back to a root folder, plus iListaPastasTela, the list last fetched for the grid. Every
 * fetch goes through InteracaoOnvio and lands in iListaPastasTela through
 * atualizarListaPastasTela, which reports failures as a Retorno instead of throwing.
 * definirAmbiente must run before any request, because it sets the base URL the requests are built
 * on.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using EstruturaDocumentsOnvio.Internet;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace EstruturaDocumentsOnvio
{

    public class Controle
    {

        /// <summary>
        /// Tells navegarPasta how to move iPastaAtual before fetching: Navegar descends into a
        /// folder of the current list, Retornar steps up to its parent, and Atualizar leaves it in
        /// place.
        /// </summary>
        public enum AcaoNavegar { Navegar, Retornar, Atualizar}

        /// <summary>
        /// Put in objetoAdicional when the dialog is cancelled, so callers can tell a cancel apart
        /// from other failures; inicializar leaves objetoAdicional unset for those.
        /// </summary>
        public const int RETORNO_CANCELADO = 0;
        /// <summary>
        /// Replaced as a whole on each successful fetch; atualizaPastaAtual and pastaJaExiste
        /// search it, so it always reflects the folder on screen.
        /// </summary>
        public List<DadosPasta> iListaPastasTela { get; set; }

        /// <summary>
        /// Null means the root listing is shown; otherwise it is the tail of the parent chain that
        /// montaPathPastaAtual walks.
        /// </summary>
        private DadosPasta iPastaAtual;
        private InteracaoOnvio iAmbienteOnvio;
        /// <summary>
        /// Read by InterfaceDLL after the dialog closes with OK and sent back as the result
        /// message.
        /// </summary>
        public string isPathPastaSelecionada { get; set; }

        public Controle(string asHeaderTokenLogin, string asClientId)
        {
            iAmbienteOnvio = new InteracaoOnvio(asHeaderTokenLogin, asClientId);
        }
        public Retorno definirAmbiente()
        {
            return iAmbienteOnvio.definirAmbiente();
        }

        /// <summary>
        /// Each step runs only if the previous one succeeded, so a failed environment lookup or
        /// root fetch returns that Retorno without opening the form. The grid is filled before
        /// ShowDialog because ShowDialog blocks until the form closes. OK keeps success, Cancel
        /// fails with RETORNO_CANCELADO, and any other result is a plain failure; an exception
        /// becomes a failed Retorno carrying its message.
        /// </summary>
        public Retorno inicializar()
        {
            try
            {
                Retorno retorno;
                DialogResult resultado = DialogResult.No;

                retorno = definirAmbiente();

                if (retorno.sucesso == true)
                {
                    retorno = buscarPastasRaizes();
                }
                if (retorno.sucesso == true)
                {
                    FormPrincipal laTelaPrincipal;

                    laTelaPrincipal = new FormPrincipal(this);
                    laTelaPrincipal.montarGridPastas(iListaPastasTela);
                    resultado = laTelaPrincipal.ShowDialog();

                    switch (resultado)
                    {
                        case DialogResult.OK:
                            retorno.sucesso = true;
                            break;
                        case DialogResult.Cancel:
                            retorno.sucesso = false;
                            retorno.objetoAdicional = RETORNO_CANCELADO;
                            break;
                        default:
                            retorno.sucesso = false;
                            break;
                    }
                }
                return retorno;

            }
            catch (Exception erro)
            {
                return new Retorno(false, erro.Message);
            }
        }

        public Retorno buscarPastasRaizes()
        {
            Retorno retorno;
            Resposta loResposta;

            // Cleared before the request, so the path and later refreshes start from the root even
            // if this fetch fails.
            iPastaAtual = null;

            try
            {
                loResposta = iAmbienteOnvio.requisicaoPastasRaizes();

                retorno = atualizarListaPastasTela(loResposta);
            }
            catch (Exception ex)
            {
                retorno = new Retorno(false, ex.Message);
            }

            return retorno;
        }

        /// <summary>
        /// Accepts only HTTP 200 with a top-level data node. data.items is used when present;
        /// otherwise data itself is read as the folder array. For example, {"data":{"items":[]}}
        /// gives an empty list and success, while a body with no data node fails with the raw
        /// content. Any other status fails with status, message and body joined by " - ".
        /// </summary>
        private Retorno atualizarListaPastasTela(Resposta aResposta)
        {
            JToken loToken;

            try
            {
                if (aResposta.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    loToken = JToken.Parse(aResposta.Conteudo);

                    if (loToken.SelectToken("data") != null)
                    {
                        loToken = loToken["data"];
                        if (loToken.SelectToken("items") != null)
                        {
                            loToken = loToken["items"];
                        }

                        // An empty node yields an empty list, not null, so later searches over
                        // iListaPastasTela still have a list to work on.
                        if (loToken.HasValues)
                        {
                            iListaPastasTela = JsonConvert.DeserializeObject<List<DadosPasta>>(loToken.ToString());
                        }
                        else
                        {
                            iListaPastasTela = new List<DadosPasta>();
                        }

                        return new Retorno(true);
                    }
                    else
                    {
                        return new Retorno(false, "Formato do retorno incorreto: " + aResposta.Conteudo);
                    }
                }
                else
                {
                    return new Retorno(false, aResposta.StatusCode.ToString() + " - " + aResposta.Mensagem + " - " + aResposta.Conteudo);
                }

            }
            catch (Exception ex)
            {
                return new Retorno(false, ex.Message);
            }
        }

        /// <summary>
        /// Moves iPastaAtual first, then fetches the children of aGuidPastaNavegar; iPastaAtual is
        /// not restored if the fetch fails. The Guid must match the move: the chosen child for
        /// Navegar, the parent's id for Retornar, and the current id for Atualizar.
        /// </summary>
        public Retorno navegarPasta(Guid aGuidPastaNavegar, AcaoNavegar acaoNavegar = AcaoNavegar.Navegar)
        {
            Retorno retorno;
            Resposta loResposta;

            switch (acaoNavegar)
            {
                case AcaoNavegar.Navegar:
                    // Must run before the child fetch replaces iListaPastasTela, because the
                    // chosen folder is looked up in the list now on screen.
                    atualizaPastaAtual(aGuidPastaNavegar);
                    break;
                case AcaoNavegar.Retornar:
                    iPastaAtual = iPastaAtual.pastaPai;
                    break;
                case AcaoNavegar.Atualizar:
                    break;
            }

            try
            {
                loResposta = iAmbienteOnvio.requisicaoPastasFilhas(aGuidPastaNavegar);

                retorno = atualizarListaPastasTela(loResposta);
            }
            catch (Exception ex)
            {
                retorno = new Retorno(false, ex.Message);
            }

            return retorno;
        }

        /// <summary>
        /// When the current folder has a parent, lists that parent's children and makes the parent
        /// current. When the current folder sits at root level, reloads the roots, which also
        /// clears iPastaAtual.
        /// </summary>
        public Retorno voltarPastaPai()
        {
            try
            {
                Retorno retorno;

                if (iPastaAtual.pastaPai != null)
                {
                    retorno = navegarPasta(iPastaAtual.pastaPai.id, AcaoNavegar.Retornar);
                }
                else
                {
                    retorno = buscarPastasRaizes();
                }

                return retorno;
            }
            catch (Exception ex)
            {
                return new Retorno(false, ex.Message);
            }
        }

        /// <summary>
        /// Re-fetches whatever is on screen: the children of iPastaAtual, or the root list when no
        /// folder is current.
        /// </summary>
        public Retorno atualizar()
        {
            try
            {
                Retorno retorno;

                if (iPastaAtual != null)
                {
                    retorno = navegarPasta(iPastaAtual.id, AcaoNavegar.Atualizar);
                }
                else
                {
                    retorno = buscarPastasRaizes();
                }

                return retorno;
            }
            catch (Exception ex)
            {
                return new Retorno(false, ex.Message);
            }
        }

        /// <summary>
        /// Compares against the names in the current list only, ignoring case and surrounding
        /// spaces, so " Docs " matches "DOCS". The answer is carried in sucesso, so false means
        /// either not found or an error with a message.
        /// </summary>
        public Retorno pastaJaExiste(string asNomePasta)
        {
            List<DadosPasta> laListaPastas = new List<DadosPasta>(); ;
            String lsPathPasta = asNomePasta;

            try
            {
                return new Retorno((iListaPastasTela.FindAll(pasta => pasta.name.ToUpper().Trim().Equals(lsPathPasta.ToUpper().Trim())).Count > 0));
            }
            catch (Exception ex)
            {
                return new Retorno(false, ex.Message);
            }
        }

        /// <summary>
        /// The path sent is the current folder path plus the new name: with chain A then B current
        /// and name C it is "A/B/C". A 200 response yields canAccess as sucesso; any other status
        /// fails with status, message and body joined by " : ".
        /// </summary>
        public Retorno possuiPermissaoCriarPasta(string asNomePasta)
        {
            string lsPathPasta = montaPathPastaAtual() + asNomePasta;

            try
            {
                Resposta loResposta;

                loResposta = iAmbienteOnvio.requisicaoPermissaoCriarPasta(lsPathPasta);

                if (loResposta.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    return new Retorno(JsonConvert.DeserializeObject<DadosAcessoPasta>(loResposta.Conteudo).canAccess);
                }
                else
                {
                    return new Retorno(false, loResposta.StatusCode.ToString() + " : " + loResposta.Mensagem + " : " + loResposta.Conteudo);
                }
            }
            catch (Exception ex)
            {
                return new Retorno(false, ex.Message);
            }
        }

        /// <summary>
        /// Succeeds only on HTTP 201 Created, so any other status, 200 included, is a failure. The
        /// list on screen is not reloaded here.
        /// </summary>
        public Retorno criarPasta(string asNomePasta)
        {
            string lsPathPasta = montaPathPastaAtual() + asNomePasta;

            try
            {
                Resposta loResposta;

                loResposta = iAmbienteOnvio.requisicaoCriarPasta(lsPathPasta);

                if (loResposta.StatusCode == System.Net.HttpStatusCode.Created)
                {
                    return new Retorno(true);
                }
                else
                {
                    return new Retorno(false, loResposta.StatusCode.ToString() + " : " + loResposta.Mensagem + " : " + loResposta.Conteudo);
                }
            }
            catch (Exception ex)
            {
                return new Retorno(false, ex.Message);
            }

        }

        /// <summary>
        /// Finds the folder by id in the current list and makes it current, with its parent set to
        /// the previous current folder. If the id is not in the list, iPastaAtual stays unchanged.
        /// </summary>
        private void atualizaPastaAtual(Guid aGuidPastaNavegar)
        {
            DadosPasta pastaNavegarAnterior;
            foreach (DadosPasta pasta in iListaPastasTela)
            {
                if (pasta.id == aGuidPastaNavegar)
                {
                    pastaNavegarAnterior = pasta;
                    pastaNavegarAnterior.pastaPai = iPastaAtual;

                    iPastaAtual = pastaNavegarAnterior;

                    break;
                }
            }

        }

        /// <summary>
        /// Walks from iPastaAtual up through pastaPai, putting each name in front, so the result
        /// ends with "/" and is empty at the root. With root R and its child S current, it returns
        /// "R/S/".
        /// </summary>
        public string montaPathPastaAtual()
        {
            string lsPathPasta = "";
            DadosPasta pastaPai = iPastaAtual;

            while (pastaPai != null)
            {
                lsPathPasta = pastaPai.name + "/" + lsPathPasta;
                pastaPai = pastaPai.pastaPai;
            }
            return lsPathPasta;
        }

        /// <summary>
        /// Rejects any name that contains a backslash or a forward slash and warns the user with a
        /// message box. The text fits a new name, or an existing folder when pastaExistente is
        /// true. Null or empty text passes.
        /// </summary>
        public static bool validarCaracteres(string texto, bool pastaExistente = false)
        {
            string lsMaskCaracteres = @"\\|/";
            string lsMensagem;

            if (!string.IsNullOrEmpty(texto) && Regex.IsMatch(texto, lsMaskCaracteres))
            {
                if (!pastaExistente)
                    lsMensagem = "O nome da pasta não pode conter nenhum dos seguintes caracteres: \"/ \" e \"\\\".";
                else
                    lsMensagem = " A pasta selecionada contém os caracteres inválidos: \"/\" e/ou \"\\\". Por favor acesse o Onvio, altere o nome da pasta e tente publicar novamente.";

                MessageBox.Show(lsMensagem, "Atenção", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            else
            {
                return true;
            }
        }
    }
}
