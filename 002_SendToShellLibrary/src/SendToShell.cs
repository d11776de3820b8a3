/*
 * Runs the SendTo tool from the console with no UI. It splits the raw command line into arguments,
 * loads settings and lets ArgumentHandler fill the shared static SendTo.Program fields with the
 * jobs, server and transfer mode. It then simulates or runs the jobs under a ReportWriter. Because
 * all state lives in those shared statics, order matters: settings come before argument
 * processing, and jobs and server before the report. Failures go to Util.HandleException, and the
 * process ends through Environment.Exit with the stored exit code.
 */
namespace SendToShell
{
    using System;
    using System.Linq;
    using System.Text.RegularExpressions;
    using SendTo;
    using SendTo.Code.Enums;
    using SendTo.Translations;

    /// <summary>
    /// Runs the SendToShell application.
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// Main Method.  Controls application flow.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Evdavex.StyleCopRules.EvdavexRules", "BL1451:MethodTooLong30", Justification = "Reviewed. Suppression is OK here.")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Evdavex.StyleCopRules.EvdavexRules", "BL1452:MethodTooLong100", Justification = "Reviewed. Suppression is OK here.")]
        public static void Main()
        {
            // Marks the shared program state as UI-less before any settings, logging or argument
            // handling runs.
            SendTo.Program._hasUi = false;

            ////  PreProcess command line arguments.
            Match match = Regex.Match(Environment.CommandLine, @"^(?:""([^""]*)""\s*|([^""\s]+)\s*)+");
            // Group 1 holds quoted tokens without their quotes and group 2 holds unquoted tokens;
            // merging and sorting by Index restores command-line order. For example,
            // "C:\x\SendToShell.exe" -u "a b.txt" yields C:\x\SendToShell.exe, -u, a b.txt.
            Capture[] captures = match.Groups[1].Captures.Cast<Capture>().Concat(match.Groups[2].Captures.Cast<Capture>()).OrderBy(x => x.Index).ToArray();
            string[] args = null;
            if (captures.Length != 0)
            {
                // The first token is the executable path, so the array is one shorter and that
                // token is skipped; in the example above, args becomes -u and a b.txt.
                args = new string[captures.Length - 1];
                int i = 0;
                bool firstArgumentSkipped = false;
                foreach (var capture in captures)
                {
                    if (!firstArgumentSkipped)
                    {
                        firstArgumentSkipped = true;
                        continue;
                    }

                    args[i] = capture.Value;
                    i++;
                }
            }

            try
            {
                // Registered first inside the try, so exceptions that escape the catch below still
                // get logged before the process exits.
                AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);

                SendTo.Program._settings = new Settings();
                // The settings object doubles as the certificate pinning store, so it must exist
                // before any service connection is made by the job run.
                BrainloopClientLibrary.ServiceConnection.CertificatePinningStorage = SendTo.Program._settings;
                Util.OutputVersionInfoToLog();

                //// Process arguments.
                if (args == null || args.Length == 0)
                {
                    // With no arguments, the version and usage are printed and the process exits
                    // with 0.
                    Console.WriteLine(Util.GetVersionInfo(false));
                    ArgumentHandler.OutputUsage();
                    Environment.Exit(0);
                    return;
                }

                // Fills SendTo.Program._jobs, _server and _transferMode, which are checked next.
                ArgumentHandler.ProcessArguments(args);

                if (SendTo.Program._jobs == null || SendTo.Program._jobs.Length == 0)
                {
                    Util.ToLog("Program.Main() No Jobs pending.  Exiting.", LogModule.Debug);
                    Environment.Exit(0);
                    return;
                }

                // Jobs without a configured server are treated as an error and handled by the
                // catch below.
                if (SendTo.Program._server == null)
                {
                    throw new SendTo.Code.Exceptions.NoServersConfiguredException(TranslationService.Instance.Translate("NoServerConfigured"));
                }

                ////  Have args, run.
                DateTime start = DateTime.Now;
                // The job type label for the report comes from the transfer mode, gets a "
                // (Simulate)" suffix in simulation mode, and names the report next to the server
                // URL.
                string jobType = (SendTo.Program._transferMode == TransferMode.Upload) ? "UPLOAD" : "DOWNLOAD";
                if (SendTo.Program._settings.Simulate)
                {
                    jobType += " (Simulate)";
                }

                SendTo.Program._report = new ReportWriter(SendTo.Program._server.URL, jobType);
                if (SendTo.Program._settings.Simulate)
                {
                    Simulate.RunSimulation();
                }
                else
                {
                    ////  Pre-Processing complete, start file transfer.
                    Process.RunJobs(SendTo.Program._jobs, null);
                }

                // The elapsed time covers both simulation and real transfer, and it is taken
                // before the report is closed.
                string timeSpan = Util.GetTimeSpanAsString(DateTime.Now - start, false);
                SendTo.Program._report.Close();
                SendTo.Program.ReportSuccess(timeSpan);

                // Only an OK code is downgraded to OKWithErrors, so a more specific code set
                // during the run is kept.
                if (SendTo.Code.Cache.GlobalStatics.TotalObjectsFailed > 0 && SendTo.Program._exitCode == ExitCode.OK)
                {
                    SendTo.Program._exitCode = ExitCode.OKWithErrors;
                }
            }
            catch (Exception ex)
            {
                Util.HandleException(ex);
            }

            // Logging is wrapped so that a logging failure cannot stop the final exit with the
            // stored code.
            try
            {
                Util.ToLog(string.Concat("Program.Main() Application exiting with code [ ", (int)SendTo.Program._exitCode, " ]"), LogModule.Debug);
            }
            catch
            {
            }

            Environment.Exit((int)SendTo.Program._exitCode);
        }

        /// <summary>
        ///  The unhandled exception handler.  Writes exceptions to the log file before exiting.
        /// </summary>
        /// <param name="sender"> The sender of the event. </param>
        /// <param name="e"> The Event Args. </param>
        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // Guards against null event args and logs the exception object as text. The process
            // then exits with 1, whatever exit code was stored.
            object exception = (e != null) ? e.ExceptionObject : null;
            Util.ToLog("CurrentDomain_UnhandledException(): " + exception, LogModule.Error);
            Console.WriteLine("Unhandled exception: {0}", exception);
            Environment.Exit(1);
        }
    }
}
