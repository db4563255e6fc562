/*
 * Starts the application with a single-instance guard: a named mutex is requested with initial
 * ownership, and if another process already holds it, a message is shown and Main returns.
 * Otherwise the Setup1 form runs.
 */
using System;
using System.Windows.Forms;
using System.Threading;

namespace EzStamp
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            bool bMutex;
            Mutex mutex = new Mutex(true, "nCPPs0PaRgemt6fhrg4nXQ==", out bMutex);
            if (bMutex == false)
            {
                MessageBox.Show("You may only run one copy of EzSetup at a time.");
                return;
            }

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Setup1());
            // Keeps the mutex object reachable until Run returns, so it cannot be collected while
            // the form is open.
            GC.KeepAlive(mutex);
        }
    }
}
