using atendimento;
using atendimento.Enums;
namespace TransbordoUniversal {
	/// <summary>
	/// Responsável por efetuar a troca da informação entre sistemas.
	/// </summary>
	public class Transbordo {

        /// <summary>
        /// A new package starts with no action. Until pacote is set, pacote() returns null and any
        /// member that reads it throws.
        /// </summary>
        public Transbordo(){

            this.tipoAcao(ActionType.None);

		}

        /// <summary>
        /// Holds the raw parameter JSON. It is parsed only when a note is sent to Content REST, and
        /// it is stored as-is in the franchise history.
        /// </summary>
        string _parametrosJSON;
        /// <summary>
        /// Retorna os parâmetros do protocolo em JSON
        /// </summary>
        /// <returns></returns>
        public string parametrosJSON() {
			return this._parametrosJSON;
		}
		/// <summary>
		/// Colocar os parâmetros do protocolo em JSON
		/// </summary>
		/// <param name="parametrosJSON">Parâmetros do protocolo</param>
		/// <returns></returns>
		public void parametrosJSON(string parametrosJSON) {
			this._parametrosJSON = parametrosJSON;
			return;
		}
		/// <summary>
		/// Holds the text shown on the page status. It is written when a send is blocked and copied
		/// into the franchise history.
		/// </summary>
		string _statusPage;
		/// <summary>
		/// Retorno status page do Pacote
		/// </summary>
		/// <returns></returns>
		public string statusPage() {
			return this._statusPage;
		}

        long _qtdProtocolo;
        public long qtdProtocolo() {
			return this._qtdProtocolo;
		}
		/// <summary>
		/// Colocar QTD protocolo no pacote
		/// </summary>
		/// <param name="qtdProtocolo">QTD protocolo Pacote</param>
		/// <returns></returns>
		public void qtdProtocolo(long qtdProtocolo) {
			this._qtdProtocolo = qtdProtocolo;
			return;
		}

        long _qtdRegistros;
		/// <summary>
		/// Retorna o número total de registros do pacote
		/// </summary>
		/// <returns></returns>
		public long qtdRegistros() {
			return this._qtdRegistros;
		}
		/// <summary>
		/// Seta o número total de Registros que existe no Pacote
		/// </summary>
		/// <param name="qtdRegistros"></param>
		/// <returns></returns>
		public void qtdRegistros(long qtdRegistros) {
			this._qtdRegistros = qtdRegistros;
			return;
		}

        ActionType _tipoAcao;
        public ActionType tipoAcao() {
			return this._tipoAcao;
		}
		/// <summary>
		/// Colocar o tipo de ação do protocolo
		/// </summary>
		/// <param name="tipoAcao">Tipo de ação do protocolo</param>
		/// <returns></returns>
		public void tipoAcao(ActionType tipoAcao) {
			this._tipoAcao = tipoAcao;
			return;
		}

        long _clientId;
		/// <summary>
		/// Retorna o clientId que para identificar id do cliente
		/// </summary>
		/// <returns></returns>
		public long CLIENT_ID() {
			return this._clientId;
		}
		/// <summary>
		/// Colocar protocolo ClientId
		/// </summary>
		/// <param name="CLIENT_ID">Colocar o ClientId no protocolo</param>
		/// <returns></returns>
		public void CLIENT_ID(long CLIENT_ID) {
			this._clientId = CLIENT_ID;
			return;
		}

        long _platformId;
		public long platformId() {
			return this._platformId;
		}
		/// <summary>
		/// Colocar a platformID o protocolo
		/// </summary>
		/// <param name="platformId">ID de identificação da plataforma</param>
		/// <returns></returns>
		public void platformId(long platformId) {
			this._platformId = platformId;
			return;
		}

        long _pacoteId;
		/// <summary>
		/// Retorna o ID de indentificação do pacote
		/// </summary>
		/// <returns></returns>
		public long pacoteId() {
			return this._pacoteId;
		}
		/// <summary>
		/// Colocar o Id no pacote
		/// </summary>
		/// <param name="pacoteId">Id de identificação do pacote</param>
		/// <returns></returns>
		public void pacoteId(long pacoteId) {
			this._pacoteId = pacoteId;
			return;
		}

