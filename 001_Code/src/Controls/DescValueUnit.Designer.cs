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
            get { return labDescription.Text; }
            set { labDescription.Text = value; }
        }
        public string Value
        {
            get { return txt.Text; }
            set { txt.Text = value; }
        }
        public string Unit
        {
            get { return labUnit.Text; }
            set { labUnit.Text = value; }
        }

        public new string AccessibleName
        {
            get { return txt.AccessibleName; }
            set { txt.AccessibleName = value; }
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
            if (disposing && (components != null))
            {
                components.Dispose();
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
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.labUnit = new System.Windows.Forms.Label();
            this.labDescription = new System.Windows.Forms.Label();
            this.txt = new System.Windows.Forms.TextBox();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 75F));
            this.tableLayoutPanel1.Controls.Add(this.labUnit, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.labDescription, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.txt, 1, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(250, 21);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // labUnit
            // 
            this.labUnit.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labUnit.Location = new System.Drawing.Point(178, 0);
            this.labUnit.Name = "labUnit";
            this.labUnit.Size = new System.Drawing.Size(69, 21);
            this.labUnit.TabIndex = 0;
            this.labUnit.Text = "unit";
            this.labUnit.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labDescription
            // 
            this.labDescription.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labDescription.Location = new System.Drawing.Point(3, 0);
            this.labDescription.Name = "labDescription";
            this.labDescription.Size = new System.Drawing.Size(94, 21);
            this.labDescription.TabIndex = 0;
            this.labDescription.Text = "desc";
            this.labDescription.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txt
            // 
            this.txt.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txt.Location = new System.Drawing.Point(100, 0);
            this.txt.Margin = new System.Windows.Forms.Padding(0);
            this.txt.Name = "txt";
            this.txt.Size = new System.Drawing.Size(75, 20);
            this.txt.TabIndex = 1;
            // 
            // DescValueUnit
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "DescValueUnit";
            this.Size = new System.Drawing.Size(250, 21);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
