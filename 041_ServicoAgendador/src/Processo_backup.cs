using System.Diagnostics;
using System.Timers;
using System.ServiceProcess;
using Microsoft.Win32;

namespace ServicoAgendador
{
	#region classe processo_backup
	class Processo_backup
	{

		#region atributos
		Process Processo;
		string PATHBACKUP = "Software\\Domínio Sistemas Ltda.\\DomínioTools\\Backup";
		string PATH = "SOFTWARE\\Domínio Sistemas Ltda.\\DomínioTools\\Agendador"; //Caminho de onde fica as informações de agendamento
        #endregion

        #region métodos
        //Construtor da classe.
		public Processo_backup()
		{
			Processo = new Process();
		}

		//Faz a execução do backup.
		public long Executar_backup(Dados_agendamento aDadosAgendamento)
		{
			// Runs one backup and blocks until the external program exits, returning its exit
			// code.
			string argumentos = "";

			//Pega os argumentos que será chamado na aplicação que realiza o backup
			argumentos = getArgumentos(aDadosAgendamento);
            EventLog.WriteEntry("ServicoAgendador", argumentos);

            //Inicia a aplicação que executa o backup.
			Processo.StartInfo.FileName = getAplicativoBackup();
			Processo.StartInfo.Arguments = argumentos;
			Processo.StartInfo.CreateNoWindow = false;
			// Starts the file directly rather than through the shell, so FileName must be the full
			// executable path.
			Processo.StartInfo.UseShellExecute = false; //Se false, pode redirecionar as saidas padrões, e shell não está sendo utilizado.
			Processo.EnableRaisingEvents = true;
			Processo.StartInfo.WindowStyle = ProcessWindowStyle.Normal;
			// The same Process object is reused for every run of this schedule.
			Processo.Start();

            //Aguarda finalizar o processo.
			Processo.WaitForExit();

			return Processo.ExitCode;
		}

		//Pega o caminho de executo do aplicativo responsável pelo backup.
		private string getAplicativoBackup()
		{
			string asValorPath = "";

			RegistryKey key = Registry.LocalMachine.OpenSubKey(PATHBACKUP);
			// The program path comes from the "Programa" value under the Backup key.
			asValorPath = (string)key.GetValue("Programa");

			return asValorPath;
		}

		//Faz a montagem dos argumentos que será informado no backup.
		private string getArgumentos(Dados_agendamento aDadosAgendamento)
		{
			string argumentos = "";
			// Fixed fields sent to the backup program; only email and sequencia change with the
			// schedule type.
			string conexao, diretorio, email = "N", hora, criticaArquivos = "N", diretorioCompacta, compacta, remoto = "N", zipManual = "1440000", altamargem = "N", cache, sequencia = "";

			// Only full backups ("C") turn on the email flag and send the Valida value as the
			// sequence.
			if (aDadosAgendamento.tipo_Backup == "C")
			{
				email = "S";
				sequencia = aDadosAgendamento.valida;
			}

			cache = aDadosAgendamento.cache;

			conexao = getConexao();
			diretorio = aDadosAgendamento.diretorio_backup;
			compacta = aDadosAgendamento.compacta;
			diretorioCompacta = aDadosAgendamento.diretorio_compacta;

			// Fields are joined with '#', so a directory or connection containing '#' shifts every
			// later field.
			argumentos = "1.2#" + conexao + "#Agendador#" + diretorio + "#" + email + "#" + criticaArquivos + "#" + compacta + "#" + diretorioCompacta + "#" + remoto + "#" + zipManual + "#" + altamargem;

			// Full backups append their cache and sequence; other types get the fixed pair "8" and
			// "N".
			if (email == "S")
			{
				argumentos = argumentos + "#" + cache + "#" + sequencia;
			}
			else
			{
				argumentos = argumentos + "#8#N";
			}

			argumentos = argumentos + "#N#S";
			// The '®' marker goes in front of the whole argument string.
			argumentos = "®" + argumentos;

			return argumentos;
		}

		//Pega a conexão da empresa configurada na aplicação.
		private string getConexao()
		{
			string asValor = "";

			RegistryKey key = Registry.LocalMachine.OpenSubKey(PATH);
			asValor = (string)key.GetValue("Conexao");

			return asValor;
		}
		#endregion
	}
	#endregion
}
