/*
 * Shows a marquee progress bar until the user presses Cancel, which gives DialogResult.Cancel, or
 * until CloseDialog is called from any thread, which gives DialogResult.OK. A close requested
 * before the window handle exists is recorded in _closeOnShown under _closeLock and carried out
 * when Shown fires. After SetCanceledByUser, every later CloseDialog call does nothing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SendTo.Translations;

namespace SendTo
{
    /// <summary>
    /// Shows that a simulation runs; Cancel closes it with DialogResult.Cancel.
    /// </summary>
    public class SimulationProgress : Form
    {
        /// <summary>
        /// Set by SetCanceledByUser; once true, CloseDialog returns at once, so an OK result never
        /// replaces the user's cancel.
        /// </summary>
        private bool _isCanceledByUser;
        /// <summary>
        /// Records a close that arrived before the handle existed; it is written and read only
        /// under _closeLock.
        /// </summary>
        private bool _closeOnShown;
        private readonly object _closeLock = new object();

        public SimulationProgress()
        {
            var label = new Label { Text = TranslationService.Instance.Translate("SimulateToolTip"), Location = new Point(12, 12), Size = new Size(360, 20) };
            var progress = new ProgressBar { Style = ProgressBarStyle.Marquee, Location = new Point(12, 40), Size = new Size(360, 20) };
            var btnCancel = new Button { Text = TranslationService.Instance.Translate("Cancel"), DialogResult = DialogResult.Cancel, Location = new Point(297, 72) };
            Controls.AddRange(new Control[] { label, progress, btnCancel });
            CancelButton = btnCancel;
            ClientSize = new Size(384, 106);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            this.SetTitle("Simulate");
            // The flag is read under the lock, but CloseDialog runs outside it. By then the handle
            // exists, so the deferred close goes ahead.
            Shown += (sender, e) =>
            {
                lock (_closeLock)
                {
                    if (!_closeOnShown)
                    {
                        return;
                    }
                }

                CloseDialog();
            };
        }

        public void SetCanceledByUser()
        {
            _isCanceledByUser = true;
        }

        /// <summary>
        /// Thread-safe wrapper
        /// </summary>
        public void CloseDialog()
        {
            if (_isCanceledByUser) return;

            // checked and set under the lock that Shown reads it under, so that a request made while the handle is created is not lost
            lock (_closeLock)
            {
                if (!IsHandleCreated)
                {
                    _closeOnShown = true;
                    return;
                }
            }

            // Called from another thread, it re-enters through Invoke on the UI thread and waits
            // there; that second pass finds InvokeRequired false and closes.
            if (InvokeRequired)
            {
                this.Invoke(new MethodInvoker(CloseDialog));
                return;
            }

            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
