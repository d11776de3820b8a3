namespace SendTo
{
	using Evdavex.Globalization;
	using System;
	using SendTo.Translations;
	using System.Windows.Forms;
	using System.Drawing;

    partial class TrayController
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TrayController));
            this.notifyIcon = new System.Windows.Forms.NotifyIcon(this.components);
            this.notifyIconRightClick = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.dragAndDropBoxToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addNewFolder = new System.Windows.Forms.ToolStripMenuItem();
            this.refeshRecentFoldersToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.setDragDropOpacity = new System.Windows.Forms.ToolStripMenuItem();
            this.setOpacityTo100 = new System.Windows.Forms.ToolStripMenuItem();
            this.setOpacityTo90 = new System.Windows.Forms.ToolStripMenuItem();
            this.setOpacityTo75 = new System.Windows.Forms.ToolStripMenuItem();
            this.setOpacityTo50 = new System.Windows.Forms.ToolStripMenuItem();
            this.syncNowToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.menuOptions = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.exitSendToTrayApplicationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pnlDropBoxes = new System.Windows.Forms.Panel();
            this.pnlHeader = new System.Windows.Forms.Panel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.animationIcons = new System.Windows.Forms.ImageList(this.components);
            this.pnlRecentDrops = new System.Windows.Forms.Panel();
            this.refreshTimer = new System.Windows.Forms.Timer(this.components);
            this.syncTimer = new System.Windows.Forms.Timer(this.components);
            this.intervalTimer = new System.Windows.Forms.Timer(this.components);
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.notifyIconRightClick.SuspendLayout();
            this.pnlHeader.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // notifyIcon
            // 
            this.notifyIcon.BalloonTipText = "Evdavex Send-To";
            this.notifyIcon.ContextMenuStrip = this.notifyIconRightClick;
            this.notifyIcon.Icon = ((System.Drawing.Icon)(resources.GetObject("NotifyIcon.Icon")));
            this.notifyIcon.Text = "Evdavex Send-To";
            this.notifyIcon.Visible = true;
            this.notifyIcon.MouseClick += new System.Windows.Forms.MouseEventHandler(this.notifyIcon_MouseClick);
            // 
            // notifyIconRightClick
            // 
            this.notifyIconRightClick.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.dragAndDropBoxToolStripMenuItem,
            this.toolStripSeparator3,
            this.syncNowToolStripMenuItem,
            this.toolStripSeparator2,
            this.menuOptions,
            this.toolStripSeparator1,
            this.exitSendToTrayApplicationToolStripMenuItem});
            this.notifyIconRightClick.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.VerticalStackWithOverflow;
            this.notifyIconRightClick.Name = "ContextMenu";
            this.notifyIconRightClick.Size = new System.Drawing.Size(229, 110);
            // 
            // dragAndDropBoxToolStripMenuItem
            // 
            this.dragAndDropBoxToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.setDragDropOpacity,
            this.addNewFolder,
            this.refeshRecentFoldersToolStripMenuItem});
            this.dragAndDropBoxToolStripMenuItem.Name = "dragAndDropBoxToolStripMenuItem";
            this.dragAndDropBoxToolStripMenuItem.Size = new System.Drawing.Size(228, 22);
            this.dragAndDropBoxToolStripMenuItem.Text = "Drag And Drop Box";
            // 
            // addNewFolder
            // 
            this.addNewFolder.Image = ((System.Drawing.Image)(resources.GetObject("addNewFolder.Image")));
            this.addNewFolder.Name = "addNewFolder";
            this.addNewFolder.Size = new System.Drawing.Size(189, 22);
            this.addNewFolder.Text = "AddNewFolder";
            this.addNewFolder.Click += new System.EventHandler(this.addNewFolder_Click);
            // 
            // refeshRecentFoldersToolStripMenuItem
            // 
            this.refeshRecentFoldersToolStripMenuItem.Name = "refeshRecentFoldersToolStripMenuItem";
            this.refeshRecentFoldersToolStripMenuItem.Size = new System.Drawing.Size(189, 22);
            this.refeshRecentFoldersToolStripMenuItem.Text = "Refesh Recent Folders";
            this.refeshRecentFoldersToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("refeshRecentFoldersToolStripMenuItem.Image")));
            this.refeshRecentFoldersToolStripMenuItem.Click += new System.EventHandler(this.refeshRecentFoldersToolStripMenuItem_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(225, 6);
            // 
            // setDragDropOpacity
            // 
            this.setDragDropOpacity.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.setOpacityTo100,
            this.setOpacityTo90,
            this.setOpacityTo75,
            this.setOpacityTo50});
            this.setDragDropOpacity.Name = "setDragDropOpacity";
            this.setDragDropOpacity.Size = new System.Drawing.Size(189, 22);
            this.setDragDropOpacity.Text = "Opacity";
            // 
            // setOpacityTo100
            // 
            this.setOpacityTo100.Name = "setOpacityTo100";
            this.setOpacityTo100.Size = new System.Drawing.Size(102, 22);
            this.setOpacityTo100.Text = "100%";
            this.setOpacityTo100.Click += new System.EventHandler(this.setOpacityTo100_Click);
            // 
            // setOpacityTo90
            // 
            this.setOpacityTo90.Name = "setOpacityTo90";
            this.setOpacityTo90.Size = new System.Drawing.Size(102, 22);
            this.setOpacityTo90.Text = "90%";
            this.setOpacityTo90.Click += new System.EventHandler(this.setOpacityTo90_Click);
            // 
            // setOpacityTo75
            // 
            this.setOpacityTo75.Name = "setOpacityTo75";
            this.setOpacityTo75.Size = new System.Drawing.Size(102, 22);
            this.setOpacityTo75.Text = "75%";
            this.setOpacityTo75.Click += new System.EventHandler(this.setOpacityTo75_Click);
            // 
            // setOpacityTo50
            // 
            this.setOpacityTo50.Name = "setOpacityTo50";
            this.setOpacityTo50.Size = new System.Drawing.Size(102, 22);
            this.setOpacityTo50.Text = "50%";
            this.setOpacityTo50.Click += new System.EventHandler(this.setOpacityTo50_Click);
            // 
            // syncNowToolStripMenuItem
            // 
            this.syncNowToolStripMenuItem.Enabled = false;
            this.syncNowToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("syncNowToolStripMenuItem.Image")));
            this.syncNowToolStripMenuItem.Name = "syncNowToolStripMenuItem";
            this.syncNowToolStripMenuItem.Size = new System.Drawing.Size(228, 22);
            this.syncNowToolStripMenuItem.Text = "Sync Now";
            this.syncNowToolStripMenuItem.Click += new System.EventHandler(this.syncNowToolStripMenuItem_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(225, 6);
            // 
            // menuOptions
            // 
            this.menuOptions.Name = "menuOptions";
            this.menuOptions.Size = new System.Drawing.Size(228, 22);
            this.menuOptions.Text = "Send-To Options";
            this.menuOptions.Click += new System.EventHandler(this.UseCurrentTargetToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(225, 6);
            // 
            // exitSendToTrayApplicationToolStripMenuItem
            // 
            this.exitSendToTrayApplicationToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("exitSendToTrayApplicationToolStripMenuItem.Image")));
            this.exitSendToTrayApplicationToolStripMenuItem.Name = "exitSendToTrayApplicationToolStripMenuItem";
            this.exitSendToTrayApplicationToolStripMenuItem.Size = new System.Drawing.Size(228, 22);
            this.exitSendToTrayApplicationToolStripMenuItem.Text = "Exit Send-To Tray Application";
            this.exitSendToTrayApplicationToolStripMenuItem.Click += new System.EventHandler(this.exitSendToTrayApplicationToolStripMenuItem_Click);
            // 
            // pnlDropBoxes
            // 
            this.pnlDropBoxes.AutoSize = true;
            this.pnlDropBoxes.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlDropBoxes.Location = new System.Drawing.Point(0, 40);
            this.pnlDropBoxes.Name = "pnlDropBoxes";
            this.pnlDropBoxes.Size = new System.Drawing.Size(259, 5);
            this.pnlDropBoxes.TabIndex = 13;
            // 
            // pnlHeader
            // 
            this.pnlHeader.ContextMenuStrip = this.notifyIconRightClick;
            this.pnlHeader.Controls.Add(this.pictureBox1);
            this.pnlHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlHeader.Location = new System.Drawing.Point(0, 0);
            this.pnlHeader.Name = "pnlHeader";
            this.pnlHeader.Size = new System.Drawing.Size(259, 40);
            this.pnlHeader.TabIndex = 12;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(0, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(259, 40);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox1.TabIndex = 12;
            this.pictureBox1.TabStop = false;
            // 
            // animationIcons
            // 
            this.animationIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("animationIcons.ImageStream")));
            this.animationIcons.TransparentColor = System.Drawing.Color.Transparent;
            this.animationIcons.Images.SetKeyName(0, "evdavex0.png");
            this.animationIcons.Images.SetKeyName(1, "evdavex90.png");
            this.animationIcons.Images.SetKeyName(2, "evdavex180.png");
            this.animationIcons.Images.SetKeyName(3, "evdavex270.png");
            // 
            // pnlRecentDrops
            // 
            this.pnlRecentDrops.AutoSize = true;
            this.pnlRecentDrops.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlRecentDrops.Location = new System.Drawing.Point(0, 0);
            this.pnlRecentDrops.Name = "pnlRecentDrops";
            this.pnlRecentDrops.Size = new System.Drawing.Size(259, 0);
            this.pnlRecentDrops.TabIndex = 1;
            // 
            // refreshTimer
            // 
            this.refreshTimer.Interval = 240000;
            // 
            // syncTimer
            // 
            this.syncTimer.Interval = 10;
            // 
            // intervalTimer
            // 
            this.intervalTimer.Interval = 250;
            // 
            // TrayController
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.ClientSize = new System.Drawing.Size(259, 45);
            this.Controls.Add(this.pnlDropBoxes);
            this.Controls.Add(this.pnlHeader);
            this.Controls.Add(this.pnlRecentDrops);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TrayController";
            this.Opacity = 0.85;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Send-To - Drag & Drop Box";
            this.TopMost = true;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.TrayController_FormClosing);
            this.Load += new System.EventHandler(this.TrayController_Load);
            this.Shown += new System.EventHandler(this.DragDropBox_Shown);
            this.notifyIconRightClick.ResumeLayout(false);
            this.pnlHeader.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.NotifyIcon notifyIcon;
        private System.Windows.Forms.ContextMenuStrip notifyIconRightClick;
        private System.Windows.Forms.ToolStripMenuItem exitSendToTrayApplicationToolStripMenuItem;
        private System.Windows.Forms.Panel pnlDropBoxes;
        private System.Windows.Forms.Panel pnlHeader;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.Timer refreshTimer;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem menuOptions;
        private System.Windows.Forms.ToolStripMenuItem dragAndDropBoxToolStripMenuItem;
        public System.Windows.Forms.ToolStripMenuItem addNewFolder;
        public System.Windows.Forms.ToolStripMenuItem refeshRecentFoldersToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem syncNowToolStripMenuItem;
        private System.Windows.Forms.Timer syncTimer;
        private System.Windows.Forms.Timer intervalTimer;
        private System.Windows.Forms.ImageList animationIcons;
        private System.Windows.Forms.Panel pnlRecentDrops;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.ToolStripMenuItem setDragDropOpacity;
        private System.Windows.Forms.ToolStripMenuItem setOpacityTo100;
        private System.Windows.Forms.ToolStripMenuItem setOpacityTo90;
        private System.Windows.Forms.ToolStripMenuItem setOpacityTo75;
        private System.Windows.Forms.ToolStripMenuItem setOpacityTo50;
    }
}
