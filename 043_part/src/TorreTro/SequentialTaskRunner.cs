/*
 * Hands each task in Tasks a turn in sequence: its notified flag is cleared, the runner polls
 * every 500 ms until the task sets it again, then sets it to true and moves on. The full cycle
 * repeats until some task reports stopped through Parado.
 */
using System.Collections.Generic;
using System.Threading;
using TorreTro.Core;

namespace TorreTro
{
    class SequentialTaskRunner
    {
        private List<global::꽀.ControleDestino> tasks;
        public List<global::꽀.ControleDestino> Tasks
        {
            get { return tasks; }
            set { tasks = value; }
        }

        public void Run()
        {
            bool stop = false;
            do
            {
                foreach (global::꽀.ControleDestino task in this.Tasks)
                {
                    stop = task.Parado();
                    if (stop)
                    {
                        // A stopped task ends both loops at once, and later tasks in the list get
                        // no turn.
                        break;
                    }
                    task.DefinirIntegracaoNotificada(false);
                    while (!task.IntegracaoNotificada())
                    {
                        Thread.Sleep(500);
                    }
                    task.DefinirIntegracaoNotificada(true);
                }
            }
            while (!stop);
        }
    }
}
