/*
 * Shows the proxy values of the shared Program._settings and writes them back only when OK is
 * pressed; Cancel leaves the settings as they were. While Automatic is checked, the host, port and
 * credential boxes are disabled, both at load and on every change. The password moves between the
 * secure string in the settings and a plain text box through SecurityUtil.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Brainloop.Client.Tools.Helpers;
using SendTo.Translations;

namespace SendTo
{
    /// <summary>
    /// Edits the proxy of the connection: automatic, or host, port and credentials.
    /// </summary>
    public class ProxyDialog : Form
    {
        private readonly CheckBox _cbAutomatic;
        private readonly TextBox _txtHost;
        private readonly TextBox _txtPort;
        private readonly TextBox _txtUsername;
        private readonly TextBox _txtPassword;

        public ProxyDialog()
        {
            _cbAutomatic = new CheckBox { Text = TranslationService.Instance.Translate("Automatic"), Checked = Program._settings.AutomaticProxy, Location = new Point(120, 12), Size = new Size(220, 20) };
            _txtHost = new TextBox { Text = Program._settings.ProxyHost, Location = new Point(120, 40), Size = new Size(220, 20) };
            _txtPort = new TextBox { Text = Program._settings.ProxyPort.ToString(), Location = new Point(120, 68), Size = new Size(80, 20) };
            _txtUsername = new TextBox { Text = Program._settings.ProxyUsername, Location = new Point(120, 96), Size = new Size(220, 20) };
            // The stored secure password is turned back into plain text so it can be shown and
            // edited.
            _txtPassword = new TextBox { Text = SecurityUtil.GetStringFromSecure(Program._settings.ProxyPassword), UseSystemPasswordChar = true, Location = new Point(120, 124), Size = new Size(220, 20) };
            var btnOK = new Button { Text = TranslationService.Instance.Translate("OK"), Location = new Point(184, 158) };
            var btnCancel = new Button { Text = TranslationService.Instance.Translate("Cancel"), DialogResult = DialogResult.Cancel, Location = new Point(265, 158) };
            btnOK.Click += btnOK_Click;
            // This only toggles Enabled. Values in the disabled boxes are kept and are still saved
            // on OK.
            _cbAutomatic.CheckedChanged += (sender, e) => _txtHost.Enabled = _txtPort.Enabled = _txtUsername.Enabled = _txtPassword.Enabled = !_cbAutomatic.Checked;
            Controls.AddRange(new Control[]
            {
                new Label { Text = TranslationService.Instance.Translate("Proxy"), Location = new Point(12, 43), AutoSize = true },
                new Label { Text = TranslationService.Instance.Translate("Port"), Location = new Point(12, 71), AutoSize = true },
                new Label { Text = TranslationService.Instance.Translate("Login"), Location = new Point(12, 99), AutoSize = true },
                new Label { Text = TranslationService.Instance.Translate("Password"), Location = new Point(12, 127), AutoSize = true },
                _cbAutomatic, _txtHost, _txtPort, _txtUsername, _txtPassword, btnOK, btnCancel
            });
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            ClientSize = new Size(354, 192);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            this.SetTitle("ProxySettings");
            // The initial state is set here because CheckedChanged was attached after Checked got
            // its value, so it did not fire for it.
            _txtHost.Enabled = _txtPort.Enabled = _txtUsername.Enabled = _txtPassword.Enabled = !_cbAutomatic.Checked;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            int port;
            // The values go straight into the shared settings object, so other code sees them at
            // once.
            Program._settings.AutomaticProxy = _cbAutomatic.Checked;
            Program._settings.ProxyHost = _txtHost.Text;
            // A port that does not parse keeps the previous value, so "80a" leaves 8080 in place.
            // Any integer that parses is taken, including 0 or a negative number.
            Program._settings.ProxyPort = int.TryParse(_txtPort.Text, out port) ? port : Program._settings.ProxyPort;
            Program._settings.ProxyUsername = _txtUsername.Text;
            // The typed password is wrapped into a secure string again before it is stored.
            Program._settings.ProxyPassword = SecurityUtil.GetSecureString(_txtPassword.Text);
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
