/*
 * Static process-wide values. Of these, the connectors set only
 * Error_MovimentacaoMensal_FolhaStatusPreenchido, through DefinirFalha, and the groupers read it
 * in PossuiFalha. The groupers also read Cliente_AmbienteDados as their environment.
 */
namespace ServicoAtendimento
{
	public static class Globais
	{
		private static bool _Error_TransferenciaTrilhas;

		private static bool _Error_MovimentacaoMensal_FolhaStatusPreenchido;

		private static bool _Cliente_FecharExecucaoAppsExternos;

		private static string _Cliente_AmbienteDados;

		public static bool Error_TransferenciaTrilhas
		{
			get { return _Error_TransferenciaTrilhas; }
			set { _Error_TransferenciaTrilhas = value; }
		}

		public static bool Error_MovimentacaoMensal_FolhaStatusPreenchido
		{
			get { return _Error_MovimentacaoMensal_FolhaStatusPreenchido; }
			set { _Error_MovimentacaoMensal_FolhaStatusPreenchido = value; }
		}

		public static bool Cliente_FecharExecucaoAppsExternos
		{
			get { return _Cliente_FecharExecucaoAppsExternos; }
			set { _Cliente_FecharExecucaoAppsExternos = value; }
		}

		public static string Cliente_AmbienteDados
		{
			get { return _Cliente_AmbienteDados; }
			set { _Cliente_AmbienteDados = value; }
		}
	}
}
