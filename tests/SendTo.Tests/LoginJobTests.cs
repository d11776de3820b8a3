using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Brainloop.Client.Tools.Helpers;
using SendTo.Code.Enums;
using SendTo.Code.Forms;
using Xunit;

namespace SendTo.Tests
{
    /// <summary>
    /// Servers and login in SendTo.exe (G3): the server dialog, the PIN a dataroom asks for, the SAML sign-in, and the
    /// servers as sendto.xml keeps them.
    /// </summary>
    public class LoginJobTests
    {
        public LoginJobTests()
        {
            StandIn.UseFreshSettings();
            Program._hasUi = true;
            Program._servers = new Server[0];
        }

        /// <summary>
        /// Runs the work on another thread while this one answers the dialogs.
        /// </summary>
        private static void RunWhileAnswering(Action work, Func<Form, bool> answer)
        {
            Exception failure = null;
            var worker = new Thread(() =>
            {
                try
                {
                    work();
                }
                catch (Exception ex)
                {
                    failure = ex;
                }
            });
            using (new DialogDriver(answer))
            {
                worker.Start();
                while (worker.IsAlive)
                {
                    Application.DoEvents();
                    Thread.Sleep(20);
                }
            }

            if (failure != null)
            {
                throw failure;
            }
        }

        private static void Later(Form form, Action action)
        {
            form.BeginInvoke(action);
        }

        [Theory]
        [InlineData("3.0.0")]
        [InlineData("2.10.15")]
        public void ServerDialogLogsInAndStoresTheServer(string apiVersion)
        {
            using (var standIn = new StandIn(StandIn.ServerXml.Replace("<server>", "<server apiversion=\"" + apiVersion + "\">")))
            {
                using (var dialog = new ServerDialog())
                using (new DialogDriver(form =>
                {
                    if (form == dialog)
                    {
                        dialog.txtSystemURL.Text = standIn.Url;
                        dialog.txtUsername.Text = "alice";
                        dialog.txtPassword.Text = "secret";
                        dialog.cbRememberPassword.Checked = true;
                        Later(form, DialogDriver.Control<Button>(form, "btnOK").PerformClick);
                        return true;
                    }

                    if (form.GetType().Name.Contains("MessageBox"))
                    {
                        // a refusal: the dialog is closed without a server
                        Later(form, () => form.DialogResult = DialogResult.OK);
                        Later(dialog, dialog.Close);
                        return true;
                    }

                    return false;
                }))
                {
                    Assert.Equal(DialogResult.OK, dialog.ShowDialog());
                }

                Server stored = new Settings().GetServers().Single();
                Assert.Equal(standIn.Url, stored.URLWithoutProtocol);
                Assert.Equal("alice", stored.UserLogin);
                Assert.Equal("secret", SecurityUtil.GetStringFromSecure(stored.Password));
                Assert.Equal(apiVersion, Program._servers.Single().APIVersion);
            }
        }

        [Theory]
        [InlineData("", "alice", "secret", "You must give the server address.")]
        [InlineData("{url}", "", "secret", "You must give a login.")]
        [InlineData("{url}", "alice", "", "You must give a password.")]
        public void ServerDialogRefusesMissingInputAndStoresNothing(string url, string user, string password, string message)
        {
            using (var standIn = new StandIn())
            {
                string shown = null;
                using (var dialog = new ServerDialog())
                using (new DialogDriver(form =>
                {
                    if (form == dialog && shown == null)
                    {
                        dialog.txtSystemURL.Text = url.Replace("{url}", standIn.Url);
                        dialog.txtUsername.Text = user;
                        dialog.txtPassword.Text = password;
                        Later(form, DialogDriver.Control<Button>(form, "btnOK").PerformClick);
                        shown = string.Empty;
                        return false;
                    }

                    if (form.GetType().Name.Contains("MessageBox") && shown == string.Empty)
                    {
                        shown = string.Join(" ", form.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                            .Where(f => f.FieldType == typeof(string)).Select(f => f.GetValue(form)));
                        Later(form, () => form.DialogResult = DialogResult.OK);
                        Later(dialog, dialog.Close);
                        return true;
                    }

                    return false;
                }))
                {
                    dialog.ShowDialog();
                }

                Assert.Contains(message, shown);
                Assert.Empty(new Settings().GetServers());
            }
        }