        ActionStatus _status;
		public atendimento.Enums.ActionStatus getStatus() {
			return this._status;
		}
		/// <summary>
		/// Colocar status no protocolo
		/// </summary>
		/// <param name="status">Status do protocolo</param>
		/// <returns></returns>
		public void setStatus(atendimento.Enums.ActionStatus status) {
			this._status = status;
			return;
		}

        long _qtdRecebidos;
        public long qtdRecebidos() {
			return this._qtdRecebidos;
		}
		/// <summary>
		/// Quantidade de itens que foram recebidos via pacote
		/// </summary>
		/// <param name="qtdRecebidos">Quantidade itens recebidos</param>
		/// <returns></returns>
		public void qtdRecebidos(long qtdRecebidos) {
			this._qtdRecebidos = qtdRecebidos;
			return;
		}

		long _qtdExcluir;
		public long qtdExcluir() {
			return this._qtdExcluir;
		}

		/// <summary>
		/// Quantidade de itens que serão Excluidos
		/// </summary>
		/// <param name="qtdExcluir">Excluir quantidade de registros selecionados.</param>
		/// <returns></returns>
		public void qtdExcluir(long qtdExcluir) {
			this._qtdExcluir = qtdExcluir;
			return;
		}

        Pacote _pacote;
        public Pacote pacote() {
			return this._pacote;
		}
		/// <summary>
		///Colocar o pacote no objeto transbordo
		/// </summary>
		/// <param name="pacote">Inserção do pacote.</param>
		/// <returns></returns>
		public void pacote(Pacote pacote) {
			this._pacote = pacote;
			return;
		}

		/// <summary>
		/// The member name is spelled this way; callers must use it as it stands.
		/// </summary>
		long _environmentId;
		/// <summary>
		/// Retorna o identificador da empresa nova após clonar
		/// </summary>
		/// <returns></returns>
		public long ENIVONMENT_ID() {
			return this._environmentId;
		}

		/// <summary>
		/// Informa o novo identificador após clonar empresa
		/// </summary>
		/// <param name="ENIVONMENT_ID">Inserção de ID da empresa.</param>
		/// <returns></returns>
		public void ENIVONMENT_ID(long ENIVONMENT_ID) {
			this._environmentId = ENIVONMENT_ID;
			return;
		}

		long _branchId;
		/// <summary>
		/// Colocar o id da loja no objeto transbordo.
		/// </summary>
		/// <param name="branchId">ID de identificação da loja.</param>
		/// <returns></returns>
		public void branchId(long branchId) {
			this._branchId = branchId;
			return;
		}
		/// <summary>
		/// Retorna o ID de identificação da LOJA
		/// </summary>
		/// <returns></returns>
		public long branchId() {
			return this._branchId;
		}

		string _mensagemAlerta;
		/// <summary>
		/// Retorna a mensagem de alerta do transbordo
		/// </summary>
		/// <returns></returns>
		public string mensagemAlerta() {
			return this._mensagemAlerta;
		}
		/// <summary>
		/// Colocar a mensagem de alerta do transbordo
		/// </summary>
		/// <param name="mensagemAlerta">Mensagem de alerta</param>
		/// <returns></returns>
		public void mensagemAlerta(string mensagemAlerta) {
			this._mensagemAlerta = mensagemAlerta;
		}

		/// <summary>
		/// Montar status para página.
		/// </summary>
		/// <param name="statusPage">Inserção de novo status para página.</param>
		/// <returns></returns>
		public void statusPage(string statusPage) {
			this._statusPage = statusPage;
			return;
		}
		/// <summary>
		/// Metodo usado para atualizar a mensagem de Retorno do Pacote
		/// </summary>
		/// <param name="mensagemRetorno">Inserção de nova mensagem e retorno</param>
		/// <returns></returns>
		public void mensagemRetorno(string mensagemRetorno) {
			// The history quantity is updated from qtdProtocolo before the subject is set. pacote
			// must be assigned, or this throws.
			this.pacote().objHistorico.atualizarQuantidade(this.qtdProtocolo());
			this.pacote().assunto(mensagemRetorno);
		}

	}

}
