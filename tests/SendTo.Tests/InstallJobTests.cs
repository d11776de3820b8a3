using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using SendTo.Code.Enums;
using SendTo.Code.Exceptions;
using Xunit;

namespace SendTo.Tests
{
    /// <summary>
    /// The installation (G7). Mono has no "Send To" or "Startup" folder (their paths are empty), so the shortcuts land in /.
    /// </summary>
    public class InstallJobTests
    {
        private const string SendToShortcut = "/Evdavex Secure Dataroom.lnk";
        private const string StartupShortcut = "/Evdavex Send-To.lnk";

        public InstallJobTests()
        {
            StandIn.UseFreshSettings();
            File.Delete(SendToShortcut);
            File.Delete(StartupShortcut);
        }

        [Fact]
        public void InstallAnsweredYesPutsTheSendToShortcutInPlace()
        {
            using (DialogDriver.AnswerMessageBoxes(DialogResult.Yes))
            {
                Installer.Install();
            }

            string[] shortcut = File.ReadAllLines(SendToShortcut);
            Assert.Contains("TargetPath=" + typeof(Program).Assembly.Location, shortcut);
            File.Delete(SendToShortcut);
        }

        [Fact]
        public void InstallAnsweredNoIsAbortedWithoutShortcut()
        {
            using (DialogDriver.AnswerMessageBoxes(DialogResult.No))
            {
                var aborted = Assert.Throws<HandledException>(() => ArgumentHandler.ProcessArguments(new[] { "/i" }));
                Assert.Equal(HandledExceptionType.InstallAborted, aborted.HandledExceptionType);
            }

            Assert.False(File.Exists(SendToShortcut));
        }

        [Fact]
        public void InstallUtilStartsTheTrayWhichMakesTheStartupShortcut()
        {
            string folder = Path.GetDirectoryName(typeof(Program).Assembly.Location);
            var info = new System.Diagnostics.ProcessStartInfo("mono", "/usr/lib/mono/4.5/installutil.exe SendTo.exe") { WorkingDirectory = folder, UseShellExecute = false };
            using (var installUtil = System.Diagnostics.Process.Start(info))
            {
                installUtil.WaitForExit();
                Assert.Equal(0, installUtil.ExitCode);
            }

            for (int i = 0; i < 300 && !File.Exists(StartupShortcut); i++)
            {
                Thread.Sleep(100);
            }

            foreach (string process in Directory.GetDirectories("/proc").Where(p => File.Exists(Path.Combine(p, "cmdline"))))
            {
                string commandLine = File.ReadAllText(Path.Combine(process, "cmdline"));
                if (commandLine.Contains("SendTo.exe") && commandLine.Contains("/tray"))
                {
                    System.Diagnostics.Process.GetProcessById(int.Parse(Path.GetFileName(process))).Kill();
                }
            }

            Assert.Contains("Arguments=/tray", File.ReadAllLines(StartupShortcut));
            File.Delete(StartupShortcut);
        }
    }
}
