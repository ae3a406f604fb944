/*
 * Holds one schedule's settings as strings read from its registry key.
 */
using Microsoft.Win32;

namespace ServicoAgendador
{
	#region classe dados_agendamento
	class Dados_agendamento
	{
		public string nome;
		public string frequencia;
		public string dia;
		public string horario;
		/// <summary>
		/// "C" runs before other types and adds email arguments.
		/// </summary>
		public string tipo_Backup;
		public string cache, valida, sequencia;
		public string diretorio_backup, compacta, diretorio_compacta;
	}
	#endregion
}
