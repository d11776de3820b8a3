/*
 * Drives a whole transfer run between the local file system and a dataroom server and publishes
 * its progress. RunJobs resets the shared counters, checks the connection, optionally expands each
 * root job into one job per direct child, prepares the local and server DMO of every job and, in
 * upload mode, sums the bytes to send. It then walks each job's tree recursively, with
 * CompareLocalTreeToServer for uploads and CompareServerTreeToLocal for downloads, creating a
 * report entry per object and bumping GlobalStatics.TotalObjectsOk or TotalObjectsFailed for every
 * synchronous outcome. Upload progress flows through SetCurrentDMOUploadStatistics, which fills
 * the static fields read by GetRunJobsInformation and raises CurrentDMOChanged. RunJobs finally
 * polls GlobalStatics.PendingUploads until it drains, sending mails for finished mail jobs, and
 * when Program._hasUi is set waits again and raises AllJobsProcessed.
 */
#define CODE_ANALYSIS

namespace SendTo
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Threading;
    using System.Windows.Forms;


    using SendTo.Code;
    using SendTo.Code.Cache;
    using SendTo.Code.Enums;
    using SendTo.Code.Exceptions;
    using SendTo.Code.Process.Clean;
    using SendTo.Properties;
    using SendTo.Translations;

    /// <summary>
    /// Provides the properties and methods for the <see cref = "Process" />.
    /// </summary>
    public static class Process
    {
        #region Static Fields
        /// <summary>
        /// Provides an event that is thrown if a job has been processed.
        /// </summary>
        private static Action _allJobsProcessed;

        /// <summary>
        /// Provides an event that is thrown if the current DMO has changed.
        /// </summary>
        private static Action _currentDMOChanged;

        /// <summary>
        /// Name of current DMO being uploaded
        /// </summary>
        private static string _nameOfCurrentDMO;

        /// <summary>
        /// Image of current DMO being uploaded
        /// </summary>
        private static Image _imageOfCurrentDMO;

        /// <summary>
        /// Upload percentage of current DMO being uploaded
        /// </summary>
        private static decimal? _percentageOfCurrentDMO;

        /// <summary>
        /// The total filesize to process
        /// </summary>
        private static long _totalFilesizeToProcess;

        /// <summary>
        /// The total filesize already processed
        /// </summary>
        private static long _totalFilesizeProcessed;
        #endregion

        #region Public Events
        /// <summary>
        /// Occurs after all jobs have been processed.
        /// </summary>
        public static event Action AllJobsProcessed
        {
            // Adds a handler without a lock: the loop builds the combined delegate from the value
            // it last read, and CompareExchange stores it only if the field still holds that
            // value; if another thread changed the field in between, the loop retries with the
            // newer delegate, so no concurrent subscription is lost.
            add
            {
                Action effectiveEvent = _allJobsProcessed;
                Action previousEvent;
                do
                {
                    previousEvent = effectiveEvent;
                    var combinedEvent = (Action)Delegate.Combine(previousEvent, value);
                    // CompareExchange returns what the field held before the call; that equals
                    // previousEvent only when the swap actually happened, which ends the loop.
                    effectiveEvent = Interlocked.CompareExchange(ref _allJobsProcessed, combinedEvent, previousEvent);
                }
                while (effectiveEvent != previousEvent);
            }

            // Mirror of add: Delegate.Remove drops the last matching invocation of value, and
            // removing a handler that was never added returns the delegate unchanged, so the swap
            // still succeeds and the loop ends.
            remove
            {
                Action effectiveEvent = _allJobsProcessed;
                Action previousEvent;
                do
                {
                    previousEvent = effectiveEvent;
                    var remainingEvent = (Action)Delegate.Remove(previousEvent, value);
                    effectiveEvent = Interlocked.CompareExchange(ref _allJobsProcessed, remainingEvent, previousEvent);
                }
                while (effectiveEvent != previousEvent);
            }
        }

        /// <summary>
        /// Is thrown if the CurrentUploadDMO was changed
        /// </summary>
        public static event Action CurrentDMOChanged
        {
            // Same compare-and-swap subscription as AllJobsProcessed, applied to the delegate that
            // SetCurrentDMOUploadStatistics invokes after each progress update.
            add
            {
                Action effectiveEvent = _currentDMOChanged;
                Action previousEvent;
                do
                {
                    previousEvent = effectiveEvent;
                    var combinedEvent = (Action)Delegate.Combine(previousEvent, value);
                    effectiveEvent = Interlocked.CompareExchange(ref _currentDMOChanged, combinedEvent, previousEvent);
                }
                while (effectiveEvent != previousEvent);
            }

            // Same retry loop as the add accessor using Delegate.Remove; a null result after
            // removing the last handler is stored as is, and the raising code checks for null
            // before invoking.
            remove
            {
                Action effectiveEvent = _currentDMOChanged;
                Action previousEvent;
                do
                {
                    previousEvent = effectiveEvent;
                    var remainingEvent = (Action)Delegate.Remove(previousEvent, value);
                    effectiveEvent = Interlocked.CompareExchange(ref _currentDMOChanged, remainingEvent, previousEvent);
                }
                while (effectiveEvent != previousEvent);
            }
        }
        #endregion

        #region Properties
        #region Public Methods and Operators
        /// <summary>
        /// Gets the <see cref="RunJobsInformation"/> containing informations about the current jobs.
        /// </summary>
        /// <returns>Object of the type <see cref="RunJobsInformation"/>.</returns>
        public static RunJobsInformation GetRunJobsInformation()
        {
            // Copies the current-DMO and byte-count fields into a fresh object, so a caller can
            // poll the run state without touching these fields. The values are those seen at the
            // moment of the call; TotalFilesizeToProcess stays 0 in download mode because only the
            // upload branch of RunJobs sums file sizes.
            var runJobsInformation = new RunJobsInformation { NameOfCurrentDMO = _nameOfCurrentDMO };
            runJobsInformation.ImageOfCurrentDMO = _imageOfCurrentDMO;
            runJobsInformation.FilesizePercentage = _percentageOfCurrentDMO;
            runJobsInformation.TotalFilesizeProcessed = _totalFilesizeProcessed;
            runJobsInformation.TotalFilesizeToProcess = _totalFilesizeToProcess;
            return runJobsInformation;
        }
        #endregion
        #endregion

        #region Methods
        /// <summary>
        /// Processes an array of <see cref="ProcessJob" />'s.
        /// </summary>
        /// <param name = "jobs">
        /// An array of <see cref="ProcessJob" />'s to be processed.
        /// </param>
        /// <param name = "funcCancelingPending">
        /// A function wich is checked after each finished job 
        /// for determining if the process should be canceld.
        /// </param>
        [SuppressMessage("Evdavex.StyleCopRules.EvdavexRules", "BL1452:MethodTooLong100", Justification = "Reviewed. Suppression is OK here.")]
        public static void RunJobs(ProcessJob[] jobs, Func<bool> funcCancelingPending = null)
        {
            // Reset before anything else so counts from an earlier run never mix into this one;
            // the byte totals below are reset for the same reason.
            GlobalStatics.TotalObjectsToProcess = 0;
            GlobalStatics.TotalObjectsOk = 0;
            GlobalStatics.TotalObjectsFailed = 0;
            GlobalStatics.GetTreeTotalFilesizeToProcess = 0L;

            _totalFilesizeToProcess = 0;
            _totalFilesizeProcessed = 0;

            try
            {
                Util.ToLog(string.Format("Process.RunJobs() Going to run [ {0} ] jobs in  [ {1} ] mode", jobs.Length, (Program._transferMode == TransferMode.Download) ? "DOWNLOAD" : "UPLOAD"), LogModule.Debug);
                // Without a working connection no job can run: every job is counted as failed and
                // the exception jumps to the catch block, skipping the rest of the run.
                if (!Program._server.CheckConnection(true))
                {
                    // TotalObjectsOk was just reset to 0, so this counts every job as failed; with
                    // 3 jobs TotalObjectsFailed becomes 3.
                    GlobalStatics.TotalObjectsFailed = jobs.Count() - GlobalStatics.TotalObjectsOk;
                    throw new ServerCanNotConnectException(TranslationService.Instance.Translate("couldNotConnect") + " : " + Program._server.URL);
                }

                // Called once, before any job resolves its server object below.
                Program._server.GetDatarooms(false);

                // With IgnoreRoot each root job is replaced by copies of itself, one per direct
                // child of the root, so the root itself is never transferred; an upload root with
                // 2 subfolders and 3 files yields 5 jobs. A root that is a single document makes
                // the whole run fail through the exception below.
                if (Program._settings.IgnoreRoot)
                {
                    var processJobList = new List<ProcessJob>();

                    foreach (ProcessJob job in jobs)
                    {
                        // Cancellation is polled before each job here and in the two loops below;
                        // it empties PendingUploads, raises AllJobsProcessed and leaves only the
                        // current loop, so the following loops still run and poll the same
                        // function again.
                        if (funcCancelingPending != null && funcCancelingPending())
                        {
                            Util.ToLog("Process.RunJobs() canceld by user", LogModule.Debug);
                            GlobalStatics.PendingUploads.Clear();
                            _allJobsProcessed?.Invoke();
                            break;
                        }

                        // Resolves the root's server object; the download branch below needs
                        // job.ServerDMO to check that the root is a folder and to list its
                        // children.
                        job.GetServerDMO(false);
                        if (Program._transferMode == TransferMode.Upload)
                        {
                            if (!job.IsFolder)
                            {
                                throw new Exception("There are no sub objects of a document!  Do not use /ignoreroot!");
                            }

                            // jobs (root folders) are local
                            var localRoot = new DirectoryInfo(job.LocalPath);
                            // Upload expands from the local disk: each direct subfolder and each
                            // file becomes a copy of the job whose LocalPath points at it; only
                            // LocalPath is changed on the copy.
                            foreach (DirectoryInfo subFolder in localRoot.GetDirectories())
                            {
                                ProcessJob subJob = job.Copy();
                                subJob.LocalPath = subFolder.FullName;
                                processJobList.Add(subJob);
                            }

                            foreach (FileInfo file in localRoot.GetFiles())
                            {
                                ProcessJob subJob = job.Copy();
                                subJob.LocalPath = file.FullName;
                                processJobList.Add(subJob);
                            }
                        }
                        else   // download
                        {
                            // Download expands from the server: each child of the root folder
                            // becomes a copy whose ServerDmoid points at that child; only that id
                            // is changed on the copy.
                            if (!job.ServerDMO.IsFolder)
                            {
                                throw new Exception("There are no sub objects of a document!  Do not use /ignoreroot!");
                            }

                            DMO[] servers = job.ServerDMO.GetChildren();
                            foreach (DMO server in servers)
                            {
                                ProcessJob subJob = job.Copy();
                                subJob.ServerDmoid = server.ID;
                                processJobList.Add(subJob);
                            }
                        }
                    }

                    // The expanded list replaces both the local array and Program._jobs, so the
                    // loops below and any code reading Program._jobs see the sub-jobs instead of
                    // the roots.
                    jobs = processJobList.ToArray();
                    Program._jobs = jobs;
                    Util.ToLog("Process.RunJobs() Ignore Root now got [ " + jobs.Length + " ] jobs", LogModule.Debug);
                }

                // Second pass: prepares the local and server DMO of every job before any transfer
                // starts, so the size sum and the tree walks below work on ready trees.
                foreach (ProcessJob job in jobs)
                {
                    if (funcCancelingPending != null && funcCancelingPending())
                    {
                        Util.ToLog("Process.RunJobs() canceld by user", LogModule.Debug);
                        GlobalStatics.PendingUploads.Clear();
                        _allJobsProcessed?.Invoke();
                        break;
                    }

                    Util.ToLog("Process.RunJobs() Analysing job in  [ " + ((Program._transferMode == TransferMode.Download) ? "DOWNLOAD" : "UPLOAD") + " ] mode", LogModule.Debug);
                    switch (Program._transferMode)
                    {
                        case TransferMode.Upload:
                            // In upload mode the local path is wrapped in a fake local root that
                            // is walked as the source; in download mode it becomes a plain DMO
                            // that receives the server tree.
                            job.LocalDMO = DMO.CreateFakeLocalRoot(job.LocalPath, true);
                            break;
                        case TransferMode.Download:
                            job.LocalDMO = new DMO(job.LocalPath);
                            break;
                    }

                    // Sub-jobs created by the IgnoreRoot expansion were never resolved above, so
                    // every job resolves its server object here, after LocalDMO is set.
                    job.GetServerDMO(true);

                    if (Program._transferMode == TransferMode.Download)
                    {
                        // For downloads the resolved server object is wrapped as a fake server
                        // root, which CompareServerTreeToLocal then walks from the top.
                        job.ServerDMO = DMO.CreateFakeServerRoot(job.ServerDMO);
                    }
                }

                #region Get Total File Size
                // The byte total is only computed in upload mode: a folder job sums every file
                // below it recursively and a file job adds its own length; a folder with files of
                // 10 and 20 bytes plus a subfolder file of 5 bytes adds 35. A file path that no
                // longer exists adds nothing.
                if (Program._transferMode == TransferMode.Upload)
                {
                    foreach (var job in jobs)
                    {
                        if (job.IsFolder)  
                        {
                            var files = Directory.GetFiles(job.LocalPath, "*.*", SearchOption.AllDirectories);
                            _totalFilesizeToProcess += files.Sum(file => new FileInfo(file).Length);
                        }
                        else  
                        {
                            if (File.Exists(job.LocalPath))
                            {
                                _totalFilesizeToProcess += new FileInfo(job.LocalPath).Length;
                            }
                        }
                    }
                }
                #endregion

                #region Run the merry-go-round
                // initiate the merry-go-round
                foreach (ProcessJob job in jobs)
                {
                    if (funcCancelingPending != null && funcCancelingPending())
                    {
                        Util.ToLog("Process.RunJobs() canceld by user", LogModule.Debug);
                        GlobalStatics.PendingUploads.Clear();
                        _allJobsProcessed?.Invoke();
                        break;
                    }

                    Util.ToLog("Process.RunJobs() Running job in  [ " + ((Program._transferMode == TransferMode.Download) ? "DOWNLOAD" : "UPLOAD") + " ] mode", LogModule.Debug);
                    // Joins the server URL and the object's path with a spaced slash; the string
                    // is only used for the recent entry below.
                    string url = Program._server.URLWithoutProtocol + @" / " + job.ServerDMO.FullPath;
                    // A recent entry is kept only for runs without IgnoreRoot that have a recents
                    // list, and never for fake-root objects.
                    if (Program._settings.IgnoreRoot == false && Program._recents != null && job.ServerDMO.DmoType != DmoType.Fakeroot)
                    {
                        var recent = new Recent(url, job.ServerDmoid, job.DataroomID, true);
                        Recent.AddRecent(recent);
                    }

                    // The upload walk can return while uploads it started are still running, which
                    // is why PendingUploads is drained below.
                    switch (Program._transferMode)
                    {
                        case TransferMode.Upload:
                            CompareLocalTreeToServer(job, job.LocalDMO, job.ServerDMO);
                            break;
                        case TransferMode.Download:
                            CompareServerTreeToLocal(job, job.LocalDMO, job.ServerDMO);
                            break;
                    }
                }
                #endregion

                #region Wait for pending uploads to complete
                // Every access to PendingUploads takes a lock on the dictionary itself, so any
                // other code touching it must lock the same object.
                int count;
                lock (GlobalStatics.PendingUploads)
                {
                    count = GlobalStatics.PendingUploads.Count;
                }

                // Polls every 100 ms until the dictionary is empty. Completed entries are
                // collected first and only removed after the enumeration has ended, because
                // removing while enumerating Values would make the enumerator throw. Mails go out
                // here once per completed entry with a mail job, including the already-complete
                // entries CompareLocalTreeToServer adds for unchanged documents.
                while (count > 0)
                {
                    var processedUploads = new List<Guid>();
                    lock (GlobalStatics.PendingUploads)
                    {
                        foreach (UploadAsyncState uploadTask in GlobalStatics.PendingUploads.Values)
                        {
                            if (uploadTask.IsComplete)
                            {
                                if (uploadTask.Job.MailJob != null)
                                {
                                    SendMail(uploadTask.Job, uploadTask.ServerDMO);
                                }

                                processedUploads.Add(uploadTask.Guid);
                            }
                        }
                    }

                    foreach (Guid guid in processedUploads)
                    {
                        lock (GlobalStatics.PendingUploads)
                        {
                            GlobalStatics.PendingUploads.Remove(guid);
                        }
                    }

                    lock (GlobalStatics.PendingUploads)
                    {
                        count = GlobalStatics.PendingUploads.Count;
                    }

                    if (count > 0)
                    {
                        Thread.Sleep(100);
                    }
                }
                #endregion

                #region Clean up after delete
                // Runs only when Move is set, and only after every pending upload has left the
                // dictionary.
                if (Program._settings.Move)
                {
                    Cleaner.CleanTree();
                }
                #endregion
            } 
            catch (Exception ex)
            {
                // Any failure above, including a failed connection or a document root under
                // IgnoreRoot, ends up here, and the method still continues into the finish block.
                Util.HandleException(ex);
            }

            #region Finish upload
            // With a UI the method blocks until every entry still in PendingUploads reports
            // complete, checking every 50 ms; an empty dictionary passes at once since All is true
            // for no elements. Without a UI, AllJobsProcessed is raised here only in the
            // cancellation paths.
            if (Program._hasUi)
            {
                while (true)
                {
                    lock (GlobalStatics.PendingUploads)
                    {
                        if (GlobalStatics.PendingUploads.Values.Cast<UploadAsyncState>().All(oSyncState => oSyncState.IsComplete))
                            break;
                    }

                    Thread.Sleep(50);
                }

                _allJobsProcessed?.Invoke();
            }
            #endregion
        }

        /// <summary>
        /// Sends the uploaded document of a job to the recipients of its mail job.
        /// </summary>
        /// <param name="job">The job that had been processed</param>
        /// <param name="uploadedDMO">The uploaded or unchanged document on the server</param>
        private static void SendMail(ProcessJob job, DMO uploadedDMO)
        {
            // Collects the recipients whose send failed, one per line, and shows them all in a
            // single message box after the loop instead of one box per failure.
            string malformedRecipients = string.Empty;
            string[] recipients = job.MailJob.Recipients;
            foreach (string recipient in recipients)
            {
                Util.ToLog(string.Format("Process.SendMail() Send [ {0} ] to [ {1} ]", uploadedDMO, recipient), LogModule.Debug);

                string mailMessage;
                // A null or empty message is replaced by a placeholder of three dashes, so the
                // server always receives some message text.
                if (string.IsNullOrEmpty(job.MailJob.Message))
                {
                    mailMessage = " --- ";
                }
                else
                {
                    mailMessage = job.MailJob.Message;
                }

                // Passes the object's id and version, the job's dataroom and the mail job's link
                // settings; a false return marks the recipient as failed.
                var retval = Program._server.SendExternalDMO(recipient, job.MailJob.Subject, mailMessage, uploadedDMO.ID, uploadedDMO.Version, job.DataroomID, job.MailJob.LinkType, job.MailJob.MaxLinkAge);
                if (!retval)
                {
                    malformedRecipients += recipient + "\n";
                }
            }
            
            // With no failures the string stays empty and no box appears; an empty recipient list
            // sends nothing and shows nothing.
            if (!string.IsNullOrEmpty(malformedRecipients))
            {
                MessageBox.Show(string.Format("{0}\n{1}", TranslationService.Instance.Translate("EmailNotSentToUsers"), malformedRecipients), "Evdavex Send-To", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Compares the <see cref="DMO">Document Management Objects (DMO)</see>
        /// on the dataroom server to the objects on the local computer
        /// to see if they need any kind of update.  
        /// If the coparisson requires an action, the action will be taken
        /// as described in the job passed in the argument list.
        /// </summary>
        /// <param name="job">process job</param>
        /// <param name="local">DMO that represents the local file system.
        /// This may or may not exist on the server, but represents what 
        /// the server "should" look like at the end.</param>
        /// <param name="server">DMO that represents the server dataroom.
        /// This may or may not exist on the local file system, but represents
        /// what the server "should" look like at the end.</param>
        [SuppressMessage("Evdavex.StyleCopRules.EvdavexRules", "BL1452:MethodTooLong100", Justification = "Reviewed. Suppression is OK here.")]
        private static void CompareServerTreeToLocal(ProcessJob job, DMO local, DMO server)
        {
            // Walks the server tree depth-first and mirrors it into the local folder represented
            // by local. Each server child gets a report entry, is matched to a local object by
            // FindChild, and is then downloaded when changed or missing, created when it is a
            // missing folder, or reported as not changed; folders then recurse with the matching
            // or newly created local object. When local is null the path check and lookup are
            // skipped and filePath stays null.
            Util.ToLog(string.Format("Process.CompareServerTreeToLocal() Processing Local [ {0} ] Server [ {1} ] ", (local == null) ? "null" : local.ToString(), server), LogModule.Debug);

            DMO[] children = server.GetChildren();
            for (int childCount = 0; childCount < children.Length; ++childCount)
            {
                DMO child = children[childCount];
                Util.ToLog("Process.CompareServerTreeToLocal() Looking for [ " + child + " ] Children [ " + child.GetChildren().Length + " ]", LogModule.Debug);

                var reportEntry = new ReportWriter.ReportEntry(child.FullPath, (local == null) ? string.Empty : local.FullPath, child.IsFolder);
                child.ReportEntry = reportEntry;

                DMO localBrother = null;
                string filePath = null;
                if (local != null)
                {
                    // Built from the server-supplied name, which may contain path parts such as
                    // "..", hence the containment check below.
                    filePath = local.FullPath + @"\" + child.Name;

                    // A name that resolves outside the local folder is refused: with local C:\Data
                    // and a child named ..\x.txt the full path is C:\x.txt, which does not start
                    // with C:\Data\, so the child is counted as failed and neither downloaded nor
                    // descended into.
                    if (!IsInsideFolder(local.FullPath, filePath))
                    {
                        Util.ToLog("Process.CompareServerTreeToLocal() Invalid filename! [ " + child.Name + " ]", LogModule.Debug);
                        reportEntry.CloseEntry(TransferStatus.Error, 0, string.Empty, 0, TranslationService.Instance.Translate("InvalidFilename"));
                        GlobalStatics.TotalObjectsFailed++;
                        continue;
                    }

                    //try to fetch a local object that is represented by the server's object
                    localBrother = local.FindChild(child);
                }

                if (localBrother != null)  //we found the local analog to the server object
                {
                    Util.ToLog("Process.CompareServerTreeToLocal() Found on local system!", LogModule.Debug);
                    // Only a changed object is downloaded again; DownloadDocument returns the new
                    // local object, whose size, fingerprint and id go into the report.
                    if (DMO.HasChanged(Program._server, child, localBrother))
                    {
                        Util.ToLog("Process.CompareServerTreeToLocal() Change!  Need to update [ " + filePath + " ]", LogModule.Debug);
                        try
                        {
                            localBrother = Program._server.DownloadDocument(filePath, child);
                            reportEntry.CloseEntry(TransferStatus.Updated, localBrother.Size, localBrother.Fingerprint, localBrother.ID, string.Empty);
                            GlobalStatics.TotalObjectsOk++;
                        }
                        catch (Exception ex)
                        {
                            reportEntry.CloseEntry(TransferStatus.Error, 0, string.Empty, 0, ex.Message);
                            GlobalStatics.TotalObjectsFailed++;
                        }
                    }
                    else
                    {
                        Util.ToLog("Process.CompareServerTreeToLocal() No Change!  No need to update!", LogModule.Debug);
                        reportEntry.CloseEntry(TransferStatus.NotChanged, localBrother.Size, localBrother.Fingerprint, localBrother.ID, string.Empty);
                        GlobalStatics.TotalObjectsOk++;
                    }
                }
                else
                {
                    Util.ToLog("Process.CompareServerTreeToLocal() Not found on local file system", LogModule.Debug);
                    // A missing server folder becomes a new local folder at filePath; on failure
                    // localBrother stays null, so the recursion below runs with local null.
                    if (child.IsFolder)
                    {
                        Util.ToLog("Process.CompareServerTreeToLocal() Create folder! [ " + filePath + " ]", LogModule.Debug);
                        try
                        {
                            localBrother = Util.CreateFolder(filePath);
                            reportEntry.CloseEntry(TransferStatus.Created, 0, string.Empty, localBrother.ID, string.Empty);
                            GlobalStatics.TotalObjectsOk++;
                        }
                        catch (Exception ex)
                        {
                            reportEntry.CloseEntry(TransferStatus.Error, 0, string.Empty, 0, ex.Message);
                            GlobalStatics.TotalObjectsFailed++;
                        }
                    }

                    // A missing document is downloaded to filePath and reported as created, with a
                    // failure counted and reported instead.
                    if (child.DmoType == DmoType.Document)
                    {
                        Util.ToLog("Process.CompareLocalTreeToServer() Download document! [ " + filePath + " ]", LogModule.Debug);
                        try
                        {
                            localBrother = Program._server.DownloadDocument(filePath, child);
                            reportEntry.CloseEntry(TransferStatus.Created, localBrother.Size, localBrother.Fingerprint, localBrother.ID, string.Empty);
                            GlobalStatics.TotalObjectsOk++;
                        }
                        catch (Exception ex)
                        {
                            reportEntry.CloseEntry(TransferStatus.Error, 0, string.Empty, 0, ex.Message);
                            GlobalStatics.TotalObjectsFailed++;
                        }
                    }

                    // Only objects actually created are added, so a failed download or folder
                    // creation leaves local unchanged.
                    if (localBrother != null)
                    {
                        //When a server has 2 users objects with the same name ae. "test.doc" and "Test.doc"
                        //then you should add the missing child to the current local folder, otherwise one
                        //object will be overwriten
                        local.AddChild(localBrother);
                    }
                }

                // Every server folder is descended into, found or newly created, with its local
                // match as the new parent; a deep tree goes one call deeper per folder level.
                if (child.IsFolder)
                {
                    CompareServerTreeToLocal(job, localBrother, child);
                }
            }

            Util.ToLog("Process.CompareServerTreeToLocal() Completed [ " + server + " ]", LogModule.Debug);
        }

        /// <summary>
        /// Compares the <see cref="DMO">Document Management Objects (DMO)</see>
        /// on the local computer to the objects on the dataroom server
        /// to see if they need any kind of update.  
        /// If the coparisson requires an action, the action will be taken
        /// as described in the job passed in the argument list.
        /// </summary>
        /// <param name="job">process job</param>
        /// <param name="local">DMO that represents the local file system.
        /// This may or may not exist on the server, but represents what 
        /// the server "should" look like at the end.</param>
        /// <param name="server">DMO that represents the server dataroom.
        /// This may or may not exist on the local file system, but represents
        /// what the server "should" look like at the end.</param>
        [SuppressMessage("Evdavex.StyleCopRules.EvdavexRules", "BL1452:MethodTooLong100", Justification = "Reviewed. Suppression is OK here.")]
        private static void CompareLocalTreeToServer(ProcessJob job, DMO local, DMO server)
        {
            // Walks the local tree depth-first and brings the server folder represented by server
            // in line with it. Each local child is rejected when unknown, badly named or without a
            // server parent; otherwise it is matched against the server's children and filtered,
            // uploaded, created or reported unchanged. Folders recurse with their server match,
            // which is null when creation failed, so their children are then reported as
            // ParentMissing.
            Util.ToLog("Process.CompareLocalTreeToServer() Processing [ " + local + " ]", LogModule.Debug);

            DMO[] localsChildren = local.GetChildren();
            for (int count = 0; count < localsChildren.Length; ++count)
            {
                DMO child = localsChildren[count];
                Util.ToLog(string.Format("Process.CompareLocalTreeToServer() Looking for [ {0} ]", child), LogModule.Debug);

                var reportEntry = new ReportWriter.ReportEntry(child.FullPath, (server == null) ? string.Empty : server.FullPath, child.IsFolder);
                child.ReportEntry = reportEntry;

                // Unknown objects are counted as failed before the name check and, unlike the next
                // two cases, do not update the current-DMO statistics.
                if (child.DmoType == DmoType.Unknown)
                {
                    Util.ToLog("Process.CompareLocalTreeToServer() Invalid object!", LogModule.Debug);
                    GlobalStatics.TotalObjectsFailed++;
                    reportEntry.CloseEntry(TransferStatus.Error, 0, string.Empty, 0, TranslationService.Instance.Translate("GenericUploadError"));
                    continue;
                }

                // An invalid name still advances the progress display through
                // SetCurrentDMOCompleted, which adds the child's size to the processed bytes.
                if (!child.IsNameValid)
                {
                    Util.ToLog("Process.CompareLocalTreeToServer() Invalid filename!", LogModule.Debug);
                    SetCurrentDMOCompleted(child);
                    GlobalStatics.TotalObjectsFailed++;
                    reportEntry.CloseEntry(TransferStatus.Error, 0, string.Empty, 0, TranslationService.Instance.Translate("InvalidFilename"));
                    continue;
                }

                // server is null when the parent folder could not be created one level up; each
                // child fails here, and the continue also skips the recursion, so objects below a
                // failed subfolder are not visited.
                if (server == null)
                {
                    Util.ToLog("Process.CompareLocalTreeToServer() Parent folder doesn't exist on server!", LogModule.Debug);
                    SetCurrentDMOCompleted(child);
                    GlobalStatics.TotalObjectsFailed++;
                    reportEntry.CloseEntry(TransferStatus.Error, 0, string.Empty, 0, TranslationService.Instance.Translate("ParentMissing"));
                    continue;
                }

                // Matches by DMO.Equals with a linear scan; the server's children are fetched
                // again for each local child, so a folder with n local children calls GetChildren
                // up to n times.
                DMO serverBrother = null;
                DMO[] serversChildren = server.GetChildren();
                for (int count2 = 0; count2 < serversChildren.Length; ++count2)
                {
                    if (child.Equals(serversChildren[count2]))
                    {
                        serverBrother = serversChildren[count2];
                        break;
                    }
                }

                if (serverBrother != null)
                {
                    Util.ToLog("Process.CompareLocalTreeToServer() Found on server!", LogModule.Debug);

                    // A filtered object that already exists on the server is left as it is and
                    // counted as OK, not failed; the filter applies to folders too, but the
                    // recursion at the bottom still descends into them.
                    if (IsChildFiltered(job, child))
                    {
                        Util.ToLog("Process.CompareLocalTreeToServer() Filtered document", LogModule.Debug);
                        SetCurrentDMOCompleted(child);
                        reportEntry.CloseEntry(TransferStatus.Filtered, child.Size, string.Empty, serverBrother.ID, string.Empty);
                        GlobalStatics.TotalObjectsOk++;
                    }
                    else if (DMO.HasChanged(Program._server, child, serverBrother))
                    {
                        Util.ToLog("Process.CompareLocalTreeToServer() Change!  Need to update", LogModule.Debug);

                        // The existing server object and its parent are both passed to UploadFile,
                        // with SetCurrentDMOUploadStatistics as the progress callback; only an
                        // exception thrown while starting the upload is reported here.
                        try
                        {
                            var uploadAsyncState = new UploadAsyncState(reportEntry, job, child, true);
                            Program._server.UploadFile(
                                serverBrother,
                                server,
                                child.FullPath,
                                child.Name,
                                child.GetImage(),
                                string.Empty,
                                uploadAsyncState,
                                SetCurrentDMOUploadStatistics);
                        }
                        catch (Exception ex)
                        {
                            reportEntry.CloseEntry(TransferStatus.Error, 0, string.Empty, serverBrother.ID, ex.Message);
                            GlobalStatics.TotalObjectsFailed++;
                        }
                    }
                    else
                    {
                        Util.ToLog("Process.CompareLocalTreeToServer() No Change!  No need to update!", LogModule.Debug);
                        // An unchanged object counts as completed for the progress display at
                        // once.
                        SetCurrentDMOCompleted(child);
                        // A mail job still gets its mail for an unchanged document: an entry
                        // already marked complete with the existing server object is added to
                        // PendingUploads, and the drain loop in RunJobs sends the mail and removes
                        // it.
                        if (job.MailJob != null && child.DmoType == DmoType.Document)
                        {
                            var uploadAsyncState = new UploadAsyncState(reportEntry, job, child, true);
                            uploadAsyncState.ServerDMO = serverBrother;
                            uploadAsyncState.IsComplete = true;
                            lock (GlobalStatics.PendingUploads)
                            {
                                GlobalStatics.PendingUploads.Add(uploadAsyncState.Guid, uploadAsyncState);
                            }
                        }

                        reportEntry.CloseEntry(TransferStatus.NotChanged, child.Size, string.Empty, serverBrother.ID, string.Empty);
                        GlobalStatics.TotalObjectsOk++;
                    }
                }
                else // doesn't exist on server     
                {
                    Util.ToLog("Process.CompareLocalTreeToServer() Not found on server!", LogModule.Debug);
                    // A missing folder is created on the server in the parent's dataroom; on
                    // failure serverBrother stays null and the recursion below reports its
                    // children as ParentMissing.
                    if (child.IsFolder)
                    {
                        Util.ToLog("Process.CompareLocalTreeToServer() Create folder!", LogModule.Debug);
                        try
                        {
                            serverBrother = Program._server.CreateFolder(child.Name, string.Empty, server, server.DataroomID);
                            reportEntry.CloseEntry(TransferStatus.Created, 0, serverBrother.Fingerprint, serverBrother.ID, string.Empty);
                            GlobalStatics.TotalObjectsOk++;
                        }
                        catch (Exception ex)
                        {
                            reportEntry.CloseEntry(TransferStatus.Error, 0, string.Empty, 0, ex.Message);
                            GlobalStatics.TotalObjectsFailed++;
                        }
                    }

                    if (child.DmoType == DmoType.Document)
                    {
                        Util.ToLog("Process.CompareLocalTreeToServer() Upload document!", LogModule.Debug);
                        // Exclude patterns are checked here only before uploading a new document;
                        // creating a missing folder above is never filtered.
                        if (IsChildFiltered(job, child))
                        {
                            Util.ToLog("Process.CompareLocalTreeToServer() Filtered document", LogModule.Debug);
                            SetCurrentDMOCompleted(child);
                            reportEntry.CloseEntry(TransferStatus.Filtered, child.Size, string.Empty, 0, string.Empty);
                            GlobalStatics.TotalObjectsOk++;
                        }
                        else
                        {
                            try
                            {
                                // No existing server object is passed for a new document; the last
                                // UploadAsyncState argument is false here and true in the update
                                // branch above.
                                var uploadAsyncState = new UploadAsyncState(reportEntry, job, child, false);
                                Program._server.UploadFile(
                                    null,
                                    server,
                                    child.FullPath,
                                    child.Name,
                                    child.GetImage(),
                                    string.Empty,
                                    uploadAsyncState,
                                    SetCurrentDMOUploadStatistics);
                            }
                            catch (Exception ex)
                            {
                                reportEntry.CloseEntry(TransferStatus.Error, 0, string.Empty, 0, ex.Message);
                                GlobalStatics.TotalObjectsFailed++;
                            }
                        }
                    }
                }

                // Runs for every local folder that got past the early checks, with serverBrother
                // as the new server parent whether it was found, created or left null.
                if (child.IsFolder)
                {
                    CompareLocalTreeToServer(job, child, serverBrother);
                }
            }

            Util.ToLog("Process.CompareLocalTreeToServer() Completed [ " + local + " ]", LogModule.Debug);
        }

        /// <summary>
        /// Determines whether the given path lies below the given folder.
        /// </summary>
        /// <param name="folder">The base folder.</param>
        /// <param name="path">The path to check.</param>
        /// <returns><c>true</c> if the path lies below the folder, otherwise <c>false</c>.</returns>
        private static bool IsInsideFolder(string folder, string path)
        {
            // Both paths go through GetFullPath so ".." segments are resolved before comparing.
            // The folder is trimmed of trailing separators and given exactly one, so C:\Data does
            // not match C:\Database\a.txt, and the length test excludes the folder itself; C:\Data
            // with C:\Data\a.txt gives true. Case is ignored, and any exception from GetFullPath,
            // for example on invalid path characters, yields false.
            try
            {
                string fullFolder = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                string fullPath = Path.GetFullPath(path);
                return fullPath.Length > fullFolder.Length && fullPath.StartsWith(fullFolder, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Marks the given <see cref="DMO"/> as the completely processed current DMO.
        /// </summary>
        /// <param name="dmo">The processed <see cref="DMO"/>.</param>
        private static void SetCurrentDMOCompleted(DMO dmo)
        {
            // A null DMO is ignored so callers need no check of their own.
            if (dmo == null)
            {
                return;
            }

            // Reports the object with percentage value 1 and its whole size as processed bytes,
            // the same call an upload progress callback makes.
            SetCurrentDMOUploadStatistics(dmo.Name, dmo.GetImage(), 1, dmo.Size);
        }

        /// <summary>
        /// Sets the statistics of the DMO currently being uploaded.
        /// </summary>
        /// <param name="fileName">file name</param>
        /// <param name="nextDMOPreview">image</param>
        /// <param name="uploadPercentage">current upload percentage</param>
        /// <param name="bytes">bytes</param>
        private static void SetCurrentDMOUploadStatistics(string fileName, Image nextDMOPreview, decimal? uploadPercentage, long bytes)
        {
            _nameOfCurrentDMO = string.IsNullOrEmpty(fileName) ? "---" : fileName;
            _imageOfCurrentDMO = nextDMOPreview;
            _percentageOfCurrentDMO = uploadPercentage;
            // Only the byte counter is updated atomically, and it is added to, so bytes must be
            // the amount since the last call: callbacks of 4096 and then 2048 bytes raise the
            // total by 6144. Name, image and percentage are plain assignments, so the last writer
            // wins.
            Interlocked.Add(ref _totalFilesizeProcessed, bytes);

            // Raised after all four values are stored, so a handler calling GetRunJobsInformation
            // sees this update.
            if (_currentDMOChanged != null)
            {
                _currentDMOChanged();
            }
        }

        /// <summary>
        /// Determines whether the specefic document should be filtered by the exclude patterns of the settings.
        /// </summary>
        /// <param name="job">The processJob.</param>
        /// <param name="dmo">The <see cref="DMO"/>, which is checked.</param>
        /// <returns><c>true</c> if document should be filtered, otherwise <c>false</c>.</returns>
        private static bool IsChildFiltered(ProcessJob job, DMO dmo)
        {
            // Null or empty pattern lists filter nothing. Otherwise each pattern is a regular
            // expression matched case-insensitively anywhere in the object's name, and the first
            // match wins: \.tmp$ filters Report.TMP but not tmp.doc. A pattern that is not a valid
            // expression makes Regex.IsMatch throw out of this method.
            if (Program._settings.ExcludePatterns == null)
            {
                return false;
            }

            if (!Program._settings.ExcludePatterns.Any())
            {
                return false;
            }

            string[] strExclusions = Program._settings.ExcludePatterns;
            foreach (string strExclusion in strExclusions)
            {
                if (Regex.IsMatch(dmo.Name, strExclusion, RegexOptions.IgnoreCase))
                {
                    return true;
                }
            }

            return false;
        }
        #endregion
    }
}
