using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SendTo.Controls
{
    public partial class HorizontalSeparatorWithTitle : UserControl
    {
        /// <summary>
        /// Backs the hidden Text property only; the visible caption lives in labTitle and is read
        /// and written through Title.
        /// </summary>
        private string _text;
        private System.ComponentModel.IContainer components;
#region Dynamic Height
        
#region Dont Use Base Members
        // We override the text property with title instead and make the base
        // members unavailable.
        [Obsolete("Hide base class stuff. Please use Title instead.", true)]
        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }
        public int TabIndex
        {
            get { return 0; }
            set { base.TabIndex = 0; }
        }
        public bool TabStop
        {
            get { return false; }
            set { base.TabStop = false; }
        }
#endregion
        
        /// <summary>
        /// Height is pinned to 21 pixels whatever the caller asks for; only the width is taken from
        /// the assigned size.
        /// </summary>
        public Size Size
        {
            get { return new Size(this.Width, 21); }
            set { base.Size = new Size(value.Width, 21); }
        }
        public Int32 Height
        {
            get { return 21; }
            set { base.Height = 21; }
        }
        protected override void Dispose(Boolean disposing)
        {
            if (disposing && (components != null)) components.Dispose();
            base.Dispose(disposing);
        }
        public HorizontalSeparatorWithTitle()
        {
            this.InitializeComponent();
        }
        #region properties

        public String Title
        {
            get { return this.labTitle.Text; }
            set { this.labTitle.Text = value; }
        }
        /// <summary>
        /// TextChanged handler: the gap column gets 0 pixels for an empty title and 5 otherwise, so
        /// an untitled separator has no leading gap.
        /// </summary>
        private void Layout(Object sender, EventArgs e)
        {
            var spacerColumn = this.tableLayoutPanel1.ColumnStyles[1];
            var spacing = string.IsNullOrEmpty(this.labTitle.Text) ? 0 : 5;
            spacerColumn.Width = spacing;
        }
        #endregion

        #endregion

        private void InitializeComponent()
        {
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.panTop = new System.Windows.Forms.Panel();
            this.labTitle = new System.Windows.Forms.Label();
            this.panBottom = new System.Windows.Forms.Panel();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 5;
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 8));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 1));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 2));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 1));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 9));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel1.Controls.Add(panBottom, 1, 3);
            this.tableLayoutPanel1.Controls.Add(panTop, 1, 1);
            this.tableLayoutPanel1.Controls.Add(labTitle, 0, 0);
            this.tableLayoutPanel1.SetRowSpan(labTitle, 5);
            this.tableLayoutPanel1.Size = new System.Drawing.Size(200, 21);
            this.tableLayoutPanel1.TabIndex = 0;
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            // 
            // panTop
            // 
            this.panTop.Size = new System.Drawing.Size(592, 1);
            this.panTop.TabIndex = 0;
            this.panTop.Dock = DockStyle.Fill;
            this.panTop.Location = new System.Drawing.Point(27, 8);
            this.panTop.Margin = new System.Windows.Forms.Padding(0);
            this.panTop.BackColor = System.Drawing.Color.Gray;
            this.panTop.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panTop.Name = "panTop";
            // 
            // labTitle
            // 
            this.labTitle.Dock = DockStyle.Fill;
            this.labTitle.AutoSize = true;
            this.labTitle.Location = new System.Drawing.Point(0, 0);
            this.labTitle.Margin = new System.Windows.Forms.Padding(0);
            this.labTitle.Size = new System.Drawing.Size(27, 21);
            this.labTitle.TabIndex = 1;
            this.labTitle.Name = "labTitle";
            this.labTitle.Text = "xxxx";
            this.labTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.labTitle.TextChanged += new System.EventHandler(this.Layout);
            // 
            // panBottom
            // 
            this.panBottom.Size = new System.Drawing.Size(592, 1);
            this.panBottom.TabIndex = 2;
            this.panBottom.Dock = DockStyle.Fill;
            this.panBottom.Location = new System.Drawing.Point(27, 11);
            this.panBottom.BackColor = System.Drawing.Color.Gray;
            this.panBottom.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panBottom.Margin = new System.Windows.Forms.Padding(0);
            this.panBottom.Name = "panBottom";
            // 
            // HorizontalSeparatorWithTitle
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "HorizontalSeparatorWithTitle";
            this.Size = new System.Drawing.Size(200, 21);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
        }
        private TableLayoutPanel tableLayoutPanel1;
        private Panel panTop;
        private Label labTitle;
        private Panel panBottom;
    }
}
