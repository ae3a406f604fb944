/*
 * Gives derived tasks a run loop that manages one MultiConexaoSybase connection and logs through
 * it. 껓 drives the run. When AcessaBd is false, it connects once before the loop and keeps that
 * connection. When AcessaBd is true, it connects and disconnects around every cycle and calls
 * AposPrimeiraConexao only after the first connection. Connect stores the connection in DB, and
 * Log and Disconnect both use that shared field, so DB is null whenever no connection is open.
 */
using System;
using System.Security;
using BackupNuvem.Banco;
using ConexoesDBODBC.Connection;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.ConexoesDBBase;

namespace 꺢{
	public abstract class TarefaBanco:껀{

		//Attributes
		private bool iAcessaBd;
		private MultiConexaoSybase hDB;
		private string isUser;
		private string isPass;
		private SecureString hPassword;
		private int tipoLog;
		/// <summary>
		/// Records that AposPrimeiraConexao has already run in per-cycle mode. The finally block of
		/// 껓 clears it so that the next run calls it again.
		/// </summary>
		private bool producerCorrupted;

		//Properties
		protected bool AcessaBd{
			get{return this.iAcessaBd;}
			set{this.iAcessaBd = value;}
		}
		protected MultiConexaoSybase DB{
			get{return this.hDB;}
			set{this.hDB = value;}
		}
		protected string User{
			get{return this.isUser;}
			set{this.isUser = value;}
		}
		protected string Pass{
			get{return this.isPass;}
			set{this.isPass = value;}
		}
		protected SecureString Password{
			get{return this.hPassword;}
			set{this.hPassword = value;}
		}
		protected int TipoLog{
			get{return this.tipoLog;}
			set{this.tipoLog = value;}
		}
		#region construct, destruct
		public TarefaBanco():base(){
		}
		public TarefaBanco(string nome):base(nome){
		}
		public TarefaBanco(string nome, int tipoLog):base(nome){
			this.TipoLog = tipoLog;
		}
		#endregion
		/// <summary>
		/// Resets the task to the single long-lived connection mode; a derived class sets AcessaBd
		/// to true to get a connection per cycle.
		/// </summary>
		protected override void 꺢(){
			base.꺢();
			this.AcessaBd = false;
		}
		public virtual void AposConectar(){}
		public virtual void AposPrimeiraConexao(){}
		public override void 꺢(Exception e){
			this.Erro(a.m.꺼껶(), e);
		}
		/// <summary>
		/// 꺺 is called with true at the start and with false in the finally block, so the two calls
		/// stay paired even when a cycle throws.
		/// </summary>
		protected override void 껓(){
			try{
				꺺(true);
				껙();
				if (! AcessaBd){
					Connect();
					AposConectar();
				}
				// The loop runs until base.꼊() reports true; it can also stop after a cycle when
				// base.꼔() is true, in which case 꺥() is skipped.
				while (! base.꼊()){
					if (AcessaBd){
						Connect();
						AposConectar();
						// AposPrimeiraConexao is reached only in per-cycle mode, once per run of
						// 껓.
						if (! producerCorrupted){
							producerCorrupted = true;
							AposPrimeiraConexao();
						}
					}
					꺼();
					if (AcessaBd)
						Disconnect();
					if (base.꼔())
						break;
					꺥();
				}
			}
			catch (Exception e){
				// Any exception ends the whole loop; it is passed to the 꺢(Exception) override,
				// which logs it through Erro.
				꺢(e);
			}
			finally{
				// Closes the long-lived connection, or a per-cycle connection left open when a
				// cycle did not finish.
				Disconnect();
				if (AcessaBd)
					producerCorrupted = false;
				꺺(false);
			}
		}
		/// <summary>
		/// The connection string is built from User, Pass, Password and the runtime type name of
		/// the derived task. The state-change handler is attached before Conectar, so states raised
		/// while connecting are logged too.
		/// </summary>
		protected void Connect(){
			ConnectionString conString = new ConnectionString(User, Pass, Password, GetType().ToString());
			DB = new MultiConexaoSybase(conString);
			DB.AlterouEstadoConexao += this.onAlterarEstadoConexao;
			DB.Conectar();
		}
		/// <summary>
		/// Only states 1, 3 and 4 produce a log entry; any other state is ignored.
		/// </summary>
		public void onAlterarEstadoConexao(int iEstadoNew){
			switch (iEstadoNew){
				case 1:
					Log(a.m.꺼껵());
					break;
				case 3:
					Log(a.m.꺼껒());
					break;
				case 4:
					Log(a.m.꺼껉());
					break;
			}
		}
		/// <summary>
		/// Logs before disconnecting, while DB is still set. Errors are caught and logged, and DB
		/// is cleared in every case, so a repeated call does nothing.
		/// </summary>
		protected void Disconnect(){
			try{
				if (DB != null){
					Log(a.m.꺼꼍());
					DB.Desconectar();
					DB = null;
				}
			}
			catch (Exception e){
				꺢(e);
			}
			finally{
				if (DB != null)
					DB = null;
			}
		}
		protected void Log(string log){
			this.Log(new DadosLog(log));
		}
		/// <summary>
		/// Only the text left in isMensagemErro after the 껫.꺢 call is logged.
		/// </summary>
		protected void Erro(string log, Exception e){
			string isMensagemLog = log;
			string isMensagemErro = a.m.껫();
			껫.꺢(e, ref isMensagemLog, ref isMensagemErro);
			this.Log(new DadosLog(isMensagemErro));
		}
		/// <summary>
		/// Prefixes the message with base.껂() and a separator when that value is non-empty, and
		/// stamps origem with TipoLog. DB is passed as is and may be null while no connection is
		/// open.
		/// </summary>
		protected void Log(DadosLog dados){
			if (!string.IsNullOrEmpty(base.껂()))
				dados.mensagem = base.껂() + a.m.꺼꼄() + dados.mensagem;
			dados.origem = TipoLog;
			껫.꺢(DB, dados);
		}
		/// <summary>
		/// Also sets IsAbortarReconexao on the current connection, if one exists, before calling
		/// 껊().
		/// </summary>
		public override void 꺺(){
			base.꺢(true);
			if (DB != null)
				DB.IsAbortarReconexao = true;
			껊();
		}
	}
}
