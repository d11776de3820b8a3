/*
 * Shows a dialog where the user picks a target folder from a list of recent entries and a report
 * file path. When secure mail is enabled, the user also enters recipients, subject, message, link
 * type and link expiry, and OK passes everything to the host through the StartJob event. The host
 * owns the recents: AddRecent and RemoveRecent pass it cbTargetFolder_RecentsChanged as a
 * callback, which rebuilds the combo box and picks a selection. A folder change with recipients
 * entered, or the email panel becoming visible, starts two worker threads: one fetches the
 * folder's link permissions and one fetches the user's signature for the server, and each result
 * is cached in a hashtable. The workers update controls by marshalling through Invoke, and static
 * flags coordinate them: the signature thread waits while the link thread runs, and OK waits for
 * the link thread before it validates.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using SendTo.Code;
using System.Collections;
using SendTo.Controls;
using SendTo.Code.Delegates;
using SendTo.Code.Exceptions;
using System.Collections.Generic;
using BrainloopClientLibrary.BrainloopServices;
using SendTo.Code.Enums;
using SendTo.Translations;
using System.Linq;
namespace SendTo
{
    public class SelectionDialogUpload : System.Windows.Forms.Form
    {
        /// <summary>
        /// Folder the report save dialog opens in.
        /// </summary>
        private readonly string mSendToTemp;
        /// <summary>
        /// Checked on load; when it returns true the browse dialog opens at once, even if recents
        /// exist.
        /// </summary>
        private readonly Func<bool> funcServerNotConfigurated;
        /// <summary>
        /// When false, the recipients and email panels stay hidden, and a folder change starts no
        /// lookups.
        /// </summary>
        private readonly bool enableSendSecureMailOption;
        /// <summary>
        /// Combined with the server permission, so brainmark download counts as allowed only when
        /// both are true.
        /// </summary>
        private readonly bool isFirstJobBrainmarkAble;

        /// <summary>
        /// Full form height captured on load; UpdateOptionsPanels subtracts the heights of hidden
        /// panels from it.
        /// </summary>
        private int height = 0;

        // Members
        private Thread threadGetLinkInformation;

        #region UI Controls
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel pnlBottomButtonPanel;
        private System.Windows.Forms.PictureBox pbBrainloopIcon;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.PictureBox pbBrainloopStretchHeader;
        private System.Windows.Forms.Panel pnlFolderSelection;
        private System.Windows.Forms.ComboBox cbTargetFolder;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label lblDataroomFolder;
        private System.Windows.Forms.Button btnBrowse;
        private System.Windows.Forms.Button btnReportBrowse;
        private System.Windows.Forms.TextBox txtReportPath;
        private System.Windows.Forms.Label lblReportPath;
        private System.Windows.Forms.SaveFileDialog saveReportDialog;

        private System.Windows.Forms.PictureBox pictureBox2;
        private System.Windows.Forms.Panel pnlSecureDeliveryOptions;
        private System.Windows.Forms.Label lblSubject;
        private System.Windows.Forms.Label lblTo;
        private System.Windows.Forms.TextBox txtRecipients;
        private System.Windows.Forms.TextBox txtSubject;
        private System.Windows.Forms.Label lblMessage;
        private System.Windows.Forms.TextBox txtMessage;
        private System.Windows.Forms.TextBox txtLinkExpires;
        private System.Windows.Forms.Label lblExpiryDays;
        private System.Windows.Forms.ComboBox cbLinkType;
        private System.Windows.Forms.Label lblTypeOfDelivery;
        private System.Windows.Forms.Label lblMaximumPickUpDays;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.CheckBox cbFreeze;
        private System.Windows.Forms.Button btnOptions;
        private System.Windows.Forms.Button btnTo;
        private System.Windows.Forms.Button btnSimulate;
        private System.Windows.Forms.Panel pnlEmailOptions;
        private System.Windows.Forms.Button buRemoveRecent;
        #endregion

        #region Properties
        /// <summary>
        /// The dialog does no uploading itself; these events hand the work to the host, and each
        /// raise site checks for null, so an event with no subscriber is skipped.
        /// </summary>
        public event ShowHelp ShowHelp;
        public event ClearJobs ClearJobs;
        public event StartSimulation StartSimulation;
        public event StartJob StartJob;
        public event SignatureRetrievedEvent SignatureRetrieved;
        /// <summary>
        /// AddRecent and RemoveRecent carry cbTargetFolder_RecentsChanged, so the host can hand
        /// back the updated list and the entry to select.
        /// </summary>
        public event AddRecent AddRecent;
        public event RemoveRecent RemoveRecent;
        #endregion

        #region Member variables
        /// <summary>
        /// Link permissions cached per folder under the key "ObjectID_DataroomID", so returning to
        /// a folder skips the server calls.
        /// </summary>
        private readonly Hashtable hashTableLinkInformations = new Hashtable();
        /// <summary>
        /// Signatures cached per server address without protocol; this table is also the lock
        /// object for signature lookups.
        /// </summary>
        private readonly Hashtable mSignatures = new Hashtable();
        /// <summary>
        /// Static, so it is shared by all instances of this form. It is true while
        /// GetUpdatedLinkInformation runs, and GetSignatureThreaded polls it before contacting the
        /// server.
        /// </summary>
        private static bool boolIsDownloadThreadRunning = false;
        private static bool isDownloadOriginalDocumentsAllowedWithPreview = false;
        private static bool isDownloadBrainmarkAllowed = false;
        /// <summary>
        /// Limits the focus logic in the Activated handler to the first activation.
        /// </summary>
        private bool isFormActivatedInitially = true;
        /// <summary>
        /// Set to false when a link lookup starts and to true once UpdateLinkOptions has run; with
        /// recipients entered, OK refuses to send while it is false.
        /// </summary>
        private bool isLinkInformationLoaded;
        /// <summary>
        /// Guards the OK handler against re-entry while it pumps messages.
        /// </summary>
        private bool isSendToDataroomRunning;
        /// <summary>
        /// Days a link stays valid; 0 means no limit and is shown as "Never".
        /// </summary>
        private static int linkExpires = 0;
        /// <summary>
        /// Lowest link type the folder allows; FillLinkTypes offers only the types that compare
        /// greater than or equal to it.
        /// </summary>
        private static SendLinkType linkType = SendLinkType.Unknown;
        /// <summary>
        /// Last retrieved signature with line breaks converted to CRLF; an empty result leaves the
        /// earlier value in place.
        /// </summary>
        private static string signature = string.Empty;
        #endregion

        /// <summary>
        /// Order matters: the controls must exist before translation and before the recents fill
        /// the combo box. Filling it selects the first entry, which already fires
        /// cbTargetFolder_SelectedIndexChanged and resets the link options. The subject is
        /// prefilled only in secure mail mode.
        /// </summary>
        public SelectionDialogUpload(Func<bool> funcServerNotConfigurated, IEnumerable<Recent> recents, string reportPath, string sendToTempFolder, bool enableSendSecureMailOption, bool isFirstJobBrainmarkAble, string emailSubject)
        {
            InitializeComponent();
            InternationalizeForm();

            this.funcServerNotConfigurated = funcServerNotConfigurated;
            this.enableSendSecureMailOption = enableSendSecureMailOption;
            this.isFirstJobBrainmarkAble = isFirstJobBrainmarkAble;
            mSendToTemp = sendToTempFolder;

            txtReportPath.Text = reportPath;
            if (this.enableSendSecureMailOption)
                txtSubject.Text = emailSubject;

            cbTargetFolder_RecentsChanged(recents, null);
        }

        /// <summary>
        /// Replaces the design-time captions with translations; the maximum-days label is cleared
        /// until SetLinkMaximumAge fills it.
        /// </summary>
        private void InternationalizeForm()
        {
            FormExtensions.SetTitle(this, "SelectionDialogTitle");

            this.lblDataroomFolder.Text = TranslationService.Instance.Translate("TargetFolder");
            this.lblReportPath.Text = TranslationService.Instance.Translate("ReportPath");

            this.btnBrowse.Text = TranslationService.Instance.Translate("Browse");
            this.btnBrowse.AccessibleName = TranslationService.Instance.Translate("AccessibleName_BrowseDataroom");
            this.btnReportBrowse.Text = TranslationService.Instance.Translate("Browse");
            this.btnReportBrowse.AccessibleName = TranslationService.Instance.Translate("AccessibleName_BrowseReportFolder");

            this.btnCancel.Text = TranslationService.Instance.Translate("Cancel");
            btnOK.Text = TranslationService.Instance.Translate("OK");
            this.btnSimulate.Text = TranslationService.Instance.Translate("Simulate");
            this.lblTo.Text = TranslationService.Instance.Translate("Recipients");
            this.lblMessage.Text = TranslationService.Instance.Translate("Message");
            this.lblSubject.Text = TranslationService.Instance.Translate("Subject");
            this.lblExpiryDays.Text = TranslationService.Instance.Translate("LinkExpires");

            this.lblMaximumPickUpDays.Text = string.Empty;
            this.lblTypeOfDelivery.Text = TranslationService.Instance.Translate("LinkType");

            this.cbFreeze.Text = TranslationService.Instance.Translate("FreezeUploadedDocuments");
            this.btnOptions.Text = TranslationService.Instance.Translate("Options");
            this.btnTo.Text = TranslationService.Instance.Translate("ToButton");
            this.btnTo.AccessibleName = TranslationService.Instance.Translate("AccessibleName_ToButton");

            this.toolTip.SetToolTip(this.btnSimulate, TranslationService.Instance.Translate("SimulateToolTip"));
        }

        #region LifeCycle Methods
        /// <summary>
        /// Records the full height before UpdateOptionsPanels shrinks the form, because that method
        /// always computes from this value. With no recents, or when the server check returns true,
        /// the browse dialog opens straight away so a target can be chosen.
        /// </summary>
        private void SelectionDialogUpload_Load(object sender, EventArgs e)
        {
            SignatureRetrieved += new SignatureRetrievedEvent(SelectionDialogUpload_SignatureRetrieved);

            height = this.Height;

            if (cbTargetFolder.Items.Count == 0 || funcServerNotConfigurated())
                BrowseDataroomToRecent();

            UpdateOptionsPanels();
            BringToFront();
        }

        /// <summary>
        /// Activated fires each time the form regains focus; the flag restricts this to the first
        /// time, putting focus on the recipients in secure mail mode and on OK otherwise.
        /// </summary>
        private void SelectionDialogUpload_Activated(object sender, EventArgs e)
        {
            if (!isFormActivatedInitially)
                return;

            if (enableSendSecureMailOption)
                txtRecipients.Focus();
            else
                btnOK.Focus();

            isFormActivatedInitially = false;
        } 
        #endregion

        #region GetSignature Methods

        /// <summary>
        /// Returns null when nothing is selected; GetSignatureThreaded and
        /// GetUpdatedLinkInformation treat a null recent as nothing to do.
        /// </summary>
        private Recent GetSelectedRecentFromCBBox()
        {
            if (this.cbTargetFolder.SelectedIndex == -1)
                return null;

            return ((this.cbTargetFolder.SelectedItem) as ComboBoxItemRecent).Recent;
        }

        /// <summary>
        /// As this can be time consuming and remote activity it's done in a separate thread.
        /// This way the dialog will open without flickering or appearing sluggish.
        /// </summary>
        private void GetSignatureThreaded(object oRecentObject)
        {
            // Runs on its own thread with the recent passed as an object; a null recent ends it
            // without raising the event.
            var recent = (Recent)oRecentObject;

            if (recent == null)
                return;

            try
            {

                // Polls every 500 ms and continues only once the link lookup has cleared the
                // static flag, whether that lookup finished, failed or was aborted.
                while (boolIsDownloadThreadRunning)
                    Thread.Sleep(500);

                String strSignature = String.Empty;

                // The lock makes concurrent lookups for the same server wait, so only the first
                // one calls GetUserSignature and the rest read the cache. The key ignores the
                // dataroom, so all folders on one server share a signature.
                lock (mSignatures)
                {
                    if (mSignatures[recent.Server.URLWithoutProtocol] != null)
                        strSignature = (String)mSignatures[recent.Server.URLWithoutProtocol];
                    else
                    {
                        strSignature = recent.Server.GetUserSignature(recent.DataroomID);
                        mSignatures[recent.Server.URLWithoutProtocol] = strSignature;
                    }

                    // The TextBox needs CRLF to break lines; for example, "Regards\nTeam" becomes
                    // "Regards\r\nTeam".
                    if (!String.IsNullOrEmpty(strSignature))
                        signature = strSignature.Replace("\n", "\r\n");
                }

                // Raised on this worker thread; the handler reaches the UI through the Invoke in
                // SetSignature.
                if (SignatureRetrieved != null)
                    SignatureRetrieved();
            }
            catch (ThreadAbortException) { }
            catch (ServerNotConnectedException) { /* don't care, just show no signature then */ }
            catch (Exception ex)
            {
                Util.ToLog("GetSignatureThreaded() Failed to get signature! " + ex, LogModule.Error);
            }

        }

        /// <summary>
        /// Sets the signature in the message body - should be called after
        /// the signature retrieval thread has run.
        /// </summary>
        public void SetSignature()
        {
            // Re-runs itself on the UI thread and returns, because the event arrives on the
            // worker. Text the user has already typed is never overwritten.
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(this.SetSignature));
                return;
            }

            if (!string.IsNullOrEmpty(txtMessage.Text))
            {
                return;
            }

            txtMessage.Multiline = true;
            txtMessage.Text = signature;
        }

        private void SelectionDialogUpload_SignatureRetrieved()
        {
            this.SetSignature();
        }
        #endregion

        #region GetLinkInformation Methods
        /// <summary>
        /// Called from the worker at the end of a lookup, and on the UI thread from
        /// ResetLinkOptions. Off the UI thread, it re-runs itself through Invoke, which blocks
        /// until the UI thread has run it. The finally then runs on both threads, so the flags are
        /// set even when the form is gone and Invoke throws.
        /// </summary>
        private void UpdateLinkOptions()
        {
            try
            {
                if (InvokeRequired)
                {
                    // the worker's update runs on the UI thread; a form closed meanwhile has nothing left to update
                    try { this.Invoke(new MethodInvoker(UpdateLinkOptions)); }
                    catch (ObjectDisposedException) { }
                    catch (InvalidOperationException) { }
                    return;
                }

                // The expiry and link type inputs are enabled only when recipients exist.
                if (!String.IsNullOrEmpty(txtRecipients.Text))
                {
                    EnableLinkExpires();
                    EnableLinkType();
                }

                // These run on the UI thread at this point, so their own InvokeRequired checks
                // pass straight through.
                FillLinkTypes();
                SetLinkMaximumAge();
            }
            finally
            {
                // Report that the thread finished it's work and 
                // clear flags (in finally clause to guarantee this)
                isLinkInformationLoaded = true;
                boolIsDownloadThreadRunning = false;
            }
        }

        /// <summary>
        /// Entry point of the link thread, with the recent passed as an object. Both flags are set
        /// before any server call, so OK and the signature thread wait for this lookup.
        /// </summary>
        public void GetUpdatedLinkInformation(object oRecentObject)
        {
            if (oRecentObject == null)
                return;

            Recent recent = (Recent)oRecentObject;
            LinkInformation linkInfo;

            isLinkInformationLoaded = false;
            boolIsDownloadThreadRunning = true;

            // Cache Key
            string strDataroomServerID = recent.ObjectID + "_" + recent.DataroomID;

            // Try to get the value from the cache
            linkInfo = (LinkInformation)this.hashTableLinkInformations[strDataroomServerID];
            // For example, ObjectID 42 and DataroomID 7 give the key "42_7". On a miss, the
            // folder's object is fetched; when its SecurityCategoryID is positive, that referenced
            // object supplies the download permissions and the minimum link type.
            if (linkInfo == null)
            {
                try
                {
                    // Value not in cache, load it from server
                    DMO recentDMO = recent.Server.GetDMO(recent.ObjectID);

                    // Defaults when the folder has no security category: both downloads allowed,
                    // no minimum type, 30 days.
                    var allowExternalOriginalDownload = true;
                    var allowExternalBrainmarkDownload = true;
                    int expirationLinkAge = 30;
                    var minLinkSecurity = SendLinkType.Unknown;
                    if (recentDMO != null && recentDMO.SecurityCategoryID > 0)
                    {
                        DMO dataroomDMO = recent.Server.GetDMO(recentDMO.SecurityCategoryID);
                        allowExternalOriginalDownload = dataroomDMO.AllowExternalOriginalDownload;
                        allowExternalBrainmarkDownload = dataroomDMO.AllowExternalBrainmarkDownload;
                        minLinkSecurity = dataroomDMO.MinLinkSecurity;
                    }
                    linkInfo = new LinkInformation(allowExternalBrainmarkDownload, allowExternalOriginalDownload, minLinkSecurity, expirationLinkAge);

                    // Save it to the cache
                    this.hashTableLinkInformations[recent.ObjectID + "_" + recent.DataroomID] = linkInfo;
                }
                catch (ThreadAbortException)
                {
                    // Aborted by StartGetLinkInformationThreaded for a newer selection. The flag
                    // is cleared so the signature thread stops waiting, and UpdateLinkOptions is
                    // skipped, so isLinkInformationLoaded stays false.
                    boolIsDownloadThreadRunning = false;
                    return;
                }
                catch (Exception e)
                {
                    // isLinkInformationLoaded stays false here, so OK reports the folder as
                    // unreachable and removes it from the recents.
                    Util.ToLog("AddLinksToEmail() Failed to get link information! " + e, LogModule.Error);
                    boolIsDownloadThreadRunning = false;
                    return;
                }
            }

            // Cached or freshly loaded values are copied into the static fields that the UI
            // methods read.
            try { linkExpires = linkInfo.MaxLinkAge; }
            catch { linkExpires = 30; /* default */ }

            try { linkType = linkInfo.MinLinkSecurity; }
            catch { linkType = SendLinkType.Unknown; /* default */ }

            isDownloadOriginalDocumentsAllowedWithPreview = linkInfo.DownloadOriginal;

            // Brainmark download needs both the server permission and a first job that supports
            // it.
            isDownloadBrainmarkAllowed = linkInfo.DownloadBrainmark && isFirstJobBrainmarkAble;

            // Pushes the values into the controls and, in its finally, marks the lookup as done.
            UpdateLinkOptions();
        }

        #endregion

        /// <summary>
        /// Like the other small setters below, it re-invokes itself on the UI thread when called
        /// from a worker.
        /// </summary>
        private void EnableLinkExpires()
        {
            if (InvokeRequired)
            {
                this.Invoke(new MethodInvoker(EnableLinkExpires));
                return;
            }

            this.txtLinkExpires.Enabled = true;
        }

        private void EnableLinkType()
        {
            if (InvokeRequired)
            {
                this.Invoke(new MethodInvoker(EnableLinkType));
                return;
            }

            this.cbLinkType.Enabled = true;
        }

        /// <summary>
        /// For example, linkExpires 30 gives the text "30" and the label "Maximum (30)", while 0
        /// gives an empty box and "Maximum (Never)", with both words translated.
        /// </summary>
        private void SetLinkMaximumAge()
        {
            if (InvokeRequired)
            {
                this.Invoke(new MethodInvoker(SetLinkMaximumAge));
                return;
            }

            this.txtLinkExpires.Text = linkExpires > 0 ? linkExpires.ToString() : string.Empty;
            this.txtLinkExpires.AccessibleName = string.Format(TranslationService.Instance.Translate("AccessibleName_LinkExpires"), linkExpires);

            this.lblMaximumPickUpDays.Text = TranslationService.Instance.Translate("Maximum") + " (" + ((linkExpires == 0) ? TranslationService.Instance.Translate("Never") : linkExpires.ToString()) + ")";
        }

        /// <summary>
        /// Drops the previous folder's values before any new lookup. The UpdateLinkOptions call
        /// also sets isLinkInformationLoaded to true and clears the running flag, even though no
        /// lookup has run.
        /// </summary>
        private void ResetLinkOptions()
        {
            linkType = SendLinkType.Unknown;
            linkExpires = 0;
            isDownloadOriginalDocumentsAllowedWithPreview = false;
            isDownloadBrainmarkAllowed = false;

            this.ClearLinkTypes();
            this.UpdateLinkOptions();
        }

        private void ClearLinkTypes()
        {
            if (InvokeRequired)
            {
                this.Invoke(new MethodInvoker(ClearLinkTypes));
                return;
            }

            cbLinkType.Items.Clear();
        }

        /// <summary>
        /// Adds each of the four types when linkType compares less than or equal to it, always in
        /// the same order, so the result depends on the numeric order of SendLinkType. The first
        /// entry added is preselected, and the list stays empty if no check passes.
        /// </summary>
        private void FillLinkTypes()
        {
            if (InvokeRequired)
            {
                this.Invoke(new MethodInvoker(FillLinkTypes));
                return;
            }

            cbLinkType.Items.Clear();

            if (linkType <= SendLinkType.ExternalsAnonymous)
                cbLinkType.Items.Add(new ComboBoxItemLinkType(TranslationService.Instance.Translate("StupidLink"), SendLinkType.ExternalsAnonymous));

            if (linkType <= SendLinkType.Externals)
                cbLinkType.Items.Add(new ComboBoxItemLinkType(TranslationService.Instance.Translate("SpyLink"), SendLinkType.Externals));

            if (linkType <= SendLinkType.ExternalsWithPIN)
                cbLinkType.Items.Add(new ComboBoxItemLinkType(TranslationService.Instance.Translate("SecureLink"), SendLinkType.ExternalsWithPIN));

            if (linkType <= SendLinkType.DRMembers)
                cbLinkType.Items.Add(new ComboBoxItemLinkType(TranslationService.Instance.Translate("ClassicLink"), SendLinkType.DRMembers));

            if (cbLinkType.Items.Count > 0)
                cbLinkType.SelectedIndex = 0;

        }

        #region Handler
        /// <summary>
        /// Validation runs only when recipients are given. Without them, the job starts with no
        /// recipients, zero expiry days and DRMembers as the link type.
        /// </summary>
        private void NetAction_SendToDataroomClick(object objSender, EventArgs objEvent)
        {
            int linkExpiresDays = 0;
            String[] strRecipients = null;
            SendLinkType selectedLinkType = SendLinkType.DRMembers;

            try
            {
                // DoEvents below can deliver a second click while this one waits; the flag makes
                // that click return at once.
                if (isSendToDataroomRunning)
                    return;

                isSendToDataroomRunning = true;

                // The wait below combines a Join with a 50 ms timeout and DoEvents. The link
                // thread ends by calling Invoke onto this UI thread, so a plain Join would wait on
                // a thread that is itself waiting for this one.
                if (!string.IsNullOrEmpty(txtRecipients.Text))
                {
                    // still loading is not a failure: wait for it, letting its updates of this form through
                    while (threadGetLinkInformation != null && !threadGetLinkInformation.Join(50))
                        Application.DoEvents();

                    // Still false here means the lookup failed or was aborted. The folder is then
                    // removed through RemoveRecent, whose callback rebuilds the list.
                    if (!isLinkInformationLoaded)
                    {
                        MessageBox.Show(TranslationService.Instance.Translate("UnableToGetLinkInfo").Replace("%path%", GetSelectedRecentFromCBBox().System), "Contoso Send To", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);

                        if (this.RemoveRecent != null)
                            this.RemoveRecent(this.GetSelectedRecentFromCBBox(), new Action<IEnumerable<Recent>, Recent>(cbTargetFolder_RecentsChanged));

                        return;
                    }

                    // At least one of original download or brainmark download must be allowed for
                    // the folder.
                    if (!isDownloadBrainmarkAllowed && !isDownloadOriginalDocumentsAllowedWithPreview)
                    {
                        MessageBox.Show(TranslationService.Instance.Translate("DownloadOptionDenied"), "Contoso Send To", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                        return;
                    }

                    // For example, "14" gives 14 days, while "two" or an empty box fails and moves
                    // focus to the field.
                    if (!int.TryParse(this.txtLinkExpires.Text, out linkExpiresDays))
                    {
                        System.Windows.Forms.MessageBox.Show(TranslationService.Instance.Translate("InvalidLinkAgeGiven"), 
                            "Contoso Send To",
                            System.Windows.Forms.MessageBoxButtons.OK,
                            System.Windows.Forms.MessageBoxIcon.Hand);
                        txtLinkExpires.Focus();
                        return;
                    }

                    // Also returns the split addresses that are handed to StartJob.
                    if (!Util.AreEmailAddressesValid(out strRecipients, this.txtRecipients.Text))
                    {
                        MessageBox.Show(TranslationService.Instance.Translate("EmailAddressInvalid"), "Contoso Send To", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                        txtRecipients.Focus();
                        return;
                    }

                    // Falls back to DRMembers when no link type is selected, for example when
                    // FillLinkTypes added none.
                    if (cbLinkType.SelectedIndex != -1)
                        selectedLinkType = ((ComboBoxItemLinkType)this.cbLinkType.SelectedItem).LinkType;
                }

                // Start the upload job
                if (StartJob != null)
                    StartJob(this, GetSelectedRecentFromCBBox(), txtReportPath.Text, strRecipients, txtSubject.Text, txtMessage.Text, selectedLinkType, linkExpiresDays, cbFreeze.Checked);

                // Setting DialogResult before closing lets FormClosing see a result and skip
                // ClearJobs.
                DialogResult = DialogResult.OK;
                this.Close();
            }
            finally
            {
                // Reset on every exit, including the early returns, so corrected input can be
                // submitted again.
                isSendToDataroomRunning = false;
            }
        }

        /// <summary>
        /// Lets the host show help.
        /// </summary>
        private void btnHelp_Click(object sender, System.EventArgs e)
        {
            if (ShowHelp != null)
                ShowHelp();
        }

        /// <summary>
        /// The simulation gets only the folder and the report path; no mail fields are passed and
        /// the dialog stays open.
        /// </summary>
        private void NetAction_SimulateClick(object objSender, EventArgs objEvent)
        {
            if (StartSimulation != null)
                StartSimulation(this, GetSelectedRecentFromCBBox(), txtReportPath.Text);
        }

        /// <summary>
        /// Runs on every selection change, including the ones made by
        /// cbTargetFolder_RecentsChanged. Link options are reset first so no values from the
        /// previous folder remain. New lookups start here only in secure mail mode with recipients
        /// entered; otherwise they start when the email panel becomes visible.
        /// </summary>
        private void cbTargetFolder_SelectedIndexChanged(object objSender, EventArgs objEvent)
        {
            btnOK.Enabled = (cbTargetFolder.SelectedIndex != -1);

            this.toolTip.SetToolTip(cbTargetFolder, GetSelectedRecentFromCBBox().System);

            ResetLinkOptions();

            if (!enableSendSecureMailOption || string.IsNullOrEmpty(txtRecipients.Text))
                return;

            StartGetLinkInformationThreaded();
            StartGetSignatureThread();
        }

        /// <summary>
        /// Tells the host to drop pending jobs before the dialog closes.
        /// </summary>
        private void NetAction_CancelClick(object objSender, EventArgs objEvent)
        {
            if (ClearJobs != null)
                ClearJobs();

            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void btnOptions_Click(object sender, EventArgs e)
        {
            using (OptionsDialog dlgOptions = new OptionsDialog())
                dlgOptions.ShowDialog();
        }

        /// <summary>
        /// Appends each chosen entry with a trailing separator; for example, "first;" plus "second"
        /// gives "first;second;". Only a null list is checked, not the dialog result.
        /// </summary>
        private void btnTo_Click(object sender, EventArgs e)
        {
            using (AddRecipientDialog dlgAddRecipient = new AddRecipientDialog())
            {
                dlgAddRecipient.ShowDialog();

                if (dlgAddRecipient.Recipients == null)
                    return;

                foreach (string recipient in dlgAddRecipient.Recipients)
                    txtRecipients.Text = txtRecipients.Text + recipient + ";";
            }
        }
        #endregion

        /// <summary>
        /// Opens in the temp folder with the current path prefilled; cancelling keeps the old path.
        /// </summary>
        private void FileAction_SelectionDialog(object objSender, EventArgs objEvent)
        {
            this.saveReportDialog.DefaultExt = ".xls";
            this.saveReportDialog.AddExtension = true;
            this.saveReportDialog.Filter = TranslationService.Instance.Translate("ReportFilter");
            this.saveReportDialog.InitialDirectory = mSendToTemp;
            this.saveReportDialog.FileName = this.txtReportPath.Text;

            if (this.saveReportDialog.ShowDialog() == DialogResult.OK)
                this.txtReportPath.Text = this.saveReportDialog.FileName;
        }

        private void Browse(object objSender, EventArgs objEvent)
        {
            BrowseDataroomToRecent();
        }

        /// <summary>
        /// Seeds the browse dialog with the current selection. A picked folder that is already in
        /// the list, matched by ObjectID, is ignored. A new one goes to the host through AddRecent,
        /// which calls back with the new list so the folder ends up selected.
        /// </summary>
        private void BrowseDataroomToRecent()
        {
            BrowseDialog dlgBrowse = null;

            try
            {
                dlgBrowse = new BrowseDialog(GetSelectedRecentFromCBBox(), true);
                dlgBrowse.ShowDialog();

                if (dlgBrowse.Recent == null)
                    return;

                if (this.AddRecent != null && !this.cbTargetFolder.Items.OfType<ComboBoxItemRecent>().Any(itm => itm.Recent.ObjectID == dlgBrowse.Recent.ObjectID))
                    this.AddRecent(dlgBrowse.Recent, new Action<IEnumerable<Recent>, Recent>(cbTargetFolder_RecentsChanged));
            }
            finally
            {
                if (dlgBrowse != null)
                    dlgBrowse.Dispose();
            }

        }

        /// <summary>
        /// Callback for the host and the constructor: it rebuilds the list and selects the entry
        /// whose ObjectID matches recent, or else the first one. Clearing the items drops the
        /// selection, and each new selection raises cbTargetFolder_SelectedIndexChanged, which
        /// resets and refetches the link options.
        /// </summary>
        private void cbTargetFolder_RecentsChanged(IEnumerable<Recent> Recents, Recent recent)
        {
            this.cbTargetFolder.Items.Clear();

            foreach (Recent recentFromEvent in Recents)
            {
                this.cbTargetFolder.Items.Add(new ComboBoxItemRecent(recentFromEvent.FolderName, recentFromEvent));
            }

            if (recent != null)
            {
                for (int i = 0; i < this.cbTargetFolder.Items.Count; i++)
                {
                    ComboBoxItemRecent itm = this.cbTargetFolder.Items[i] as ComboBoxItemRecent;

                    if (itm != null && itm.Recent.ObjectID == recent.ObjectID)
                    {
                        this.cbTargetFolder.SelectedIndex = i;
                        break;
                    }
                }
            }

            if (this.cbTargetFolder.SelectedIndex == -1 && this.cbTargetFolder.Items.Count > 0)
                this.cbTargetFolder.SelectedIndex = 0;

            // Remove is possible only when entries exist, and OK only when one is selected.
            buRemoveRecent.Enabled = this.cbTargetFolder.Items.Count > 0;
            btnOK.Enabled = !(this.cbTargetFolder.SelectedIndex == -1);
        }

        #region Thread Handling
        /// <summary>
        /// Skipped when the message already has text, because SetSignature would not overwrite it.
        /// </summary>
        private void StartGetSignatureThread()
        {
            if (!string.IsNullOrEmpty(txtMessage.Text))
                return;

            Thread threadGetSignature = new Thread(new ParameterizedThreadStart(this.GetSignatureThreaded));
            threadGetSignature.Start(GetSelectedRecentFromCBBox());
        }

        /// <summary>
        /// A live earlier lookup is aborted first; its ThreadAbortException handler clears the
        /// running flag so waiters are released.
        /// </summary>
        private void StartGetLinkInformationThreaded()
        {
            if (threadGetLinkInformation != null && threadGetLinkInformation.IsAlive)
            {
                threadGetLinkInformation.Abort();
                threadGetLinkInformation = null;
            }

            threadGetLinkInformation = new Thread(new ParameterizedThreadStart(this.GetUpdatedLinkInformation));
            threadGetLinkInformation.Start(GetSelectedRecentFromCBBox());
        }

        #endregion

        #region UI Layout Management

        /// <summary>
        /// Three layouts. Secure mail with recipients shows both panels at full height. Secure mail
        /// without recipients hides the email panel; at the designer's 281-pixel panel height, the
        /// form shrinks by 281. Without secure mail, both panels are hidden and the form shrinks by
        /// 281 + 72 = 353. Making the email panel visible triggers pnlEmailOptions_VisibleChanged
        /// and its lookups.
        /// </summary>
        private void UpdateOptionsPanels()
        {
            if (enableSendSecureMailOption && !string.IsNullOrEmpty(txtRecipients.Text))
            {
                pnlSecureDeliveryOptions.Visible = true;
                pnlEmailOptions.Visible = true;
                this.Height = height;
            }
            else if (enableSendSecureMailOption)
            {
                pnlSecureDeliveryOptions.Visible = true;
                pnlEmailOptions.Visible = false;
                this.Height = height - pnlEmailOptions.Height;
            }
            else
            {
                pnlSecureDeliveryOptions.Visible = false;
                pnlEmailOptions.Visible = false;
                this.Height = height - (pnlSecureDeliveryOptions.Height + pnlEmailOptions.Height);
            }
        }
        #endregion

        /// <summary>
        /// Removes the selected folder; the host returns the shortened list through the callback.
        /// </summary>
        private void buRemoveRecent_Click(object sender, EventArgs e)
        {
            if (this.RemoveRecent != null)
                this.RemoveRecent(this.GetSelectedRecentFromCBBox(), new Action<IEnumerable<Recent>, Recent>(cbTargetFolder_RecentsChanged));
        }

        /// <summary>
        /// A DialogResult of None means the form is closing some other way, such as from the title
        /// bar, so ClearJobs runs here. OK and Cancel set a result first, so jobs are not cleared
        /// twice.
        /// </summary>
        private void SelectionDialogUpload_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (DialogResult != DialogResult.None)
            {
                return;
            }

            if (ClearJobs != null)
            {
                ClearJobs();
            }

            DialogResult = DialogResult.Cancel;
        }

        private void SelectionDialogUpload_HelpButtonClicked(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (ShowHelp != null)
            {
                ShowHelp();
            }
        }

        /// <summary>
        /// Showing the email panel starts link and signature lookups for the selected folder;
        /// hiding it starts nothing.
        /// </summary>
        private void pnlEmailOptions_VisibleChanged(object sender, EventArgs e)
        {
            if (!pnlEmailOptions.Visible)
                return;

            StartGetLinkInformationThreaded();
            StartGetSignatureThread();
        }

        /// <summary>
        /// Line breaks become separators; for example, a pasted "first\r\nsecond" turns into
        /// "first;second". Assigning Text raises this handler again, but the new text has no line
        /// breaks, so it goes straight to UpdateOptionsPanels. The caret is moved to the end
        /// because the replacement resets it.
        /// </summary>
        private void txtRecipients_TextChanged(object sender, EventArgs e)
        {
            if (txtRecipients.Text.IndexOfAny(new[] { '\r', '\n' }) >= 0)
            {
                txtRecipients.Text = txtRecipients.Text.Replace("\r", ";").Replace("\n", String.Empty);
                txtRecipients.SelectionStart = txtRecipients.TextLength;
                txtRecipients.ScrollToCaret();
            }
            UpdateOptionsPanels();
        }

        /// <summary>
        /// Also disposes the container that owns the tooltip.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and places the controls and wires the control and form event handlers. OK starts
        /// disabled and the recipients panel starts hidden until the code above changes them.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectionDialogUpload));
            this.pnlBottomButtonPanel = new System.Windows.Forms.Panel();
            this.btnSimulate = new System.Windows.Forms.Button();
            this.btnOptions = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.pbBrainloopIcon = new System.Windows.Forms.PictureBox();
            this.pbBrainloopStretchHeader = new System.Windows.Forms.PictureBox();
            this.pnlFolderSelection = new System.Windows.Forms.Panel();
            this.buRemoveRecent = new System.Windows.Forms.Button();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.cbFreeze = new System.Windows.Forms.CheckBox();
            this.btnReportBrowse = new System.Windows.Forms.Button();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.txtReportPath = new System.Windows.Forms.TextBox();
            this.lblReportPath = new System.Windows.Forms.Label();
            this.cbTargetFolder = new System.Windows.Forms.ComboBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.lblDataroomFolder = new System.Windows.Forms.Label();
            this.saveReportDialog = new System.Windows.Forms.SaveFileDialog();
            this.pnlSecureDeliveryOptions = new System.Windows.Forms.Panel();
            this.btnTo = new System.Windows.Forms.Button();
            this.lblTo = new System.Windows.Forms.Label();
            this.txtRecipients = new System.Windows.Forms.TextBox();
            this.cbLinkType = new System.Windows.Forms.ComboBox();
            this.lblTypeOfDelivery = new System.Windows.Forms.Label();
            this.lblMaximumPickUpDays = new System.Windows.Forms.Label();
            this.txtLinkExpires = new System.Windows.Forms.TextBox();
            this.lblExpiryDays = new System.Windows.Forms.Label();
            this.lblMessage = new System.Windows.Forms.Label();
            this.txtMessage = new System.Windows.Forms.TextBox();
            this.txtSubject = new System.Windows.Forms.TextBox();
            this.lblSubject = new System.Windows.Forms.Label();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.pnlEmailOptions = new System.Windows.Forms.Panel();
            this.pnlBottomButtonPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbBrainloopIcon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbBrainloopStretchHeader)).BeginInit();
            this.pnlFolderSelection.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.pnlSecureDeliveryOptions.SuspendLayout();
            this.pnlEmailOptions.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlBottomButtonPanel
            // 
            this.pnlBottomButtonPanel.Controls.Add(this.btnSimulate);
            this.pnlBottomButtonPanel.Controls.Add(this.btnOptions);
            this.pnlBottomButtonPanel.Controls.Add(this.btnOK);
            this.pnlBottomButtonPanel.Controls.Add(this.btnCancel);
            this.pnlBottomButtonPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlBottomButtonPanel.Location = new System.Drawing.Point(0, 570);
            this.pnlBottomButtonPanel.Name = "pnlBottomButtonPanel";
            this.pnlBottomButtonPanel.Size = new System.Drawing.Size(668, 44);
            this.pnlBottomButtonPanel.TabIndex = 0;
            // 
            // btnSimulate
            // 
            this.btnSimulate.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.btnSimulate.Location = new System.Drawing.Point(97, 9);
            this.btnSimulate.Name = "btnSimulate";
            this.btnSimulate.Size = new System.Drawing.Size(75, 23);
            this.btnSimulate.TabIndex = 3;
            this.btnSimulate.Text = "Simulate";
            this.btnSimulate.UseVisualStyleBackColor = false;
            this.btnSimulate.Click += new System.EventHandler(this.NetAction_SimulateClick);
            // 
            // btnOptions
            // 
            this.btnOptions.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.btnOptions.Location = new System.Drawing.Point(16, 9);
            this.btnOptions.Name = "btnOptions";
            this.btnOptions.Size = new System.Drawing.Size(75, 23);
            this.btnOptions.TabIndex = 2;
            this.btnOptions.Text = "Options";
            this.btnOptions.UseVisualStyleBackColor = false;
            this.btnOptions.Click += new System.EventHandler(this.btnOptions_Click);
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.btnOK.Enabled = false;
            this.btnOK.Location = new System.Drawing.Point(502, 9);
            this.btnOK.Name = "btnOk";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 0;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = false;
            this.btnOK.Click += new System.EventHandler(this.NetAction_SendToDataroomClick);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(583, 9);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = false;
            this.btnCancel.Click += new System.EventHandler(this.NetAction_CancelClick);
            // 
            // pbBrainloopIcon
            // 
            this.pbBrainloopIcon.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pbBrainloopIcon.Image = ((System.Drawing.Image)(resources.GetObject("pbBrainloopIcon.Image")));
            this.pbBrainloopIcon.Location = new System.Drawing.Point(313, 0);
            this.pbBrainloopIcon.Name = "pbBrainloopIcon";
            this.pbBrainloopIcon.Size = new System.Drawing.Size(355, 72);
            this.pbBrainloopIcon.TabIndex = 1;
            this.pbBrainloopIcon.TabStop = false;
            // 
            // pbBrainloopStretchHeader
            // 
            this.pbBrainloopStretchHeader.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.pbBrainloopStretchHeader.Image = ((System.Drawing.Image)(resources.GetObject("pbBrainloopStretchHeader.Image")));
            this.pbBrainloopStretchHeader.Location = new System.Drawing.Point(0, 0);
            this.pbBrainloopStretchHeader.Name = "pbBrainloopStretchHeader";
            this.pbBrainloopStretchHeader.Size = new System.Drawing.Size(346, 72);
            this.pbBrainloopStretchHeader.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pbBrainloopStretchHeader.TabIndex = 2;
            this.pbBrainloopStretchHeader.TabStop = false;
            // 
            // pnlFolderSelection
            // 
            this.pnlFolderSelection.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlFolderSelection.BackColor = System.Drawing.Color.Gainsboro;
            this.pnlFolderSelection.Controls.Add(this.buRemoveRecent);
            this.pnlFolderSelection.Controls.Add(this.pictureBox2);
            this.pnlFolderSelection.Controls.Add(this.cbFreeze);
            this.pnlFolderSelection.Controls.Add(this.btnReportBrowse);
            this.pnlFolderSelection.Controls.Add(this.btnBrowse);
            this.pnlFolderSelection.Controls.Add(this.txtReportPath);
            this.pnlFolderSelection.Controls.Add(this.lblReportPath);
            this.pnlFolderSelection.Controls.Add(this.cbTargetFolder);
            this.pnlFolderSelection.Controls.Add(this.pictureBox1);
            this.pnlFolderSelection.Controls.Add(this.lblDataroomFolder);
            this.pnlFolderSelection.Location = new System.Drawing.Point(16, 78);
            this.pnlFolderSelection.Name = "pnlFolderSelection";
            this.pnlFolderSelection.Size = new System.Drawing.Size(636, 139);
            this.pnlFolderSelection.TabIndex = 0;
            // 
            // buRemoveRecent
            // 
            this.buRemoveRecent.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buRemoveRecent.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.buRemoveRecent.Image = global::SendTo.Properties.Resources.delete;
            this.buRemoveRecent.Location = new System.Drawing.Point(516, 23);
            this.buRemoveRecent.Name = "buRemoveRecent";
            this.buRemoveRecent.Size = new System.Drawing.Size(25, 23);
            this.buRemoveRecent.TabIndex = 1;
            this.buRemoveRecent.UseVisualStyleBackColor = false;
            this.buRemoveRecent.Click += new System.EventHandler(this.buRemoveRecent_Click);
            // 
            // pictureBox2
            // 
            this.pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
            this.pictureBox2.Location = new System.Drawing.Point(8, 106);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(16, 16);
            this.pictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox2.TabIndex = 5;
            this.pictureBox2.TabStop = false;
            // 
            // cbFreeze
            // 
            this.cbFreeze.AutoSize = true;
            this.cbFreeze.Location = new System.Drawing.Point(7, 57);
            this.cbFreeze.Name = "cbFreeze";
            this.cbFreeze.Size = new System.Drawing.Size(160, 17);
            this.cbFreeze.TabIndex = 3;
            this.cbFreeze.Text = "Freeze uploaded documents";
            this.cbFreeze.UseVisualStyleBackColor = true;
            // 
            // btnReportBrowse
            // 
            this.btnReportBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnReportBrowse.BackColor = System.Drawing.SystemColors.Control;
            this.btnReportBrowse.Location = new System.Drawing.Point(548, 103);
            this.btnReportBrowse.Name = "btnReportBrowse";
            this.btnReportBrowse.Size = new System.Drawing.Size(75, 23);
            this.btnReportBrowse.TabIndex = 6;
            this.btnReportBrowse.Text = "Browse";
            this.btnReportBrowse.UseVisualStyleBackColor = false;
            this.btnReportBrowse.Click += new System.EventHandler(this.FileAction_SelectionDialog);
            // 
            // btnBrowse
            // 
            this.btnBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnBrowse.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.btnBrowse.Location = new System.Drawing.Point(548, 23);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(75, 23);
            this.btnBrowse.TabIndex = 2;
            this.btnBrowse.Text = "Browse";
            this.btnBrowse.UseVisualStyleBackColor = false;
            this.btnBrowse.Click += new System.EventHandler(this.Browse);
            // 
            // txtReportPath
            // 
            this.txtReportPath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.txtReportPath.BackColor = System.Drawing.SystemColors.ControlLight;
            this.txtReportPath.Location = new System.Drawing.Point(30, 106);
            this.txtReportPath.Name = "txtReportPath";
            this.txtReportPath.ReadOnly = true;
            this.txtReportPath.Size = new System.Drawing.Size(511, 20);
            this.txtReportPath.TabIndex = 5;
            // 
            // lblReportPath
            // 
            this.lblReportPath.AutoSize = true;
            this.lblReportPath.Location = new System.Drawing.Point(5, 86);
            this.lblReportPath.Name = "lblReportPath";
            this.lblReportPath.Size = new System.Drawing.Size(64, 13);
            this.lblReportPath.TabIndex = 4;
            this.lblReportPath.Text = "Report Path";
            // 
            // cbTargetFolder
            // 
            this.cbTargetFolder.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.cbTargetFolder.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbTargetFolder.FormattingEnabled = true;
            this.cbTargetFolder.Location = new System.Drawing.Point(30, 25);
            this.cbTargetFolder.Name = "cbTargetFolder";
            this.cbTargetFolder.Size = new System.Drawing.Size(480, 21);
            this.cbTargetFolder.TabIndex = 0;
            this.cbTargetFolder.SelectedIndexChanged += new System.EventHandler(this.cbTargetFolder_SelectedIndexChanged);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(7, 25);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(16, 16);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox1.TabIndex = 1;
            this.pictureBox1.TabStop = false;
            // 
            // lblDataroomFolder
            // 
            this.lblDataroomFolder.AutoSize = true;
            this.lblDataroomFolder.Location = new System.Drawing.Point(4, 4);
            this.lblDataroomFolder.Name = "lblDataroomFolder";
            this.lblDataroomFolder.Size = new System.Drawing.Size(85, 13);
            this.lblDataroomFolder.TabIndex = 0;
            this.lblDataroomFolder.Text = "Dataroom Folder";
            // 
            // pnlSecureDeliveryOptions
            // 
            this.pnlSecureDeliveryOptions.BackColor = System.Drawing.Color.Gainsboro;
            this.pnlSecureDeliveryOptions.Controls.Add(this.btnTo);
            this.pnlSecureDeliveryOptions.Controls.Add(this.lblTo);
            this.pnlSecureDeliveryOptions.Controls.Add(this.txtRecipients);
            this.pnlSecureDeliveryOptions.Location = new System.Drawing.Point(16, 214);
            this.pnlSecureDeliveryOptions.Name = "pnlSecureDeliveryOptions";
            this.pnlSecureDeliveryOptions.Size = new System.Drawing.Size(636, 72);
            this.pnlSecureDeliveryOptions.TabIndex = 8;
            this.pnlSecureDeliveryOptions.Visible = false;
            // 
            // btnTo
            // 
            this.btnTo.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.btnTo.Location = new System.Drawing.Point(8, 23);
            this.btnTo.Name = "btnTo";
            this.btnTo.Size = new System.Drawing.Size(51, 23);
            this.btnTo.TabIndex = 1;
            this.btnTo.Text = "To...";
            this.btnTo.UseVisualStyleBackColor = false;
            this.btnTo.Click += new System.EventHandler(this.btnTo_Click);
            // 
            // lblTo
            // 
            this.lblTo.AutoSize = true;
            this.lblTo.Location = new System.Drawing.Point(4, 6);
            this.lblTo.Name = "lblTo";
            this.lblTo.Size = new System.Drawing.Size(217, 13);
            this.lblTo.TabIndex = 0;
            this.lblTo.Text = "Recipients (seperate email addresses with ';')";
            // 
            // txtRecipients
            // 
            this.txtRecipients.AutoCompleteCustomSource.AddRange(new string[] {
            "anna",
            "ben",
            "clara",
            "dirk"});
            this.txtRecipients.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.txtRecipients.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;
            this.txtRecipients.BackColor = System.Drawing.SystemColors.Window;
            this.txtRecipients.Location = new System.Drawing.Point(65, 22);
            this.txtRecipients.Multiline = true;
            this.txtRecipients.Name = "txtRecipients";
            this.txtRecipients.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtRecipients.Size = new System.Drawing.Size(558, 44);
            this.txtRecipients.TabIndex = 2;
            this.txtRecipients.TextChanged += new System.EventHandler(this.txtRecipients_TextChanged);
            // 
            // cbLinkType
            // 
            this.cbLinkType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbLinkType.FormattingEnabled = true;
            this.cbLinkType.Location = new System.Drawing.Point(298, 213);
            this.cbLinkType.Name = "cbLinkType";
            this.cbLinkType.Size = new System.Drawing.Size(325, 21);
            this.cbLinkType.TabIndex = 7;
            // 
            // lblTypeOfDelivery
            // 
            this.lblTypeOfDelivery.AutoSize = true;
            this.lblTypeOfDelivery.Location = new System.Drawing.Point(295, 199);
            this.lblTypeOfDelivery.Name = "lblTypeOfDelivery";
            this.lblTypeOfDelivery.Size = new System.Drawing.Size(82, 13);
            this.lblTypeOfDelivery.TabIndex = 6;
            this.lblTypeOfDelivery.Text = "Type of delivery";
            // 
            // lblMaximumPickUpDays
            // 
            this.lblMaximumPickUpDays.AutoSize = true;
            this.lblMaximumPickUpDays.Location = new System.Drawing.Point(110, 221);
            this.lblMaximumPickUpDays.Name = "lblMaximumPickUpDays";
            this.lblMaximumPickUpDays.Size = new System.Drawing.Size(72, 13);
            this.lblMaximumPickUpDays.TabIndex = 8;
            this.lblMaximumPickUpDays.Text = "Maximum (31)";
            // 
            // txtLinkExpires
            // 
            this.txtLinkExpires.BackColor = System.Drawing.SystemColors.Window;
            this.txtLinkExpires.Location = new System.Drawing.Point(6, 215);
            this.txtLinkExpires.Name = "txtLinkExpires";
            this.txtLinkExpires.Size = new System.Drawing.Size(97, 20);
            this.txtLinkExpires.TabIndex = 5;
            this.txtLinkExpires.Text = "31";
            // 
            // lblExpiryDays
            // 
            this.lblExpiryDays.AutoSize = true;
            this.lblExpiryDays.Location = new System.Drawing.Point(3, 199);
            this.lblExpiryDays.Name = "lblExpiryDays";
            this.lblExpiryDays.Size = new System.Drawing.Size(103, 13);
            this.lblExpiryDays.TabIndex = 4;
            this.lblExpiryDays.Text = "Pickup period (days)";
            // 
            // lblMessage
            // 
            this.lblMessage.AutoSize = true;
            this.lblMessage.Location = new System.Drawing.Point(3, 39);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(50, 13);
            this.lblMessage.TabIndex = 2;
            this.lblMessage.Text = "Message";
            // 
            // txtMessage
            // 
            this.txtMessage.BackColor = System.Drawing.SystemColors.Window;
            this.txtMessage.Location = new System.Drawing.Point(5, 55);
            this.txtMessage.Multiline = true;
            this.txtMessage.Name = "txtMessage";
            this.txtMessage.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtMessage.Size = new System.Drawing.Size(618, 141);
            this.txtMessage.TabIndex = 3;
            // 
            // txtSubject
            // 
            this.txtSubject.BackColor = System.Drawing.SystemColors.Window;
            this.txtSubject.Location = new System.Drawing.Point(5, 16);
            this.txtSubject.MaxLength = 255;
            this.txtSubject.Name = "txtSubject";
            this.txtSubject.Size = new System.Drawing.Size(618, 20);
            this.txtSubject.TabIndex = 1;
            // 
            // lblSubject
            // 
            this.lblSubject.AutoSize = true;
            this.lblSubject.Location = new System.Drawing.Point(3, 0);
            this.lblSubject.Name = "lblSubject";
            this.lblSubject.Size = new System.Drawing.Size(43, 13);
            this.lblSubject.TabIndex = 0;
            this.lblSubject.Text = "Subject";
            // 
            // toolTip
            // 
            this.toolTip.AutomaticDelay = 50;
            this.toolTip.AutoPopDelay = 3000;
            this.toolTip.InitialDelay = 50;
            this.toolTip.ReshowDelay = 10;
            this.toolTip.ShowAlways = true;
            // 
            // pnlEmailOptions
            // 
            this.pnlEmailOptions.BackColor = System.Drawing.Color.Gainsboro;
            this.pnlEmailOptions.Controls.Add(this.lblSubject);
            this.pnlEmailOptions.Controls.Add(this.cbLinkType);
            this.pnlEmailOptions.Controls.Add(this.txtSubject);
            this.pnlEmailOptions.Controls.Add(this.lblTypeOfDelivery);
            this.pnlEmailOptions.Controls.Add(this.txtMessage);
            this.pnlEmailOptions.Controls.Add(this.lblMaximumPickUpDays);
            this.pnlEmailOptions.Controls.Add(this.lblMessage);
            this.pnlEmailOptions.Controls.Add(this.txtLinkExpires);
            this.pnlEmailOptions.Controls.Add(this.lblExpiryDays);
            this.pnlEmailOptions.Location = new System.Drawing.Point(16, 286);
            this.pnlEmailOptions.Name = "pnlEmailOptions";
            this.pnlEmailOptions.Size = new System.Drawing.Size(636, 281);
            this.pnlEmailOptions.TabIndex = 9;
            this.pnlEmailOptions.VisibleChanged += new System.EventHandler(this.pnlEmailOptions_VisibleChanged);
            // 
            // SelectionDialogUpload
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(668, 614);
            this.Controls.Add(this.pnlSecureDeliveryOptions);
            this.Controls.Add(this.pbBrainloopIcon);
            this.Controls.Add(this.pnlBottomButtonPanel);
            this.Controls.Add(this.pbBrainloopStretchHeader);
            this.Controls.Add(this.pnlFolderSelection);
            this.Controls.Add(this.pnlEmailOptions);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SelectionDialogUpload";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Contoso Send-To";
            this.HelpButtonClicked += new System.ComponentModel.CancelEventHandler(this.SelectionDialogUpload_HelpButtonClicked);
            this.Activated += new System.EventHandler(this.SelectionDialogUpload_Activated);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SelectionDialogUpload_FormClosing);
            this.Load += new System.EventHandler(this.SelectionDialogUpload_Load);
            this.pnlBottomButtonPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbBrainloopIcon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbBrainloopStretchHeader)).EndInit();
            this.pnlFolderSelection.ResumeLayout(false);
            this.pnlFolderSelection.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.pnlSecureDeliveryOptions.ResumeLayout(false);
            this.pnlSecureDeliveryOptions.PerformLayout();
            this.pnlEmailOptions.ResumeLayout(false);
            this.pnlEmailOptions.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
