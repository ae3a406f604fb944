using System;
using System.Threading;
using System.Security.Principal;

namespace ServicoAgendador
{
	#region thread_servico
	/// <summary>
	/// Base for a worker loop: Executar runs Executar_acao, then waits until the clock turns the next
	/// multiple of ilSegundosAguardar seconds, until ibParar is set; subclasses override Executar_acao.
	/// </summary>
	public class Thread_servico
    {

		#region atributos
		public Boolean ibParar = false;
		long ilSegundosAguardar;
		Boolean ibThreadFinalizada = false;
		long ilSegundosParado;
		#endregion

		#region metodos

		//Verifica a cada segundo se já é hora de parar de aguardar.
		private void Aguardar()
		{
			// Counts from the seconds already past in the current interval, so the wait ends at its turn
			// on the clock (the next minute for 60) and the cycles don't drift past it.
			ilSegundosParado = ilSegundosAguardar > 0 ? (long)DateTime.Now.TimeOfDay.TotalSeconds % ilSegundosAguardar : 0;
			while (true)
			{
				// Exact equality ends the wait, so a zero interval returns at once and a negative
				// one only ends when ibParar is set.
				if ((ilSegundosAguardar == ilSegundosParado) || (ibParar == true))
				{
					break;
				}
				Thread.Sleep(1000);
				ilSegundosParado = ilSegundosParado + 1;
			}
		}

		//Método executado pela thread
        public void Executar()
        {
            while (true)
            {
                Executar_acao();
                // The wait ends at the next turn of the interval, so only an action longer than the
                // interval makes a cycle longer than it.
                Aguardar();
                if (ibParar == true)
                {
                    break;
                }

            }
            // Set only after the loop exits; AguardarThread polls this flag to know the stop is
            // complete.
            ibThreadFinalizada = true;
        }

		//Parar a thread.
		public void SetParar(Boolean abParar)
		{
			ibParar = abParar;
		}

		//Determina o tempo em que a thread deve aguardar.
		public void SetSegundosAguardar(long alSegundosAguardar)
		{
			ilSegundosAguardar = alSegundosAguardar;
		}

		//Retorna a situação da thread.
		public Boolean isThreadFinalizada()
		{
            return ibThreadFinalizada;
		}

		//Aguarda finalizar a thread.
		public void AguardarThread()
		{
			while (true)
			{
				Thread.Sleep(500);
				// Checks every 500 ms and has no timeout, so it returns only once Executar has
				// finished.
				if (ibThreadFinalizada == true) break;
			}
		}

		//Metodo de execução vazio.
		virtual public long Executar_acao()
		{
			return 1;
		}
		#endregion
	}
	#endregion
}
