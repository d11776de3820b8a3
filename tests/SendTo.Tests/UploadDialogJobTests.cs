using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using SendTo.Code.Cache;
using SendTo.Code.Enums;
using Xunit;

namespace SendTo.Tests
{
    /// <summary>
    /// SendTo.exe's "Send To" jobs (G1, G2, G8) through Program's own start-up parts and handlers, with the real dialogs.
    /// </summary>
    public class UploadDialogJobTests
    {
        /// <summary>
        /// Resets Program's static state, which all tests share, so no earlier test's server, mode
        /// or recents carry over.
        /// </summary>
        private static StandIn StartWithServerAndRecent()
        {
            var standIn = new StandIn();
            // The inbox folder under dataroom DR is the target the first test browses to.
            Directory.CreateDirectory(Path.Combine(standIn.Data, "DR", "inbox"));
            standIn.ConfigureAsOnlyServer();
            Program._transferMode = TransferMode.Upload;
            Program._recents = new Recent[0];
            // Writes the now empty recents list back to the settings, so the stored list matches
            // Program._recents.
            Program._settings.UpdateRecentXML();
            return standIn;
        }

        /// <summary>
        /// The root folder of the stand-in's dataroom DR as a recent target.
        /// </summary>
        private static Recent DataroomRootRecent(StandIn standIn)
        {
            // Loads the server's dataroom list first, so that GetDataroom can find DR.
            Program._servers[0].GetDatarooms(false);
            Dataroom dataroom = Program._servers[0].GetDataroom("DR");
            // The system text "<url> / /DR" is also what the simulation test expects to remain in
            // the recents.
            return new Recent(standIn.Url + " / /DR", dataroom.RootFolderID, dataroom.ID, true);
        }

        /// <summary>
        /// BeginInvoke queues the click on the form's own thread instead of running it in the
        /// driver's callback; the true result lets a click end a chain of &amp;&amp; conditions.
        /// </summary>
        private static bool Click(Form form, string button)
        {
            form.BeginInvoke((Action)DialogDriver.Control<Button>(form, button).PerformClick);
            return true;
        }

        [Fact]
        public void SendToUploadsThroughBrowsedFolderAndMailsTheLink()
        {
            using (var standIn = StartWithServerAndRecent())
            {
                // Two jobs, a single file and the folder docs holding a.txt, so the upload also
                // has to create a subfolder.
                Program._jobs = new[] { new ProcessJob { LocalPath = standIn.LocalFile("report.txt", "report") }, new ProcessJob { LocalPath = Path.GetDirectoryName(standIn.LocalFile("docs/a.txt", "a")) } };
                string completeText = null;
                bool started = false;

                using (new DialogDriver(form =>
                {
                    if (form is BrowseDialog)
                    {
                        return DialogDriver.ChooseFolder(form, "DR", "inbox");
                    }

                    if (form is SelectionDialogUpload)
                    {
                        // The callback can run more than once for the same dialog, so the
                        // recipient and the freeze box are set only the first time.
                        if (!started)
                        {
                            DialogDriver.Control<TextBox>(form, "txtRecipients").Text = "bob@example.com";
                            DialogDriver.Control<CheckBox>(form, "cbFreeze").Checked = true;
                            started = true;
                        }

                        // Control also reads non-control fields by name, here the loader thread
                        // and its loaded flag.
                        var linkInformation = DialogDriver.Control<System.Threading.Thread>(form, "threadGetLinkInformation");
                        // OK is pressed only once the loader thread has finished, the flag is set
                        // and the message contains "Alice"; until then false leaves the dialog
                        // open.
                        return linkInformation != null && !linkInformation.IsAlive && DialogDriver.Control<bool>(form, "isLinkInformationLoaded")
                            && DialogDriver.Control<TextBox>(form, "txtMessage").Text.Contains("Alice") && Click(form, "btnOK");
                    }

                    if (form is CompleteDialog)
                    {
                        completeText = ((CompleteDialog)form).lblUploadComplete.Text;
                        form.Close();
                        return true;
                    }

                    return false;
                }))
                {
                    // A true result from ShowSelectionDialog means OK was accepted, which lets the
                    // jobs run.
                    Assert.True((bool)DialogDriver.Call(typeof(Program), "ShowSelectionDialog"));
                    DialogDriver.Call(typeof(Program), "RunJobsWithProgressDialog");
                }

                // Three objects: report.txt, the folder docs and docs/a.txt, all uploaded without
                // failure.
                Assert.Contains("3 objects processed: 3 OK, 0 failed", completeText);
                Assert.Equal("report", File.ReadAllText(Path.Combine(standIn.Data, "DR", "inbox", "report.txt")));
                Assert.Equal("a", File.ReadAllText(Path.Combine(standIn.Data, "DR", "inbox", "docs", "a.txt")));
                // Single also checks that exactly one outbox mail names report.txt.
                string mail = Directory.GetFiles(Path.Combine(standIn.Data, ".outbox"), "*send*").Select(File.ReadAllText).Single(m => m.Contains("Document: DR/inbox/report.txt"));
                Assert.Contains("To: bob@example.com", mail);
                Assert.Contains("status=\"18\"", File.ReadAllText(Path.Combine(standIn.Data, ".meta.xml")));
                Assert.Contains("bob@example.com", Program._settings.RecentRecipients);
            }
        }

