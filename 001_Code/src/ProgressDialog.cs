/*
 * Shows the progress of a transfer job in a small dialog and keeps it current from any thread. The
 * constructor stores the translation and logging callbacks, builds the controls and sets texts for
 * the transfer direction. UpdateProgressDialog turns a RunJobsInformation snapshot plus the global
 * object counters into label texts and a bar percentage. Each value goes through a private wrapper
 * that re-invokes itself on the UI thread when needed. One shared flag, set by SetCanceledByUser,
 * turns every later update, CloseDialog and the cancel click into a no-op.
 */
using System;
using System.Windows.Forms;
using Brainloop.Client.Tools.Helpers;
using SendTo.Code.Cache;
using SendTo.Code.Delegates;
using SendTo.Code.Enums;

namespace SendTo
{
    public partial class ProgressDialog : Form
    {

        #region #   Fields & Properties

        /// <summary>
        /// Never reset once set, so after a user cancel the dialog ignores all further updates and
        /// CloseDialog calls.
        /// </summary>
        private bool _isCanceledByUser;

        private readonly TranslateDelegate _translate;
        private readonly ToLogDelegate _toLog;

        public Label lblFileUploading;
        public ProgressBar probarUploadFileSize;
        public Label lblUploadTotalSize;
        public Label lblUploadTotalObjects;
        public Button btnCancel;
        public PictureBox imgFileIcon;

        #endregion

        #region #   Constructors

        public ProgressDialog(TranslateDelegate funcTranslate, ToLogDelegate funcLog, TransferMode transferMode)
        {
            // Both callbacks are stored before the text setup below, since those lines call
            // _translate.
            _translate = funcTranslate;
            _toLog = funcLog;

            InitializeComponent();
            
            this.SetTitle("ProgressTitle");

            lblFileUploading.Text = transferMode == TransferMode.Download ? _translate("PreparingDownload") : _translate("PreparingUpload");
            // Download starts with a Marquee bar, which animates without a value, while upload
            // keeps Continuous so SetfileProgress values are visible.
            probarUploadFileSize.Style = transferMode == TransferMode.Download ? ProgressBarStyle.Marquee : ProgressBarStyle.Continuous;
            // Clears the designer placeholder texts until the first update supplies real values.
            lblUploadTotalSize.Text = string.Empty;

            lblUploadTotalObjects.Text = string.Empty;
            btnCancel.Text = _translate("Cancel");
            
        }
        #endregion

        #region #   Internal Methods

        /// <summary>
        ///     Indicates, that the progress dialog was closed by a user
        /// </summary>
        public void SetCanceledByUser()
        {
            _isCanceledByUser = true;
        }

        /// <summary>
        ///     Thread-safe wrapper
        /// </summary>
        private void SetfileUploadLabel(string value)
        {
            if (_isCanceledByUser) return;
            // Null or empty names are skipped, so the label keeps the last file name shown.
            if (string.IsNullOrEmpty(value)) return;

            if (this.InvokeRequired)
            {
                // Invoke blocks until the same method has run on the UI thread, where the checks
                // above run again.
                this.Invoke(new StringParameterDelegate(SetfileUploadLabel), new object[] { value });
                return;
            }

            lblFileUploading.Text = value;
        }

        /// <summary>
        ///     Thread-safe wrapper
        /// </summary>
        private void SetUploadTotalSizeLabel(string value)
        {
            if (_isCanceledByUser) return;
            // Only null is skipped here, so an empty string does clear the label, which
            // UpdateProgressDialog relies on when the total is zero.
            if (value == null) return;

            if (this.InvokeRequired)
            {
                this.Invoke(new StringParameterDelegate(SetUploadTotalSizeLabel), new object[] { value });
                return;
            }

            lblUploadTotalSize.Text = value;
        }

