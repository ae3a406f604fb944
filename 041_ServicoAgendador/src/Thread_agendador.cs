using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml.Serialization;
using System.Timers;
using System.ServiceProcess;
using Microsoft.Win32;

namespace ServicoAgendador
{
	#region thread_agendador
	/// <summary>
	/// Scheduler loop: every cycle it picks the schedules due this minute and runs them.
	/// </summary>
	class thread_agendador : Thread_servico
	{
		#region atributos
		List<Agendamento> iListaAgendamentos;
		List<Agendamento> iListaAgendamentosExecutar;
		string PATH = "SOFTWARE\\Domínio Sistemas Ltda.\\DomínioTools\\Agendador"; //Caminho de onde fica as informações de agendamento
        #endregion

        #region métodos
		//Construtor da classe, responsável por ler os registros dos agendamentos cadastrados
		public thread_agendador()
		{
			iListaAgendamentos = new List<Agendamento>();
			iListaAgendamentosExecutar = new List<Agendamento>();

			CarregarRegistros();
		}

		//Logica da thread agendadora. Faz a verificação da lista de registro, adiciona na lista de execução, executa o backup, aguarda. Eternamente.
		public override long Executar_acao()
		{
			//Verifica se existe algum agendamento para executar nesse momento, se achar, adiciona para execução.
			VerificaPerfils();

			//Executa os agendamento que estão na lista execução.

			Executar_backup();

			return 1;
		}

		//Carrega os registros de agendamento que estão gravados no registro do windows.
		private long CarregarRegistros()
		{
            EventLog.WriteEntry("ServicoAgendador", "Procurando registros");

			// When the key is missing, the list stays empty and the service idles without error.
			RegistryKey key = Registry.LocalMachine.OpenSubKey(PATH);

			if (key != null)
			{
				ler_registros(key, PATH);
			}

			return 1;
		}

		//Faz a leitura dos registro, e joga cada registro dentro do objeto.
		private long ler_registros(RegistryKey aregistryKey, string asPath)
		{
			RegistryKey key;
			string SubKey = "";
			string[] child;

			int contador = 0;

			Agendamento agendamento;

			//Pega todas as chaves disponiveis no PATH.
			child = aregistryKey.GetSubKeyNames();

			//Percorre as chaves pegando as informações do agendamento.
			for (contador = 0; contador < child.Length; contador++)
			{
				SubKey = child[contador];

				//Cria um agendamento e lê os registros e colcoar no objeto do agendamento.
				agendamento = new Agendamento();

				//Abre a chave do agendamento.
				key = Registry.LocalMachine.OpenSubKey(asPath + "\\" + SubKey);

				//Pega os dados do agendamento.
				agendamento.getDadosAgendamento().cache = (string)key.GetValue("Cache");
				agendamento.getDadosAgendamento().compacta = (string)key.GetValue("Compacta");
				agendamento.getDadosAgendamento().dia = (string)key.GetValue("Dia");
				agendamento.getDadosAgendamento().diretorio_backup = (string)key.GetValue("Dir_Backup");
				agendamento.getDadosAgendamento().diretorio_compacta = (string)key.GetValue("Dir_Compacta");
				agendamento.getDadosAgendamento().frequencia = (string)key.GetValue("Frequencia");
				agendamento.getDadosAgendamento().horario = (string)key.GetValue("Horario");
				agendamento.getDadosAgendamento().nome = (string)key.GetValue("Nome");
				agendamento.getDadosAgendamento().sequencia = (string)key.GetValue("Sequencia");
				agendamento.getDadosAgendamento().tipo_Backup = (string)key.GetValue("Tipo_Backup");
				agendamento.getDadosAgendamento().valida = (string)key.GetValue("Valida");


				//Ao finalizar a leitura dos registros adicona na lista de agendamento.
				iListaAgendamentos.Add(agendamento);
			}

			return 1;
		}