        [Fact]
        public void DataroomWithPinAsksForItAndRefusesAWrongOne()
        {
            using (var standIn = new StandIn(StandIn.ServerXml.Replace("<dataroom name=\"DR\"", "<dataroom name=\"DR\" pin=\"true\"")))
            {
                File.WriteAllText(Path.Combine(standIn.Data, "DR", "secret.txt"), "pin protected");
                var server = new Server(standIn.Url, "alice", SecurityUtil.GetSecureString("secret"), false);
                Program._server = server;
                string receiver = null;
                DMO[] children = null;

                Func<string, Func<Form, bool>> answerWith = pin => form =>
                {
                    var dialog = form as SMSLoginDialog;
                    if (dialog == null)
                    {
                        return false;
                    }

                    receiver = dialog.LabMessages.Text;
                    string sent = Directory.GetFiles(Path.Combine(standIn.Data, ".outbox"), "*pin*").OrderBy(f => f).Select(File.ReadAllText).Last();
                    dialog.TxtSMSPIN.Text = pin ?? Regex.Match(sent, @"PIN: (\d+)").Groups[1].Value;
                    Later(form, () => { dialog.DialogResult = DialogResult.OK; });
                    return true;
                };

                RunWhileAnswering(
                    () =>
                    {
                        server.GetDatarooms(false);
                        children = DMO.GetDataroomRootFolder(server.GetDataroom("DR")).GetChildren();
                    },
                    answerWith(null));
                Assert.Contains("Email: alice@example.com", receiver);
                Assert.Equal("secret.txt", children.Single().Name);

                var otherSession = new Server(standIn.Url, "alice", SecurityUtil.GetSecureString("secret"), false);
                Program._server = otherSession;
                Assert.Throws<System.ServiceModel.FaultException<BrainloopClientLibrary.BrainloopServices.BrainloopFault>>(() => RunWhileAnswering(
                    () =>
                    {
                        otherSession.GetDatarooms(false);
                        DMO.GetDataroomRootFolder(otherSession.GetDataroom("DR")).GetChildren();
                    },
                    answerWith("000000")));
            }
        }

        [Fact]
        public void SamlServerSignsInOnceAndKeepsTheToken()
        {
            using (var standIn = new StandIn())
            {
                int signIns = 0;
                Func<Form, bool> signIn = form =>
                {
                    if (!(form is LoginForm))
                    {
                        return false;
                    }

                    signIns++;
                    Later(form, () =>
                    {
                        DialogDriver.Control<TextBox>(form, "_txtPassword").Text = "secret";
                        form.AcceptButton.PerformClick();
                    });
                    return true;
                };

                var server = new Server(standIn.Url, "alice", false);
                LoginFailureReasons first = LoginFailureReasons.Unknown, second = LoginFailureReasons.Unknown;
                RunWhileAnswering(() => first = server.Login(), signIn);
                RunWhileAnswering(() => second = new Server(standIn.Url, "alice", false).Login(), signIn);

                Assert.Equal(LoginFailureReasons.None, first);
                Assert.Equal(LoginFailureReasons.None, second);
                Assert.Equal(1, signIns);
            }
        }

        [Fact]
        public void ServersKeepTheirLoginThroughTheSettingsFile()
        {
            Program._servers = new[]
            {
                new Server("remembered.example", "alice", SecurityUtil.GetSecureString("pw"), false),
                new Server("asking.example", "bob", SecurityUtil.GetSecureString("pw"), true) { RememberPassword = false },
                new Server("saml.example", "carol", false),
                new Server("windows.example", false)
            };
            Program._settings.UpdateServerXML();

            Server[] servers = new Settings().GetServers().ToArray();

            Assert.Equal(new[] { "remembered.example", "asking.example", "saml.example", "windows.example" }, servers.Select(s => s.URLWithoutProtocol));
            Assert.Equal("pw", SecurityUtil.GetStringFromSecure(servers[0].Password));
            Assert.True(servers[0].RememberPassword);
            Assert.Null(servers[1].Password);
            Assert.False(servers[1].RememberPassword);
            Assert.Equal(LoginMethods.SAML, servers[2].LoginMethod);
            Assert.Equal("carol", servers[2].SamlUsername);
            Assert.Equal(LoginFailureReasons.WindowsLoginFailed, servers[3].Login());
        }
    }
}
