using System;
using System.IO;
using System.Linq;
using Brainloop.Client.Tools.Helpers;
using SendTo.Code.Enums;
using Xunit;

namespace SendTo.Tests
{
    /// <summary>
    /// The rules the jobs rest on, run inside the test process with the settings of a home of the tests' own.
    /// </summary>
    public class RuleTests
    {
        public RuleTests()
        {
            StandIn.UseFreshSettings();
            Program._server = null;
            Program._transferMode = TransferMode.Upload;
        }

        [Fact]
        public void ArgumentsBecomeServerJobsAndOptions()
        {
            string file = Path.GetTempFileName();
            string folder = Path.GetDirectoryName(file);

            ArgumentHandler.ProcessArguments(new[] { "/s", "https://Example.com", "/u", "Bob", "/p", "pw", "/l", file, "/l", folder, "/o", "12", "/d", "3", "/m", "down", "/ignoreroot", "/move", "/simulate" });

            Assert.Equal("example.com", Program._server.URLWithoutProtocol);
            Assert.Equal("bob", Program._server.UserLogin);
            Assert.Equal(LoginMethods.UsernamePassword, Program._server.LoginMethod);
            Assert.Equal(new[] { file, folder }, Program._jobs.Select(j => j.LocalPath));
            Assert.All(Program._jobs, j => Assert.Equal(12, j.ServerDmoid));
            Assert.All(Program._jobs, j => Assert.Equal(3, j.DataroomID));
            Assert.Equal(TransferMode.Download, Program._transferMode);
            Assert.True(Program._settings.IgnoreRoot && Program._settings.Move && Program._settings.Simulate);
            File.Delete(file);
        }

        [Fact]
        public void SwitchInPlaceOfAValueIsAMissingValue()
        {
            Assert.Throws<Code.Exceptions.ArgumentException>(() => ArgumentHandler.ProcessArguments(new[] { "/s", "/u", "bob" }));
        }

        [Theory]
        [InlineData("report.pdf", true)]
        [InlineData("a#b.txt", false)]
        [InlineData("..", false)]
        [InlineData(".hidden", false)]
        [InlineData("name.", false)]
        [InlineData("trailing ", false)]
        [InlineData("", false)]
        public void FileNamesFollowTheServerRules(string name, bool valid)
        {
            Assert.Equal(valid, Util.IsValidFileName(name));
        }

        [Theory]
        [InlineData("bob@example.com; Carol <carol@example.org>", true)]
        [InlineData("bob@example", false)]
        [InlineData("bob@example.com, not an address", false)]
        [InlineData("Bob Smith bob@example.com", false)]
        [InlineData(";", false)]
        public void RecipientListsAreCheckedAddressByAddress(string recipients, bool valid)
        {
            string[] parsed;
            Assert.Equal(valid, Util.AreEmailAddressesValid(out parsed, recipients));
        }

        [Fact]
        public void TheSameDataHasTheSameCrcEachTime()
        {
            var crc = new CRC32();
            byte[] data = System.Text.Encoding.ASCII.GetBytes("123456789");
            byte[] first = crc.ComputeHash(data);

            Assert.Equal(first, crc.ComputeHash(data));
            Assert.Equal(first, crc.ComputeHash(new MemoryStream(data)));
        }

        [Fact]
        public void SettingsBrieflyLockedByAnotherInstanceAreReadOnTheRetry()
        {
            using (var locked = new FileStream(Program._settings.SettingsFilepath, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
            {
                System.Threading.Tasks.Task.Delay(300).ContinueWith(t => locked.Dispose());
                Assert.Equal(Program._settings.ReportPath, new Settings().ReportPath);
            }
        }

        [Fact]
        public void ServerFoldersListAllTheirChildrenAfterAFoldersOnlyListing()
        {
            using (var standIn = new StandIn())
            {
                Directory.CreateDirectory(Path.Combine(standIn.Data, "DR", "sub"));
                File.WriteAllText(Path.Combine(standIn.Data, "DR", "doc.txt"), "doc");
                var server = new Server(standIn.Url, "alice", SecurityUtil.GetSecureString("secret"), false);
                Assert.Equal(LoginFailureReasons.None, server.Login());
                Program._server = server;
                server.GetDatarooms(false);
                DMO root = DMO.GetDataroomRootFolder(server.GetDataroom("DR"));

                Assert.Equal(new[] { "sub" }, root.GetChildren(true).Select(c => c.Name));
                Assert.Equal(new[] { "doc.txt", "sub" }, root.GetChildren().Select(c => c.Name).OrderBy(n => n));

                // the dataroom root has no name, and is no duplicate of every other object
                DMO fakeRoot = DMO.CreateFakeServerRoot(root);
                fakeRoot.AddChild(root.GetChildren()[0]);
                Assert.Equal(2, fakeRoot.GetChildren().Length);
            }
        }

        [Fact]
        public void LongFileNamesAreInvalid()
        {
            Assert.False(Util.IsValidFileName(new string('a', 256)));
        }

        [Fact]
        public void ChangesAreFoundByTimeAndAtEqualTimesByFingerprint()
        {
            using (var standIn = new StandIn())
            {
                File.WriteAllText(Path.Combine(standIn.Data, "DR", "doc.txt"), "server");
                var server = new Server(standIn.Url, "alice", SecurityUtil.GetSecureString("secret"), false);
                Assert.Equal(LoginFailureReasons.None, server.Login());
                Program._server = server;
                DMO serverDoc = server.GetDMO("/DR/doc.txt");

                string local = standIn.LocalFile("doc.txt", "server");
                File.SetLastWriteTimeUtc(local, serverDoc.ModifiedUTC.AddMinutes(-1));
                Assert.False(DMO.HasChanged(server, new DMO(local), serverDoc));
                Assert.True(DMO.HasChanged(server, serverDoc, new DMO(local)));

                File.SetLastWriteTimeUtc(local, serverDoc.ModifiedUTC);
                Assert.False(DMO.HasChanged(server, serverDoc, new DMO(local)));
                File.WriteAllText(local, "local!");
                File.SetLastWriteTimeUtc(local, serverDoc.ModifiedUTC);
                Assert.True(DMO.HasChanged(server, serverDoc, new DMO(local)));
            }
        }
    }
}