		//Verificar se a lista de agendamento deve ser executado no momento. Se no caso for preciso ja adiciona na lista de execução.
		private long VerificaPerfils()
		{
			string asHorario, asDia;
			long ilDiaSemana = 0, ilDiaAgendado = 0;
			Boolean iAdicionarExecutar = false;

			DateTime DateTimeAtual = DateTime.Now;

			asHorario = DateTime.Now.ToString("HH:mm");
			// DayOfWeek counts Sunday as 0, so adding 1 gives 1 for Sunday through 7 for Saturday,
			// matching the weekly table.
			ilDiaSemana = Convert.ToInt32(DateTimeAtual.DayOfWeek) + 1;

			// The run list is rebuilt each cycle, so only schedules due in the current minute run.
			iListaAgendamentosExecutar.Clear();

			//Verifica cada agendamento.
			foreach (Agendamento agendamento in iListaAgendamentos)
			{
				iAdicionarExecutar = false;

				//Verificar se no horario está agendado para este.
				if (agendamento.getDadosAgendamento().horario == asHorario)
				{

					asDia = agendamento.getDadosAgendamento().dia;

					switch (agendamento.getDadosAgendamento().frequencia)
					{
						//Frequência que vai ser executado todos os dias.
						case "D":
							{
								iAdicionarExecutar = true;
								break;
							}
						//Agendamento que será executado em um dia da semana específico.
						case "S":
							{
								// Names must match exactly; an unknown name leaves ilDiaAgendado
								// at its earlier value from this cycle.
								switch (asDia)
								{
									case "Domingo":
									case "Domindo": { ilDiaAgendado = 1; break; }
									case "Segunda": { ilDiaAgendado = 2; break; }
									case "Terça": { ilDiaAgendado = 3; break; }
									case "Quarta": { ilDiaAgendado = 4; break; }
									case "Quinta": { ilDiaAgendado = 5; break; }
									case "Sexta": { ilDiaAgendado = 6; break; }
									case "Sábado": { ilDiaAgendado = 7; break; }
								}


								if (ilDiaAgendado == ilDiaSemana)
								{
									iAdicionarExecutar = true;
								}

								break;
							}
						//Agendamento que será executado em dia específico do mês.
						case "M":
							{
								// A day above the month's length never matches, e.g. 31 in April
								// is skipped.
								ilDiaAgendado = Convert.ToInt32(agendamento.getDadosAgendamento().dia);

								if (DateTimeAtual.Day == ilDiaAgendado)
								{
									iAdicionarExecutar = true;
								}

								break;
							}
					}

					//Adiciona para execução
					if (iAdicionarExecutar == true)
					{
                        EventLog.WriteEntry("ServicoAgendador", "Adicionou para executar");
						iListaAgendamentosExecutar.Add(agendamento);
					}

				}

			}

			return 1;
		}

		//Método que cada agendamento que está na lista de execução.
		private long Executar_backup()
		{
			Agendamento agendamento;

			foreach (Agendamento iAgendamento in iListaAgendamentosExecutar)
			{
				agendamento = iAgendamento;

				if (agendamento.getDadosAgendamento().tipo_Backup == "C")
				{
                    EventLog.WriteEntry("ServicoAgendador", "Executar completo");
					// Checked before each backup so a stop skips the rest, but a backup already
					// running still finishes.
					if (ibParar == false)
						agendamento.getProcessoBackup().Executar_backup(agendamento.getDadosAgendamento());
				}

			}

			foreach (Agendamento iAgendamento in iListaAgendamentosExecutar)
			{
				agendamento = iAgendamento;

				// Any type other than "C", including null, counts as a partial backup.
				if (agendamento.getDadosAgendamento().tipo_Backup != "C")
				{
                    EventLog.WriteEntry("ServicoAgendador", "Executar modificações");
					if (ibParar == false)
						agendamento.getProcessoBackup().Executar_backup(agendamento.getDadosAgendamento());
				}

			}

			return 1;
		}
		#endregion
	}
	#endregion
}
