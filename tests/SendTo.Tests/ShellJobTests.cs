using System.IO;
using System.Linq;
using System.Xml;
using Xunit;

namespace SendTo.Tests
{
    /// <summary>
    /// The jobs of SendToShell.exe (C1-C7), each run as a user runs it, against the stand-in server.
    /// </summary>
    public class ShellJobTests
    {
        private static XmlElement[] ReportEntries(string reportPath)
        {
            var report = new XmlDocument();
            report.Load(reportPath);
            return report.SelectNodes("/root/Entry").Cast<XmlElement>().ToArray();
        }

        private static string StatusOf(XmlElement[] entries, string sourceEnd)
        {
            return entries.Single(e => e.GetAttribute("source").EndsWith(sourceEnd)).GetAttribute("status");
        }

        [Fact]
        public void NoArgumentsPrintsVersionAndUsage()
        {
            using (var standIn = new StandIn())
            {
                var run = standIn.Shell(string.Empty);
                Assert.Equal(0, run.ExitCode);
                Assert.Contains("Evdavex Send To", run.Output);
                Assert.Contains("/simulate", run.Output);
            }
        }

        [Fact]
        public void HelpPrintsUsage()
        {
            using (var standIn = new StandIn())
            {
                var run = standIn.Shell("/?");
                Assert.Equal(0, run.ExitCode);
                Assert.Contains("/ignoreroot", run.Output);
            }
        }

        [Fact]
        public void UploadCreatesThenVersionsChangedFilesAndLeavesUnchangedOnes()
        {
            using (var standIn = new StandIn())
            {
                string file = standIn.LocalFile("a.txt", "alpha");
                standIn.LocalFile("folder/b.txt", "beta");
                standIn.LocalFile("folder/sub/c.txt", "gamma");
                string report = Path.Combine(standIn.Root, "report.xml");
                string arguments = standIn.Login + " /l " + file + " /l " + Path.Combine(standIn.Local, "folder") + " /t /DR /r " + report;

                var first = standIn.Shell(arguments);
                Assert.Equal(0, first.ExitCode);
                Assert.Contains("5 objects processed: 5 OK, 0 failed", first.Output);
                Assert.Equal("gamma", File.ReadAllText(Path.Combine(standIn.Data, "DR", "folder", "sub", "c.txt")));
                Assert.All(ReportEntries(report), e => Assert.Equal("Created", e.GetAttribute("status")));

                File.WriteAllText(Path.Combine(standIn.Local, "folder", "b.txt"), "beta, changed");
                File.SetLastWriteTimeUtc(Path.Combine(standIn.Local, "folder", "b.txt"), System.DateTime.UtcNow.AddMinutes(1));
                var second = standIn.Shell(arguments);
                Assert.Equal(0, second.ExitCode);
                var entries = ReportEntries(report);
                Assert.Equal("Updated", StatusOf(entries, "b.txt"));
                Assert.Equal("Not changed", StatusOf(entries, "a.txt"));
                Assert.Equal("Not changed", StatusOf(entries, "c.txt"));
                Assert.Equal("beta, changed", File.ReadAllText(Path.Combine(standIn.Data, "DR", "folder", "b.txt")));
                Assert.Equal("beta", File.ReadAllText(Directory.GetFiles(Path.Combine(standIn.Data, ".versions")).Single()));
            }
        }

        [Fact]
        public void UploadsThatFinishTogetherAreEachCountedAndReported()
        {
            using (var standIn = new StandIn())
            {
                foreach (string name in new[] { "a", "b", "c", "d", "e", "f", "g", "h", "i" })
                    standIn.LocalFile("six/" + name + ".txt", name);
                string report = Path.Combine(standIn.Root, "report.xml");

                var run = standIn.Shell(standIn.Login + " /l " + Path.Combine(standIn.Local, "six") + " /t /DR /r " + report);
                Assert.Contains("10 objects processed: 10 OK, 0 failed", run.Output);
                Assert.Equal(10, ReportEntries(report).Length);
            }
        }

