/*
 * A modal options form: Load copies values from Program._settings into the controls, and changes
 * flow back along two paths. The proxy, CRC, timeout and buffer-size fields are written only when
 * OK is clicked, and the numeric ones are clamped or defaulted. The language combo, the Options
 * menu items and the Sync tab's check box, text boxes and customer combo write from their change
 * handlers as soon as they change, so Cancel, which only closes, leaves those writes in place.
 * InitializeComponent builds the controls and regroups them into two tab pages under a menu strip,
 * and ApplyTranslations and GuiSetter then replace the captions with translated text.
 */
using Evdavex.Globalization;
using SendTo.Code;
using SendTo.Code.Cache;
using TranslationService = SendTo.Translations.TranslationService;
using System.Collections.Generic;
using SendTo.Controls;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace SendTo
{
    public class OptionsDialog : Form
    {
        /// <summary>
        /// Container for disposable components; Dispose releases it only when it is non-null.
        /// </summary>
        private IContainer components;

        private Button btnCancel;

        private Button btnOK;

        private PictureBox pictureBox1;

        private PictureBox pictureBox2;

        private Panel pnlButtons;

        private CheckBox cbAlwaysUseCRCCheck;

        private CheckBox cbEnableProxy;

        private Label lblSendToName;

        private Label lblSendToVersion;

        private Label lblCopyright;

        private Label lblCopyrightNotice;

        private Button btnProxySettings;

        private HorizontalSeparatorWithTitle sep4;

        private HorizontalSeparatorWithTitle sep3;

        private HorizontalSeparatorWithTitle sep2;

        /// <summary>
        /// Holds the API timeout as text; btnOK_Click converts it to whole seconds.
        /// </summary>
        private DescValueUnit dvuTimeout;

        /// <summary>
        /// Holds the buffer size as text; btnOK_Click converts it to bytes.
        /// </summary>
        private DescValueUnit dvuBufferSize;

        private HorizontalSeparatorWithTitle sep1;

        private HorizontalSeparatorWithTitle sepLanguage;

        private ComboBox cmbLanguage;

        private Label labLanguageDescription;

        /// <summary>
        /// Built in code at the end of InitializeComponent: page 0 holds the general controls and
        /// page 1 the Sync controls, and GuiSetter addresses the pages by these two indexes.
        /// </summary>
        private TabControl optionsTabControl;
        private MenuStrip optionsMenuStrip;
        private ToolStripMenuItem optionsMenuItem;
        private ToolStripMenuItem useCurrentTargetToolStripMenuItem;
        private ToolStripMenuItem cueBallonsToolStripMenuItem;
        private ToolStripMenuItem enableMoveOrCopyFunctionalityToolStripMenuItem;
        private ToolStripMenuItem deleteSourceOnSuccessToolStripMenuItem;
        private ToolStripMenuItem showSourceInUploadDialogToolStripMenuItem;
        private ToolStripMenuItem hideTargetFolderBrowserIfAvailableToolStripMenuItem;
        private ToolStripMenuItem showOnlyTheLatestRecentDropObjectToolStripMenuItem;
        private CheckBox syncEnabledCheckBox;
        private Label syncMinutesLabel;
        private Label syncFromLabel;
        private Label syncOnHourOnlyLabel;
        private Label syncTillLabel;
        private Label syncCustomerLabel;
        private Button syncGetCustomersButton;
        private ComboBox syncCustomerComboBox;
        private MaskedTextBox syncMinutesMaskedTextBox;
        private MaskedTextBox syncFromMaskedTextBox;
        private MaskedTextBox syncTillMaskedTextBox;
        private MaskedTextBox syncHourOnlyMaskedTextBox;
        /// <summary>
        /// Shown only while the selected customer's text contains "(Synchronization)"; clicking it
        /// calls Sync.SynchronizeAllMyFiles.
        /// </summary>
        private LinkLabel suscribeCheckBoxLink;
        /// <summary>
        /// Shown for a customer whose text contains "(DocumentsAPI)", where it displays the value
        /// of Sync.GetDocApiClientId().
        /// </summary>
        private Label elevateLabel;
        private LinkLabel whatIsThisLinkLabel;
        /// <summary>
        /// Attached to this form and handed, with the text to check, to UIHelper.ParseHour and
        /// ParseMinutes by the Sync text-box handlers.
        /// </summary>
        private ErrorProvider _syncErrorProvider;

        public OptionsDialog()
        {
            // InitializeComponent must run first because ApplyTranslations writes to the controls
            // it creates.
            InitializeComponent();
            ApplyTranslations();
        }

        /// <summary>
        /// Replaces the designer captions on the general page with text from the translation
        /// service, looked up by fixed keys; the buffer-size unit stays the literal "bytes". Tab
        /// titles, menu items and Sync-tab captions are set later by GuiSetter during Load.
        /// </summary>
        private void ApplyTranslations()
        {
            this.SetTitle("OptionsDialogTitle");
            btnCancel.Text = Translations.TranslationService.Instance.Translate("Cancel");
            btnOK.Text = Translations.TranslationService.Instance.Translate("OK");
            sepLanguage.Title = Translations.TranslationService.Instance.Translate("LanguageOptions");
            labLanguageDescription.Text = Translations.TranslationService.Instance.Translate("Lbl_Language");
            sep1.Title = Translations.TranslationService.Instance.Translate("Options");
            sep2.Title = Translations.TranslationService.Instance.Translate("ConnectionOptions");
            dvuTimeout.Description = Translations.TranslationService.Instance.Translate("APITimeout");
            dvuTimeout.Unit = Translations.TranslationService.Instance.Translate("Seconds");
            dvuTimeout.AccessibleName = Translations.TranslationService.Instance.Translate("AccessibleName_TimeoutInSeconds");
            dvuBufferSize.Description = Translations.TranslationService.Instance.Translate("BufferSize");
            dvuBufferSize.Unit = "bytes";
            dvuBufferSize.AccessibleName = Translations.TranslationService.Instance.Translate("AccessibleName_BuffersizeInBytes");
            sep3.Title = Translations.TranslationService.Instance.Translate("Proxy");
            cbEnableProxy.Text = Translations.TranslationService.Instance.Translate("ProxyEnabled");
            cbAlwaysUseCRCCheck.Text = Translations.TranslationService.Instance.Translate("ForceCRCCheck");
            lblCopyrightNotice.Text = Translations.TranslationService.Instance.Translate("LegalCopyrightDescription");
            btnProxySettings.Text = Translations.TranslationService.Instance.Translate("ProxySettings");
            btnProxySettings.AccessibleName = Translations.TranslationService.Instance.Translate("AccessibleName_ProxySettings");
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            Program._settings.UseProxy = cbEnableProxy.Checked;

            // 60 seconds is kept when conversion fails: "abc" throws FormatException and a value
            // beyond Int32 throws OverflowException, and the empty catch swallows both. A parsed
            // value below 1, such as "0" or "-5", is raised to 1.
            int timeout = 60;
            try
            {
                timeout = Convert.ToInt32(dvuTimeout.Value);
                if (timeout < 1)
                {
                    timeout = 1;
                }
            }
            catch
            {
            }
            Program._settings.APITimeout = timeout;

            // Buffer size follows the same pattern: 1048576 bytes when conversion fails and a
            // floor of 512000, so "1000" is stored as 512000 while "2000000" is kept unchanged.
            int bufferSize = 1048576;
            try
            {
                bufferSize = Convert.ToInt32(dvuBufferSize.Value);
                if (bufferSize < 512000)
                {
                    bufferSize = 512000;
                }
            }
            catch
            {
            }
            Program._settings.BufferSize = bufferSize;

            Program._settings.ForceCRCCheck = cbAlwaysUseCRCCheck.Checked;
            // Unlike btnCancel, btnOK gets no DialogResult in InitializeComponent, so the result
            // is set here before closing.
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Fills the controls from Program._settings. Several assignments raise handlers that write
        /// straight back: checking a menu item stores the same value again, filling a Sync text box
        /// runs ParseHour or ParseMinutes and ResetSync, and selecting the stored customer runs
        /// syncCustomerComboBox_SelectedIndexChanged.
        /// </summary>
        private void OptionsDialog_Load(object sender, EventArgs e)
        {
            cbEnableProxy.Checked = Program._settings.UseProxy;
            cbAlwaysUseCRCCheck.Checked = Program._settings.ForceCRCCheck;
            dvuBufferSize.Value = Program._settings.BufferSize.ToString();
            dvuTimeout.Value = Program._settings.APITimeout.ToString();
            FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
            lblSendToName.Text = versionInfo.ProductName;
            lblSendToVersion.Text = string.Format("{0}: {1}", Translations.TranslationService.Instance.Translate("version"), versionInfo.ProductVersion);
            lblCopyright.Text = versionInfo.LegalCopyright;
            InitializeLanguages(Program._settings.DefaultLanguage);

            GuiSetter();
            useCurrentTargetToolStripMenuItem.Checked = Program._settings.UseTargetFromCurrentlyOpenCVF;
            showSourceInUploadDialogToolStripMenuItem.Checked = Program._settings.ShowSource;
            cueBallonsToolStripMenuItem.Checked = Program._settings.ShowCueBallons;
            enableMoveOrCopyFunctionalityToolStripMenuItem.Checked = Program._settings.EnableMoveOrCopy;
            deleteSourceOnSuccessToolStripMenuItem.Checked = Program._settings.DeleteSourceFilesOnSuccess;
            showOnlyTheLatestRecentDropObjectToolStripMenuItem.Checked = Program._settings.ShowOnlyLatestRecentDrop;
            hideTargetFolderBrowserIfAvailableToolStripMenuItem.Checked = Program._settings.HideTargetFolderBrowser;

            SyncSettings syncSettings = Program._settings.GetSyncSettings();

            syncEnabledCheckBox.Checked = Program._settings.EnableSync;
            // Setting Checked raises CheckedChanged only when the value actually changes, so the
            // handler is called directly. This applies the enabled state of the Sync controls even
            // when EnableSync matches the unchecked default.
            syncEnabledCheckBox_CheckedChanged(syncEnabledCheckBox, EventArgs.Empty);
            // The customer label and combo stay hidden until syncGetCustomersButton_Click, but the
            // stored customer is still added below so that its selection takes effect.
            syncCustomerLabel.Visible = false;
            syncCustomerComboBox.Visible = false;

            // Without stored sync settings the combo stays empty and the text boxes keep their
            // blank masks.
            if(syncSettings != null)
            {
                // The stored customer becomes the only item, and selecting it runs
                // syncCustomerComboBox_SelectedIndexChanged.
                syncCustomerComboBox.Items.Add(syncSettings.Customer);
                syncCustomerComboBox.SelectedIndex = 0;

                syncMinutesMaskedTextBox.Text = syncSettings.Minutes.ToString();
                syncFromMaskedTextBox.Text = syncSettings.FromHour.ToString();
                syncTillMaskedTextBox.Text = syncSettings.TillHour.ToString();
                syncHourOnlyMaskedTextBox.Text = syncSettings.HourOnly.ToString();
            }
        }

        /// <summary>
        /// Only closes the form; values already written by change handlers (language, menu items,
        /// Sync tab) stay in Program._settings.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// ProxyDialog is shown modally and disposed by the using block; its result is not read
        /// here.
        /// </summary>
        private void btnProxySettings_Click(object sender, EventArgs e)
        {
            using (ProxyDialog proxyDialog = new ProxyDialog())
                proxyDialog.ShowDialog();
        }

        /// <summary>
        /// Lists every supported culture except NotTranslated and selects the one equal to
        /// selectedLanguage, falling back to the first listed culture when that language is not in
        /// the list. First throws InvalidOperationException if no culture remains after the filter.
        /// </summary>
        private void InitializeLanguages(TranslationLanguage selectedLanguage)
        {
            TranslationLanguage[] languages = Translations.TranslationService.Instance.SupportedCultures
                .Where(i => i != TranslationLanguage.NotTranslated)
                .ToArray();
            if (!languages.Contains(selectedLanguage))
            {
                selectedLanguage = languages.First();
            }
            // cmbLanguage is Sorted, so the items can end up in a different order than the array.
            // The loop therefore searches for the matching item instead of reusing the array
            // index, and the fallback is first in SupportedCultures order, not in sorted order.
            cmbLanguage.Items.AddRange(languages.Select(language => new TranslationLanguageItem(language)).Cast<object>().ToArray());
            for (int index = 0; index < cmbLanguage.Items.Count; index++)
            {
                ITranslationLanguageItem item = cmbLanguage.Items[index] as ITranslationLanguageItem;
                if (item != null && item.TranslationLanguage == selectedLanguage)
                {
                    // Setting SelectedIndex raises cmbLanguage_SelectedIndexChanged, which stores
                    // the language in DefaultLanguage; after a fallback, that stores the fallback
                    // language even if the dialog is later cancelled.
                    cmbLanguage.SelectedIndex = index;
                    return;
                }
            }
        }

        /// <summary>
        /// Stores the picked language immediately; a SelectedIndex of -1 means nothing is selected
        /// and leaves the setting alone.
        /// </summary>
        private void cmbLanguage_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cmbLanguage.SelectedIndex > -1)
            {
                TranslationLanguage language = ((ITranslationLanguageItem)cmbLanguage.SelectedItem).TranslationLanguage;
                Program._settings.DefaultLanguage = language;
            }
        }

        /// <summary>
        /// Sets translated captions for the form title, both tab pages, the Options menu items and
        /// the Sync tab, and depends on optionsTabControl having at least two pages.
        /// </summary>
        private void GuiSetter()
        {
            this.Text = TranslationService.Instance.Translate("OptionsDialogTitle");
            this.optionsTabControl.TabPages[0].Text = TranslationService.Instance.Translate("TabTitleOptions");
            this.optionsTabControl.TabPages[1].Text = TranslationService.Instance.Translate("TabTitleSync");
            this.useCurrentTargetToolStripMenuItem.Text = TranslationService.Instance.Translate("UseTargetFromFile");
            this.cueBallonsToolStripMenuItem.Text = TranslationService.Instance.Translate("ShowCueBallons");
            this.enableMoveOrCopyFunctionalityToolStripMenuItem.Text = TranslationService.Instance.Translate("EnableMove");
            this.deleteSourceOnSuccessToolStripMenuItem.Text = TranslationService.Instance.Translate("DeleteSourceOnSuccess");
            this.showSourceInUploadDialogToolStripMenuItem.Text = TranslationService.Instance.Translate("EnableAddMyFolderUI");
            this.hideTargetFolderBrowserIfAvailableToolStripMenuItem.Text = TranslationService.Instance.Translate("HideTargetFolderBrowserIfAvailable");
            this.showOnlyTheLatestRecentDropObjectToolStripMenuItem.Text = TranslationService.Instance.Translate("ShowOnlyTheLatestRecentDropObject");
            this.syncEnabledCheckBox.Text = TranslationService.Instance.Translate("EnableAutomaticSync");
            this.syncMinutesLabel.Text = TranslationService.Instance.Translate("Interval");
            this.syncFromLabel.Text = TranslationService.Instance.Translate("SyncFrom");
            this.syncOnHourOnlyLabel.Text = TranslationService.Instance.Translate("OnHourOnlyFrom");
            this.syncTillLabel.Text = TranslationService.Instance.Translate("ShowTill");
            this.syncGetCustomersButton.Text = TranslationService.Instance.Translate("GetCustomers");
            this.syncCustomerLabel.Text = TranslationService.Instance.Translate("SyncCustomer");
        }

        /// <summary>
        /// Each Options menu item has CheckOnClick, so a click toggles Checked and this handler,
        /// like the six below, writes the new state to Program._settings at once.
        /// </summary>
        private void cueBallonsToolStripMenuItem_CheckedChanged(object sender, EventArgs e)
        {
            Program._settings.ShowCueBallons = cueBallonsToolStripMenuItem.Checked;
        }

        private void useCurrentTargetToolStripMenuItem_CheckedChanged(object sender, EventArgs e)
        {
            Program._settings.UseTargetFromCurrentlyOpenCVF = useCurrentTargetToolStripMenuItem.Checked;
        }

        private void enableMoveOrCopyFunctionalityToolStripMenuItem_CheckedChanged(object sender, EventArgs e)
        {
            Program._settings.EnableMoveOrCopy = enableMoveOrCopyFunctionalityToolStripMenuItem.Checked;
        }

        private void deleteSourceOnSuccessToolStripMenuItem_CheckedChanged(object sender, EventArgs e)
        {
            Program._settings.DeleteSourceFilesOnSuccess = deleteSourceOnSuccessToolStripMenuItem.Checked;
        }

        private void showSourceInUploadDialogToolStripMenuItem_CheckedChanged(object sender, EventArgs e)
        {
            Program._settings.ShowSource = showSourceInUploadDialogToolStripMenuItem.Checked;
        }

        private void showOnlyTheLatestRecentDropObjectToolStripMenuItem_CheckedChanged(object sender, EventArgs e)
        {
            Program._settings.ShowOnlyLatestRecentDrop = showOnlyTheLatestRecentDropObjectToolStripMenuItem.Checked;
        }

        private void hideTargetFolderBrowserIfAvailableToolStripMenuItem_CheckedChanged(object sender, EventArgs e)
        {
            Program._settings.HideTargetFolderBrowser = hideTargetFolderBrowserIfAvailableToolStripMenuItem.Checked;
        }

        /// <summary>
        /// Writes EnableSync and enables or disables all Sync-tab inputs together, including the
        /// customer controls while they are still hidden.
        /// </summary>
        private void syncEnabledCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            Program._settings.EnableSync = syncEnabledCheckBox.Checked;

            syncMinutesLabel.Enabled = syncEnabledCheckBox.Checked;
            syncMinutesMaskedTextBox.Enabled = syncEnabledCheckBox.Checked;
            syncFromLabel.Enabled = syncEnabledCheckBox.Checked;
            syncFromMaskedTextBox.Enabled = syncEnabledCheckBox.Checked;
            syncTillLabel.Enabled = syncEnabledCheckBox.Checked;
            syncTillMaskedTextBox.Enabled = syncEnabledCheckBox.Checked;
            syncOnHourOnlyLabel.Enabled = syncEnabledCheckBox.Checked;
            syncHourOnlyMaskedTextBox.Enabled = syncEnabledCheckBox.Checked;
            syncCustomerLabel.Enabled = syncEnabledCheckBox.Checked;
            syncCustomerComboBox.Enabled = syncEnabledCheckBox.Checked;
            syncGetCustomersButton.Enabled = syncEnabledCheckBox.Checked;
        }

        /// <summary>
        /// Shows the customer controls and refills the combo from Sync.GetPossibleSyncCustomers.
        /// The current text is read before Items.Clear wipes it, so the same customer is reselected
        /// if it is still listed. Otherwise the first customer is selected, and an empty list
        /// leaves nothing selected. Each selection runs syncCustomerComboBox_SelectedIndexChanged,
        /// which stores the customer.
        /// </summary>
        private void syncGetCustomersButton_Click(object sender, EventArgs e)
        {
            syncCustomerLabel.Visible = true;
            syncCustomerComboBox.Visible = true;

            List<CachedCustomer> customers = Sync.GetPossibleSyncCustomers();

            int preSelected = -1;
            string selectedCustomer = syncCustomerComboBox.Text;
            syncCustomerComboBox.Items.Clear();

            foreach(CachedCustomer customer in customers)
            {
                syncCustomerComboBox.Items.Add(customer);

                // When the combo showed no text, matching is skipped and the first customer is
                // taken.
                if (selectedCustomer != string.Empty)
                {
                    if (customer == selectedCustomer)
                    {
                        preSelected = syncCustomerComboBox.Items.IndexOf(customer);
                    }
                }
            }

            if (preSelected != -1)
            {
                syncCustomerComboBox.SelectedIndex = preSelected;
            }
            else if (syncCustomerComboBox.Items.Count > 0)
            {
                syncCustomerComboBox.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Builds an http address from the trimmed doc server name, the path /doc and a cid query
        /// carrying the doc customer id, then passes it to Process.Start. Trimming keeps padding
        /// around the server name out of the address.
        /// </summary>
        private void whatIsThisLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            ProcessStartInfo sInfo = new ProcessStartInfo("http://" + Sync.GetDocApiServer().Trim() + "/doc?cid=" + Sync.GetDocApiCustomerId().ToString());
            System.Diagnostics.Process.Start(sInfo);
        }

        /// <summary>
        /// Stores the selected customer's UserName and adjusts the Sync-tab layout from markers in
        /// the displayed text. The subscribe link is hidden first and shown again only for
        /// "(Synchronization)". For "(DocumentsAPI)" the customer label moves up to y 162, the
        /// client-id label sits at y 177 in front, and the help link moves to y 284. Any other text
        /// puts the label and link back at their built positions, y 178 and y 300.
        /// </summary>
        private void syncCustomerComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if(syncCustomerComboBox != null)
            {
                suscribeCheckBoxLink.Visible = false;

                CachedCustomer customer = (CachedCustomer)syncCustomerComboBox.SelectedItem;
                // SelectedItem is null when nothing is selected, such as right after Items.Clear,
                // and the update is then skipped.
                if(customer != null)
                {
                    Program._settings.SetCustomer(customer.UserName);
                    if(syncCustomerComboBox.Text.Contains("(Synchronization)"))
                    {
                        elevateLabel.Visible = false;

                        suscribeCheckBoxLink.Visible = true;
                    }

                    if(syncCustomerComboBox.Text.Contains("(DocumentsAPI)"))
                    {
                        syncCustomerLabel.Location = new Point(25, 162); ;

                        elevateLabel.Visible = true;
                        elevateLabel.Location = new Point(25, 177);
                        elevateLabel.Text = Sync.GetDocApiClientId();

                        elevateLabel.BringToFront();

                        whatIsThisLinkLabel.Location = new Point(25, 284);
                    }
                    else
                    {
                        syncCustomerLabel.Location = new Point(25, 178); ;
                        whatIsThisLinkLabel.Location = new Point(25, 300);
                    }
                }
            }
        }

        /// <summary>
        /// Runs on every text change. A ParseHour result of -1 is stored as 0, the value goes
        /// directly into SettingsDB, and ResetSync follows each change.
        /// </summary>
        private void syncHourOnlyMaskedTextBox_TextChanged(object sender, EventArgs e)
        {
            int hour = UIHelper.ParseHour(syncHourOnlyMaskedTextBox.Text, _syncErrorProvider);
            Program._settings.SettingsDB.SyncHourOnly = (hour == -1) ? 0 : hour;
            Program._settings.ResetSync();
        }

        /// <summary>
        /// A ParseHour result of -1 is stored as 24; as with the other Sync boxes, ResetSync runs
        /// on every change.
        /// </summary>
        private void syncTillMaskedTextBox_TextChanged(object sender, EventArgs e)
        {
            int hour = UIHelper.ParseHour(syncTillMaskedTextBox.Text, _syncErrorProvider);
            Program._settings.SettingsDB.SyncTillHour = (hour == -1) ? 24 : hour;
            Program._settings.ResetSync();
        }

        /// <summary>
        /// A ParseHour result of -1 is stored as 8.
        /// </summary>
        private void syncFromMaskedTextBox_TextChanged(object sender, EventArgs e)
        {
            int hour = UIHelper.ParseHour(syncFromMaskedTextBox.Text, _syncErrorProvider);
            Program._settings.SettingsDB.SyncFromHour = (hour == -1) ? 8 : hour;
            Program._settings.ResetSync();
        }

        /// <summary>
        /// The mask "999" allows up to three digits; a ParseMinutes result of -1 is stored as 10.
        /// </summary>
        private void syncMinutesMaskedTextBox_TextChanged(object sender, EventArgs e)
        {
            int minutes = UIHelper.ParseMinutes(syncMinutesMaskedTextBox.Text, _syncErrorProvider);
            Program._settings.SettingsDB.SyncMinutes = (minutes == -1) ? 10 : minutes;
            Program._settings.ResetSync();
        }

        private void suscribeCheckBoxLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Sync.SynchronizeAllMyFiles();
        }

        /// <summary>
        /// Disposes components before the base form disposes its controls; when disposing is false,
        /// only the base implementation runs.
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
        /// Builds the general controls and adds them to the form, then moves all of them except
        /// pnlButtons into tab page 0. Adding a control to a new parent removes it from the old
        /// one, so pnlButtons alone stays docked at the bottom of the form. The Sync controls get
        /// fixed positions on page 1, and the menu items get CheckOnClick and CheckedChanged
        /// handlers. ClientSize grows by 24 pixels for the menu strip, and the tab control starts
        /// at y 24 below it. The BeginInit and SuspendLayout calls are closed at the end.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(OptionsDialog));
            this.btnCancel = new Button();
            this.btnOK = new Button();
            this.pictureBox1 = new PictureBox();
            this.pictureBox2 = new PictureBox();
            this.pnlButtons = new Panel();
            this.cbAlwaysUseCRCCheck = new CheckBox();
            this.cbEnableProxy = new CheckBox();
            this.lblSendToName = new Label();
            this.lblSendToVersion = new Label();
            this.lblCopyright = new Label();
            this.lblCopyrightNotice = new Label();
            this.btnProxySettings = new Button();
            this.dvuBufferSize = new DescValueUnit();
            this.dvuTimeout = new DescValueUnit();
            this.sep2 = new HorizontalSeparatorWithTitle();
            this.sep3 = new HorizontalSeparatorWithTitle();
            this.sep4 = new HorizontalSeparatorWithTitle();
            this.sep1 = new HorizontalSeparatorWithTitle();
            this.sepLanguage = new HorizontalSeparatorWithTitle();
            this.cmbLanguage = new ComboBox();
            this.labLanguageDescription = new Label();
            ((ISupportInitialize)this.pictureBox1).BeginInit();
            ((ISupportInitialize)this.pictureBox2).BeginInit();
            this.pnlButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnCancel.BackColor = SystemColors.Control;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.ForeColor = SystemColors.ControlText;
            this.btnCancel.Location = new Point(364, 5);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = false;
            this.btnCancel.Click += this.btnCancel_Click;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnOK.BackColor = SystemColors.Control;
            this.btnOK.ForeColor = SystemColors.ControlText;
            this.btnOK.Location = new Point(283, 5);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.TabIndex = 0;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = false;
            this.btnOK.Click += this.btnOK_Click;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.pictureBox1.Image = (Image)resources.GetObject("pictureBox1.Image");
            this.pictureBox1.Location = new Point(99, -8);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(355, 72);
            this.pictureBox1.TabIndex = 10;
            this.pictureBox1.TabStop = false;
            // 
            // pictureBox2
            // 
            this.pictureBox2.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.pictureBox2.Image = (Image)resources.GetObject("pictureBox2.Image");
            this.pictureBox2.Location = new Point(-3, -8);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new Size(332, 72);
            this.pictureBox2.SizeMode = PictureBoxSizeMode.StretchImage;
            this.pictureBox2.TabIndex = 11;
            this.pictureBox2.TabStop = false;
            // 
            // pnlButtons
            // 
            this.pnlButtons.Controls.Add(this.btnCancel);
            this.pnlButtons.Controls.Add(this.btnOK);
            this.pnlButtons.Dock = DockStyle.Bottom;
            this.pnlButtons.Location = new Point(0, 424);
            this.pnlButtons.Name = "pnlButtons";
            this.pnlButtons.Size = new Size(451, 40);
            this.pnlButtons.TabIndex = 16;
            // 
            // cbAlwaysUseCRCCheck
            // 
            this.cbAlwaysUseCRCCheck.Location = new Point(20, 152);
            this.cbAlwaysUseCRCCheck.Name = "cbAlwaysUseCRCCheck";
            this.cbAlwaysUseCRCCheck.Size = new Size(419, 17);
            this.cbAlwaysUseCRCCheck.TabIndex = 4;
            this.cbAlwaysUseCRCCheck.Text = "Always use CRC check";
            this.cbAlwaysUseCRCCheck.UseVisualStyleBackColor = true;
            // 
            // cbEnableProxy
            // 
            this.cbEnableProxy.AutoSize = true;
            this.cbEnableProxy.Location = new Point(20, 281);
            this.cbEnableProxy.Name = "cbEnableProxy";
            this.cbEnableProxy.Size = new Size(88, 17);
            this.cbEnableProxy.TabIndex = 9;
            this.cbEnableProxy.Text = "Enable Proxy";
            this.cbEnableProxy.UseVisualStyleBackColor = true;
            // 
            // lblSendToName
            // 
            this.lblSendToName.AutoSize = true;
            this.lblSendToName.Location = new Point(17, 332);
            this.lblSendToName.Name = "lblSendToName";
            this.lblSendToName.Size = new Size(95, 13);
            this.lblSendToName.TabIndex = 12;
            this.lblSendToName.Text = "Evdavex Send To";
            // 
            // lblSendToVersion
            // 
            this.lblSendToVersion.AutoSize = true;
            this.lblSendToVersion.Location = new Point(234, 332);
            this.lblSendToVersion.Name = "lblSendToVersion";
            this.lblSendToVersion.Size = new Size(90, 13);
            this.lblSendToVersion.TabIndex = 15;
            this.lblSendToVersion.Text = "Version: 2.00.000";
            // 
            // lblCopyright
            // 
            this.lblCopyright.AutoSize = true;
            this.lblCopyright.Location = new Point(17, 345);
            this.lblCopyright.Name = "lblCopyright";
            this.lblCopyright.Size = new Size(78, 13);
            this.lblCopyright.TabIndex = 13;
            this.lblCopyright.Text = "Copyright 2009";
            // 
            // lblCopyrightNotice
            // 
            this.lblCopyrightNotice.Location = new Point(17, 370);
            this.lblCopyrightNotice.Name = "lblCopyrightNotice";
            this.lblCopyrightNotice.Size = new Size(422, 39);
            this.lblCopyrightNotice.TabIndex = 14;
            this.lblCopyrightNotice.Text = "Some blah blah";
            // 
            // btnProxySettings
            // 
            this.btnProxySettings.BackColor = SystemColors.Control;
            this.btnProxySettings.Location = new Point(347, 277);
            this.btnProxySettings.Name = "btnProxySettings";
            this.btnProxySettings.Size = new Size(92, 23);
            this.btnProxySettings.TabIndex = 10;
            this.btnProxySettings.Text = "Settings";
            this.btnProxySettings.UseVisualStyleBackColor = false;
            this.btnProxySettings.Click += this.btnProxySettings_Click;
            // 
            // dvuBufferSize
            // 
            this.dvuBufferSize.Description = "Buffer Size";
            this.dvuBufferSize.Location = new Point(20, 229);
            this.dvuBufferSize.Name = "dvuBufferSize";
            this.dvuBufferSize.Size = new Size(262, 21);
            this.dvuBufferSize.TabIndex = 7;
            this.dvuBufferSize.Unit = "bytes";
            this.dvuBufferSize.Value = "1048576";
            // 
            // dvuTimeout
            // 
            this.dvuTimeout.Description = "Timeout";
            this.dvuTimeout.Location = new Point(20, 202);
            this.dvuTimeout.Name = "dvuTimeout";
            this.dvuTimeout.Size = new Size(262, 21);
            this.dvuTimeout.TabIndex = 6;
            this.dvuTimeout.Unit = "sec";
            this.dvuTimeout.Value = "60";
            // 
            // sep2
            // 
            this.sep2.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.sep2.Location = new Point(12, 175);
            this.sep2.Name = "sep2";
            this.sep2.Size = new Size(427, 21);
            this.sep2.TabIndex = 0;
            this.sep2.TabStop = false;
            this.sep2.Title = "Connection";
            // 
            // sep3
            // 
            this.sep3.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.sep3.Location = new Point(12, 256);
            this.sep3.Name = "sep3";
            this.sep3.Size = new Size(427, 21);
            this.sep3.TabIndex = 0;
            this.sep3.TabStop = false;
            this.sep3.Title = "Proxy";
            // 
            // sep4
            // 
            this.sep4.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.sep4.Location = new Point(12, 306);
            this.sep4.Name = "sep4";
            this.sep4.Size = new Size(427, 21);
            this.sep4.TabIndex = 0;
            this.sep4.TabStop = false;
            this.sep4.Title = "";
            // 
            // sep1
            // 
            this.sep1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.sep1.Location = new Point(12, 125);
            this.sep1.Name = "sep1";
            this.sep1.Size = new Size(427, 21);
            this.sep1.TabIndex = 0;
            this.sep1.TabStop = false;
            this.sep1.Title = "Options";
            // 
            // sepLanguage
            // 
            this.sepLanguage.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.sepLanguage.Location = new Point(12, 70);
            this.sepLanguage.Name = "sepLanguage";
            this.sepLanguage.Size = new Size(427, 21);
            this.sepLanguage.TabIndex = 0;
            this.sepLanguage.TabStop = false;
            this.sepLanguage.Title = "Options";
            // 
            // cmbLanguage
            // 
            this.cmbLanguage.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.cmbLanguage.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbLanguage.FormattingEnabled = true;
            this.cmbLanguage.Location = new Point(297, 95);
            this.cmbLanguage.Name = "cmbLanguage";
            this.cmbLanguage.Size = new Size(142, 21);
            this.cmbLanguage.Sorted = true;
            this.cmbLanguage.TabIndex = 2;
            this.cmbLanguage.SelectedIndexChanged += this.cmbLanguage_SelectedIndexChanged;
            // 
            // labLanguageDescription
            // 
            this.labLanguageDescription.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.labLanguageDescription.Location = new Point(17, 94);
            this.labLanguageDescription.Name = "labLanguageDescription";
            this.labLanguageDescription.Size = new Size(274, 21);
            this.labLanguageDescription.TabIndex = 1;
            this.labLanguageDescription.Text = "Language (restart of the add-in neccessary):";
            this.labLanguageDescription.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // OptionsDialog
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.WhiteSmoke;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(451, 464);
            this.Controls.Add(this.cmbLanguage);
            this.Controls.Add(this.labLanguageDescription);
            this.Controls.Add(this.sepLanguage);
            this.Controls.Add(this.dvuBufferSize);
            this.Controls.Add(this.dvuTimeout);
            this.Controls.Add(this.sep2);
            this.Controls.Add(this.sep3);
            this.Controls.Add(this.sep4);
            this.Controls.Add(this.sep1);
            this.Controls.Add(this.btnProxySettings);
            this.Controls.Add(this.lblCopyrightNotice);
            this.Controls.Add(this.lblCopyright);
            this.Controls.Add(this.lblSendToVersion);
            this.Controls.Add(this.lblSendToName);
            this.Controls.Add(this.cbEnableProxy);
            this.Controls.Add(this.cbAlwaysUseCRCCheck);
            this.Controls.Add(this.pnlButtons);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.pictureBox2);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "OptionsDialog";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = SizeGripStyle.Hide;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Evdavex Send-To";
            this.Load += this.OptionsDialog_Load;
            // 
            // option menu, tabs and Sync tab
            // 
            this.optionsMenuStrip = new MenuStrip { Dock = DockStyle.Top };
            this.optionsMenuItem = new ToolStripMenuItem("Options");
            this.useCurrentTargetToolStripMenuItem = new ToolStripMenuItem { CheckOnClick = true };
            this.cueBallonsToolStripMenuItem = new ToolStripMenuItem { CheckOnClick = true };
            this.enableMoveOrCopyFunctionalityToolStripMenuItem = new ToolStripMenuItem { CheckOnClick = true };
            this.deleteSourceOnSuccessToolStripMenuItem = new ToolStripMenuItem { CheckOnClick = true };
            this.showSourceInUploadDialogToolStripMenuItem = new ToolStripMenuItem { CheckOnClick = true };
            this.hideTargetFolderBrowserIfAvailableToolStripMenuItem = new ToolStripMenuItem { CheckOnClick = true };
            this.showOnlyTheLatestRecentDropObjectToolStripMenuItem = new ToolStripMenuItem { CheckOnClick = true };
            this.optionsMenuItem.DropDownItems.AddRange(new ToolStripItem[] { this.useCurrentTargetToolStripMenuItem, this.cueBallonsToolStripMenuItem, this.enableMoveOrCopyFunctionalityToolStripMenuItem, this.deleteSourceOnSuccessToolStripMenuItem, this.showSourceInUploadDialogToolStripMenuItem, this.hideTargetFolderBrowserIfAvailableToolStripMenuItem, this.showOnlyTheLatestRecentDropObjectToolStripMenuItem });
            this.optionsMenuStrip.Items.Add(this.optionsMenuItem);
            this.useCurrentTargetToolStripMenuItem.CheckedChanged += this.useCurrentTargetToolStripMenuItem_CheckedChanged;
            this.cueBallonsToolStripMenuItem.CheckedChanged += this.cueBallonsToolStripMenuItem_CheckedChanged;
            this.enableMoveOrCopyFunctionalityToolStripMenuItem.CheckedChanged += this.enableMoveOrCopyFunctionalityToolStripMenuItem_CheckedChanged;
            this.deleteSourceOnSuccessToolStripMenuItem.CheckedChanged += this.deleteSourceOnSuccessToolStripMenuItem_CheckedChanged;
            this.showSourceInUploadDialogToolStripMenuItem.CheckedChanged += this.showSourceInUploadDialogToolStripMenuItem_CheckedChanged;
            this.hideTargetFolderBrowserIfAvailableToolStripMenuItem.CheckedChanged += this.hideTargetFolderBrowserIfAvailableToolStripMenuItem_CheckedChanged;
            this.showOnlyTheLatestRecentDropObjectToolStripMenuItem.CheckedChanged += this.showOnlyTheLatestRecentDropObjectToolStripMenuItem_CheckedChanged;
            this.optionsTabControl = new TabControl { Location = new Point(0, 24), Size = new Size(451, 414), Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom };
            this.optionsTabControl.TabPages.Add(new TabPage { BackColor = Color.WhiteSmoke, Size = new Size(443, 388) });
            this.optionsTabControl.TabPages.Add(new TabPage { BackColor = Color.WhiteSmoke, Size = new Size(443, 388) });
            foreach (Control control in new Control[] { this.cmbLanguage, this.labLanguageDescription, this.sepLanguage, this.dvuBufferSize, this.dvuTimeout, this.sep2, this.sep3, this.sep4, this.sep1, this.btnProxySettings, this.lblCopyrightNotice, this.lblCopyright, this.lblSendToVersion, this.lblSendToName, this.cbEnableProxy, this.cbAlwaysUseCRCCheck, this.pictureBox1, this.pictureBox2 })
            {
                this.optionsTabControl.TabPages[0].Controls.Add(control);
            }

            this._syncErrorProvider = new ErrorProvider { ContainerControl = this };
            this.syncEnabledCheckBox = new CheckBox { Location = new Point(25, 20), Size = new Size(380, 20) };
            this.syncMinutesLabel = new Label { Location = new Point(25, 50), Size = new Size(180, 20) };
            this.syncMinutesMaskedTextBox = new MaskedTextBox { Mask = "999", PromptChar = ' ', Location = new Point(210, 48), Size = new Size(50, 20) };
            this.syncFromLabel = new Label { Location = new Point(25, 80), Size = new Size(180, 20) };
            this.syncFromMaskedTextBox = new MaskedTextBox { Mask = "99", PromptChar = ' ', Location = new Point(210, 78), Size = new Size(50, 20) };
            this.syncTillLabel = new Label { Location = new Point(270, 80), Size = new Size(60, 20) };
            this.syncTillMaskedTextBox = new MaskedTextBox { Mask = "99", PromptChar = ' ', Location = new Point(335, 78), Size = new Size(50, 20) };
            this.syncOnHourOnlyLabel = new Label { Location = new Point(25, 110), Size = new Size(180, 20) };
            this.syncHourOnlyMaskedTextBox = new MaskedTextBox { Mask = "99", PromptChar = ' ', Location = new Point(210, 108), Size = new Size(50, 20) };
            this.syncGetCustomersButton = new Button { Location = new Point(25, 140), Size = new Size(150, 23) };
            this.syncCustomerLabel = new Label { Location = new Point(25, 178), Size = new Size(180, 20) };
            this.syncCustomerComboBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(25, 200), Size = new Size(380, 21) };
            this.elevateLabel = new Label { Location = new Point(25, 177), Size = new Size(380, 20), Visible = false };
            this.suscribeCheckBoxLink = new LinkLabel { Text = "Synchronize all my files", Location = new Point(25, 230), Size = new Size(380, 20), Visible = false };
            this.whatIsThisLinkLabel = new LinkLabel { Text = "?", Location = new Point(25, 300), Size = new Size(380, 20) };
            this.syncEnabledCheckBox.CheckedChanged += this.syncEnabledCheckBox_CheckedChanged;
            this.syncMinutesMaskedTextBox.TextChanged += this.syncMinutesMaskedTextBox_TextChanged;
            this.syncFromMaskedTextBox.TextChanged += this.syncFromMaskedTextBox_TextChanged;
            this.syncTillMaskedTextBox.TextChanged += this.syncTillMaskedTextBox_TextChanged;
            this.syncHourOnlyMaskedTextBox.TextChanged += this.syncHourOnlyMaskedTextBox_TextChanged;
            this.syncGetCustomersButton.Click += this.syncGetCustomersButton_Click;
            this.syncCustomerComboBox.SelectedIndexChanged += this.syncCustomerComboBox_SelectedIndexChanged;
            this.suscribeCheckBoxLink.LinkClicked += this.suscribeCheckBoxLink_LinkClicked;
            this.whatIsThisLinkLabel.LinkClicked += this.whatIsThisLinkLabel_LinkClicked;
            this.optionsTabControl.TabPages[1].Controls.AddRange(new Control[] { this.syncEnabledCheckBox, this.syncMinutesLabel, this.syncMinutesMaskedTextBox, this.syncFromLabel, this.syncFromMaskedTextBox, this.syncTillLabel, this.syncTillMaskedTextBox, this.syncOnHourOnlyLabel, this.syncHourOnlyMaskedTextBox, this.syncGetCustomersButton, this.syncCustomerLabel, this.syncCustomerComboBox, this.elevateLabel, this.suscribeCheckBoxLink, this.whatIsThisLinkLabel });
            this.ClientSize = new Size(451, 464 + 24);
            this.Controls.Add(this.optionsTabControl);
            this.Controls.Add(this.optionsMenuStrip);
            this.MainMenuStrip = this.optionsMenuStrip;
            ((ISupportInitialize)this.pictureBox1).EndInit();
            ((ISupportInitialize)this.pictureBox2).EndInit();
            this.pnlButtons.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
