/*
 * A fixed-size form that asks for a password and whether to remember it. The text box masks its
 * input, and OK and Cancel close the form with the matching DialogResult. Enter presses OK and
 * Escape presses Cancel.
 */
using System.Drawing;
using System.Windows.Forms;
using SendTo.Translations;

namespace SendTo
{
    /// <summary>
    /// Asks for the password of a server whose password is not remembered.
    /// </summary>
    public class PasswordDialog : Form
    {
        /// <summary>
        /// Public fields the form itself never reads after setup; their values are left for the
        /// code that shows the dialog.
        /// </summary>
        public TextBox _txtPassword;
        public CheckBox _cbRememberPassword;

        public PasswordDialog()
        {
            var label = new Label { Text = TranslationService.Instance.Translate("Password"), Location = new Point(12, 15), AutoSize = true };
            _txtPassword = new TextBox { UseSystemPasswordChar = true, Location = new Point(120, 12), Size = new Size(220, 20) };
            _cbRememberPassword = new CheckBox { Text = TranslationService.Instance.Translate("RememberPassword"), Location = new Point(120, 40), Size = new Size(220, 20) };
            var btnOK = new Button { Text = TranslationService.Instance.Translate("OK"), DialogResult = DialogResult.OK, Location = new Point(184, 72) };
            var btnCancel = new Button { Text = TranslationService.Instance.Translate("Cancel"), DialogResult = DialogResult.Cancel, Location = new Point(265, 72) };
            Controls.AddRange(new Control[] { label, _txtPassword, _cbRememberPassword, btnOK, btnCancel });
            // AcceptButton and CancelButton let Enter and Escape press OK and Cancel.
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            ClientSize = new Size(352, 106);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            this.SetTitle("Password");
        }
    }
}