        /// <summary>
        /// Thread-safe wrapper
        /// </summary>
        private void SetTotalItemMarq(string value)
        {
            if (_isCanceledByUser) return;
            if (value == null) return;

            if (InvokeRequired)
            {
                this.Invoke(new StringParameterDelegate(SetTotalItemMarq), value);
                return;
            }

            lblUploadTotalObjects.Text = value;
        }

        /// <summary>
        /// Thread-safe wrapper
        /// </summary>
        private void SetfileProgress(int value)
        {
            if (_isCanceledByUser) return;

            if (InvokeRequired)
            {
                this.Invoke(new IntegerParameterDelegate(SetfileProgress), value);
                return;
            }

            // The value comes from UpdateProgressDialog, which caps it at 100.
            probarUploadFileSize.Value = value;
        }

        /// <summary>
        /// Thread-safe wrapper
        /// </summary>
        public void CloseDialog()
        {
            if (_isCanceledByUser) return;

            if (InvokeRequired)
            {
                this.Invoke(new MethodInvoker(CloseDialog));
                return;
            }
            // Sets OK so a ShowDialog caller can tell a normal finish from the Cancel result that
            // btnCancel's DialogResult gives.
            DialogResult = DialogResult.OK;
            Close();
            // The form is disposed right after closing, so it cannot be shown again.
            Dispose();
        }
        #endregion

        #region #   Event pipelines

        private void btnCancel_Click(object sender, EventArgs e)
        {
            if (_isCanceledByUser) return;
            // Closing here ends the dialog with the button's Cancel result; it does not set the
            // cancel flag, which only SetCanceledByUser does.
            Close();
        }
        #endregion

        #region #   Methods

        /// <summary>
        /// Updates the form's data
        /// </summary>
        public void UpdateProgressDialog(RunJobsInformation info)
        {
            if (_isCanceledByUser) return;
            // Updates that arrive while the form is not visible are dropped entirely.
            if (!Visible) return;
            decimal? progress = null;
            
            if (!string.IsNullOrEmpty(info.NameOfCurrentDMO))
            {
                try
                {
                    // Invoke is used directly, so the icon change always runs on the UI thread; a
                    // failure is logged and the file name label is still updated.
                    this.Invoke(new MethodInvoker(() =>
                    {
                        imgFileIcon.Image = info.ImageOfCurrentDMO;
                        if (!imgFileIcon.Visible) imgFileIcon.Visible = true;
                    }));
                }
                catch (Exception ex)
                {
                    _toLog(string.Format("ProgressUI.UpdateProgressDialog() Failed to get icon for [ {0} ]\n{1}", info.NameOfCurrentDMO, ex), LogModule.Error);
                }

                SetfileUploadLabel(info.NameOfCurrentDMO);
            }
            progress = info.FilesizePercentage;

            if (!progress.HasValue)
            {
                // A missing percentage resets the bar to empty.
                SetfileProgress(0);
            }
            else
            {
                progress = info.FilesizePercentage;
                // FilesizePercentage is a fraction and is truncated, e.g. 0.456 gives 45, and 1.2
                // gives 120, which is capped to 100.
                int value = (int)(progress.Value * 100);
                if (value > 100) value = 100;
                SetfileProgress(value);
            }


            // A zero total clears the size label; otherwise translated words are joined with the
            // processed and total sizes.
            SetUploadTotalSizeLabel(info.TotalFilesizeToProcess == 0
                                        ? string.Empty
                                        : string.Format("{0} {1} {2} {3}", _translate("UploadedSize"),
                                                        StringUtil.GetFilesizeString(info.TotalFilesizeProcessed),
                                                        _translate("UploadOf"),
                                                        StringUtil.GetFilesizeString(info.TotalFilesizeToProcess)));

            // Item counts come from GlobalStatics rather than info, e.g. 3 of 10 processed shows
            // "3 / 10".
            SetTotalItemMarq(GlobalStatics.TotalObjectsToProcess == 0
                                 ? string.Empty
                                 : string.Format("{0} / {1}", GlobalStatics.TotalObjectsProcessed, GlobalStatics.TotalObjectsToProcess));
        }
        #endregion
    }
}
