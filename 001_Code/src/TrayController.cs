/*
 * Runs a borderless-looking, topmost form that lives in the system tray and shows one drop box per
 * recent folder read from Program._settings. Load applies the saved opacity and position, builds
 * the recent list, and starts a refresh timer and, when enabled, a sync timer. A sync started by
 * that timer or by the menu spins the tray icon through four frames until the SyncCompleted event
 * reports counts in a balloon tip. Closing the window only hides it. It really exits only after
 * the exit menu item has been confirmed, which also cancels a running sync.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using SendTo.Code;
using SendTo.Code.Cache;
using System.Threading.Tasks;
using System.Resources;
using SendTo.Translations;

namespace SendTo
{
    public partial class TrayController : Form
    {
        /// <summary>
        /// Form height before any drop boxes are added; RefreshRecent shrinks back to it before
        /// rebuilding, so it must be captured before the first RefreshRecent call.
        /// </summary>
        private int basicFormHeight;
        /// <summary>
        /// Set only by the confirmed exit command; while false, FormClosing cancels every close and
        /// just hides the form.
        /// </summary>
        private bool exitThread;
        /// <summary>
        /// Index of the next animation frame in imgSequence, cycling 0 to 3 and reset to 0 when a
        /// sync completes.
        /// </summary>
        private int IconNr;
        private Icon[] imgSequence;
        /// <summary>
        /// Starts at DateTime.MinValue, which is never greater than any LastWriteTime, so the first
        /// automatic RefreshRecent always rebuilds.
        /// </summary>
        private DateTime lastRefresh = DateTime.MinValue;

        public TrayController()
        {
            InitializeComponent();

            // Double-buffered user painting reduces flicker when the drop boxes are rebuilt.
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);

            // Runs after InitializeComponent because it overwrites the designer's fixed English
            // texts with translated ones.
            SetGUI();
        }

        private void SetGUI()
        {
            this.setDragDropOpacity.Text = TranslationService.Instance.Translate("SetOpacity");
            this.addNewFolder.Text = TranslationService.Instance.Translate("AddNewFolder");
            this.dragAndDropBoxToolStripMenuItem.Text = TranslationService.Instance.Translate("DragAndDropBox");
            this.syncNowToolStripMenuItem.Text = TranslationService.Instance.Translate("SyncNow");
            menuOptions.Text = TranslationService.Instance.Translate("OpenSendToOptions");
            exitSendToTrayApplicationToolStripMenuItem.Text = TranslationService.Instance.Translate("ExitSendToTray");
            refeshRecentFoldersToolStripMenuItem.Text = TranslationService.Instance.Translate("RefreshFolders");
            notifyIcon.Text = TranslationService.Instance.Translate("SendToNotifyIcon");
            this.SetTitle("SendToTrayDialogTitle");
        }

        private void TrayController_Load(Object sender, EventArgs e)
        {
            // Besides setting Opacity, this writes the value back to settings and ticks the
            // matching menu entry.
            SetOpacity(Program._settings.TrayOpacity);

            LoadAnimationIcons();

            // Read here, before RefreshRecent adds controls, so it holds the header-only height.
            basicFormHeight = this.Height;

            this.RefreshRecent(false);

            toolTip1.SetToolTip(pnlHeader, TranslationService.Instance.Translate("DragAndDropToAFolder"));

            refreshTimer.Tick += new EventHandler(refreshTimer_Tick);
            // Minutes to milliseconds, e.g. TrayRefreshMinutes 4 gives 4 * 60 * 1000 = 240000, the
            // designer's default.
            refreshTimer.Interval = Program._settings.TrayRefreshMinutes * 60 * 1000;
            refreshTimer.Start();

            // Enables or disables the sync timer and the Sync Now entry from current settings; the
            // Tick handler is attached just after.
            ToggleSync();

            syncTimer.Tick += new EventHandler(syncTimer_Tick);

            intervalTimer.Tick += new EventHandler(intervalTimer_Tick);

            // SyncCompleted stops the icon animation that syncTimer_Tick and Sync Now start.
            Sync.SyncCompleted += SyncCompleted;

            SetBottomMostAsDefault();
        }

        /// <summary>
        /// Converts each ImageList bitmap into an Icon through its HICON, keeping the ImageList
        /// order as the animation order.
        /// </summary>
        private void LoadAnimationIcons()
        {
            List<Icon> imageSequence = new List<Icon>();

            foreach(Image i in this.animationIcons.Images)
            {
                imageSequence.Add(Icon.FromHandle(((Bitmap)i).GetHicon()));
            }

            this.imgSequence = imageSequence.ToArray();
        }

        private void intervalTimer_Tick(object sender, System.EventArgs e)
        {
            // With intervalTimer at 250 ms, frames go 0,1,2,3,0 so the icon turns once per second.
            this.notifyIcon.Icon = imgSequence[IconNr];

            IconNr += 1;

            if (IconNr == 4)
            {
                IconNr = 0;
            }
        }

        /// <summary>
        /// Starts the animation before the sync so the icon moves while Sync.StartSync runs;
        /// SyncCompleted stops it.
        /// </summary>
        private void syncTimer_Tick(object sender, EventArgs e)
        {
            intervalTimer.Start();
            Sync.StartSync();
        }

        private void refreshTimer_Tick(object sender, EventArgs e)
        {
            // false lets RefreshRecent skip the rebuild when settings have not been written since
            // the last refresh.
            this.RefreshRecent(false);
        }

        /// <summary>
        /// Picks the balloon: an error text when Sync.UnableToSync is set, otherwise a summary
        /// whose placeholders are filled from the global counters, e.g. "%ObjectsOk%" becomes
        /// TotalObjectsOk formatted with CiDefault.
        /// </summary>
        private void SyncCompleted()
        {
            string balloonText = string.Empty;

            if(Sync.UnableToSync)
            {
                notifyIcon.BalloonTipText = TranslationService.Instance.Translate("SyncCompletedError");
                notifyIcon.BalloonTipIcon = ToolTipIcon.Error;
                notifyIcon.BalloonTipTitle = TranslationService.Instance.Translate("SyncCompletedErrorTitle");
            }
            else
            {
                balloonText = TranslationService.Instance.Translate("SendToComplete");
                balloonText = balloonText.Replace("%ObjectsProcessed%", GlobalStatics.TotalObjectsProcessed.ToString(GlobalStatics.CiDefault));
                balloonText = balloonText.Replace("%ObjectsOk%", GlobalStatics.TotalObjectsOk.ToString(GlobalStatics.CiDefault));
                balloonText = balloonText.Replace("%ObjectsError%", GlobalStatics.TotalObjectsFailed.ToString(GlobalStatics.CiDefault));
                balloonText = balloonText.Replace("%ProcessTime%", Sync.Duration);

                notifyIcon.BalloonTipText = balloonText;
                notifyIcon.BalloonTipIcon = ToolTipIcon.Info;
                notifyIcon.BalloonTipTitle = TranslationService.Instance.Translate("SyncCompleted");

                // A finished run with any failed object still shows the summary, but with a
                // warning icon instead of info.
                if(GlobalStatics.TotalObjectsFailed > 0)
                {
                    notifyIcon.BalloonTipIcon = ToolTipIcon.Warning;
                }
            }

            notifyIcon.ShowBalloonTip(2000);

            this.intervalTimer.Stop();
            // Returns the tray icon to the first frame so it rests in the same pose after every
            // sync.
            this.notifyIcon.Icon = imgSequence[0];
            IconNr = 0;
        }

        /// <summary>
        /// Sync runs only when EnableSync is on and sync settings exist. The timer is restarted
        /// with the interval taken from those settings.
        /// </summary>
        private void ToggleSync()
        {
            SyncSettings syncSettings = Program._settings.GetSyncSettings();

            if (Program._settings.EnableSync && syncSettings != null)
            {
                this.syncNowToolStripMenuItem.Enabled = true;

                int interval = this.syncTimer.Interval;
                // E.g. Minutes 15 gives 15 * 60 * 1000 = 900000 ms; the designer's 10 ms never
                // matches a whole-minute value.
                int compInterv = syncSettings.Minutes * 60 * 1000;

                // An unchanged interval is just started; a changed one is stopped first so the new
                // interval takes effect.
                if (interval == compInterv)
                {
                    this.syncTimer.Enabled = true;
                    this.syncTimer.Start();
                }
                else
                {
                    this.syncTimer.Stop();
                    this.syncTimer.Interval = compInterv;
                    this.syncTimer.Enabled = true;
                    this.syncTimer.Start();
                }
            }
            else
            {
                this.syncTimer.Stop();
                this.syncTimer.Enabled = false;
                this.syncNowToolStripMenuItem.Enabled = false;
            }
        }

        private void makeMyselfGone(object sender, System.EventArgs e)
        {
            this.Visible = false;
        }

        /// <summary>
        /// Same steps as a sync timer tick, triggered from the tray menu.
        /// </summary>
        private void syncNowToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            intervalTimer.Start();
            Sync.StartSync();
        }

        /// <summary>
        /// Rebuilds the drop boxes from freshly reloaded settings. Automatic calls (false) return
        /// early when the last refresh is newer than the settings' last write; user calls (true)
        /// always rebuild.
        /// </summary>
        public void RefreshRecent(bool bUserRefresh)
        {
            if (!bUserRefresh && lastRefresh > Program._settings.LastWriteTime)
            {
                return;
            }

            lastRefresh = DateTime.Now;

            Program._settings.Refresh();
            Program._recents = Program._settings.GetRecent();

            // Disposing a control removes it from pnlDropBoxes, so index 0 moves to the next child
            // until none remain.
            while (pnlDropBoxes.Controls.Count > 0)
                pnlDropBoxes.Controls[0].Dispose();
            pnlDropBoxes.Controls.Clear();
            pnlDropBoxes.Height = 0;

            this.Height = basicFormHeight;

            // With no recents the panel stays empty and the form keeps its header-only height.
            if (Program._recents == null || Program._recents.Length == 0)
            {
                return;
            }

            Recent[] recents = Program._recents;

            for (int i = 0; i < recents.Length; i++)
            {
                Recent recent = recents[i];

                // One UcRecentDrop per recent, each docked to the top of the panel.
                UcRecentDrop ec = new UcRecentDrop();
                ec.Dock = DockStyle.Top;
                ec.SetRecent(recent);
                ec.SendToBack();

                pnlDropBoxes.Controls.Add(ec);
            }
        }

        /// <summary>
        /// A saved DragDropBoxLeft of -1 means no stored position. Then the box sits 4 px from the
        /// primary screen's right edge and 34 px above its bottom, e.g. 1920x1080 with a 265x80
        /// form gives Left 1651, Top 966.
        /// </summary>
        private void SetBottomMostAsDefault()
        {
            var bounds = Screen.PrimaryScreen.Bounds;

            if (Program._settings.DragDropBoxLeft != -1)
            {
                this.Left = Program._settings.DragDropBoxLeft;
                this.Top = Program._settings.DragDropBoxTop;
            }
            else
            {
                this.Left = Screen.PrimaryScreen.Bounds.Right - this.Width - 4;
                this.Top = bounds.Bottom - 34 - this.Height;
                return;
            }
        }

        #region Context Menu

        /// <summary>
        /// Only a Yes answer sets exitThread, which lets FormClosing complete the close instead of
        /// cancelling it.
        /// </summary>
        private void exitSendToTrayApplicationToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            DialogResult result = MessageBox.Show(TranslationService.Instance.Translate("AreYouSureYouWantToExit"), "Evdavex", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (result == DialogResult.No)
            {
                return;
            }

            exitThread = true;
            notifyIcon.Visible = false;
            this.Close();

        }

        private void UseCurrentTargetToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            OptionsDialog optionsDialog = new OptionsDialog();

            optionsDialog.ShowDialog();
            // Re-reads sync settings in case the options dialog changed them.
            ToggleSync();
        }

        #endregion

        /// <summary>
        /// Right clicks are left to the context menu. A left click toggles the box, but only when
        /// there are recents to show.
        /// </summary>
        private void notifyIcon_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                return;
            }

            if (Program._recents != null && Program._recents.Length != 0)
            {
                this.Visible = !this.Visible;
            }

            if (this.Visible)
            {
                this.BringToFront();
                this.Activate();
            }
        }

        /// <summary>
        /// Every close hides the form and saves its position into settings. Only with exitThread
        /// set is the close allowed, any running sync cancelled and the application ended.
        /// </summary>
        private void TrayController_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            this.Visible = false;

            if (!exitThread)
            {
                e.Cancel = true;
            }

            Program._settings.DragDropBoxTop = this.Top;
            Program._settings.DragDropBoxLeft = this.Left;

            // a close that only hides the box leaves the sync and the tray running
            if(exitThread && Sync.SyncTask != null && Sync.ProcessCancelTokenSource != null)
            {
                if (Sync.SyncTask.Status == TaskStatus.Running)
                {
                    Sync.ProcessCancelTokenSource.Cancel();
                }
            }

            // Skips Application.Exit when the close already came from it.
            if (exitThread && e.CloseReason != CloseReason.ApplicationExitCall)
            {
                Application.Exit();
            }
        }

        #region Context Menu Items - Refresh Recent & Add New Folder

        private void refeshRecentFoldersToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.RefreshRecent(true);
        }

        private void addNewFolder_Click(object sender, EventArgs e)
        {
            using(BrowseDialog browseDilaog = new BrowseDialog(null, true))
            {
                DialogResult dr =  browseDilaog.ShowDialog();

                // A null Recent means the dialog produced no folder, so the list is left as is;
                // the dialog result itself is not used.
                if(browseDilaog.Recent == null)
                {
                    return;
                }

                Recent.AddRecent(browseDilaog.Recent);
                this.RefreshRecent(true);
            }
        }

        #endregion

        private void DragDropBox_Shown(object sender, EventArgs e)
        {
            // Hides the form right after its first showing, so the program starts with only the
            // tray icon visible.
            this.Visible = false;
        }

        #region Opacity
        /// <summary>
        /// The value is an opacity fraction from 0 to 1, e.g. 0.75 for the 75% entry.
        /// </summary>
        private void SetOpacity(double divisor)
        {
            this.Opacity = divisor;
            Program._settings.TrayOpacity = divisor;
            RadioButtonCheck(divisor);
        }

        /// <summary>
        /// Exact comparison against the same literals the click handlers pass; any other saved
        /// value, such as the designer's 0.85, leaves all four entries unchecked.
        /// </summary>
        private void RadioButtonCheck(double d)
        {
            setOpacityTo100.Checked = false;
            setOpacityTo90.Checked = false;
            setOpacityTo75.Checked = false;
            setOpacityTo50.Checked = false;

            if (d == 1)
            {
                setOpacityTo100.Checked = true;
                return;
            }

            if (d == 0.9)
            {
                setOpacityTo90.Checked = true;
                return;
            }

            if (d == 0.75)
            {
                setOpacityTo75.Checked = true;
                return;
            }

            if (d == 0.5)
            {
                setOpacityTo50.Checked = true;
                return;
            }
        }

        private void setOpacityTo100_Click(object sender, EventArgs e)
        {
            SetOpacity(1);
        }

        private void setOpacityTo90_Click(object sender, EventArgs e)
        {
            SetOpacity(0.9);
        }

        private void setOpacityTo75_Click(object sender, EventArgs e)
        {
            SetOpacity(0.75);
        }

        private void setOpacityTo50_Click(object sender, EventArgs e)
        {
            SetOpacity(0.5);
        }
        #endregion
    }
}