        [Fact]
        public void ReportWithoutXmlEndingIsTransformedToATable()
        {
            using (var standIn = new StandIn())
            {
                string report = Path.Combine(standIn.Root, "report.xls");
                var run = standIn.Shell(standIn.Login + " /l " + standIn.LocalFile("a.txt", "alpha") + " /t /DR /r " + report);
                Assert.Equal(0, run.ExitCode);
                string table = File.ReadAllText(report);
                Assert.Contains("<table", table);
                Assert.Contains("Fingerprint", table);
                Assert.Contains("a.txt", table);
            }
        }

        [Fact]
        public void DownloadWritesTheTreeAndLeavesUnchangedFiles()
        {
            using (var standIn = new StandIn())
            {
                Directory.CreateDirectory(Path.Combine(standIn.Data, "DR", "docs", "deep"));
                var content = Enumerable.Range(0, 5000000).Select(i => (byte)(i * 7)).ToArray();
                File.WriteAllBytes(Path.Combine(standIn.Data, "DR", "docs", "deep", "big.bin"), content);
                File.WriteAllText(Path.Combine(standIn.Data, "DR", "docs", "small.txt"), "small");
                string target = Path.Combine(standIn.Local, "down");
                Directory.CreateDirectory(target);
                string report = Path.Combine(standIn.Root, "report.xml");

                var first = standIn.Shell(standIn.Login + " /l " + target + " /t /DR/docs /m down /r " + report);
                Assert.Equal(0, first.ExitCode);
                Assert.Equal(content, File.ReadAllBytes(Path.Combine(target, "docs", "deep", "big.bin")));
                Assert.Equal("small", File.ReadAllText(Path.Combine(target, "docs", "small.txt")));

                var second = standIn.Shell(standIn.Login + " /l " + target + " /t /DR/docs /get /r " + report);
                Assert.Equal(0, second.ExitCode);
                Assert.All(ReportEntries(report), e => Assert.Equal("Not changed", e.GetAttribute("status")));
            }
        }

        [Fact]
        public void SimulateTransfersNothingAndCountsEachProblem()
        {
            using (var standIn = new StandIn())
            {
                standIn.LocalFile("sim/bad#name.txt", "x");
                standIn.LocalFile("sim/good.txt", "y");
                string report = Path.Combine(standIn.Root, "report.xml");

                var run = standIn.Shell(standIn.Login + " /l " + Path.Combine(standIn.Local, "sim") + " /t /Locked /simulate /r " + report);
                Assert.Equal(0, run.ExitCode);
                Assert.Contains("2 errors", run.Output);
                Assert.Empty(Directory.GetFileSystemEntries(Path.Combine(standIn.Data, "Locked")));
                var errors = ReportEntries(report).Select(e => e.GetAttribute("error")).ToArray();
                Assert.Contains("You may not create objects in this folder.", errors);
                Assert.Contains("The name is not valid on the server.", errors);

                var missing = standIn.Shell(standIn.Login + " /l " + Path.Combine(standIn.Local, "sim") + " /o 999 /simulate /r " + report);
                Assert.Contains("The destination could not be found.", ReportEntries(report).Select(e => e.GetAttribute("error")));
            }
        }

        [Fact]
        public void IgnoreRootAndMoveUploadTheChildrenAndDeleteTheSources()
        {
            using (var standIn = new StandIn())
            {
                standIn.LocalFile("root/one.txt", "1");
                standIn.LocalFile("root/inner/two.txt", "2");
                Directory.CreateDirectory(Path.Combine(standIn.Data, "DR", "target"));
                string arguments = standIn.Login + " /l " + Path.Combine(standIn.Local, "root") + " /t /DR/target /ignoreroot";
                Assert.Equal(0, standIn.Shell(arguments).ExitCode);

                // the second run finds the folders the first one created
                var run = standIn.Shell(arguments + " /move");
                Assert.Equal(0, run.ExitCode);
                Assert.Contains("3 objects processed: 3 OK, 0 failed", run.Output);
                Assert.Equal("2", File.ReadAllText(Path.Combine(standIn.Data, "DR", "target", "inner", "two.txt")));
                Assert.True(File.Exists(Path.Combine(standIn.Data, "DR", "target", "one.txt")));
                Assert.Empty(Directory.GetFileSystemEntries(Path.Combine(standIn.Local, "root")));
            }
        }

