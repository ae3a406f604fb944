using System;
using System.Collections.Generic;
using System.Data;

namespace BackupNuvem.Banco {
    #region DadosCliente
    public class DadosCliente: BackupNuvem.BancoBase.Dados{
	public const string isSQLBASE = "GEBACKUP_NUVEM_CLIENTE";
	private static string _isSQL;
	public static string isSQL{
		get{
			// Built lazily once from the column list and cached for later calls.
			if(string.IsNullOrEmpty(_isSQL))
				_isSQL = BackupNuvem.BancoBase.Dados.montaSQLSelect(a.m.껙꼃(), lc);
			return _isSQL;
		}
	}
	/// <summary>
	/// Contract states stored in situacaoContrato: trial period, active, cancelled.
	/// </summary>
	public const int iEmPeriodoTeste = -1;
	public const int iContratoAtivado = 1;
	public const int iCancelado = 0;
	private int _codigoCliente;
	private int _situacaoContrato;
	private DateTime _dataAtivacao;
	private DateTime _dataCancelamento;

	public int codigoCliente{get{return _codigoCliente;}
	set{ _codigoCliente = value;}}
	public int situacaoContrato{get{return _situacaoContrato;}
	set{ _situacaoContrato = value;}}
	public DateTime dataAtivacao{get{return _dataAtivacao;}
	set{ _dataAtivacao = value;}}
	public DateTime dataCancelamento{get{return _dataCancelamento;}
	set{ _dataCancelamento = value;}}
	#region construct, destruct
	public DadosCliente(): base(){
		codigoCliente = 1;
	}
	public DadosCliente(DataRow dr):base(dr, lc){}
	public override void alteraDataRow(DataRow dr){
		montaDataRow(this, lc, dr);
	}
	public override void criaDataRow(DataTable dt){
		DataRow dr = dt.NewRow();
		alteraDataRow(dr);
		dt.Rows.Add(dr);
	}
	#endregion
	/// <summary>
	/// Maps database columns to properties, used both to build the select and to read and write
	/// rows.
	/// </summary>
	public static List<BackupNuvem.BancoBase.ParColunaPropriedade> lc = new List<BackupNuvem.BancoBase.ParColunaPropriedade>() {
		new BackupNuvem.BancoBase.ParColunaPropriedade(a.m.꺼껳(), a.m.꺼꺟()),
		new BackupNuvem.BancoBase.ParColunaPropriedade(a.m.꺼꼅(), a.m.꺼꺪()),
		new BackupNuvem.BancoBase.ParColunaPropriedade(a.m.꺼껔(), a.m.꺼꺛()),
		new BackupNuvem.BancoBase.ParColunaPropriedade(a.m.꺼꺳(), a.m.꺼꺷()),
	};
    }
    #endregion
}
