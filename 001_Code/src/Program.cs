/*
 * Entry point of the Send To program. It loads settings, merges preconfigured server URLs from the
 * registry and loads the saved servers and recent targets, then processes the command line. After
 * that it either runs the tray controller, or it runs the file jobs. The jobs run only when a
 * target server is already set or the user confirms the selection dialog, whose event handlers
 * fill each job with its target. Jobs run on a worker thread behind a progress dialog, and a
 * summary follows. State is shared through public static fields, and the process always ends
 * through Environment.Exit with _exitCode.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using BrainloopClientLibrary.BrainloopServices;
using SendTo.Code.Delegates;
using SendTo.Code.Cache;
using SendTo.Code;
using SendTo.Code.Enums;
using Microsoft.Win32;
using Evdavex.Globalization;
using SendTo.Properties;
using System.Windows.Forms;

namespace SendTo
{
    public static class Program
    {
        /// <summary>
        /// When false, ReportSuccess writes the summary to the console instead of showing a dialog.
        /// </summary>
        public static bool _hasUi = true;
        public static bool _isTrayController = false;
        public static bool _isLaunchedFromTrayController = false;
        /// <summary>
        /// Filled in Main from the settings after the registry URLs have been merged; the selection
        /// dialog asks whether it is empty.
        /// </summary>
        public static Server[] _servers = null;
        /// <summary>
        /// Target server for the jobs; if already non-null after argument processing, Main skips
        /// the selection dialog.
        /// </summary>
        public static Server _server = null;
        public static TransferMode _transferMode = TransferMode.Upload;
        public static Settings _settings = null;
        /// <summary>
        /// Replaced by a new array on every add or remove, never changed in place.
        /// </summary>
        public static Recent[] _recents = null;
        /// <summary>
        /// Null or empty means there is nothing to run; the dialog's ClearJobs event sets it to
        /// null.
        /// </summary>
        public static ProcessJob[] _jobs = null;

        public static ReportWriter _report;
        /// <summary>
        /// Cast to int and handed to Environment.Exit at the end of Main.
        /// </summary>
        public static ExitCode _exitCode = ExitCode.OK;
        public static string _applicationName;
        public static string _applicationVersion;
        /// <summary>
        /// Cache for HardwareKey; null until the property is first read.
        /// </summary>
        private static string hardwareKey;

        public static string OS { get { return Environment.OSVersion.ToString(); } }

        /// <summary>
        /// Computed once and cached: it takes the MAC of the first interface that is Up and has a
        /// non-empty physical address (PhysicalAddress.ToString gives bare hex digits such as
        /// 001122334455), and falls back to the machine name when none qualifies.
        /// </summary>
        public static string HardwareKey
        {
            get
            {
                if (hardwareKey == null)
                {
                    NetworkInterface[] interfaces = NetworkInterface.GetAllNetworkInterfaces();

                    for (int i = 0; i < interfaces.Length; i++)
                    {
                        NetworkInterface n = interfaces[i];
                        if (n.OperationalStatus == OperationalStatus.Up)
                        {
                            string address = n.GetPhysicalAddress().ToString();
                            if (!string.IsNullOrEmpty(address))
                            {
                                hardwareKey = address;
                                break;
                            }
                        }
                    }

                    if (hardwareKey == null)
                    {
                        hardwareKey = Environment.MachineName;
                    }
                }

                return hardwareKey;
            }
        }

        /// <summary>
        /// The start of SendTo.exe: Explorer's "Send To" (paths only), the tray (/tray, /traylaunch) and the installation (/i).
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            // The thread-exception handler is attached before any form is created, so UI-thread
            // exceptions from every later dialog reach it.
            Application.EnableVisualStyles();
            Application.ThreadException += Util.Application_ThreadException;

            try
            {
                // Order matters: the settings object also serves as the client library's
                // certificate pinning store, so it is set before any server connection can be
                // made.
                Bootstrapper.Run();
                _settings = new Settings();
                BrainloopClientLibrary.ServiceConnection.CertificatePinningStorage = _settings;
                Util.OutputVersionInfoToLog();
                // Registry URLs are merged into the settings before GetServers, so preconfigured
                // servers appear in _servers.
                ReadURLsFromRegistry(_settings);
                _servers = _settings.GetServers().ToArray();
                _recents = _settings.GetRecent();

                // With no arguments a HandledException is thrown, caught below and passed to
                // Util.HandleException like any other failure.
                if (args.Length == 0)
                {
                    throw new Code.Exceptions.HandledException(string.Empty, HandledExceptionType.MissingArguments);
                }

                ArgumentHandler.ProcessArguments(args);

                // Tray mode is refused when the setting is off; otherwise it ensures the startup
                // shortcut and blocks in the tray message loop until it ends.
                if (_isTrayController)
                {
                    if (!_settings.StartTrayApplicationOnStart)
                    {
                        throw new Code.Exceptions.HandledException("The tray application is switched off", HandledExceptionType.StartTrayApplicationOnStartIsFalse);
                    }

                    Installer.CreateStartUpShortcut();
                    Application.Run(new TrayController());
                }
                else if (_jobs != null && _jobs.Length > 0 && (_server != null || ShowSelectionDialog()))
                {
                    // Reached only when jobs exist and either a server was given or the dialog
                    // returned OK; short-circuit evaluation shows the dialog only when _server is
                    // null.
                    RunJobsWithProgressDialog();
                }
            }
            catch (Exception ex)
            {
                // Every exception from start-up, dialogs or job runs ends here, and the process
                // still exits below.
                Util.HandleException(ex);
            }

            Environment.Exit((int)_exitCode);
        }

        /// <summary>
        /// Shows the upload dialog for the jobs; its events go to the handlers below.
        /// </summary>
        /// <returns>True if the user started the upload.</returns>
        private static bool ShowSelectionDialog()
        {
            // The first job's file name and brainmark flag stand for the whole batch; the
            // empty-server check is passed as a lambda, so it reads _servers when the dialog calls
            // it.
            using (var dialog = new SelectionDialogUpload(() => _servers.Length == 0, _recents, _settings.ReportPath, _settings.SendToTempFolder, true, _jobs[0].IsBrainmarkAble, Path.GetFileName(_jobs[0].LocalPath)))
            {
                // StartJob only configures the jobs; they run after the dialog closes with OK.
                // StartSimulation runs a simulation inside the dialog session.
                dialog.StartJob += ProcessJobsDMOCollection;
                dialog.StartSimulation += ProcessJobsDmoSimulationCollection;
                dialog.AddRecent += AddRecipientsToRecents;
                dialog.RemoveRecent += RemoveRecipientsFromRecents;
                dialog.ClearJobs += () => _jobs = null;
                dialog.ShowHelp += () => Util.OpenPath(_settings.HelpURL);
                return dialog.ShowDialog() == DialogResult.OK;
            }
        }

        /// <summary>
        /// Runs the jobs on a worker while the progress dialog shows how far they are; Cancel stops after the current job.
        /// </summary>
        private static void RunJobsWithProgressDialog()
        {
            // The report header depends on the transfer direction.
            Util.CheckReportFile(_transferMode == TransferMode.Download ? "DOWNLOAD" : "UPLOAD");
            DateTime start = DateTime.Now;
            bool canceled = false;
            var progressDialog = new ProgressDialog(Translations.TranslationService.Instance.Translate, Util.ToLog, _transferMode);
            Action update = () => UpdateProcessDialog(progressDialog);
            // The worker reads the captured canceled flag through the lambda, so closing the
            // dialog is seen by the running jobs.
            var worker = new System.Threading.Thread(() => Process.RunJobs(_jobs, () => canceled));
            Process.CurrentDMOChanged += update;
            Process.AllJobsProcessed += progressDialog.CloseDialog;
            // Starting the worker only once the dialog is shown keeps progress and completion
            // events from reaching a dialog that is not yet displayed.
            progressDialog.Shown += (sender, e) => worker.Start();
            progressDialog.FormClosing += (sender, e) =>
            {
                // Any close without DialogResult OK, such as Cancel or the window's close button,
                // counts as a user cancel.
                if (progressDialog.DialogResult != DialogResult.OK)
                {
                    canceled = true;
                    progressDialog.SetCanceledByUser();
                }
            };
            progressDialog.ShowDialog();
            // Waits for the worker to stop before detaching the static Process event handlers, so
            // no late event reaches the closed dialog.
            worker.Join();
            Process.CurrentDMOChanged -= update;
            Process.AllJobsProcessed -= progressDialog.CloseDialog;

            // The report is closed before the summary, and the measured duration includes the time
            // the dialog was open.
            _report.Close();
            ReportSuccess(Util.GetTimeSpanAsString(DateTime.Now - start, false));
        }

        /// <summary>
        /// StartJob handler: applies the user's choices to every job and updates the
        /// recent-recipient list in the settings.
        /// </summary>
        private static void ProcessJobsDMOCollection(Form window, Recent RecentAndTargetApp, string sReportPath, string[] asSendToRecipients, string sMailSubject, 
            string sMailMessage, SendLinkType sendlinktype, int daysValidthenUpload, bool blnFreezeFiles)
        {
            SendMailJob mailJob = null;

            // A mail job is built only when recipients, subject, a non-blank message and a
            // positive validity in days are all present; otherwise each job gets a null MailJob.
            if (asSendToRecipients != null && asSendToRecipients.Any() && !string.IsNullOrEmpty(sMailSubject)
                && !string.IsNullOrWhiteSpace(sMailMessage) && daysValidthenUpload > 0)
            {
                mailJob = new SendMailJob(asSendToRecipients, sMailSubject, sMailMessage, sendlinktype, daysValidthenUpload);
            }

            if (asSendToRecipients != null && asSendToRecipients.Any())
            {
                // New recipients go to the front, then the list is cut to MaxRecipients and
                // sorted; e.g. max 3, stored [b, c], new [a, d] gives [d, a, b, c], cut to [d, a,
                // b], saved as [a, b, d].
                List<string> list = new List<string>(_settings.RecentRecipients);
                foreach (string recipient in asSendToRecipients)
                {
                    if (!list.Contains(recipient))
                    {
                        list.Insert(0, recipient);
                    }
                }

                // Generate sorted list of recipient email addresses
                if (list.Count > _settings.MaxRecipients)
                {
                    list.RemoveRange(_settings.MaxRecipients, list.Count - _settings.MaxRecipients);
                }
                list.Sort();
                _settings.RecentRecipients = list.ToArray();
            }

            // Every job gets the same target object, data room and freeze flag from the chosen
            // recent entry.
            _server = RecentAndTargetApp.Server;
            //Process Servers
            int i;
            for (i = 0; i < _jobs.Length; i++)
            {
                ProcessJob job = _jobs[i];
                job.ServerDmoid = RecentAndTargetApp.ObjectID;
                job.DataroomID = RecentAndTargetApp.DataroomID;
                job.MailJob = mailJob;
                job.FreezeUploadedDocuments = blnFreezeFiles;
            }

            _settings.ReportPath = sReportPath;
        }

        /// <summary>
        /// Prepares the jobs for a simulated upload and shows its result.
        /// </summary>
        private static void ProcessJobsDmoSimulationCollection(Form window, Recent RecentDmo, string sReportPath)
        {
            if (RecentDmo == null)
            {
                return;
            }

            _server = RecentDmo.Server;
            ProcessJob[] runJobArr = _jobs;
            for (int runJobIndex = 0; runJobIndex < runJobArr.Length; runJobIndex++)
            {
                ProcessJob job = runJobArr[runJobIndex];
                job.ServerDmoid = RecentDmo.ObjectID;
                job.DataroomID = RecentDmo.DataroomID;
                // Simulated uploads never freeze documents, whatever the user selected.
                job.FreezeUploadedDocuments = false;
            }

            Util.CheckReportFile("UPLOAD (Simulate)");
            _settings.ReportPath = sReportPath;
            // When this returns true the method ends at once, without closing the report or
            // showing a result.
            if (ProgressUI.InitSimulationWithUI())
            {
                return;
            }

            _report.Close();

            // A failed simulation shows only an error box; otherwise the completion text gets the
            // error count in place of %NumberOfErrors%.
            if (Simulate.SimulationFailed)
            {
                MessageBox.Show(Translations.TranslationService.Instance.Translate("SendToSimulateFailed"), "Evdavex Send-To", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }

            string displayMessage = Translations.TranslationService.Instance.Translate("SendToSimulateComplete").Replace("%NumberOfErrors%", Simulate.NumberOfErrors.ToString());
            using (CompleteDialog completeDialog = new CompleteDialog())
            {
                // With no report file the open-report link is hidden and the dialog shrinks by the
                // link's height.
                if (!System.IO.File.Exists(_settings.ReportPath))
                {
                    completeDialog.linkOpenReportFile.Visible = false;
                    completeDialog.Height = completeDialog.Height - completeDialog.linkOpenReportFile.Height;
                }

                completeDialog.pnlSimulationComplete.Visible = true;
                completeDialog.lblSimulationComplete.Text = displayMessage;
                completeDialog.ShowDialog();
            }
        }

        /// <summary>
        /// Appends the entry, saves the recent list through UpdateRecentXML, then passes the new
        /// list and the added entry to the callback.
        /// </summary>
        private static void AddRecipientsToRecents(Recent recent, Action<IEnumerable<Recent>, Recent> logServerEventFunction)
        {
            List<Recent> recentList = new List<Recent>();
            recentList.AddRange(_recents);
            recentList.Add(recent);
            _recents = recentList.ToArray();
 
            _settings.UpdateRecentXML();
            logServerEventFunction(_recents, recent);
        }

        private static void RemoveRecipientsFromRecents(Recent recent, Action<IEnumerable<Recent>, Recent> logServerEventFunction)
        {
            // Removal is delegated to ControlActions; the callback gets null as the changed entry.
            _recents = ControlActions.RemoveRecent(recent);
            logServerEventFunction(_recents, null);
        }

        /// <summary>
        /// Reads the comma-separated "Servers" value under the PreConfig key in each registry view,
        /// machine hive first and then user hive; e.g. "s1, s2" in one and "s2,s3" in another gives
        /// s1, s2, s3.
        /// </summary>
        private static void ReadURLsFromRegistry(Settings settings)
        {
            List<string> urls = new List<string>();

            foreach (var view in EnumerateRegistryViews())
            {
                foreach (var hive in new List<RegistryHive>() { RegistryHive.LocalMachine, RegistryHive.CurrentUser })
                {
                    // OpenSubKey returns null when the key is absent, which the null check below
                    // treats as no value.
                    using (RegistryKey rkServer = RegistryKey.OpenBaseKey(hive, view).OpenSubKey(@"SOFTWARE\Evdavex\Evdavex Send To\PreConfig", false))
                    {

                        object oServers;
                        string sServers;

                        if (rkServer != null)
                        {
                            oServers = rkServer.GetValue("Servers");
                        }
                        else
                        {
                            oServers = null;
                        }

                        sServers = oServers != null ? oServers.ToString() : null;
                        if (!string.IsNullOrEmpty(sServers))
                        {
                            // Entries are trimmed, and those already collected from an earlier
                            // value are skipped.
                            urls.AddRange(sServers.Split(',').Select(s => s.Trim()).Where(url => !urls.Contains(url)));
                        }
                    }
                }
            }

            foreach(string url in urls)
            {
                // Each collected URL is passed to AddServerIfNecessary.
                settings.AddServerIfNecessary(url);
            }
        }

        /// <summary>
        /// The 32-bit view is always read; the 64-bit view is added only on a 64-bit OS.
        /// </summary>
        private static IEnumerable<RegistryView> EnumerateRegistryViews()
        {
            var registryViews = new List<RegistryView>();
            registryViews.Add(RegistryView.Registry32);
            if (Environment.Is64BitOperatingSystem)
                registryViews.Add(RegistryView.Registry64);
            return registryViews;
        }

        private static void UpdateProcessDialog(ProgressDialog progressDialog)
        {
            // Handler for Process.CurrentDMOChanged; it pulls the current run information and
            // hands it to the dialog.
            progressDialog.UpdateProgressDialog(Process.GetRunJobsInformation());
        }

        /// <summary>
        /// Builds the summary text from the Simulate setting: the error count for simulations, or
        /// processed, OK and failed totals formatted with GlobalStatics.CiDefault plus the duration
        /// for real runs.
        /// </summary>
        public static void ReportSuccess(string sDuration)
        {
            string message = string.Empty;

            if (_settings.Simulate)
            {
                message = Translations.TranslationService.Instance.Translate("SendToSimulateComplete").Replace("%NumberOfErrors%", Simulate.NumberOfErrors.ToString());
            }
            else
            {
                message = Translations.TranslationService.Instance.Translate("SendToComplete");
                message = message.Replace("%ObjectsProcessed%", GlobalStatics.TotalObjectsProcessed.ToString(GlobalStatics.CiDefault));
                message = message.Replace("%ObjectsOk%", GlobalStatics.TotalObjectsOk.ToString(GlobalStatics.CiDefault));
                message = message.Replace("%ObjectsError%", GlobalStatics.TotalObjectsFailed.ToString(GlobalStatics.CiDefault));
                message = message.Replace("%ProcessTime%", sDuration);
            }

            // Without a UI the summary goes to the console and no dialog is created.
            if (!_hasUi)
            {
                Console.WriteLine(message);
                return;
            }

            using (var dialog = new CompleteDialog())
            {
                if (!System.IO.File.Exists(_settings.ReportPath))
                {
                    dialog.linkOpenReportFile.Visible = false;
                    dialog.Height = dialog.Height - dialog.linkOpenReportFile.Height;
                }

                // Only the panel that matches the mode is made visible and filled with the
                // message.
                if (_settings.Simulate)
                {
                    dialog.pnlSimulationComplete.Visible = true;
                    dialog.lblSimulationComplete.Text = message;
                }
                else
                {
                    dialog.pnlUploadComplete.Visible = true;
                    dialog.lblUploadComplete.Text = message;
                }

                dialog.ShowDialog();
            }
        }
    }
}
