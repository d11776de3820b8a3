using System;
using System.Windows.Forms;

namespace SendTo
{
    partial class ProgressDialog
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProgressDialog));
            this.probarUploadFileSize = new System.Windows.Forms.ProgressBar();
            this.lblUploadTotalSize = new System.Windows.Forms.Label();
            this.lblUploadTotalObjects = new System.Windows.Forms.Label();
            this.lblFileUploading = new System.Windows.Forms.Label();
            this.btnCancel = new System.Windows.Forms.Button();
            this.imgFileIcon = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.imgFileIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // probarUploadFileSize
            // 
            this.probarUploadFileSize.Location = new System.Drawing.Point(16, 35);
            this.probarUploadFileSize.Name = "probarUploadFileSize";
            this.probarUploadFileSize.Size = new System.Drawing.Size(402, 23);
            this.probarUploadFileSize.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.probarUploadFileSize.TabIndex = 1;
            // 
            // lblUploadTotalSize
            // 
            this.lblUploadTotalSize.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblUploadTotalSize.Location = new System.Drawing.Point(13, 69);
            this.lblUploadTotalSize.Name = "lblUploadTotalSize";
            this.lblUploadTotalSize.Size = new System.Drawing.Size(327, 13);
            this.lblUploadTotalSize.TabIndex = 2;
            this.lblUploadTotalSize.Text = "Size: x of y bytes";
            // 
            // lblUploadTotalObjects
            // 
            this.lblUploadTotalObjects.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblUploadTotalObjects.Location = new System.Drawing.Point(13, 86);
            this.lblUploadTotalObjects.Name = "lblUploadTotalObjects";
            this.lblUploadTotalObjects.Size = new System.Drawing.Size(327, 13);
            this.lblUploadTotalObjects.TabIndex = 3;
            this.lblUploadTotalObjects.Text = "Object: n of m items";
            // 
            // lblFileUploading
            // 
            this.lblFileUploading.Location = new System.Drawing.Point(34, 14);
            this.lblFileUploading.Name = "lblFileUploading";
            this.lblFileUploading.Size = new System.Drawing.Size(384, 13);
            this.lblFileUploading.TabIndex = 0;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.Cursor = System.Windows.Forms.Cursors.Default;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(346, 81);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // imgFileIcon
            // 
            this.imgFileIcon.Image = ((System.Drawing.Image)(resources.GetObject("imgFileIcon.Image")));
            this.imgFileIcon.Location = new System.Drawing.Point(16, 13);
            this.imgFileIcon.Name = "imgFileIcon";
            this.imgFileIcon.Size = new System.Drawing.Size(16, 16);
            this.imgFileIcon.TabIndex = 5;
            this.imgFileIcon.TabStop = false;
            // 
            // ProgressDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(433, 113);
            this.Controls.Add(this.imgFileIcon);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.lblUploadTotalObjects);
            this.Controls.Add(this.lblUploadTotalSize);
            this.Controls.Add(this.probarUploadFileSize);
            this.Controls.Add(this.lblFileUploading);
            this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "ProgressDialog";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Progress";
            ((System.ComponentModel.ISupportInitialize)(this.imgFileIcon)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