        [Fact]
        public void UnchangedDocumentsAreSentOnceToEachRecipient()
        {
            using (var standIn = StartWithServerAndRecent())
            {
                // Creates b.txt next to a.txt, so the folder holds two documents.
                standIn.LocalFile("docs/b.txt", "b");
                string docs = Path.GetDirectoryName(standIn.LocalFile("docs/a.txt", "a"));
                string single = standIn.LocalFile("single.txt", "single");
                // Uploads both jobs beforehand through the command line, so the dialog run later
                // meets documents already on the server and unchanged.
                Assert.Equal(0, standIn.Shell(standIn.Login + " /l " + docs + " /l " + single + " /t /DR").ExitCode);
                var recent = DataroomRootRecent(standIn);
                Program._jobs = new[] { new ProcessJob { LocalPath = docs }, new ProcessJob { LocalPath = single } };
                // Clears the cached server objects, so the run reads the state left by the upload
                // just made.
                GlobalStatics.DMOCache.Clear();

                using (new DialogDriver(form => form is CompleteDialog && Click(form, "btnOK")))
                {
                    DialogDriver.Call(typeof(Program), "ProcessJobsDMOCollection", null, recent, Path.Combine(standIn.Root, "report.xml"),
                        new[] { "bob@example.com", "carol@example.com" }, "Subject", "Message", BrainloopClientLibrary.BrainloopServices.SendLinkType.Externals, 7, false);
                    DialogDriver.Call(typeof(Program), "RunJobsWithProgressDialog");
                }

                // Each outbox mail is reduced to its Document and To lines and sorted, so the
                // comparison does not depend on the order of sending.
                var sent = Directory.GetFiles(Path.Combine(standIn.Data, ".outbox"), "*send*").Select(File.ReadAllLines)
                    .Select(m => m.Single(l => l.StartsWith("Document:")) + " " + m.Single(l => l.StartsWith("To:"))).OrderBy(s => s);
                // Three documents times two recipients gives six mails, one per pair, with no
                // repeats.
                Assert.Equal(
                    new[] { "DR/docs/a.txt", "DR/docs/b.txt", "DR/single.txt" }.SelectMany(d => new[] { "Document: " + d + " To: bob@example.com", "Document: " + d + " To: carol@example.com" }),
                    sent);
            }
        }

        [Fact]
        public void OkWhileTheLinkInformationLoadsWaitsForIt()
        {
            using (var standIn = StartWithServerAndRecent())
            {
                // With the dataroom root as the only recent target, no browse dialog is needed.
                Program._recents = new[] { DataroomRootRecent(standIn) };
                Program._jobs = new[] { new ProcessJob { LocalPath = standIn.LocalFile("now.txt", "now") } };
                Form selection = null;
                bool messageShown = false;

                using (new DialogDriver(form =>
                {
                    if (form is SelectionDialogUpload)
                    {
                        selection = form;
                        DialogDriver.Control<TextBox>(form, "txtMessage").Text = "Message";

                        // the recipient starts loading the link information, and OK comes at once
                        DialogDriver.Control<TextBox>(form, "txtRecipients").Text = "bob@example.com";
                        return Click(form, "btnOK");
                    }

                    // A message box would mean OK was refused while the link information loaded;
                    // the handler closes it and the selection dialog, so the test ends instead of
                    // hanging.
                    if (form.GetType().Name.Contains("MessageBox"))
                    {
                        messageShown = true;
                        form.BeginInvoke((Action)(() => form.DialogResult = DialogResult.OK));
                        selection.BeginInvoke((Action)selection.Close);
                        return true;
                    }

                    return false;
                }))
                {
                    // ShowSelectionDialog returns true only when OK went through; messageShown
                    // must stay false as well.
                    Assert.True((bool)DialogDriver.Call(typeof(Program), "ShowSelectionDialog"));
                }

                Assert.False(messageShown);
            }
        }

