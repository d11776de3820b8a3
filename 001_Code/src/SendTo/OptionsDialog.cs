using Evdavex.Globalization;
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

        private DescValueUnit dvuTimeout;

        private DescValueUnit dvuBufferSize;

        private HorizontalSeparatorWithTitle sep1;

        private HorizontalSeparatorWithTitle sepLanguage;

        private ComboBox cmbLanguage;

        private Label labLanguageDescription;

        public OptionsDialog()
        {
            InitializeComponent();
        }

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
            DialogResult = DialogResult.OK;
            Close();
        }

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
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void btnProxySettings_Click(object sender, EventArgs e)
        {
            new ProxyDialog().ShowDialog();
        }

        private void InitializeLanguages(TranslationLanguage selectedLanguage)
        {
            TranslationLanguage[] languages = Translations.TranslationService.Instance.SupportedCultures
                .Where(i => i != TranslationLanguage.NotTranslated)
                .ToArray();
            if (!languages.Contains(selectedLanguage))
            {
                selectedLanguage = languages.First();
            }
            cmbLanguage.Items.AddRange(languages.Select(language => new TranslationLanguageItem(language)).Cast<object>().ToArray());
            for (int index = 0; index < cmbLanguage.Items.Count; index++)
            {
                ITranslationLanguageItem item = cmbLanguage.Items[index] as ITranslationLanguageItem;
                if (item != null && item.TranslationLanguage == selectedLanguage)
                {
                    cmbLanguage.SelectedIndex = index;
                    return;
                }
            }
        }

        private void cmbLanguage_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cmbLanguage.SelectedIndex > -1)
            {
                TranslationLanguage language = ((ITranslationLanguageItem)cmbLanguage.SelectedItem).TranslationLanguage;
                Program._settings.DefaultLanguage = language;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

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
            ((ISupportInitialize)this.pictureBox1).EndInit();
            ((ISupportInitialize)this.pictureBox2).EndInit();
            this.pnlButtons.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
