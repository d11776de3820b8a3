/*
 * Shows the given help text in a read-only monospaced box that scrolls instead of wrapping, so
 * column layouts stay aligned, with one OK button docked below.
 */
using System.Drawing;
using System.Windows.Forms;
using SendTo.Translations;

namespace SendTo
{
    /// <summary>
    /// Shows the usage of the command line arguments.
    /// </summary>
    public class ShowCommandLineArguments : Form
    {
        public ShowCommandLineArguments(string helpText)
        {
            // A multiline TextBox breaks lines only at CRLF. CRLF is first reduced to LF so it is
            // not doubled, then each LF becomes CRLF; for example "a\nb\r\nc" becomes
            // "a\r\nb\r\nc".
            var text = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, WordWrap = false, Dock = DockStyle.Fill, Font = new Font(FontFamily.GenericMonospace, 9), Text = helpText.Replace("\r\n", "\n").Replace("\n", "\r\n") };
            var btnOK = new Button { Text = TranslationService.Instance.Translate("OK"), DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            Controls.Add(text);
            Controls.Add(btnOK);
            AcceptButton = btnOK;
            // Focus starts on OK, so Enter closes the dialog at once.
            ActiveControl = btnOK;
            ClientSize = new Size(640, 480);
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Evdavex Send To";
        }
    }
}
