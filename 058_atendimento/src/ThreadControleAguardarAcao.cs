/*
 * Gives each thread argument a turn in list order. It clears that argument's ibAguardarAcao,
 * sleeps in 500 ms steps until other code sets the flag back to true, then moves to the next
 * argument. Rounds repeat until an argument with ibParar set is reached.
 */
using System.Collections.Generic;

namespace atendimento
{
    class ThreadControleAguardarAcao
    {
        public List<ArgumentosThread> iListaArgumentosThreads
        {
            get;
            set;
        }

        public void processoThread()
        {
            bool lbParar = false;
            do
            {
                foreach (ArgumentosThread lArgumentosThreads in iListaArgumentosThreads)
                {
                    // The break leaves only the foreach; the do-while then ends because lbParar
                    // holds the stop flag just read.
                    lbParar = lArgumentosThreads.ibParar;
                    if (lbParar)
                    {
                        break;
                    }
                    lArgumentosThreads.ibAguardarAcao = false;
                    while (lArgumentosThreads.ibAguardarAcao == false)
                    {
                        System.Threading.Thread.Sleep(500);
                    }
                    lArgumentosThreads.ibAguardarAcao = true;
                }
            } while (lbParar == false);
        }
    }
}
