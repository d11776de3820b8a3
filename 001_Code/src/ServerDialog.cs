/*
 * Windows Forms dialog that takes a server URL and one of three login methods (user name and
 * password, client certificate, or SAML user), logs in, and on success adds a new server or
 * replaces the one being modified through ControlActions. On OK, the click handler checks the
 * input on the UI thread, disables the controls and stores a new Server in a static field. It then
 * starts a worker thread that logs in, turns the result into a static error text (null meaning
 * success) and raises the static LoginAttempted event. Each open dialog subscribes its callback to
 * that event on Load and unsubscribes on FormClosed. The callback then either re-enables the
 * controls and shows the error, or closes the dialog with DialogResult.OK.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Windows.Forms;
using Brainloop.Client.Tools.Helpers;
using SendTo.Code;
using SendTo.Code.Enums;
using SendTo.Code.Exceptions;
using SendTo.Translations;

namespace SendTo
{
    /// <summary>
    /// Dialog for managing server connections.
    /// </summary>
    public class ServerDialog : Form
    {
        #region Delegates

        /// <summary>
        /// Carries no arguments; subscribers read the outcome from the static errorMessageText and
        /// newServer fields.
        /// </summary>
        public delegate void LoginAttemptedEvent();

        #endregion

        #region Dynamic loaded Controls

        /// <summary>
        /// InitializeComponent never assigns this container, so the null check in Dispose is what
        /// keeps disposal from failing.
        /// </summary>
        private IContainer components;
        private Button btnOK;
        private Button btnCancel;
        public ComboBox txtSystemURL;
        private Panel panelButtons;
        private Label lblServerURL;
        /// <summary>
        /// Static and shared by every instance: Connect resets it to null and sets it on any
        /// failure, and LoginErrorCallback reads null as success.
        /// </summary>
        private static string errorMessageText = string.Empty;
        private bool isKnownSitesFilled = false;
        private PictureBox pictureBox1;
        private PictureBox pictureBox2;
        private Label lblAddServerDescription;
        public TabControl tabControlAuthentication;
        public TabPage tabUsername;
        /// <summary>
        /// Checked by default; only the user name and password path copies it into the new Server.
        /// </summary>
        public CheckBox cbRememberPassword;
        public TextBox txtPassword;
        public TextBox txtUsername;
        private Controls.LabelRequiredMarkable lblPassword;
        private Label lblUsername;
        public TabPage tabCertificate;
        public TextBox txtCertificateSubject;
        private Label lblCertSubject;
        public TextBox txtCertificateIssuer;
        private Label lblCertIssuer;
        private Button btnSelectCertificate;
        public TabPage tabSaml;
        public TextBox txtSamlUser;
        private Label lblSamlUser;
        private Label lblLoginMethod;
        /// <summary>
        /// Read-only and filled only by the certificate picker; together with issuer and subject it
        /// is used to look the certificate up again when OK is pressed.
        /// </summary>
        public TextBox txtCertificateSerialnumer;
        private Label lblCertSerialnumer;

        /// <summary>
        ///     Really clean up.
        /// </summary>
        /// <param name="disposing">Is it allowed to clean up.</param>
        protected override void Dispose(bool disposing)
        {
            // True only for an explicit Dispose, the only case where managed members such as the
            // tool tip may still be touched.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }

                // The tool tip is created by a field initializer rather than added to components,
                // so it has to be disposed here separately.
                toolTip.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Hidden by the designer, but btnOK_Click tests Enabled rather than Visible when reading
        /// its Checked state.
        /// </summary>
        public CheckBox cbEnableCertificatePinning;

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Builds and lays out all controls and wires every event handler. btnOK is the
        /// AcceptButton and btnCancel the CancelButton, so Enter and Escape trigger them.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ServerDialog));
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.txtSystemURL = new System.Windows.Forms.ComboBox();
            this.panelButtons = new System.Windows.Forms.Panel();
            this.lblServerURL = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.lblAddServerDescription = new System.Windows.Forms.Label();
            this.tabControlAuthentication = new System.Windows.Forms.TabControl();
            this.tabUsername = new System.Windows.Forms.TabPage();
            this.cbRememberPassword = new System.Windows.Forms.CheckBox();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.txtUsername = new System.Windows.Forms.TextBox();
            this.lblPassword = new Controls.LabelRequiredMarkable();
            this.lblUsername = new System.Windows.Forms.Label();
            this.tabCertificate = new System.Windows.Forms.TabPage();
            this.txtCertificateSerialnumer = new System.Windows.Forms.TextBox();
            this.lblCertSerialnumer = new System.Windows.Forms.Label();
            this.txtCertificateSubject = new System.Windows.Forms.TextBox();
            this.lblCertSubject = new System.Windows.Forms.Label();
            this.txtCertificateIssuer = new System.Windows.Forms.TextBox();
            this.lblCertIssuer = new System.Windows.Forms.Label();
            this.btnSelectCertificate = new System.Windows.Forms.Button();
            this.tabSaml = new System.Windows.Forms.TabPage();
            this.txtSamlUser = new System.Windows.Forms.TextBox();
            this.lblSamlUser = new System.Windows.Forms.Label();
            this.lblLoginMethod = new System.Windows.Forms.Label();
            this.cbEnableCertificatePinning = new System.Windows.Forms.CheckBox();
            this.panelButtons.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            this.tabControlAuthentication.SuspendLayout();
            this.tabUsername.SuspendLayout();
            this.tabCertificate.SuspendLayout();
            this.tabSaml.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.BackColor = System.Drawing.SystemColors.Control;
            this.btnOK.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btnOK.Location = new System.Drawing.Point(342, 4);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 4;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = false;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.BackColor = System.Drawing.SystemColors.Control;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btnCancel.Location = new System.Drawing.Point(430, 4);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = false;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // txtSystemURL
            // 
            this.txtSystemURL.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.txtSystemURL.Location = new System.Drawing.Point(15, 128);
            this.txtSystemURL.Name = "txtSystemURL";
            this.txtSystemURL.Size = new System.Drawing.Size(489, 21);
            this.txtSystemURL.TabIndex = 0;
            this.txtSystemURL.Text = "https://";
            // 
            // panelButtons
            // 
            this.panelButtons.Controls.Add(this.btnCancel);
            this.panelButtons.Controls.Add(this.btnOK);
            this.panelButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelButtons.Location = new System.Drawing.Point(0, 357);
            this.panelButtons.Name = "panelButtons";
            this.panelButtons.Size = new System.Drawing.Size(517, 39);
            this.panelButtons.TabIndex = 17;
            // 
            // lblServerURL
            // 
            this.lblServerURL.AutoSize = true;
            this.lblServerURL.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblServerURL.Location = new System.Drawing.Point(12, 112);
            this.lblServerURL.Name = "lblServerURL";
            this.lblServerURL.Size = new System.Drawing.Size(63, 13);
            this.lblServerURL.TabIndex = 0;
            this.lblServerURL.Text = "Server URL";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(162, -3);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(355, 72);
            this.pictureBox1.TabIndex = 22;
            this.pictureBox1.TabStop = false;
            // 
            // pictureBox2
            // 
            this.pictureBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
            this.pictureBox2.Location = new System.Drawing.Point(0, -3);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(275, 72);
            this.pictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox2.TabIndex = 23;
            this.pictureBox2.TabStop = false;
            // 
            // lblAddServerDescription
            // 
            this.lblAddServerDescription.Location = new System.Drawing.Point(12, 72);
            this.lblAddServerDescription.Name = "lblAddServerDescription";
            this.lblAddServerDescription.Size = new System.Drawing.Size(456, 40);
            this.lblAddServerDescription.TabIndex = 24;
            this.lblAddServerDescription.Text = "Blah blha blah";
            // 
            // tabControlAuthentication
            // 
            this.tabControlAuthentication.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControlAuthentication.Controls.Add(this.tabUsername);
            this.tabControlAuthentication.Controls.Add(this.tabCertificate);
            this.tabControlAuthentication.Controls.Add(this.tabSaml);
            this.tabControlAuthentication.Location = new System.Drawing.Point(15, 182);
            this.tabControlAuthentication.Name = "tabControlAuthentication";
            this.tabControlAuthentication.SelectedIndex = 0;
            this.tabControlAuthentication.Size = new System.Drawing.Size(489, 136);
            this.tabControlAuthentication.TabIndex = 25;
            this.tabControlAuthentication.SelectedIndexChanged += new System.EventHandler(this.tabControlAuthentication_SelectedIndexChanged);
            // 
            // tabUsername
            // 
            this.tabUsername.Controls.Add(this.cbRememberPassword);
            this.tabUsername.Controls.Add(this.txtPassword);
            this.tabUsername.Controls.Add(this.txtUsername);
            this.tabUsername.Controls.Add(this.lblPassword);
            this.tabUsername.Controls.Add(this.lblUsername);
            this.tabUsername.Location = new System.Drawing.Point(4, 22);
            this.tabUsername.Name = "tabUsername";
            this.tabUsername.Padding = new System.Windows.Forms.Padding(3);
            this.tabUsername.Size = new System.Drawing.Size(481, 110);
            this.tabUsername.TabIndex = 0;
            this.tabUsername.Text = "Username & Password";
            this.tabUsername.UseVisualStyleBackColor = true;
            // 
            // cbRememberPassword
            // 
            this.cbRememberPassword.Checked = true;
            this.cbRememberPassword.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbRememberPassword.Location = new System.Drawing.Point(143, 64);
            this.cbRememberPassword.Name = "cbRememberPassword";
            this.cbRememberPassword.Size = new System.Drawing.Size(329, 20);
            this.cbRememberPassword.TabIndex = 21;
            this.cbRememberPassword.Text = "Remember password?";
            this.cbRememberPassword.UseVisualStyleBackColor = true;
            // 
            // txtPassword
            // 
            this.txtPassword.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.txtPassword.Location = new System.Drawing.Point(143, 38);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.PasswordChar = '*';
            this.txtPassword.Size = new System.Drawing.Size(332, 20);
            this.txtPassword.TabIndex = 3;
            this.txtPassword.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtPassword_KeyDown);
            // 
            // txtUsername
            // 
            this.txtUsername.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.txtUsername.Location = new System.Drawing.Point(143, 12);
            this.txtUsername.Name = "txtUsername";
            this.txtUsername.Size = new System.Drawing.Size(332, 20);
            this.txtUsername.TabIndex = 1;
            this.txtUsername.TextChanged += new System.EventHandler(this.txtUsername_TextChanged);
            // 
            // lblPassword
            // 
            this.lblPassword.Location = new System.Drawing.Point(6, 38);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.RequiredField = false;
            this.lblPassword.Size = new System.Drawing.Size(131, 20);
            this.lblPassword.TabIndex = 2;
            this.lblPassword.Text = "Password:";
            this.lblPassword.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblUsername
            // 
            this.lblUsername.Location = new System.Drawing.Point(6, 12);
            this.lblUsername.Name = "lblUsername";
            this.lblUsername.Size = new System.Drawing.Size(131, 20);
            this.lblUsername.TabIndex = 0;
            this.lblUsername.Text = "Username:";
            this.lblUsername.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tabCertificate
            // 
            this.tabCertificate.Controls.Add(this.txtCertificateSerialnumer);
            this.tabCertificate.Controls.Add(this.lblCertSerialnumer);
            this.tabCertificate.Controls.Add(this.txtCertificateSubject);
            this.tabCertificate.Controls.Add(this.lblCertSubject);
            this.tabCertificate.Controls.Add(this.txtCertificateIssuer);
            this.tabCertificate.Controls.Add(this.lblCertIssuer);
            this.tabCertificate.Controls.Add(this.btnSelectCertificate);
            this.tabCertificate.Location = new System.Drawing.Point(4, 22);
            this.tabCertificate.Name = "tabCertificate";
            this.tabCertificate.Padding = new System.Windows.Forms.Padding(3);
            this.tabCertificate.Size = new System.Drawing.Size(481, 110);
            this.tabCertificate.TabIndex = 1;
            this.tabCertificate.Text = "Certificate";
            this.tabCertificate.UseVisualStyleBackColor = true;
            // 
            // txtCertificateSerialnumer
            // 
            this.txtCertificateSerialnumer.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.txtCertificateSerialnumer.Location = new System.Drawing.Point(143, 64);
            this.txtCertificateSerialnumer.Name = "txtCertificateSerialnumer";
            this.txtCertificateSerialnumer.ReadOnly = true;
            this.txtCertificateSerialnumer.Size = new System.Drawing.Size(187, 20);
            this.txtCertificateSerialnumer.TabIndex = 9;
            this.txtCertificateSerialnumer.TextChanged += new System.EventHandler(this.txtCertificateSerialnumer_TextChanged);
            // 
            // lblCertSerialnumer
            // 
            this.lblCertSerialnumer.Location = new System.Drawing.Point(6, 64);
            this.lblCertSerialnumer.Name = "lblCertSerialnumer";
            this.lblCertSerialnumer.Size = new System.Drawing.Size(131, 20);
            this.lblCertSerialnumer.TabIndex = 8;
            this.lblCertSerialnumer.Text = "SN:";
            this.lblCertSerialnumer.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtCertificateSubject
            // 
            this.txtCertificateSubject.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.txtCertificateSubject.Location = new System.Drawing.Point(143, 38);
            this.txtCertificateSubject.Name = "txtCertificateSubject";
            this.txtCertificateSubject.ReadOnly = true;
            this.txtCertificateSubject.Size = new System.Drawing.Size(332, 20);
            this.txtCertificateSubject.TabIndex = 7;
            this.txtCertificateSubject.TextChanged += new System.EventHandler(this.txtCertificateSubject_TextChanged);
            // 
            // lblCertSubject
            // 
            this.lblCertSubject.Location = new System.Drawing.Point(6, 38);
            this.lblCertSubject.Name = "lblCertSubject";
            this.lblCertSubject.Size = new System.Drawing.Size(131, 20);
            this.lblCertSubject.TabIndex = 6;
            this.lblCertSubject.Text = "Subject:";
            this.lblCertSubject.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtCertificateIssuer
            // 
            this.txtCertificateIssuer.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.txtCertificateIssuer.Location = new System.Drawing.Point(143, 12);
            this.txtCertificateIssuer.Name = "txtCertificateIssuer";
            this.txtCertificateIssuer.ReadOnly = true;
            this.txtCertificateIssuer.Size = new System.Drawing.Size(332, 20);
            this.txtCertificateIssuer.TabIndex = 5;
            this.txtCertificateIssuer.TextChanged += new System.EventHandler(this.txtCertificateIssuer_TextChanged);
            // 
            // lblCertIssuer
            // 
            this.lblCertIssuer.Location = new System.Drawing.Point(6, 12);
            this.lblCertIssuer.Name = "lblCertIssuer";
            this.lblCertIssuer.Size = new System.Drawing.Size(131, 20);
            this.lblCertIssuer.TabIndex = 4;
            this.lblCertIssuer.Text = "Issuer:";
            this.lblCertIssuer.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btnSelectCertificate
            // 
            this.btnSelectCertificate.Location = new System.Drawing.Point(336, 64);
            this.btnSelectCertificate.Name = "btnSelectCertificate";
            this.btnSelectCertificate.Size = new System.Drawing.Size(139, 23);
            this.btnSelectCertificate.TabIndex = 0;
            this.btnSelectCertificate.Text = "Select Certificate";
            this.btnSelectCertificate.UseVisualStyleBackColor = true;
            this.btnSelectCertificate.Click += new System.EventHandler(this.btnSelectCertificate_Click);
            // 
            // tabSaml
            // 
            this.tabSaml.Controls.Add(this.txtSamlUser);
            this.tabSaml.Controls.Add(this.lblSamlUser);
            this.tabSaml.Location = new System.Drawing.Point(4, 22);
            this.tabSaml.Name = "tabSaml";
            this.tabSaml.Size = new System.Drawing.Size(481, 110);
            this.tabSaml.TabIndex = 2;
            this.tabSaml.Text = "SAML";
            this.tabSaml.UseVisualStyleBackColor = true;
            // 
            // txtSamlUser
            // 
            this.txtSamlUser.Location = new System.Drawing.Point(143, 12);
            this.txtSamlUser.Name = "txtSamlUser";
            this.txtSamlUser.Size = new System.Drawing.Size(332, 20);
            this.txtSamlUser.TabIndex = 1;
            this.txtSamlUser.TextChanged += new System.EventHandler(this.txtSamlUser_TextChanged);
            // 
            // lblSamlUser
            // 
            this.lblSamlUser.Location = new System.Drawing.Point(6, 12);
            this.lblSamlUser.Name = "lblSamlUser";
            this.lblSamlUser.Size = new System.Drawing.Size(131, 20);
            this.lblSamlUser.TabIndex = 0;
            this.lblSamlUser.Text = "Username:";
            // 
            // lblLoginMethod
            // 
            this.lblLoginMethod.Location = new System.Drawing.Point(13, 163);
            this.lblLoginMethod.Name = "lblLoginMethod";
            this.lblLoginMethod.Size = new System.Drawing.Size(492, 16);
            this.lblLoginMethod.TabIndex = 26;
            this.lblLoginMethod.Text = "Login-Method";
            // 
            // cbEnableCertificatePinning
            // 
            this.cbEnableCertificatePinning.Location = new System.Drawing.Point(16, 324);
            this.cbEnableCertificatePinning.Name = "cbEnableCertificatePinning";
            this.cbEnableCertificatePinning.Size = new System.Drawing.Size(488, 20);
            this.cbEnableCertificatePinning.TabIndex = 27;
            this.cbEnableCertificatePinning.Text = "Enabale certificate pinning for the server";
            this.cbEnableCertificatePinning.UseVisualStyleBackColor = true;
            this.cbEnableCertificatePinning.Visible = false;
            // 
            // ServerDialog
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(517, 396);
            this.Controls.Add(this.cbEnableCertificatePinning);
            this.Controls.Add(this.lblLoginMethod);
            this.Controls.Add(this.tabControlAuthentication);
            this.Controls.Add(this.lblAddServerDescription);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.pictureBox2);
            this.Controls.Add(this.panelButtons);
            this.Controls.Add(this.txtSystemURL);
            this.Controls.Add(this.lblServerURL);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ServerDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Server - Brainloop";
            this.Activated += new System.EventHandler(this.ServerDialog_Activated);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.ServerDialog_FormClosed);
            this.Load += new System.EventHandler(this.ServerDialog_Load);
            this.panelButtons.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            this.tabControlAuthentication.ResumeLayout(false);
            this.tabUsername.ResumeLayout(false);
            this.tabUsername.PerformLayout();
            this.tabCertificate.ResumeLayout(false);
            this.tabCertificate.PerformLayout();
            this.tabSaml.ResumeLayout(false);
            this.tabSaml.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        #region Fields

        /// <summary>
        ///     The server which should be modified.
        /// </summary>
        private readonly Server modifyServer;

        /// <summary>
        ///     The created server object.
        /// </summary>
        private static Server newServer;

        /// <summary>
        /// One tool tip instance serves all the text boxes whose TextChanged handlers call
        /// SetToolTip.
        /// </summary>
        private readonly ToolTip toolTip = new ToolTip();

        #endregion

        #region Events

        /// <summary>
        ///     Is fired when a login has been attempted.
        /// </summary>
        public static event LoginAttemptedEvent LoginAttempted;

        #endregion


        #region Constructor

        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="modifyServer">The server which should be modified.</param>
        public ServerDialog(Server modifyServer = null)
        {
            // Initialize components.
            InitializeComponent();

            // Has to run after InitializeComponent, because it overwrites the literal texts the
            // designer just assigned.
            TranslateStrings();

            // Take server which should be modified.
            this.modifyServer = modifyServer;
        }

        #endregion

        #region Methods

        /// <summary>
        ///     Translate the strings on the GUI.
        /// </summary>
        private void TranslateStrings()
        {
            // Set the dialog title.
            FormExtensions.SetTitle(this, "ServerDialogTitle");

            // Authentication Tabs
            tabCertificate.Text = Translations.TranslationService.Instance.Translate("Tab_Certificate");
            tabSaml.Text = Translations.TranslationService.Instance.Translate("Tab_Saml");

            // The qualified and the short TranslationService calls reach the same singleton
            // through the SendTo.Translations using directive.
            lblServerURL.Text = TranslationService.Instance.Translate("ServerURL");
            lblAddServerDescription.Text = TranslationService.Instance.Translate("AddServerDescription");
            btnOK.Text = Translations.TranslationService.Instance.Translate("OK");

            tabUsername.Text = Translations.TranslationService.Instance.Translate("Tab_UsernameAndPassword");
            // The user name and SAML user labels share the "Login" key, so one translation changes
            // both.
            lblUsername.Text = Translations.TranslationService.Instance.Translate("Login");

            lblPassword.Text = Translations.TranslationService.Instance.Translate("Password");
            cbRememberPassword.Text = TranslationService.Instance.Translate("RememberPassword");

            lblCertIssuer.Text = TranslationService.Instance.Translate("CertificateIssuer");
            lblCertSubject.Text = Translations.TranslationService.Instance.Translate("CertificateSubject");
            lblCertSerialnumer.Text = TranslationService.Instance.Translate("CertificateSerialnumber");
            btnSelectCertificate.Text = Translations.TranslationService.Instance.Translate("Btn_Select_Certificate");

            lblLoginMethod.Text = Translations.TranslationService.Instance.Translate("LoginMethod");
            lblSamlUser.Text = Translations.TranslationService.Instance.Translate("Login");

            btnCancel.Text = Translations.TranslationService.Instance.Translate("Cancel");
            cbEnableCertificatePinning.Text = TranslationService.Instance.Translate("EnableCertificatePinningForTheServer");
        }

        /// <summary>
        ///     Cancel button clicked.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Sets the result explicitly before closing, although the designer also gives this
            // button DialogResult.Cancel.
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        ///     Enables the controls again after a login request.
        /// </summary>
        private void EnableControls()
        {
            // Called both from the UI thread during validation and from the login worker thread
            // through LoginErrorCallback; Invoke runs the method again synchronously on the UI
            // thread.
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(EnableControls));
                return;
            }

            btnOK.Enabled = true;
            btnCancel.Enabled = true;
            tabControlAuthentication.Enabled = true;
            txtSystemURL.Enabled = true;
            Cursor = Cursors.Default;
        }

        /// <summary>
        ///     OK button clicked.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOK_Click(object sender, EventArgs e)
        {
            // Stays null unless the certificate tab is used.
            X509Certificate2 certificate = null;
            string url;

            // Disable the controls while the request is running.
            btnOK.Enabled = false;
            // The controls are disabled before validation starts, so every early return below
            // calls EnableControls first to unlock the form.
            btnCancel.Enabled = false;
            tabControlAuthentication.Enabled = false;
            txtSystemURL.Enabled = false;
            Cursor = Cursors.WaitCursor;

            // Check URL.
            if (string.IsNullOrEmpty(txtSystemURL.Text))
            {
                EnableControls();
                MessageBox.Show(Translations.TranslationService.Instance.Translate("YouMustGiveAURL"), "Brainloop",
                                MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            // Get and format URL.
            url = txtSystemURL.Text.ToLower().Trim();
            // Normalized URLs carry no trailing slash: "Server/ " becomes "server/" after ToLower
            // and Trim, then "server". Only one slash is removed.
            if (url.EndsWith("/"))
            {
                url = url.Substring(0, url.Length - 1);
            }

            // Get activation status of the certificate pinning checkbox.
            var enableCertificatePinning = cbEnableCertificatePinning.Enabled ? cbEnableCertificatePinning.Checked : false;

            // Standard login.
            if (tabControlAuthentication.SelectedTab == tabUsername)
            {
                if (txtUsername.Text == null || string.IsNullOrEmpty(txtUsername.Text))
                {
                    EnableControls();
                    MessageBox.Show(Translations.TranslationService.Instance.Translate("YouMustGiveALogin"), "Brainloop",
                                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }

                if (txtPassword.Text == null || string.IsNullOrEmpty(txtPassword.Text))
                {
                    EnableControls();
                    MessageBox.Show(Translations.TranslationService.Instance.Translate("YouMustGiveAPassword"), "Brainloop",
                                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }

                // The password is handed over as a secure string built by SecurityUtil, together
                // with the normalized URL and the pinning flag.
                newServer = new Server(url, txtUsername.Text, SecurityUtil.GetSecureString(txtPassword.Text), enableCertificatePinning)
                {
                    // Is remember password activated?
                    RememberPassword = cbRememberPassword.Checked
                };
            }
            // Login with certificate.
            else if (tabControlAuthentication.SelectedTab == tabCertificate)
            {
                // Looks the certificate up again from the three text boxes instead of keeping the
                // object chosen in btnSelectCertificate_Click. A lookup with no result is rejected
                // just like an empty subject.
                certificate = CertificateUtil.FindCertificate(txtCertificateIssuer.Text, txtCertificateSubject.Text, txtCertificateSerialnumer.Text, false);

                if (string.IsNullOrEmpty(txtCertificateSubject.Text) || certificate == null)
                {
                    EnableControls();
                    MessageBox.Show(TranslationService.Instance.Translate("YouMustSelectACertificate"), "Brainloop",
                            MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }

                newServer = new Server(url, certificate, enableCertificatePinning);
            }
            // Login with SAML.
            else if (tabControlAuthentication.SelectedTab == tabSaml)
            {
                if (txtSamlUser.Text == null || string.IsNullOrEmpty(txtSamlUser.Text))
                {
                    EnableControls();
                    MessageBox.Show(Translations.TranslationService.Instance.Translate("YouMustGiveALogin"),
                                    "Brainloop", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }

                // The SAML server is built from the URL and user name only; no password is
                // collected on this tab.
                newServer = new Server(url, txtSamlUser.Text, enableCertificatePinning);
            }

            // The login runs on a separate thread so the dialog keeps repainting. The controls
            // stay disabled until LoginAttempted triggers LoginErrorCallback.
            new Thread(Connect).Start();
            return;
        }

        /// <summary>
        ///     Connect to the server by using the given parameters.
        /// </summary>
        private void Connect()
        {
            // Reset first, because every later step treats a null value as "no error so far" and a
            // leftover value from an earlier attempt would count as failure.
            errorMessageText = null;

            try
            {
                LoginFailureReasons status = newServer.Login(true);

                // Maps each failure reason to a translated message; None leaves the text null,
                // which means success.
                switch (status)
                {
                    case LoginFailureReasons.None:
                        break;
                    case LoginFailureReasons.URLIncorrect:
                        errorMessageText = TranslationService.Instance.Translate("CouldNotResolveHost");
                        break;
                    case LoginFailureReasons.PasswordLoginFailed:
                        errorMessageText = TranslationService.Instance.Translate("PasswordLoginFailed");
                        break;
                    case LoginFailureReasons.CertificateLoginFailed:
                        errorMessageText = Translations.TranslationService.Instance.Translate("CertificateLoginFailed");
                        break;
                    case LoginFailureReasons.APICallFailed:
                        errorMessageText = TranslationService.Instance.Translate("APICallFailed");
                        break;
                    case LoginFailureReasons.ProxyError:
                        errorMessageText = TranslationService.Instance.Translate("ProxyError");
                        break;
                    case LoginFailureReasons.CertificatePinningCanNotBeValidated:
                        errorMessageText = TranslationService.Instance.Translate("CertificatePinningCanNotBeValidated");
                        break;
                    // These reasons, and any value not listed, share one generic message that
                    // includes the server URL.
                    case LoginFailureReasons.NotReachable:
                    case LoginFailureReasons.WindowsLoginFailed:
                    case LoginFailureReasons.WSDLTimeout:
                    case LoginFailureReasons.SamlLoginFailed:
                    default:
                        errorMessageText = $"{TranslationService.Instance.Translate("couldNotConnect")}: {newServer.URL}";
                        break;
                }
            }
            catch (Exception e)
            {
                // Any exception thrown by Login becomes the message shown to the user, and the
                // version check and the add/change steps are then skipped.
                errorMessageText = e.Message;
            }

            // Check whether the API version of the server is supported.
            if (errorMessageText == null)
            {
                // Version compares component by component: a server reporting "2.9.40" gives
                // (2,9,40), whose minor 9 is below 10, so it is rejected; "2.10.15" and above
                // pass.
                if (new Version(newServer.APIVersion) < new Version(2, 10, 15))
                {
                    errorMessageText = $"{TranslationService.Instance.Translate("IncompatibleAPIVersion")}: {newServer.APIVersion}";
                }
            }

            if (errorMessageText == null)
            {
                // Modify server.
                if (modifyServer != null)
                {
                    try
                    {
                        ControlActions.ChangeServer(newServer);
                    }
                    catch (CanNotHaveMultipleConnectionsToSameServerException)
                    {
                        // A duplicate connection found while changing turns into a user message
                        // instead of ending the worker thread.
                        errorMessageText = TranslationService.Instance.Translate("YouCanNotHaveMultipleConnectionsToTheSameServer");
                    }
                }
                // Create new server.
                else
                {
                    try
                    {
                        // As when changing a server, a duplicate connection while adding is
                        // reported through errorMessageText.
                        ControlActions.AddServer(newServer);
                    }
                    catch (CanNotHaveMultipleConnectionsToSameServerException)
                    {
                        errorMessageText = TranslationService.Instance.Translate("YouCanNotHaveMultipleConnectionsToTheSameServer");
                    }
                }
            }

            // The event is static, so every dialog currently subscribed handles it, and the
            // handlers run on this worker thread.
            if (LoginAttempted != null)
            {
                LoginAttempted();
            }
        }

        /// <summary>
        ///     Close the dialog after a successful login.
        /// </summary>
        private void CloseDialog()
        {
            // Reached from the worker thread, so closing is marshaled to the UI thread.
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(CloseDialog));
                return;
            }

            // Setting OK before Close is how the caller of ShowDialog learns that the server was
            // added or changed.
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Handler for LoginAttempted: a non-null errorMessageText unlocks the form and shows the
        /// message, while null closes the dialog as a success.
        /// </summary>
        private void LoginErrorCallback()
        {
            if (errorMessageText != null)
            {
                EnableControls();
                MessageBox.Show(errorMessageText, "Brainloop", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            else
            {
                CloseDialog();
            }
        }

        /// <summary>
        ///     Dialog is loading for the first time.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ServerDialog_Load(object sender, EventArgs e)
        {
            // Loads the known sites into the combo box list before a default entry is picked.
            ControlActions.FillKnownSites(txtSystemURL);

            // The first known site replaces the URL only while the box still holds the designer
            // default, so a URL prefilled by the caller is kept.
            if (txtSystemURL.Items.Count > 0 && txtSystemURL.Text == "https://")
            {
                this.txtSystemURL.Text = (string)txtSystemURL.Items[0];
            }

            // Picks the starting tab from fields the caller may have prefilled: a certificate
            // subject comes first, then a SAML user, and otherwise the user name tab.
            if (txtCertificateSubject.Text != null && !string.IsNullOrEmpty(txtCertificateSubject.Text))
            {
                this.tabControlAuthentication.SelectedTab = this.tabCertificate;
            }
            else if (txtSamlUser.Text != null && !string.IsNullOrEmpty(txtSamlUser.Text))
            {
                this.tabControlAuthentication.SelectedTab = this.tabSaml;
            }
            else
            {
                this.tabControlAuthentication.SelectedTab = this.tabUsername;
            }

            this.txtSystemURL.Focus();

            // Paired with the unsubscribe in ServerDialog_FormClosed; because the event is static,
            // a closed dialog would otherwise keep receiving login results.
            LoginAttempted += LoginErrorCallback;
        }

        /// <summary>
        ///     Allow login with enter key.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtPassword_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter pressed
            if (e.KeyCode == Keys.Return)
            {
                // Runs the same validation and login as clicking OK. While a request runs, the tab
                // control holding this box is disabled, so it gets no key events then.
                btnOK.PerformClick();
            }
        }

        /// <summary>
        /// Initial focus
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ServerDialog_Activated(object sender, EventArgs e)
        {
            // Activated fires every time the dialog regains focus, so the URL box is focused again
            // on each activation, not only the first.
            txtSystemURL.Focus();
            isKnownSitesFilled = true;
        }

        /// <summary>
        /// Unsubscribe from the login notifications on closing.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ServerDialog_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Removes this instance's handler from the static event so later logins from other
            // dialogs do not reach it.
            LoginAttempted -= LoginErrorCallback;
        }

        /// <summary>
        /// Select the certificate.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSelectCertificate_Click(object sender, EventArgs e)
        {
            X509Certificate2 certificate = null;

            // Uses the same lowercase, trimmed URL form as btnOK_Click but keeps any trailing
            // slash; the prompt texts are passed as delegates for the helper to call.
            certificate = CertificateUtil.PromptForCertificate(txtSystemURL.Text.ToLower().Trim(), Handle,
                                                               () => TranslationService.Instance.Translate("MsgText_SelectCertificate"),
                                                               () => TranslationService.Instance.Translate("MsgText_SelectCertificateDescription"));

            // A cancelled or empty selection returns null and leaves the earlier certificate
            // details in place.
            if (certificate != null)
            {
                this.txtCertificateIssuer.Text = certificate.Issuer;
                this.txtCertificateSubject.Text = certificate.Subject;
                // These three values are what btnOK_Click later passes to
                // CertificateUtil.FindCertificate; changing them also updates their tool tips.
                this.txtCertificateSerialnumer.Text = certificate.GetSerialNumberString();
            }
        }

        /// <summary>
        /// Authentication type changes.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tabControlAuthentication_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Set the tooltip to the given control depending on the content of the control.
        /// </summary>
        /// <param name="control"></param>
        private void SetToolTip(Control control)
        {
            // Shows a control's full text on hover, so long subjects or issuers that the box cuts
            // off can still be read.
            toolTip.SetToolTip(control, control.Text);
        }

        /// <summary>
        /// Set the tooltip for username.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtUsername_TextChanged(object sender, EventArgs e)
        {
            // Refreshed on every change so the tool tip always matches the current text.
            SetToolTip(txtUsername);
        }

        /// <summary>
        /// Set the tooltip for certificate issuer.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtCertificateIssuer_TextChanged(object sender, EventArgs e)
        {
            SetToolTip(txtCertificateIssuer);
        }

        /// <summary>
        /// Set the tooltip for certificate subject.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtCertificateSubject_TextChanged(object sender, EventArgs e)
        {
            SetToolTip(txtCertificateSubject);
        }

        /// <summary>
        /// Set the tooltip for certificate serialnumber.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtCertificateSerialnumer_TextChanged(object sender, EventArgs e)
        {
            SetToolTip(txtCertificateSerialnumer);
        }

        /// <summary>
        /// Set the tooltip for the SAML user.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtSamlUser_TextChanged(object sender, EventArgs e)
        {
            SetToolTip(txtSamlUser);
        }

        #endregion
    }
}
