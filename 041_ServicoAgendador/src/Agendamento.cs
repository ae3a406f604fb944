using Microsoft.Win32;

namespace ServicoAgendador
{
	#region classe agendamento
	/// <summary>
	/// Pairs one schedule with its own backup process object.
	/// </summary>
	class Agendamento
	{
		Dados_agendamento iDadosAgendamento;
		Processo_backup iProcessoBackup;

		//Construor da classe.
		public Agendamento()
		{
			iDadosAgendamento = new Dados_agendamento();
			iProcessoBackup = new Processo_backup();
		}

		//Retorna a instancia do agendamento.
		public Dados_agendamento getDadosAgendamento()
		{
			return iDadosAgendamento;
		}

		//Retorna a instancia do backup.
		public Processo_backup getProcessoBackup()
		{
			return iProcessoBackup;
		}
	}
	#endregion
}
