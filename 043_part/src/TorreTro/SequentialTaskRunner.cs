using System.Collections.Generic;
using System.Threading;
using TorreTro.Core;

namespace TorreTro
{
    /// <summary>
    /// Runs the tasks one at a time in list order, repeating the whole list until a task reports a
    /// stop request.
    /// </summary>
    class SequentialTaskRunner
    {
        private List<ScheduledTask> tasks;
        public List<ScheduledTask> Tasks
        {
            get { return tasks; }
            set { tasks = value; }
        }

        public void Run()
        {
            bool stop = false;
            do
            {
                foreach (ScheduledTask task in this.Tasks)
                {
                    // Only the task about to start is asked about stopping, and the break leaves
                    // the remaining tasks of that pass unrun.
                    stop = task.IsStopRequested();
                    if (stop)
                    {
                        break;
                    }
                    // Releasing the task and then polling every 500 ms means at most one task from
                    // this list runs at a time.
                    task.SetWaiting(false);
                    while (!task.IsFinished())
                    {
                        Thread.Sleep(500);
                    }
                    task.SetWaiting(true);
                }
            }
            while (!stop);
        }
    }
}
