/*
 * Checks, before any real transfer, whether every queued job in Program._jobs can reach its server
 * destination, writing one error report entry per problem and counting them in NumberOfErrors. For
 * each job it reconnects if needed, builds the local tree through Util.GetTree, resolves the
 * dataroom and the target object, and checks the create permission. Two lists shared across all
 * jobs are reported after the loop as invalid names and unreadable files. With a UI, an exception
 * sets SimulationFailed and SimulationComplete fires; without one, the exception propagates and no
 * event fires.
 */
namespace SendTo {
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using BrainloopClientLibrary.BrainloopServices;
    using SendTo.Code;
    using SendTo.Code.Enums;
    using SendTo.Translations;

    /// <summary>
    /// This class wraps the "Simulate" job type which is used to simulate whether the "virtual printer" jobs passed into the Send process are executable. This can be checked by
    /// the SendToConfigurator.exe file to see if the SendTo may proceed to start the "real" processing.
    /// </summary>
    public class Simulate {

        static Simulate() {
        }

        /// <summary>
        /// Called when the simulation is completed.
        /// </summary>
        public delegate void SimulationCompleteEvent();

        /// <summary>
        /// Occurs when the simulation is complete.
        /// </summary>
        public static event SimulationCompleteEvent SimulationComplete;

        /// <summary>
        /// Starts a job simulation process for all jobs passed into the Send process.
        /// </summary>
        [SuppressMessage("Brainloop.StyleCopRules.BrainloopRules", "BL1452:MethodTooLong100", Justification = "Reviewed. Suppression is OK here.")]
        public static void RunSimulation() {

            // Both fields are static and outlive a run, so they are reset here before callers read
            // them again afterwards.
            NumberOfErrors = 0;
            SimulationFailed = false;
            Util.ToLog("Simulate.Simulate() Going to run [ " + Program._jobs.Length + " ] jobs", LogModule.Debug);

            try {

                var datarooms = new List<DMO>();
                var sendtofolders = new List<DMO>();

                foreach (var job in Program._jobs) {

                    // A failed login throws, which ends the whole run through the outer catch
                    // instead of skipping only this job.
                    if (!Program._server.IsConnected) {
                        var reason = Program._server.Login();
                        if (reason != LoginFailureReasons.None) {
                            throw new Exception(TranslationService.Instance.Translate("couldNotConnect") + " : " + Program._server.URL);
                        }
                    }
                    
                    // The same two lists are passed for every job, so they collect entries from
                    // all jobs before being reported after the loop.
                    DMO targetDMO = Util.GetTree(job.LocalPath, datarooms, sendtofolders);

                    Program._server.GetDatarooms(false);

                    // A zero dataroom ID counts as unset and is taken from the job itself before
                    // the server lookup.
                    if (job.DataroomID == 0) {
                        job.DataroomID = job.GetDataroomIDFromJob();
                    }

                    job.Dataroom = Program._server.GetDataroom(job.DataroomID);

                    if (job.Dataroom == null) {
                        new ReportWriter.ReportEntry(targetDMO.FullPath, "Dataroom ID [ " + job.DataroomID + " ]", targetDMO.IsFolder).CloseEntry(TransferStatus.Error, 0, string.Empty, 0, TranslationService.Instance.Translate("CouldNotFindDestination"));
                        NumberOfErrors++;
                        continue;
                    }

                    DMO target = null;

                    // ServerDmoid takes precedence over TargetPath. A failed lookup by path is
                    // swallowed, so it reaches the null check below like a missing object. If both
                    // are unset, target stays null.
                    if (job.ServerDmoid != 0) {
                        target = (DMO)Program._server.GetDMO(job.ServerDmoid);
                    } else if (job.TargetPath != null) {
                        try {
                            target = (DMO)Program._server.GetDMO(job.TargetPath);
                        } catch { }
                    }

                    if (target == null) {
                        // When the target was looked up by path, ServerDmoid is 0, so this entry
                        // then logs "Object ID [ 0 ]".
                        new ReportWriter.ReportEntry(targetDMO.FullPath, "Object ID [ " + job.ServerDmoid + " ]", targetDMO.IsFolder).CloseEntry(TransferStatus.Error, 0, string.Empty, job.ServerDmoid, TranslationService.Instance.Translate("CouldNotFindDestination"));
                        NumberOfErrors++;
                        continue;
                    }

                    // The target must grant CreateSubObject; otherwise the job is reported and
                    // skipped, and it is not added to the recents.
                    if (!Program._server.CheckPermissions(target, PermissionBits.CreateSubObject)) {
                        new ReportWriter.ReportEntry(targetDMO.FullPath, target.FullPath, targetDMO.IsFolder).CloseEntry(TransferStatus.Error, 0, string.Empty, job.ServerDmoid, TranslationService.Instance.Translate("NoCreateSubObjectPermissions"));
                        NumberOfErrors++;
                        continue;
                    }

                    var recentPath = Program._server.URLWithoutProtocol + " / " + target.FullPath;

                    // Only jobs that pass every check above reach this point, and they are added
                    // only when the recents collection exists.
                    if (Program._recents != null) {
                        Recent.AddRecent(new Recent(recentPath, job.ServerDmoid, job.DataroomID, true));
                    }

                }

                foreach (var dmo in datarooms) {
                    new ReportWriter.ReportEntry(dmo.FullPath, string.Empty, dmo.IsFolder).CloseEntry(TransferStatus.Error, 0, string.Empty, 0, TranslationService.Instance.Translate("InvalidFilename"));
                    NumberOfErrors++;
                }

                foreach (var dmo in sendtofolders) {
                    new ReportWriter.ReportEntry(dmo.FullPath, string.Empty, dmo.IsFolder).CloseEntry(TransferStatus.Error, 0, string.Empty, 0, TranslationService.Instance.Translate("UnableToReadFile"));
                    NumberOfErrors++;
                }

                // This counts every entry in the report, not only those from this run, so the OK
                // entry is written only when the report is still empty.
                if (Program._report.CountOfReportEntries == 0) {
                    new ReportWriter.ReportEntry(string.Empty, string.Empty).CloseEntry(TransferStatus.OK, 0, string.Empty, 0, TranslationService.Instance.Translate("SimulationShowsReportsNoErrors"));
                }

            } catch (Exception ex) {
                // With a UI, the error is logged and flagged so the caller can still react through
                // the event below. Without a UI, the bare throw keeps the original stack trace and
                // skips the event.
                if (Program._hasUi) {
                    Util.ToLog("Simulate.RunSimlution() Encountered error: " + ex, LogModule.Error);
                    Simulate.SimulationFailed = true;
                } else {
                    throw;
                }
            }
            if (Program._hasUi) {
                SimulationComplete?.Invoke();
            }
        }

        /// <summary>
        /// Number of errors which have occurred.
        /// </summary>
        public static int NumberOfErrors;

        /// <summary>
        /// The simulation failed and therefore this instance is invalid. The <code>SendToConfigurator.exe</code> use this to evaluate wether they may run "live".
        /// </summary>
        public static bool SimulationFailed;

    }
}
