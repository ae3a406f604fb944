/*
 * Builds fixed strings by joining fragments from a.gv, hands two workers to an integration worker
 * base, and manages notification routing and destination-group flags through Sybase ODBC tables.
 * TextosComando keeps no state, so each call rebuilds its string from scratch.
 * MonitorNotificacoes.Iniciar first checks that any destination-group row exists for
 * SGDNotificacoes, then builds one listener per matching active-group row, creates the router and
 * runs it on a thread-pool task. Parar later stops that router and waits a bounded time.
 * IndicadoresDestino reads group rows and rewrites a boolean column across all of them only when
 * at least one row differs from the target value. DefinirSituacao writes 4 into the first row of
 * the stop-service query, adding a row when none exists.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using System.Threading.Tasks;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using atendimento.Enums;
namespace Atendimento.Textos
{
	/// <summary>
	/// Every method here has no fields to read or write, so calls never affect each other and their
	/// order does not matter. Each result is the plain concatenation of its fragments in the order
	/// they are appended, with nothing inserted between them, so reordering or dropping one Append
	/// changes the resulting text.
	/// </summary>
	public class TextosComando
	{
		/// <summary>
		/// Joins nine fragments. The parameterless overload is picked only when no argument is
		/// passed; Texto01(string) further down builds a different string.
		/// </summary>
		public static string Texto01()
			{
				StringBuilder sb = new StringBuilder();
            	sb.Append(a.gv.꽼꼛());
            	sb.Append(a.gv.꽼꼸());
            	sb.Append(a.gv.꼹꼙());
            	sb.Append(a.gv.꼹꽡());
            	sb.Append(a.gv.꼹꽽());
            	sb.Append(a.gv.꼹꽘());
            	sb.Append(a.gv.꼹꼝());
            	sb.Append(a.gv.꼹꽶());
            	sb.Append(a.gv.꼹꽊());
				return sb.ToString();
			}
		public static string Texto02()
			{
				StringBuilder sb = new StringBuilder();
            	sb.Append(a.gv.꼹꽲());
            	sb.Append(a.gv.꼹꾇());
            	sb.Append(a.gv.꼹꽴());
            	sb.Append(a.gv.꼹꾕());
            	sb.Append(a.gv.꼹꽬());
            	sb.Append(a.gv.꼹꼝());
            	sb.Append(a.gv.꼹꽕());
            	sb.Append(a.gv.꼹꼶());
            	sb.Append(a.gv.꼹꼟());
            	sb.Append(a.gv.꼹꾒());
            	sb.Append(a.gv.꼹꽞());
            	sb.Append(a.gv.꼹꼧());
            	sb.Append(a.gv.꼹꽝());
            	sb.Append(a.gv.꼹꼜());
				return sb.ToString();
			}
		public static string Texto03()
			{
				StringBuilder sb = new StringBuilder();
            	sb.Append(a.gv.꽼꽛());
            	sb.Append(a.gv.꽼꽑());
            	sb.Append(a.gv.꼹꽠());
            	sb.Append(a.gv.꼹꼽());
            	sb.Append(a.gv.꽼꼬());
            	sb.Append(a.gv.꽼꽭());
            	sb.Append(a.gv.꼹꼡());
            	sb.Append(a.gv.꼹꼯());
            	sb.Append(a.gv.꼹꼿());
            	sb.Append(a.gv.꼹꽔());
            	sb.Append(a.gv.꼹꽉());
            	sb.Append(a.gv.꽼꾎());
            	sb.Append(a.gv.꽼꾌());
            	sb.Append(a.gv.꼹꼷());
            	sb.Append(a.gv.꽼꽙());
            	sb.Append(a.gv.꼹꼼());
            	sb.Append(a.gv.꽼꽺());
            	sb.Append(a.gv.꽼꼞());
            	sb.Append(a.gv.꼹꽚());
            	sb.Append(a.gv.꽼꽈());
            	sb.Append(a.gv.꽼꾓());
            	sb.Append(a.gv.꽵꽀());
            	sb.Append(a.gv.꽵꽫());
            	sb.Append(a.gv.꽵꼻());
            	sb.Append(a.gv.꼹꼪());
            	sb.Append(a.gv.꽵꾈());
            	sb.Append(a.gv.꽵꽷());
            	sb.Append(a.gv.꽵꽇());
            	sb.Append(a.gv.꼹꽓());
            	return sb.ToString();
			}
		public static string Texto04()
			{
				StringBuilder sb = new StringBuilder();
            	sb.Append(a.gv.꽵꽄());
            	sb.Append(a.gv.꽵꼵());
				return sb.ToString();
			}
		/// <summary>
		/// The first two fragments and the last fragment are also the first two and the last
		/// fragment of Texto06.
		/// </summary>
		public static string Texto05()
			{
				StringBuilder sb = new StringBuilder();
                sb.Length = 0;
            	sb.Append(a.gv.꽵꾐());
            	sb.Append(a.gv.꼹꽨());
            	sb.Append(a.gv.꽵꼰());
            	sb.Append(a.gv.꽵꾃());
            	sb.Append(a.gv.꽵꽩());
            	sb.Append(a.gv.꼹꽅());
            	sb.Append(a.gv.꽵꽍());
            	sb.Append(a.gv.꽵꼴());
            	sb.Append(a.gv.꽵꽗());
            	sb.Append(a.gv.꽵꽃());
				return sb.ToString();
			}
		/// <summary>
		/// Texto05 with two extra fragments after the second one, and a different pair of fragments
		/// just before the shared last one.
		/// </summary>
		public static string Texto06()
			{
				StringBuilder sb = new StringBuilder();
                sb.Length = 0;
            	sb.Append(a.gv.꽵꾐());
            	sb.Append(a.gv.꼹꽨());
            	sb.Append(a.gv.꽵꽪());
            	sb.Append(a.gv.꽵꽣());
            	sb.Append(a.gv.꽵꼰());
            	sb.Append(a.gv.꽵꾃());
            	sb.Append(a.gv.꽵꽩());
            	sb.Append(a.gv.꼹꽅());
            	sb.Append(a.gv.꽵꽍());
            	sb.Append(a.gv.꽵꼹());
            	sb.Append(a.gv.꼹꽧());
            	sb.Append(a.gv.꽵꽃());
				return sb.ToString();
			}
		/// <summary>
		/// Texto07 and Texto08 differ only in their third fragment. Texto09 keeps the same first
		/// fragment and the same last three but uses a single different fragment in the middle.
		/// </summary>
		public static string Texto07()
			{
				StringBuilder sb = new StringBuilder();
                sb.Length = 0;
            	sb.Append(a.gv.꼹꾁());
            	sb.Append(a.gv.꽵꼥());
            	sb.Append(a.gv.꽵꼦());
            	sb.Append(a.gv.꽵꽍());
            	sb.Append(a.gv.꽵꼹());
            	sb.Append(a.gv.꼹꼭());
				return sb.ToString();
			}
		public static string Texto08()
			{
				StringBuilder sb = new StringBuilder();
                sb.Length = 0;
            	sb.Append(a.gv.꼹꾁());
            	sb.Append(a.gv.꽵꼥());
            	sb.Append(a.gv.꽵꽏());
            	sb.Append(a.gv.꽵꽍());
            	sb.Append(a.gv.꽵꼹());
            	sb.Append(a.gv.꼹꼭());
				return sb.ToString();
			}
		public static string Texto09()
			{
				StringBuilder sb = new StringBuilder();
                sb.Length = 0;
            	sb.Append(a.gv.꼹꾁());
            	sb.Append(a.gv.꽵꾑());
            	sb.Append(a.gv.꽵꽍());
            	sb.Append(a.gv.꽵꼹());
            	sb.Append(a.gv.꼹꼭());
				return sb.ToString();
			}
		public static string Texto10()
			{
				StringBuilder sb = new StringBuilder();
                sb.Length = 0;
            	sb.Append(a.gv.꽵꼱());
            	sb.Append(a.gv.꼹꼛());
            	sb.Append(a.gv.꽵꽟());
            	sb.Append(a.gv.꼹꼸());
            	sb.Append(a.gv.꼹꾆());
				return sb.ToString();
			}
		/// <summary>
		/// Shares its two middle fragments with Texto14; only the first and last fragments differ.
		/// </summary>
		public static string Texto11()
			{
				StringBuilder sb = new StringBuilder();
                sb.Length = 0;
            	sb.Append(a.gv.꼹꽁());
            	sb.Append(a.gv.꽵꽤());
            	sb.Append(a.gv.꼹꽳());
            	sb.Append(a.gv.꼹꽛());
				return sb.ToString();
			}
		public static string Texto12()
			{
				StringBuilder sb = new StringBuilder();
                sb.Length = 0;
            	sb.Append(a.gv.꼹꽑());
            	sb.Append(a.gv.꼹꽂());
            	sb.Append(a.gv.꽵꼮());
				return sb.ToString();
			}
		public static string Texto13()
			{
				StringBuilder sb = new StringBuilder();
                sb.Length = 0;
            	sb.Append(a.gv.꼹꾄());
            	sb.Append(a.gv.꼹꼬());
            	sb.Append(a.gv.꽵꽢());
				return sb.ToString();
			}
		public static string Texto14()
			{
				StringBuilder sb = new StringBuilder();
                sb.Length = 0;
            	sb.Append(a.gv.꼹꽭());
            	sb.Append(a.gv.꽵꽤());
            	sb.Append(a.gv.꼹꽳());
            	sb.Append(a.gv.꼹꽱());
				return sb.ToString();
			}
		/// <summary>
		/// Texto15, Texto17 and Texto18 each end with the same fragment and differ in the two
		/// fragments before it.
		/// </summary>
		public static string Texto15()
			{
				StringBuilder sb = new StringBuilder();
                sb.Length = 0;
            	sb.Append(a.gv.꼹꾖());
            	sb.Append(a.gv.꼹꾎());
            	sb.Append(a.gv.꽵꽹());
				return sb.ToString();
			}
		public static string Texto16()
			{
				StringBuilder sb = new StringBuilder();
                sb.Length = 0;
            	sb.Append(a.gv.꽵꽜());
            	sb.Append(a.gv.꼹꾌());
            	sb.Append(a.gv.꽵꾍());
            	sb.Append(a.gv.꼹꼤());
            	sb.Append(a.gv.꼹꽙());
				return sb.ToString();
			}
		public static string Texto17()
			{
				StringBuilder sb = new StringBuilder();
                sb.Length = 0;
            	sb.Append(a.gv.꼹꾀());
            	sb.Append(a.gv.꼹꽺());
            	sb.Append(a.gv.꽵꽹());
				return sb.ToString();
			}
		public static string Texto18()
			{
				StringBuilder sb = new StringBuilder();
                sb.Length = 0;
            	sb.Append(a.gv.꼹꼞());
            	sb.Append(a.gv.꼹꼢());
            	sb.Append(a.gv.꽵꽹());
				return sb.ToString();
			}
		/// <summary>
		/// Texto19 and Texto27 differ only in their first fragment.
		/// </summary>
		public static string Texto19()
			{
				StringBuilder sb = new StringBuilder();
                sb.Length = 0;
            	sb.Append(a.gv.꼹꾏());
            	sb.Append(a.gv.꼹꽈());
            	sb.Append(a.gv.꼹꾓());
				return sb.ToString();
			}
		/// <summary>
		/// Texto20 and Texto22 share their last two fragments. Texto21, Texto23, Texto28 and
		/// Texto30 end with a common fragment of their own, and Texto28 and Texto30 also share the
		/// middle one.
		/// </summary>
		public static string Texto20()
			{
				StringBuilder sb = new StringBuilder();
                sb.Length = 0;
            	sb.Append(a.gv.꼺꽀());
            	sb.Append(a.gv.꼺꽫());
            	sb.Append(a.gv.꼺꼻());
				return sb.ToString();
			}
		public static string Texto21()
			{
				StringBuilder sb = new StringBuilder();
                sb.Length = 0;
            	sb.Append(a.gv.꼺꼨());
            	sb.Append(a.gv.꼺꽒());
            	sb.Append(a.gv.꼺꾈());
				return sb.ToString();
			}
		public static string Texto22()
			{
				StringBuilder sb = new StringBuilder();
                sb.Length = 0;
            	sb.Append(a.gv.꼺꽷());
            	sb.Append(a.gv.꼺꽫());
            	sb.Append(a.gv.꼺꼻());
				return sb.ToString();
			}
		public static string Texto23()
			{
				StringBuilder sb = new StringBuilder();
                sb.Length = 0;
            	sb.Append(a.gv.꼺꽇());
            	sb.Append(a.gv.꼺꽋());
            	sb.Append(a.gv.꼺꾈());
				return sb.ToString();
			}
		/// <summary>
		/// Texto24 and Texto31 differ only in their first fragment. Texto13 ends with the same last
		/// fragment.
		/// </summary>
		public static string Texto24()
			{
				StringBuilder sb = new StringBuilder();
                sb.Length = 0;
            	sb.Append(a.gv.꼺꽰());
            	sb.Append(a.gv.꼺꾅());
            	sb.Append(a.gv.꽵꽢());
				return sb.ToString();
			}
		public static string Texto25()
			{
				StringBuilder sb = new StringBuilder();
                sb.Length = 0;
            	sb.Append(a.gv.꼺꼲());
            	sb.Append(a.gv.꼺꽿());
            	sb.Append(a.gv.꼺꾉());
				return sb.ToString();
			}
		public static string Texto26()
			{
				StringBuilder sb = new StringBuilder();
                sb.Length = 0;
            	sb.Append(a.gv.꼺꽄());
            	sb.Append(a.gv.꼺꼵());
            	sb.Append(a.gv.꼺꾉());
				return sb.ToString();
			}
		public static string Texto27()
			{
				StringBuilder sb = new StringBuilder();
                sb.Length = 0;
            	sb.Append(a.gv.꼺꾐());
            	sb.Append(a.gv.꼹꽈());
            	sb.Append(a.gv.꼹꾓());
				return sb.ToString();
			}
		public static string Texto28()
			{
				StringBuilder sb = new StringBuilder();
                sb.Length = 0;
            	sb.Append(a.gv.꼺꽪());
            	sb.Append(a.gv.꼺꼰());
            	sb.Append(a.gv.꼺꾈());
				return sb.ToString();
			}
		public static string Texto29()
			{
				StringBuilder sb = new StringBuilder();
                sb.Length = 0;
            	sb.Append(a.gv.꼺꾃());
            	sb.Append(a.gv.꼺꽩());
            	sb.Append(a.gv.꽵꼮());
				return sb.ToString();
			}
		public static string Texto30()
			{
				StringBuilder sb = new StringBuilder();
                sb.Length = 0;
            	sb.Append(a.gv.꼺꼠());
            	sb.Append(a.gv.꼺꼰());
            	sb.Append(a.gv.꼺꾈());
				return sb.ToString();
			}
		public static string Texto31()
			{
				StringBuilder sb = new StringBuilder();
                sb.Length = 0;
            	sb.Append(a.gv.꼺꽍());
            	sb.Append(a.gv.꼺꾅());
            	sb.Append(a.gv.꽵꽢());
				return sb.ToString();
			}
		public static string Texto32()
			{
				StringBuilder sb = new StringBuilder();
                sb.Length = 0;
            	sb.Append(a.gv.꼺꼴());
            	sb.Append(a.gv.꼺꽗());
            	sb.Append(a.gv.꼹꾓());
				return sb.ToString();
			}
		/// <summary>
		/// Ends with the same three fragments as Texto07, Texto08 and Texto09.
		/// </summary>
		public static string Texto33()
			{
				StringBuilder sb = new StringBuilder();
                sb.Length = 0;
            	sb.Append(a.gv.꼺꽮());
            	sb.Append(a.gv.꼺꽣());
            	sb.Append(a.gv.꽵꽍());
            	sb.Append(a.gv.꽵꼹());
            	sb.Append(a.gv.꼹꼭());
				return sb.ToString();
			}
		public static string Texto34()
			{
				StringBuilder sb = new StringBuilder();
                sb.Length = 0;
            	sb.Append(a.gv.꼺꽃());
            	sb.Append(a.gv.꼺꽦());
            	sb.Append(a.gv.꼺꽎());
            	sb.Append(a.gv.꼺꽼());
            	sb.Append(a.gv.꼺꽵());
            	sb.Append(a.gv.꼺꼹());
				return sb.ToString();
			}
		/// <summary>
		/// Texto35 and Texto36 share their first five fragments. Texto35 then adds three more
		/// fragments and Texto36 adds one different fragment.
		/// </summary>
		public static string Texto35()
			{
				StringBuilder sb = new StringBuilder();
                sb.Length = 0;
            	sb.Append(a.gv.꼺꼺());
            	sb.Append(a.gv.꼺꽦());
            	sb.Append(a.gv.꽪());
            	sb.Append(a.gv.꼺꼥());
            	sb.Append(a.gv.꼺꼦());
            	sb.Append(a.gv.꼺꽆());
            	sb.Append(a.gv.꼺꽏());
            	sb.Append(a.gv.꼺꾑());
				return sb.ToString();
			}
		public static string Texto36()
			{
				StringBuilder sb = new StringBuilder();
                sb.Length = 0;
            	sb.Append(a.gv.꼺꼺());
            	sb.Append(a.gv.꼺꽦());
            	sb.Append(a.gv.꽪());
            	sb.Append(a.gv.꼺꼥());
            	sb.Append(a.gv.꼺꼦());
            	sb.Append(a.gv.꼺꼱());
				return sb.ToString();
			}
		/// <summary>
		/// Texto37 and Texto38 share their first fragment and their last two; Texto37 has two
		/// fragments where Texto38 has one.
		/// </summary>
		public static string Texto37()
			{
				StringBuilder sb = new StringBuilder();
                sb.Length = 0;
            	sb.Append(a.gv.꼺꾊());
            	sb.Append(a.gv.꼺꽟());
            	sb.Append(a.gv.꼺꽌());
            	sb.Append(a.gv.꽵꽤());
            	sb.Append(a.gv.꼺꼫());
				return sb.ToString();
			}
		/// <summary>
		/// The caller's value is placed unchanged between two fixed fragments. Because C# string
		/// concatenation treats null as empty, passing null gives the same result as passing "".
		/// For valor "X", the first piece is fragment, then "X", then fragment, followed by the
		/// three appended fragments.
		/// </summary>
		public static string Texto01(string valor)
			{
				StringBuilder sb = new StringBuilder();
                sb.Length = 0;
            	sb.Append(a.gv.꽦() + valor + a.gv.꼻꾕());
            	sb.Append(a.gv.꼺꽤());
            	sb.Append(a.gv.꽪());
            	sb.Append(a.gv.꼺꾂());
				return sb.ToString();
			}
		public static string Texto38()
			{
				StringBuilder sb = new StringBuilder();
                sb.Length = 0;
            	sb.Append(a.gv.꼺꾊());
            	sb.Append(a.gv.꼺꽖());
            	sb.Append(a.gv.꽵꽤());
            	sb.Append(a.gv.꼺꼫());
				return sb.ToString();
			}
		/// <summary>
		/// Starts with the same fragment-value-fragment piece and the same second fragment as
		/// Texto01(string), then continues with four other fragments.
		/// </summary>
		public static string Texto02(string valor)
			{
				StringBuilder sb = new StringBuilder();
                sb.Length = 0;
            	sb.Append(a.gv.꽦() + valor + a.gv.꼻꾕());
            	sb.Append(a.gv.꼺꽤());
            	sb.Append(a.gv.꽵꽤());
            	sb.Append(a.gv.꼺꾔());
            	sb.Append(a.gv.꼺꽢());
            	sb.Append(a.gv.꼺꾋());
				return sb.ToString();
			}
		public static string Texto39()
			{
				StringBuilder sb = new StringBuilder();
                sb.Length = 0;
            	sb.Append(a.gv.꼺꽐());
            	sb.Append(a.gv.꼺꼾());
            	sb.Append(a.gv.꼺꼩());
            	sb.Append(a.gv.꼺꼘());
				return sb.ToString();
			}
    }
}

namespace Atendimento.Mensagens
{
	/// <summary>
	/// Configures the worker base with two worker objects and overrides its two boolean hooks.
	/// </summary>
	public class ClienteProcessos : global::꽷.IntegrationWorker
	{
        /// <summary>
        /// Both workers are passed to the base's ExecutaThread, one after the other, during
        /// construction. Merely creating a ClienteProcessos therefore hands them over.
        /// </summary>
        public ClienteProcessos()
        {
            base.ExecutaThread(new global::꽇.꽇꼻());
            base.ExecutaThread(new global::꽇.ClienteTransmissaoReinf());
        }
        /// <summary>
        /// Both overrides return true with no condition, so whatever the base decides through them
        /// always gets a positive answer.
        /// </summary>
        protected override bool VerificaThreadPodeLogar()
        {
            return true;
        }
        protected override bool RealizaLogin()
        {
            return true;
        }
    }
}

namespace Atendimento.Notificacoes
{
	public class MonitorNotificacoes
	{
		/// <summary>
		/// Stays null until Iniciar finds configuration rows. Parar uses that null to do nothing
		/// when nothing was started.
		/// </summary>
		private global::꼨.RoteadorMensagensWebSocket _gerenciador;
		public const string Versao = "1.0";

		/// <summary>
		/// Returns right away in both cases. When no configuration row exists, nothing is created
		/// or started. Otherwise the router's Executar runs through Task.Run, and because that task
		/// is not awaited, the caller never observes an exception it throws.
		/// </summary>
		public void Iniciar(MultiConexaoSybase conexao)
		{
			if (ExisteConfiguracao(conexao))
			{
				List<global::꼨.IManipuladorMensagensWebSocket> ouvintes = CarregarOuvintes(conexao);
				// The router is created and started even when the listener list is empty, which
				// happens when no active row carries code 48.
				_gerenciador = new global::꼨.RoteadorMensagensWebSocket(ouvintes, new global::꽇.FabricaContextoNotificaContabil(), new global::꽇.FabricaClienteNotificaContabil(), new global::꽇.VerificacaoConexaoNotificaContabil());
				Task.Run(new Action(Executar));
			}
		}

		/// <summary>
		/// True as soon as the SGDNotificacoes group query returns at least one row. This uses
		/// SelectGruposDestino, not the SelectGruposAtivosDestino query that CarregarOuvintes runs,
		/// so the two checks can see different rows. The DataTable is disposed before the result is
		/// returned.
		/// </summary>
		private bool ExisteConfiguracao(MultiConexaoSybase conexao)
		{
			bool existe = false;
			ODBCManager comando = new ODBCManager
			{
				CommandModel = global::꽀.SelectsServico.SelectGruposDestino(DestinationType.SGDNotificacoes),
				TableName = a.gv.꾂()
			};
			using (DataTable tabela = conexao.GetDataTable(comando, false))
			{
				existe = tabela.Rows.Count > 0;
			}
			return existe;
		}

		private List<global::꼨.IManipuladorMensagensWebSocket> CarregarOuvintes(MultiConexaoSybase conexao)
		{
			List<global::꼨.IManipuladorMensagensWebSocket> ouvintes = new List<global::꼨.IManipuladorMensagensWebSocket>();
			ODBCManager comando = new ODBCManager
			{
				CommandModel = global::꽀.SelectsServico.SelectGruposAtivosDestino(DestinationType.SGDNotificacoes),
				TableName = a.gv.꾂()
			};
			// The table is disposed after the loop. The listeners are new objects and do not keep
			// references to the rows.
			using (DataTable tabela = conexao.GetDataTable(comando, false))
			{
				foreach (DataRow linha in tabela.Rows)
				{
					// Adds one new listener for each row whose column converts to 48, so two such
					// rows give two separate instances. Rows with any other value are skipped. A
					// DBNull in the column makes Convert.ToInt32 throw InvalidCastException, which
					// ends the whole load.
					if (Convert.ToInt32(linha[a.gv.꽫꼣()]) == 48)
					{
						ouvintes.Add(new global::꽇.ManipuladorNotificaContabil());
					}
				}
			}
			return ouvintes;
		}

		/// <summary>
		/// Asks the router to stop, then waits up to 15000 ms (15 s). Only a false result from that
		/// wait writes a log entry, using the current thread's name, which is null when the thread
		/// was never named. The field is not cleared, so a second call stops and waits on the same
		/// router again.
		/// </summary>
		public void Parar()
		{
			if (_gerenciador != null)
			{
				_gerenciador.Parar();
				if (!_gerenciador.AguardarParada(15000))
				{
					global::꽀.EventLogServico.IncluirLog(a.gv.꼺꼣(), Thread.CurrentThread.Name, a.gv.꼺꼮(), a.gv.꼢(), (MultiConexaoSybase)null);
				}
			}
		}

		/// <summary>
		/// Runs on the pool thread. It reads _gerenciador when the task starts, so it runs whatever
		/// router the field holds at that moment.
		/// </summary>
		private void Executar()
		{
			_gerenciador.Executar();
		}
	}

	public class IndicadoresDestino
	{
		/// <summary>
		/// Takes two passes. The first pass scans the group rows for the destination
		/// (OnvioWebSocket by default) and stops at the first flag that converts to false. Only
		/// then does the second pass set every row to true and write the table back. Example: flags
		/// [true, false, true] lead to all three becoming true and a return of true. All true, or
		/// no rows at all, leads to no write and a return of false.
		/// </summary>
		public bool Ativar(MultiConexaoSybase conexao, DestinationType destino = DestinationType.OnvioWebSocket)
		{
			bool alterado = false;
			ODBCManager comando = new ODBCManager
			{
				CommandModel = global::꽀.SelectsServico.SelectGruposDestino(destino),
				TableName = a.gv.꾂()
			};
			bool haDesligado = false;
			using (DataTable tabela = conexao.GetDataTable(comando, false))
			{
				foreach (DataRow linha in tabela.Rows)
				{
					if (!Convert.ToBoolean(linha[a.gv.꼺꾗()]))
					{
						haDesligado = true;
						break;
					}
				}
			}
			if (haDesligado)
			{
				alterado = true;
				// Runs the same query again instead of reusing the first table, so the rows
				// written are those read at this moment. Any row that appeared since the scan is
				// included.
				using (DataTable tabela = conexao.GetDataTable(comando, false))
				{
					foreach (DataRow linha in tabela.Rows)
					{
						linha[a.gv.꼺꾗()] = true;
					}
					conexao.UpdateDataTable(tabela, comando, false);
				}
			}
			return alterado;
		}

		/// <summary>
		/// Mirror of Ativar. Any flag that converts to true causes every row for the destination to
		/// be set to false and saved. Example: [false, true] becomes [false, false] and the method
		/// returns true. With all rows false, or no rows, nothing is written. A DBNull flag makes
		/// Convert.ToBoolean throw InvalidCastException in either method.
		/// </summary>
		public bool Desativar(MultiConexaoSybase conexao, DestinationType destino = DestinationType.OnvioWebSocket)
		{
			bool alterado = false;
			ODBCManager comando = new ODBCManager
			{
				CommandModel = global::꽀.SelectsServico.SelectGruposDestino(destino),
				TableName = a.gv.꾂()
			};
			bool haLigado = false;
			using (DataTable tabela = conexao.GetDataTable(comando, false))
			{
				foreach (DataRow linha in tabela.Rows)
				{
					if (Convert.ToBoolean(linha[a.gv.꼺꾗()]))
					{
						haLigado = true;
						break;
					}
				}
			}
			if (haLigado)
			{
				alterado = true;
				using (DataTable tabela = conexao.GetDataTable(comando, false))
				{
					foreach (DataRow linha in tabela.Rows)
					{
						linha[a.gv.꼺꾗()] = false;
					}
					conexao.UpdateDataTable(tabela, comando, false);
				}
			}
			return alterado;
		}

		/// <summary>
		/// Sets the column to 4 on exactly one row. If the query returns several rows, only the
		/// first is changed. If it returns none, a new row is added, and its other columns keep the
		/// table's default values, which are DBNull unless a default is set.
		/// </summary>
		public void DefinirSituacao(MultiConexaoSybase conexao)
		{
			string consulta = global::꽀.SelectsServico.SelectPararServico();
			ODBCManager comando = new ODBCManager
			{
				CommandModel = consulta,
				TableName = a.gv.꾃꾅()
			};
			using (DataSet dados = conexao.GetDataSet(comando))
			{
				// Looks the table up by the same name used as TableName. DataSet.Tables returns
				// null for a name it does not hold, and the next access to Rows would then throw.
				DataTable tabela = dados.Tables[a.gv.꾃꾅()];
				DataRow linha;
				if (tabela.Rows.Count > 0)
				{
					linha = tabela.Rows[0];
				}
				else
				{
					linha = tabela.NewRow();
					tabela.Rows.Add(linha);
				}
				linha[a.gv.꾃꾉()] = 4;
				// Saves both cases through the same command: the changed existing row, or the
				// newly added row.
				conexao.UpdateDataTable(tabela, comando, false);
			}
		}
	}
}
