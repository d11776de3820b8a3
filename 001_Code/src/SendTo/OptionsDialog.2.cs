using SendTo.Code;
using SendTo.Code.Cache;
using SendTo.Translations;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace SendTo
{
    public partial class OptionsDialog : Form
    {
        public OptionsDialog()
        {
            InitializeComponent();
        }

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

        private void OptionsDialog_Load(object sender, EventArgs e)
        {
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
            syncCustomerLabel.Visible = false;
            syncCustomerComboBox.Visible = false;

            if(syncSettings != null)
            {
                syncCustomerComboBox.Items.Add(syncSettings.Customer);
                syncCustomerComboBox.SelectedIndex = 0;

                syncMinutesMaskedTextBox.Text = syncSettings.Minutes.ToString();
                syncFromMaskedTextBox.Text = syncSettings.FromHour.ToString();
                syncTillMaskedTextBox.Text = syncSettings.TillHour.ToString();
                syncHourOnlyMaskedTextBox.Text = syncSettings.HourOnly.ToString();
            }
        }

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

        private void syncGetCustomersButton_Click(object sender, EventArgs e)
        {
            syncCustomerLabel.Visible = true;
            syncCustomerComboBox.Visible = true;

            List<CachedCustomer> customers = Sync.GetPossibleSyncCustomers();

            int preSelected = -1;

            foreach(CachedCustomer customer in customers)
            {
                syncCustomerComboBox.Items.Add(customer);

                if (syncCustomerComboBox.Text != string.Empty)
                {
                    if (customer == syncCustomerComboBox.Text)
                    {
                        preSelected = syncCustomerComboBox.Items.IndexOf(customer);
                    }
                }
            }

            if (preSelected != -1)
            {
                syncCustomerComboBox.SelectedIndex = preSelected;
            }
            else
            {
                syncCustomerComboBox.SelectedIndex = 0;
            }
        }

        private void whatIsThisLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            ProcessStartInfo sInfo = new ProcessStartInfo("http://" + Sync.GetDocApiServer().Trim() + "/doc?cid=" + Sync.GetDocApiCustomerId().ToString());
            Process.Start(sInfo);
        }

        private void syncCustomerComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if(syncCustomerComboBox != null)
            {
                suscribeCheckBoxLink.Visible = false;

                CachedCustomer customer = (CachedCustomer)syncCustomerComboBox.SelectedItem;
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

        private void syncHourOnlyMaskedTextBox_TextChanged(object sender, EventArgs e)
        {
            int hour = UIHelper.ParseHour(syncHourOnlyMaskedTextBox.Text, _syncErrorProvider);
            Program._settings.SettingsDB.SyncHourOnly = (hour == -1) ? 0 : hour;
            Program._settings.ResetSync();
        }

        private void syncTillMaskedTextBox_TextChanged(object sender, EventArgs e)
        {
            int hour = UIHelper.ParseHour(syncTillMaskedTextBox.Text, _syncErrorProvider);
            Program._settings.SettingsDB.SyncTillHour = (hour == -1) ? 24 : hour;
            Program._settings.ResetSync();
        }

        private void syncFromMaskedTextBox_TextChanged(object sender, EventArgs e)
        {
            int hour = UIHelper.ParseHour(syncFromMaskedTextBox.Text, _syncErrorProvider);
            Program._settings.SettingsDB.SyncFromHour = (hour == -1) ? 8 : hour;
            Program._settings.ResetSync();
        }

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
    }
}
