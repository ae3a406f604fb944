/*
 * Carries the outcome of an operation as plain data: a success flag, a message, an extra integer
 * code, an abort flag, a screen focus target and a solution text, all exposed as properties that
 * Newtonsoft.Json serializes under fixed key names.
 */
using Newtonsoft.Json;

namespace BackupNuvem.Comum{
	public class Retorno{

		private bool _ibSucesso;
		private string _isMensagemRetorno;
		private int _iiCodigoAdicional;
		private bool _ibOperacaoAbortada;
		private global::ServicoBackupNuvem.FocusTarget _iFocoTela;
		private string _isSolucaoOnline;

		/// <summary>
		/// The JsonProperty names repeat the property names, so the JSON keys stay the same even if
		/// a property is renamed.
		/// </summary>
		[JsonProperty("ibSucesso")]
		public bool ibSucesso {get => this._ibSucesso; set => this._ibSucesso = value; }
		[JsonProperty("isMensagemRetorno")]
		public string isMensagemRetorno {get => this._isMensagemRetorno; set => this._isMensagemRetorno = value; }
		[JsonProperty("iiCodigoAdicional")]
		public int iiCodigoAdicional {get => this._iiCodigoAdicional; set => this._iiCodigoAdicional = value; }
		[JsonProperty("ibOperacaoAbortada")]
		public bool ibOperacaoAbortada {get => this._ibOperacaoAbortada; set => this._ibOperacaoAbortada = value; }
		[JsonProperty("iFocoTela")]
		public global::ServicoBackupNuvem.FocusTarget iFocoTela {get => this._iFocoTela; set => this._iFocoTela = value; }
		[JsonProperty("isSolucaoOnline")]
		public string isSolucaoOnline {get => this._isSolucaoOnline; set => this._isSolucaoOnline = value; }
		#region construct, dest
		/// <summary>
		/// Sets ibSucesso to false explicitly, which is also the bool default, so a bare Retorno
		/// reads as failure until a caller sets the flag.
		/// </summary>
		public Retorno(){
			this.ibSucesso = false;
		}
		public Retorno(bool ibSucesso){
			this.ibSucesso = ibSucesso;
		}
		/// <summary>
		/// Any field a constructor does not take keeps its default: null strings, a zero
		/// iiCodigoAdicional, a false ibOperacaoAbortada and the default FocusTarget value.
		/// </summary>
		public Retorno(bool ibSucesso, string isMensagemRetorno){
			this.ibSucesso = ibSucesso;
			this.isMensagemRetorno = isMensagemRetorno;
		}
		public Retorno(bool ibSucesso, string isMensagemRetorno, global::ServicoBackupNuvem.FocusTarget iFocoTela){
			this.ibSucesso = ibSucesso;
			this.isMensagemRetorno = isMensagemRetorno;
			this.iFocoTela = iFocoTela;
		}
		#endregion
	}
}
