using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;

namespace SendTo
{
    /// <summary>
    /// Dialog appears when the operation was complete.
    /// </summary>
    public class CompleteDialog : Form
    {

        /// <summary>
        /// Seconds left before the dialog closes itself. It starts at 10 and drops by one per Tick,
        /// at a 1000 ms interval.
        /// </summary>
        int timerSpanCtr;


        /// <summary>
        /// Initialization.
        /// </summary>
        public CompleteDialog()
        {
            InitializeComponent();
            this.timerSpanCtr = 10;
            this.SetLabelsText();
        }

        private void SetLabelsText()
        {
            FormExtensions.SetTitle(this, "CompleteDialogTitle");
            this.linkOpenReportFile.Text = Translations.TranslationService.Instance.Translate("OpenReportFile");
        }


        void CompleteDialog_Activated(object sender, EventArgs e)
        {
        }

        void timer_Tick(object sender, EventArgs e)
        {
            // After 3 ticks the button reads "OK ( 7 )". At 0 it clicks itself, about 10 seconds
            // after Load.
            this.timerSpanCtr--;

            this.btnOK.Text = String.Format("{0} ( {1} )", Translations.TranslationService.Instance.Translate("OK"), this.timerSpanCtr);
            if (this.timerSpanCtr == 0)
            {
                this.btnOK.PerformClick();
            }
        }

        private void linkOpenReportFile_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Util.OpenPath(Program._settings.ReportPath);
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void CompleteDialog_Load(object sender, EventArgs e)
        {
            // The countdown runs only when launched from the tray controller. Otherwise the dialog
            // waits for the user.
            if (Program._isLaunchedFromTrayController == true)
            {
                timer.Start();
                // Attaching the handler after Start still catches the first tick, which comes one
                // interval later.
                timer.Tick += new EventHandler(timer_Tick);
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CompleteDialog));
            this.linkOpenReportFile = new System.Windows.Forms.LinkLabel();
            this.lblUploadComplete = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.pnlUploadComplete = new System.Windows.Forms.Panel();
            this.pnlSimulationComplete = new System.Windows.Forms.Panel();
            this.lblSimulationComplete = new System.Windows.Forms.Label();
            this.timer = new System.Windows.Forms.Timer(this.components);
            this.pnlUploadComplete.SuspendLayout();
            this.pnlSimulationComplete.SuspendLayout();
            this.SuspendLayout();
            // 
            // linkOpenReportFile
            // 
            this.linkOpenReportFile.AutoSize = true;
            this.linkOpenReportFile.Location = new System.Drawing.Point(12, 98);
            this.linkOpenReportFile.Name = "linkOpenReportFile";
            this.linkOpenReportFile.Size = new System.Drawing.Size(87, 13);
            this.linkOpenReportFile.TabIndex = 1;
            this.linkOpenReportFile.TabStop = true;
            this.linkOpenReportFile.Text = "Open Report File";
            this.linkOpenReportFile.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkOpenReportFile_LinkClicked);
            // 
            // lblUploadComplete
            // 
            this.lblUploadComplete.Location = new System.Drawing.Point(8, 6);
            this.lblUploadComplete.Name = "lblUploadComplete";
            this.lblUploadComplete.Size = new System.Drawing.Size(238, 57);
            this.lblUploadComplete.TabIndex = 1;
            this.lblUploadComplete.Text = "label1";
            this.lblUploadComplete.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(89, 72);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(85, 23);
            this.btnOK.TabIndex = 0;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.buttonOk_Click);
            // 
            // pnlUploadComplete
            // 
            this.pnlUploadComplete.Controls.Add(this.lblUploadComplete);
            this.pnlUploadComplete.Location = new System.Drawing.Point(4, 3);
            this.pnlUploadComplete.Name = "pnlUploadComplete";
            this.pnlUploadComplete.Size = new System.Drawing.Size(255, 63);
            this.pnlUploadComplete.TabIndex = 3;
            this.pnlUploadComplete.Visible = false;
            // 
            // pnlSimulationComplete
            // 
            this.pnlSimulationComplete.Controls.Add(this.lblSimulationComplete);
            this.pnlSimulationComplete.Location = new System.Drawing.Point(4, 3);
            this.pnlSimulationComplete.Name = "pnlSimulationComplete";
            this.pnlSimulationComplete.Size = new System.Drawing.Size(255, 63);
            this.pnlSimulationComplete.TabIndex = 4;
            this.pnlSimulationComplete.Visible = false;
            // 
            // lblSimulationComplete
            // 
            this.lblSimulationComplete.Location = new System.Drawing.Point(8, 6);
            this.lblSimulationComplete.Name = "lblSimulationComplete";
            this.lblSimulationComplete.Size = new System.Drawing.Size(238, 57);
            this.lblSimulationComplete.TabIndex = 1;
            this.lblSimulationComplete.Text = "label1";
            this.lblSimulationComplete.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // timer
            // 
            this.timer.Interval = 1000;
            // 
            // CompleteDialog
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(262, 120);
            this.Controls.Add(this.pnlUploadComplete);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.linkOpenReportFile);
            this.Controls.Add(this.pnlSimulationComplete);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CompleteDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Brainloop Send To";
            this.Activated += new System.EventHandler(this.CompleteDialog_Activated);
            this.Load += new System.EventHandler(this.CompleteDialog_Load);
            this.pnlUploadComplete.ResumeLayout(false);
            this.pnlSimulationComplete.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button btnOK;
        /// <summary>
        /// Both panels start hidden at the same location. They are public so code outside the form
        /// can show one and set its label.
        /// </summary>
        public System.Windows.Forms.Panel pnlUploadComplete;
        public System.Windows.Forms.Panel pnlSimulationComplete;
        public System.Windows.Forms.Label lblSimulationComplete;
        public System.Windows.Forms.Label lblUploadComplete;
        public System.Windows.Forms.LinkLabel linkOpenReportFile;
        private System.Windows.Forms.Timer timer;

    }

}
