using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SendTo.Controls
{
    public partial class DescValueUnit : UserControl
    {
        [Obsolete("Hide base class stuff", true)]
        public new event EventHandler TabStopChanged;
        [Obsolete("Hide base class stuff", true)]
        public new event EventHandler TextChanged;
        [Obsolete("Hide base class stuff", true)]
        public new event EventHandler Validated;
        [Obsolete("Hide base class stuff", true)]
        public new event EventHandler Validating;
        [Obsolete("Hide base class stuff", true)]
        public new event EventHandler VisibleChanged;

        public string Description
        {
            get { return ztjpT7qRwH.Text; }
            set { ztjpT7qRwH.Text = value; }
        }
        public string Value
        {
            get { return Vk2p36v599.Text; }
            set { Vk2p36v599.Text = value; }
        }
        public string Unit
        {
            get { return up8ppkcInb.Text; }
            set { up8ppkcInb.Text = value; }
        }

        public new string AccessibleName
        {
            get { return Vk2p36v599.AccessibleName; }
            set { Vk2p36v599.AccessibleName = value; }
        }

        public new Size Size
        {
            get { return new Size(Width, 21); }
            set { base.Size = new Size(value.Width, 21); }
        }
        public new int Height
        {
            get { return Size.Height; }
            set { base.Height = Size.Height; }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (HXppOmJrJ6 != null))
            {
                HXppOmJrJ6.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code
        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        void InitializeComponent()
        {
            this.B8nplxPDmP = new System.Windows.Forms.TableLayoutPanel();
            this.up8ppkcInb = new System.Windows.Forms.Label();
            this.ztjpT7qRwH = new System.Windows.Forms.Label();
            this.Vk2p36v599 = new System.Windows.Forms.TextBox();
            this.B8nplxPDmP.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.B8nplxPDmP.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.B8nplxPDmP.ColumnCount = 3;
            this.B8nplxPDmP.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
            this.B8nplxPDmP.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.B8nplxPDmP.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 75F));
            this.B8nplxPDmP.Controls.Add(this.up8ppkcInb, 2, 0);
            this.B8nplxPDmP.Controls.Add(this.ztjpT7qRwH, 0, 0);
            this.B8nplxPDmP.Controls.Add(this.Vk2p36v599, 1, 0);
            this.B8nplxPDmP.Dock = System.Windows.Forms.DockStyle.Fill;
            this.B8nplxPDmP.Location = new System.Drawing.Point(0, 0);
            this.B8nplxPDmP.Name = "tableLayoutPanel1";
            this.B8nplxPDmP.RowCount = 1;
            this.B8nplxPDmP.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.B8nplxPDmP.Size = new System.Drawing.Size(250, 21);
            this.B8nplxPDmP.TabIndex = 0;
            // 
            // labUnit
            // 
            this.up8ppkcInb.Dock = System.Windows.Forms.DockStyle.Fill;
            this.up8ppkcInb.Location = new System.Drawing.Point(178, 0);
            this.up8ppkcInb.Name = "labUnit";
            this.up8ppkcInb.Size = new System.Drawing.Size(69, 21);
            this.up8ppkcInb.TabIndex = 0;
            this.up8ppkcInb.Text = "unit";
            this.up8ppkcInb.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labDescription
            // 
            this.ztjpT7qRwH.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ztjpT7qRwH.Location = new System.Drawing.Point(3, 0);
            this.ztjpT7qRwH.Name = "labDescription";
            this.ztjpT7qRwH.Size = new System.Drawing.Size(94, 21);
            this.ztjpT7qRwH.TabIndex = 0;
            this.ztjpT7qRwH.Text = "desc";
            this.ztjpT7qRwH.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txt
            // 
            this.Vk2p36v599.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Vk2p36v599.Location = new System.Drawing.Point(100, 0);
            this.Vk2p36v599.Margin = new System.Windows.Forms.Padding(0);
            this.Vk2p36v599.Name = "txt";
            this.Vk2p36v599.Size = new System.Drawing.Size(75, 20);
            this.Vk2p36v599.TabIndex = 1;
            // 
            // DescValueUnit
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.B8nplxPDmP);
            this.Name = "DescValueUnit";
            this.Size = new System.Drawing.Size(250, 21);
            this.B8nplxPDmP.ResumeLayout(false);
            this.B8nplxPDmP.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