        [Fact]
        public void JobFileExclusionPatternsFilterDocuments()
        {
            using (var standIn = new StandIn())
            {
                standIn.LocalFile("mixed/keep.txt", "keep");
                standIn.LocalFile("mixed/skip.bin", "skip");
                string job = Path.Combine(standIn.Root, "job.xml");
                File.WriteAllText(job, "<evdavex><option><Server>" + standIn.Url + "</Server><Username>alice</Username><Password>secret</Password>" +
                    "<LocalPath>" + Path.Combine(standIn.Local, "mixed") + "</LocalPath><ExclusionFilter>\\.bin$</ExclusionFilter><TargetPath>/DR</TargetPath></option></evdavex>");

                var run = standIn.Shell("/traylaunch " + job);
                Assert.Equal(0, run.ExitCode);
                Assert.True(File.Exists(Path.Combine(standIn.Data, "DR", "mixed", "keep.txt")));
                Assert.False(File.Exists(Path.Combine(standIn.Data, "DR", "mixed", "skip.bin")));
                Assert.DoesNotContain("<Password>", File.ReadAllText(job));
            }
        }

        [Fact]
        public void CertificateLoginUsesTheCertificateFromTheUsersStore()
        {
            using (var standIn = new StandIn(StandIn.ServerXml.Replace("signature=", "certserial=\"0A0B0B0A\" signature=")))
            {
                // a fixed key: mono's store loses the private key of some keys, such as those whose private exponent is a byte short
                string key = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "alice.key.pem");
                standIn.Run("openssl", "req -x509 -key \"" + key + "\" -out cert.pem -days 2 -set_serial 0x0A0B0B0A -subj \"/CN=Alice Test\"");
                standIn.Run("openssl", "pkcs12 -export -in cert.pem -inkey \"" + key + "\" -out alice.pfx -passout pass:pw -certpbe PBE-SHA1-3DES -keypbe PBE-SHA1-3DES -macalg sha1");
                standIn.Run("certmgr", "-add -c -p pw My alice.pfx");

                var run = standIn.Shell("/s " + standIn.Url + " /certissuer Alice /certname Alice /l " + standIn.LocalFile("a.txt", "a") + " /t /DR");
                Assert.Equal(0, run.ExitCode);
                Assert.True(File.Exists(Path.Combine(standIn.Data, "DR", "a.txt")));
            }
        }

        [Theory]
        [InlineData("/bogus", 2, "Unknown switch")]
        [InlineData("/l", 2, "Missing value")]
        [InlineData("/l /no/such/path", 2, "cannot be found")]
        [InlineData("/l {local}", 3, "No server")]
        [InlineData("/s {url} /u alice /p wrong /l {local} /t /DR", 7, "Could not connect")]
        [InlineData("/s {url} /u alice /p secret /l {local} /dn DR /o 999", 5, "destination could not be found")]
        [InlineData("/s {url} /u alice /p secret /l {local} /dn Nowhere /o 999", 4, "dataroom could not be found")]
        [InlineData("/s {url} /u alice /p secret /l {local} /t /Locked", 6, "1 failed")]
        [InlineData("/s {url} /winlogin /l {local} /t /DR", 7, "Could not connect")]
        public void MistakesAreRefusedWithMessageAndExitCode(string arguments, int exitCode, string message)
        {
            using (var standIn = new StandIn())
            {
                var run = standIn.Shell(arguments.Replace("{url}", standIn.Url).Replace("{local}", standIn.LocalFile("a.txt", "a")));
                Assert.Equal(exitCode, run.ExitCode);
                Assert.Contains(message, run.Output + run.Error);
            }
        }
    }
}
