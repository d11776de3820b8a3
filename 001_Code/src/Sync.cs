/*
 * Runs one synchronization pass between a local folder and a dataroom folder taken from the sync
 * settings, on a background task, and writes a report of it. StartSync creates or reuses a Task
 * and starts it only while no run is in progress. RunSync builds a single job through SetJobs,
 * sets process-wide state on Program (server, transfer mode, report, flags) and passes the job
 * array to Process.RunJobs: once for a one-way method, or upload then download for two-way.
 * Results are exposed through the static Duration and UnableToSync fields and the GlobalStatics
 * counters, and SyncCompleted is raised at the end.
 */
namespace SendTo
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Diagnostics.CodeAnalysis;
    using System.Threading;
    using System.Threading.Tasks;
    using SendTo.Code;
    using SendTo.Code.Cache;
    using SendTo.Code.Enums;
    using SendTo.Code.Exceptions;

    /// <summary>
    /// PURPOSE:    Sync class. The heart of the client.
    ///             Performed on a seperate thread and triggered when the client starts
    /// </summary>
    public class Sync
    {
        #region Public Delegates

        public delegate void SyncCompletedEvent();

        #endregion

        #region Public Events

        /// <summary>
        /// Raised at the end of every run that gets past the settings check, including runs that
        /// failed; not raised when no sync settings exist.
        /// </summary>
        public static event SyncCompletedEvent SyncCompleted;

        #endregion

        #region Private Fields

        /// <summary>
        /// True while RunSync is executing; StartSync checks it together with the task status
        /// before starting.
        /// </summary>
        private static bool BIsSyncRunning;

        #endregion

        #region Public Properties

        /// <summary>
        /// One source for the process lifetime whose token is passed to each sync task StartSync
        /// creates.
        /// </summary>
        public static readonly CancellationTokenSource ProcessCancelTokenSource = new CancellationTokenSource();

        /// <summary>
        /// Formatted elapsed time of the last run that completed without an exception; failed or
        /// skipped runs leave it unchanged.
        /// </summary>
        public static string Duration = string.Empty;

        public static Task SyncTask;

        /// <summary>
        /// Reset at the start of each run and set when a run throws.
        /// </summary>
        public static bool UnableToSync;

        #endregion

        #region Public Methods and Operators

        #region Evdavex.StyleCopRules.EvdavexRules

        public static void StartSync()
        {
            // A completed Task cannot be started again, so a fresh one is created; an unfinished
            // task is kept.
            if (SyncTask == null || SyncTask.IsCompleted)
            {
                SyncTask = new Task(RunSync, ProcessCancelTokenSource.Token);
            }

            // Only a task still in the Created state can be started; a task that is queued or
            // running falls through to the log message.
            if (!BIsSyncRunning && SyncTask.Status == TaskStatus.Created)
            {
                SyncTask.Start();
            }
            else
            {
                Util.ToLog(@"Sync.StartSync() Sync already running!", LogModule.Debug);
            }
        }

        #endregion

        /// <summary>
        /// Gets the accounts a sync can run as: the user of each configured server.
        /// </summary>
        public static List<CachedCustomer> GetPossibleSyncCustomers()
        {
            // Servers with a null or empty UserLogin are skipped; duplicates are not removed.
            return Program._servers.Where(server => !string.IsNullOrEmpty(server.UserLogin)).Select(server => new CachedCustomer(server.UserLogin, server.URLWithoutProtocol)).ToList();
        }

        public static string GetDocApiServer()
        {
            var syncSettings = Program._settings.GetSyncSettings();
            // Returns an empty string when there are no settings or the dataroom folder has no
            // server.
            return syncSettings != null && syncSettings.DataroomFolder.Server != null ? syncSettings.DataroomFolder.Server.URLWithoutProtocol : string.Empty;
        }

        public static int GetDocApiCustomerId()
        {
            var syncSettings = Program._settings.GetSyncSettings();
            // Returns 0 when no sync settings exist.
            return syncSettings != null ? syncSettings.DataroomFolder.DataroomID : 0;
        }

        public static string GetDocApiClientId()
        {
            return Program.HardwareKey;
        }

        public static void SynchronizeAllMyFiles()
        {
            // Same as calling StartSync directly.
            StartSync();
        }

        #endregion

        #region Methods

        #region Evdavex.StyleCopRules.EvdavexRules

        [SuppressMessage("Evdavex.StyleCopRules.EvdavexRules", "BL1452:MethodTooLong100", Justification = "Reviewed. Suppression is OK here.")]
        private static void RunSync()
        {
            Util.ToLog(@"Sync.RunSync() Sync Started", LogModule.Debug);

            try
            {
                // Set inside the try so that the reset after the catch blocks also runs when the
                // run throws.
                BIsSyncRunning = true;
                UnableToSync = false;

                var syncSettings = Program._settings.GetSyncSettings();

                // With no settings, the run ends here without raising SyncCompleted and without
                // updating Duration.
                if (syncSettings == null)
                {
                    BIsSyncRunning = false;
                    return;
                }

                // Called before the server check, so Program._jobs is replaced even if the run
                // then fails.
                SetJobs(syncSettings);

                Program._server = syncSettings.DataroomFolder.Server;

                if (Program._server == null)
                {
                    throw new HandledException("Server can not be found", HandledExceptionType.CannotFindServer);
                }

                // These are process-wide settings, so they also apply to any later job run.
                Program._settings.Simulate = false;
                Program._settings.IgnoreRoot = true;
                Program._hasUi = false;

                // Clearing the cache keeps objects cached by an earlier run from being reused in
                // this one.
                GlobalStatics.DMOCache.Clear();

                var startime = DateTime.Now;

                if (syncSettings.Method == SyncMethod.OneWaySyncToDataroom)
                {
                    Util.ToLog("Sync.RunSync() Sync Method [ OneWaySyncToDataroom ]", LogModule.Debug);

                    Program._report = new ReportWriter(Program._server.URL, "UPLOAD");
                    Program._transferMode = TransferMode.Upload;
                    Process.RunJobs(Program._jobs);
                    Program._report.Close();
                }
                else if (syncSettings.Method == SyncMethod.OneWaySyncToLocal)
                {
                    Util.ToLog("Sync.RunSync() Sync Method [ OneWaySyncToLocal ]", LogModule.Debug);
                    Program._report = new ReportWriter(Program._server.URL, "DOWNLOAD");
                    Program._transferMode = TransferMode.Download;
                    
                    Process.RunJobs(Program._jobs);
                    Program._report.Close();
                }
                else
                {
                    Util.ToLog("Sync.RunSync() Sync Method [ TwoWaySync ]", LogModule.Debug);

                    Program._report = new ReportWriter(Program._server.URL, "SYNC");

                    Program._transferMode = TransferMode.Upload;

                    Process.RunJobs(Program._jobs);

                    // The counters after the upload pass are kept and added to those after the
                    // download pass. For example, 5 after upload and 3 after download give a
                    // TotalObjectsOk of 8.
                    var totalUploaded = GlobalStatics.TotalObjectsOk;
                    var totalUploadFailed = GlobalStatics.TotalObjectsFailed;

                    // Rebuilds the job so the download pass gets a new job object rather than the
                    // one the upload pass ran with.
                    SetJobs(syncSettings);

                    Program._transferMode = TransferMode.Download;

                    Process.RunJobs(Program._jobs);

                    GlobalStatics.TotalObjectsOk = GlobalStatics.TotalObjectsOk + totalUploaded;
                    GlobalStatics.TotalObjectsFailed = GlobalStatics.TotalObjectsFailed + totalUploadFailed;

                    Program._report.Close();
                }

                // Only reached when no exception was thrown.
                Duration = Util.GetTimeSpanAsString(DateTime.Now - startime, false); 
            }
            catch (HandledException hex)
            {
                UnableToSync = true;
                Util.ToLog(@"Sync.RunSync() Sync Failed: " + hex.Message, LogModule.Error);
            }
            catch (Exception ex)
            {
                UnableToSync = true;
                Util.ToLog(@"Sync.RunSync() Sync Failed: " + ex, LogModule.Error);
            }

            // Runs after success and after either caught exception.
            BIsSyncRunning = false;

            // Invoked on the sync task's thread, not the caller's.
            SyncCompleted?.Invoke();
            Util.ToLog(@"Sync.RunSync() Sync Completed", LogModule.Debug);
        }

        #endregion

        /// <summary>
        /// Resets jobs for new Sync
        /// </summary>
        /// <param name="oSettingsSync">Current Sync Settings</param>
        private static void SetJobs(SyncSettings oSettingsSync)
        {
            // Each sync runs exactly one job, covering the whole configured local folder.
            var oJob = new ProcessJob
            {
                DataroomID = oSettingsSync.DataroomFolder.DataroomID, 
                ServerDmoid = oSettingsSync.DataroomFolder.ObjectID, 
                LocalPath = oSettingsSync.LocalFolder
            };

            Program._jobs = new[] { oJob };
        }

        #endregion
    }
}
