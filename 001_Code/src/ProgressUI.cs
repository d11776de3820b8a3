using System.Threading.Tasks;
using System.Windows.Forms;
using System.Threading;
using SendTo.Code.Enums;
using SendTo.Code.Exceptions;
using SendTo.Properties;
using SendTo.Translations;

namespace SendTo
{
    /// <summary>
    /// A class for dealing with the process ui
    /// </summary>
    public static class ProgressUI
    {
        private static SimulationProgress s_SimulationProgress = null;
        private static Task s_runProcessTask;
        private static bool s_wasCanceledByUser = false;
        
        /// <summary>
        /// Starts the InitSimulation
        /// </summary>
        /// <returns>True if the user canceled the process</returns>
        internal static bool InitSimulationWithUI()
        {
            s_wasCanceledByUser = false;
            // Subscribes before the task starts, so a fast completion is not missed.
            Simulate.SimulationComplete += RunProcessComplete;

            var processCancelTokenSource = new CancellationTokenSource();

            // the dialog exists before the simulation can complete and close it
            s_SimulationProgress = new SimulationProgress();

            s_runProcessTask = new Task(Simulate.RunSimulation, processCancelTokenSource.Token);
            s_runProcessTask.Start();

            //-- Open simulation ui instead of process ui.
            s_SimulationProgress.FormClosing += (sender, e) =>
            {
                // Unsubscribes on every close, so a later completion no longer reaches this
                // dialog.
                Simulate.SimulationComplete -= RunProcessComplete;

                // Only a Cancel result marks a user cancel. Any other close returns false.
                if (s_SimulationProgress.DialogResult == DialogResult.Cancel)
                {
                    s_wasCanceledByUser = true;

                    if (s_runProcessTask != null)
                    {
                        s_SimulationProgress.SetCanceledByUser();
                        processCancelTokenSource.Cancel();
                    }
                }
            };
            s_SimulationProgress.ShowDialog();
            // The dialog and the token source are released after ShowDialog returns.
            s_SimulationProgress.Dispose();
            processCancelTokenSource.Dispose();
            return s_wasCanceledByUser;
        }

        private static void RunProcessComplete()
        {
            if(s_SimulationProgress != null)
            {
                s_SimulationProgress.CloseDialog();   
            }
        }
    }
}
