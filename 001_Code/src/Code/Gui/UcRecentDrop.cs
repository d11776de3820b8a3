/*
 * Shows one recent folder as a bordered label that accepts file drops and has a Browse context
 * menu. Dropped file paths and the current Recent go to TrayControllerLauncher.Launch. Browse
 * opens the folder's object in the web browser through the Recent's server. SetRecent must be
 * called before any drop or menu click, since both read _recent.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SendTo.Translations;

namespace SendTo
{
    /// <summary>
    /// A drop target for one recent folder in the tray's box: files dropped on it are uploaded there in a new process.
    /// </summary>
    public class UcRecentDrop : UserControl
    {
        private readonly Label _lblFolder;
        private Recent _recent;

        public UcRecentDrop()
        {
            _lblFolder = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft, AllowDrop = true };
            Controls.Add(_lblFolder);
            Height = 28;
            AllowDrop = true;
            BorderStyle = BorderStyle.FixedSingle;

            var menu = new ContextMenuStrip();
            menu.Items.Add(TranslationService.Instance.Translate("Browse"), null, (sender, e) => ControlActions.ViewDMOInWebBrowser(DMOOf(_recent), _recent.Server));
            _lblFolder.ContextMenuStrip = menu;

            // Both the control and the label handle drag events, because the label fills the
            // control and receives drops over its whole area.
            foreach (Control target in new Control[] { this, _lblFolder })
            {
                // Only file drops are accepted. Other data shows the no-drop cursor and never
                // raises DragDrop.
                target.DragEnter += (sender, e) => e.Effect = e.Data.GetDataPresent(DataFormats.FileDrop) ? DragDropEffects.Copy : DragDropEffects.None;
                target.DragDrop += (sender, e) => TrayControllerLauncher.Launch((string[])e.Data.GetData(DataFormats.FileDrop), _recent);
            }
        }

        public void SetRecent(Recent recent)
        {
            _recent = recent;
            _lblFolder.Text = recent.FolderName;
            // The tooltip shows the Recent's System text.
            new ToolTip().SetToolTip(_lblFolder, recent.System);
        }

        private static DMO DMOOf(Recent recent)
        {
            return recent.Server.GetDMO(recent.ObjectID);
        }
    }
}