        [Fact]
        public void SimulateFromTheDialogShowsTheNumberOfErrors()
        {
            using (var standIn = StartWithServerAndRecent())
            {
                Program._recents = new[] { DataroomRootRecent(standIn) };
                // The # in this file name is expected to count as the single error of the
                // simulation.
                standIn.LocalFile("sim/bad#name.txt", "x");
                Program._jobs = new[] { new ProcessJob { LocalPath = Path.Combine(standIn.Local, "sim") } };
                string simulationText = null;
                bool simulated = false;

                using (new DialogDriver(form =>
                {
                    if (form is SelectionDialogUpload)
                    {
                        if (!simulated)
                        {
                            simulated = true;
                            // Clicks Simulate but returns false, so the selection dialog stays
                            // unanswered and comes back to be cancelled once the result is known.
                            return Click(form, "btnSimulate") && false;
                        }

                        // Cancel waits for the CompleteDialog to have delivered its text.
                        return simulationText != null && Click(form, "btnCancel");
                    }

                    if (form is CompleteDialog)
                    {
                        simulationText = ((CompleteDialog)form).lblSimulationComplete.Text;
                        form.Close();
                        return true;
                    }

                    return false;
                }))
                {
                    // Cancel makes ShowSelectionDialog return false.
                    Assert.False((bool)DialogDriver.Call(typeof(Program), "ShowSelectionDialog"));
                }

                Assert.Equal("Simulation complete: 1 errors.", simulationText);
                // A simulation uploads nothing, so the file is absent from the dataroom.
                Assert.False(File.Exists(Path.Combine(standIn.Data, "DR", "sim", "bad#name.txt")));
                Assert.Equal(standIn.Url + " / /DR", Program._recents.Single().System);
            }
        }

        [Fact]
        public void ASimulationThatEndsAtOnceClosesItsDialog()
        {
            StandIn.UseFreshSettings();
            Program._hasUi = true;
            Program._jobs = new ProcessJob[0];
            Program._report = new ReportWriter("example.com", "SIMULATE");

            // nothing answers the dialog: only the simulation's end closes it, long before the driver's deadline
            var watch = System.Diagnostics.Stopwatch.StartNew();
            using (new DialogDriver(form => false))
            {
                // InitSimulationWithUI is expected to return false for this run with no jobs.
                Assert.False((bool)DialogDriver.Call(typeof(ProgressUI), "InitSimulationWithUI"));
            }

            // A finish within a minute shows the simulation closed its own dialog, as the callback
            // never handles any form.
            Assert.True(watch.Elapsed < TimeSpan.FromMinutes(1));
        }

        [Fact]
        public void HelpShowsTheUsageInAWindow()
        {
            StandIn.UseFreshSettings();
            Program._hasUi = true;
            string shown = null;

            using (new DialogDriver(form =>
            {
                if (form is ShowCommandLineArguments)
                {
                    // The usage window is expected to hold exactly one text box with the usage
                    // text.
                    shown = form.Controls.OfType<TextBox>().Single().Text;
                    form.Close();
                    return true;
                }

                return false;
            }))
            {
                try
                {
                    ArgumentHandler.ProcessArguments(new[] { "/?" });
                }
                catch (Exception ex)
                {
                    // Passes any exception to Util.HandleException, so that code path runs as
                    // well.
                    Util.HandleException(ex);
                }
            }

            // The usage text must list the /traylaunch option.
            Assert.Contains("/traylaunch", shown);
        }

        [Fact]
        public void NoArgumentsShowTheUsageWindow()
        {
            string folder = Path.GetDirectoryName(typeof(Program).Assembly.Location);
            // Runs the built SendTo.exe under mono from its own folder with no arguments.
            using (var sendTo = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("mono", "SendTo.exe") { WorkingDirectory = folder, UseShellExecute = false }))
            {
                // the usage window waits for its OK; without it SendTo.exe ends at once
                bool ended = sendTo.WaitForExit(10000);
                if (!ended)
                {
                    // Kills the process still waiting on its usage window, so the test leaves
                    // nothing running.
                    sendTo.Kill();
                }

                // Still running after ten seconds means the usage window was open and waiting.
                Assert.False(ended);
            }
        }
    }
}
