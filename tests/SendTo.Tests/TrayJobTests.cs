using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using SendTo.Code.Enums;
using Xunit;

namespace SendTo.Tests
{
    /// <summary>
    /// The tray application (G4, G5): the drop boxes, the upload a drop starts, Add New Folder, and the sync.
    /// </summary>
    public class TrayJobTests
    {
        private static Dataroom StartWithServer(StandIn standIn)
        {
            standIn.ConfigureAsOnlyServer();
            Program._server = Program._servers[0];
            Program._server.GetDatarooms(false);
            return Program._server.GetDataroom("DR");
        }

        private static Recent RecentOf(StandIn standIn, string path)
        {
            DMO folder = Program._server.GetDMO(path);
            return new Recent(standIn.Url + " / " + path, folder.ID, folder.DataroomID, true);
        }

        [Fact]
        public void TrayShowsADropBoxPerRecentAndAddsANewFolder()
        {
            using (var standIn = new StandIn())
            {
                Directory.CreateDirectory(Path.Combine(standIn.Data, "DR", "one"));
                Directory.CreateDirectory(Path.Combine(standIn.Data, "DR", "two"));
                StartWithServer(standIn);
                Program._recents = new[] { RecentOf(standIn, "/DR/one") };
                Program._settings.UpdateRecentXML();

                using (var tray = new TrayController())
                {
                    tray.Show();
                    var boxes = DialogDriver.Control<Panel>(tray, "pnlDropBoxes");
                    Assert.Equal(new[] { "one" }, boxes.Controls.OfType<UcRecentDrop>().Select(b => b.Controls[0].Text));

                    using (new DialogDriver(form =>
                    {
                        if (!(form is BrowseDialog))
                        {
                            return false;
                        }

                        return DialogDriver.ChooseFolder(form, "DR", "two");
                    }))
                    {
                        DialogDriver.Control<ToolStripMenuItem>(tray, "addNewFolder").PerformClick();
                    }

                    Assert.Equal(new[] { "one", "two" }, boxes.Controls.OfType<UcRecentDrop>().Select(b => b.Controls[0].Text).OrderBy(t => t));
                }
            }
        }

        [Fact]
        public void SyncNowInTheTrayRunsTheSyncOfTheSettings()
        {
            using (var standIn = new StandIn())
            {
                Directory.CreateDirectory(Path.Combine(standIn.Data, "DR", "shared"));
                File.WriteAllText(Path.Combine(standIn.Data, "DR", "shared", "remote.txt"), "remote");
                StartWithServer(standIn);
                string local = Path.GetDirectoryName(standIn.LocalFile("sync/local.txt", "local"));
                Program._settings.AddSyncSettings(new SyncSettings(RecentOf(standIn, "/DR/shared"), local, SyncMethod.TwoWaySync, 5));
                Program._settings.EnableSync = true;

                using (var tray = new TrayController())
                {
                    tray.Show();
                    Assert.Equal(5 * 60 * 1000, DialogDriver.Control<System.Windows.Forms.Timer>(tray, "syncTimer").Interval);
                    DialogDriver.Control<ToolStripMenuItem>(tray, "syncNowToolStripMenuItem").PerformClick();
                    Sync.SyncTask.Wait();
                    Application.DoEvents();
                }

                Assert.Equal(new[] { "local.txt", "remote.txt" }, Directory.GetFiles(local).Select(Path.GetFileName).OrderBy(n => n));
                Assert.True(File.Exists(Path.Combine(standIn.Data, "DR", "shared", "local.txt")));
            }
        }

        [Fact]
        public void ExitSendToTrayKeepsTheSettings()
        {
            using (var standIn = new StandIn())
            {
                StartWithServer(standIn);
                var tray = new TrayController();
                tray.Show();
                using (DialogDriver.AnswerMessageBoxes(DialogResult.Yes))
                {
                    DialogDriver.Control<ToolStripMenuItem>(tray, "exitSendToTrayApplicationToolStripMenuItem").PerformClick();
                }

                Assert.True(tray.IsDisposed);
                Assert.Contains(standIn.Url, File.ReadAllText(Path.Combine(Environment.GetEnvironmentVariable("HOME"), ".config", "Evdavex", "sendto.xml")));
            }
        }

        [Fact]
        public void DroppedFilesAreUploadedByTheLaunchedProcess()
        {
            using (var standIn = new StandIn())
            {
                Directory.CreateDirectory(Path.Combine(standIn.Data, "DR", "drop"));
                StartWithServer(standIn);
                string file = standIn.LocalFile("dropped.txt", "dropped");

                TrayControllerLauncher.Launch(new[] { file }, RecentOf(standIn, "/DR/drop"));

                string uploaded = Path.Combine(standIn.Data, "DR", "drop", "dropped.txt");
                for (int i = 0; i < 300 && !File.Exists(uploaded); i++)
                {
                    Thread.Sleep(100);
                }

                Assert.Equal("dropped", File.ReadAllText(uploaded));

                // the launched process closes its complete dialog by itself; wait for it, as it writes the settings
                for (int i = 0; i < 300 && Directory.GetDirectories("/proc").Any(p => Launched(p)); i++)
                {
                    Thread.Sleep(100);
                }
            }
        }

        private static bool Launched(string process)
        {
            try
            {
                return File.ReadAllText(Path.Combine(process, "cmdline")).Contains("/traylaunch");
            }
            catch (IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }

        [Theory]
        [InlineData(SyncMethod.OneWaySyncToDataroom, new[] { "local.txt" }, new[] { "local.txt", "remote.txt" })]
        [InlineData(SyncMethod.OneWaySyncToLocal, new[] { "local.txt", "remote.txt" }, new[] { "remote.txt" })]
        [InlineData(SyncMethod.TwoWaySync, new[] { "local.txt", "remote.txt" }, new[] { "local.txt", "remote.txt" })]
        public void SyncBringsTheFoldersTogetherAsItsMethodSays(SyncMethod method, string[] localAfter, string[] remoteAfter)
        {
            using (var standIn = new StandIn())
            {
                Directory.CreateDirectory(Path.Combine(standIn.Data, "DR", "shared"));
                File.WriteAllText(Path.Combine(standIn.Data, "DR", "shared", "remote.txt"), "remote");
                StartWithServer(standIn);
                string local = Path.GetDirectoryName(standIn.LocalFile("sync/local.txt", "local"));
                Program._settings.AddSyncSettings(new SyncSettings(RecentOf(standIn, "/DR/shared"), local, method, 1));
                bool completed = false;
                Sync.SyncCompleted += () => completed = true;

                Sync.StartSync();
                Sync.SyncTask.Wait();

                Assert.True(completed);
                Assert.False(Sync.UnableToSync);
                Assert.Equal(localAfter, Directory.GetFiles(local).Select(Path.GetFileName).OrderBy(n => n));
                Assert.Equal(remoteAfter, Directory.GetFiles(Path.Combine(standIn.Data, "DR", "shared")).Select(Path.GetFileName).OrderBy(n => n));
            }
        }
    }
}
