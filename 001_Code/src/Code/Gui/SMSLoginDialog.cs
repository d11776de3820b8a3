/*
 * Shows a fixed dialog with a translated PIN prompt and a text box, titled with the server's
 * address without its protocol. The label and the text box are public, so the caller can change
 * the message and read the typed PIN after ShowDialog returns.
 */
using System.Drawing;
using System.Windows.Forms;
using SendTo.Translations;

namespace SendTo
{
    /// <summary>
    /// Asks for the PIN a dataroom sent by SMS or email.
    /// </summary>
    public class SMSLoginDialog : Form
    {
        public Label LabMessages;
        public TextBox TxtSMSPIN;

        public SMSLoginDialog(Server server)
        {
            LabMessages = new Label { Text = TranslationService.Instance.Translate("PINMessage"), Location = new Point(12, 12), Size = new Size(330, 32) };
            TxtSMSPIN = new TextBox { Location = new Point(12, 48), Size = new Size(330, 20) };
            // OK closes the dialog through its DialogResult without checking the PIN, so an empty
            // entry is returned as it is.
            var btnOK = new Button { Text = TranslationService.Instance.Translate("OK"), DialogResult = DialogResult.OK, Location = new Point(184, 78) };
            var btnCancel = new Button { Text = TranslationService.Instance.Translate("Cancel"), DialogResult = DialogResult.Cancel, Location = new Point(265, 78) };
            Controls.AddRange(new Control[] { LabMessages, TxtSMSPIN, btnOK, btnCancel });
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            ClientSize = new Size(354, 112);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            // The title shows the address without its protocol.
            Text = server.URLWithoutProtocol;
        }
    }
}
