/*
 * Shows a modal sign-in dialog. OK posts the typed user name and password as a URL-encoded form to
 * saml/signin under the connection's URL and keeps the response body as Token. A successful post
 * sets DialogResult to OK, which closes the dialog. A web error keeps the dialog open and shows
 * the translated failure text with the exception message, so the user can try again. Cancel closes
 * the dialog and leaves Token null.
 */
using System;
using System.Drawing;
using System.IO;
using System.Net;
using System.Text;
using System.Windows.Forms;
using BrainloopClientLibrary;
using SendTo.Translations;

namespace SendTo.Code.Forms
{
    /// <summary>
    /// The SAML sign-in: sends the user's credentials to the sign-in page of the server and keeps the token it issues.
    /// </summary>
    public class LoginForm : Form
    {
        private readonly ServiceConnection _connection;
        private readonly TextBox _txtUser;
        private readonly TextBox _txtPassword;
        private readonly Label _labError;

        public LoginForm(ServiceConnection connection)
        {
            _connection = connection;
            // The user name is filled in from the connection, and the password box starts empty.
            _txtUser = new TextBox { Text = connection.UserName, Location = new Point(120, 12), Size = new Size(220, 20) };
            _txtPassword = new TextBox { UseSystemPasswordChar = true, Location = new Point(120, 40), Size = new Size(220, 20) };
            _labError = new Label { ForeColor = Color.Red, Location = new Point(12, 66), Size = new Size(330, 20) };
            var btnOK = new Button { Text = TranslationService.Instance.Translate("OK"), Location = new Point(184, 92) };
            var btnCancel = new Button { Text = TranslationService.Instance.Translate("Cancel"), DialogResult = DialogResult.Cancel, Location = new Point(265, 92) };
            btnOK.Click += btnOK_Click;
            Controls.AddRange(new Control[]
            {
                new Label { Text = TranslationService.Instance.Translate("Login"), Location = new Point(12, 15), AutoSize = true },
                new Label { Text = TranslationService.Instance.Translate("Password"), Location = new Point(12, 43), AutoSize = true },
                _txtUser, _txtPassword, _labError, btnOK, btnCancel
            });
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            ClientSize = new Size(354, 126);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            Text = connection.Url.Host;
        }

        /// <summary>
        /// Gets the token of the sign-in, null until it succeeded.
        /// </summary>
        public string Token { get; private set; }

        private void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                // Each value is escaped so that an & or = in the input cannot split the form. For
                // example, the password a&b is sent as a%26b.
                string form = "user=" + Uri.EscapeDataString(_txtUser.Text) + "&password=" + Uri.EscapeDataString(_txtPassword.Text);
                using (var client = new WebClient())
                {
                    client.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
                    Token = client.UploadString(new Uri(_connection.Url, "saml/signin"), form);
                }

                // This line is reached only when the upload returned without throwing. Setting
                // DialogResult closes the modal form.
                DialogResult = DialogResult.OK;
            }
            catch (WebException ex)
            {
                // Only WebException is handled here, and any other exception leaves the handler.
                _labError.Text = TranslationService.Instance.Translate("PasswordLoginFailed") + " " + ex.Message;
            }
        }
    }
}
