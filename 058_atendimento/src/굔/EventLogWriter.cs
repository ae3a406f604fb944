/*
 * Writes messages to the Windows event log under a fixed source and registers that source in its
 * log when it is missing. Registering a source needs administrative rights. When askUser is set,
 * EnsureSource asks the user and runs the helper through ServiceManager.RunElevated, exiting the
 * application if the user declines or the source still can't be found. Write swallows every
 * failure.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using a;

namespace 굔
{
    public class EventLogWriter
    {
        private string _logName = hj.굶굤();
        private string _sourceName = hj.굶귐();

        public EventLogWriter()
        {
            try
            {
                EnsureSource();
            }
            catch { }
        }

        /// <summary>
        /// With the default askUser=false, a failed check or registration is silently ignored.
        /// </summary>
        public void EnsureSource(bool askUser = false)
        {
            try
            {
                if (!EventLog.SourceExists(_sourceName))
                    EventLog.CreateEventSource(_sourceName, _logName);
            }
            catch
            {
                if (askUser)
                {
                    if (MessageBox.Show(hj.귅귍(), hj.귀궹(), MessageBoxButtons.YesNo) == DialogResult.No)
                    {
                        Environment.Exit(0);
                    }
                    else
                    {
                        string arguments = hj.귅굥();
                        ServiceManager serviceManager = new ServiceManager();
                        // Exits only when the helper reports failure and the source is still
                        // missing afterwards.
                        if (!serviceManager.RunElevated(arguments, true) && !EventLog.SourceExists(_sourceName))
                        {
                            MessageBox.Show(hj.귅궓());
                            Environment.Exit(0);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Calls EnsureSource on every write, so each message costs a SourceExists check.
        /// </summary>
        public void Write(string message )
        {
                        
            try
            {
                EnsureSource();
                EventLog.WriteEntry(_sourceName, message);
            }
            catch{ }
            
        }
    }
}
