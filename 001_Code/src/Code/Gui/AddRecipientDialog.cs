/*
 * Lists the user's own domain address followed by the recent recipients from the program settings
 * as check boxes, and returns the ticked entries after the dialog closes with OK. Looking up the
 * own address may throw; the failure is logged and the list is built from the recent recipients
 * alone.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SendTo.Translations;

namespace SendTo
{
    /// <summary>
    /// Lets the user pick recipients from the recent recipients and the user's own address.
    /// </summary>
    public class AddRecipientDialog : Form
    {
        private readonly CheckedListBox _lstRecipients;

        public AddRecipientDialog()
        {
            _lstRecipients = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };
            var pnlButtons = new Panel { Dock = DockStyle.Bottom, Height = 36 };
            var btnOK = new Button { Text = TranslationService.Instance.Translate("OK"), DialogResult = DialogResult.OK, Location = new Point(130, 6) };
            var btnCancel = new Button { Text = TranslationService.Instance.Translate("Cancel"), DialogResult = DialogResult.Cancel, Location = new Point(211, 6) };
            pnlButtons.Controls.AddRange(new Control[] { btnOK, btnCancel });
            Controls.Add(_lstRecipients);
            Controls.Add(pnlButtons);
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            ClientSize = new Size(300, 260);
            StartPosition = FormStartPosition.CenterParent;
            this.SetTitle("Recipients");

            // The address starts empty, so a failed look-up leaves an entry that the filter below
            // drops.
            string ownAddress = string.Empty;
            try
            {
                ownAddress = Settings.GetEmailFromDomainUser();
            }
            catch (Exception ex)
            {
                Util.ToLog("AddRecipientDialog() No domain address: " + ex.Message, Code.Enums.LogModule.Debug);
            }

            // Null or empty entries are dropped and duplicates removed. For example, own address a
            // with recents b, a and "" gives the list a, b.
            _lstRecipients.Items.AddRange(new[] { ownAddress }.Concat(Program._settings.RecentRecipients).Where(r => !string.IsNullOrEmpty(r)).Distinct().ToArray<object>());
        }

        /// <summary>
        /// Gets the checked recipients; null if the dialog was cancelled.
        /// </summary>
        public string[] Recipients
        {
            // The cast to string holds because only strings are ever added to the list.
            get { return DialogResult == DialogResult.OK ? _lstRecipients.CheckedItems.Cast<string>().ToArray() : null; }
        }
    }
}
