/*
 * Declares a Windows Forms user control holding a table layout panel, two labels and a text box;
 * its only code is a constructor that calls InitializeComponent.
 */
using System.Windows.Forms;

namespace SendTo.Controls
{
    public partial class DescValueUnit : UserControl
    {
        private System.ComponentModel.IContainer components;
        private TableLayoutPanel tableLayoutPanel1;
        private Label labUnit;
        private Label labDescription;
        private TextBox txt;
        private System.EventHandler gotFocusEvent, handleCreatedEvent, handleDestroyedEvent, helpRequestedEvent, imeModeChangedEvent, invalidatedEvent, keyDownEvent, keyPressEvent, keyUpEvent, layoutEvent;
        private System.EventHandler queryAccessibilityHelpEvent, queryContinueDragEvent, regionChangedEvent, resizeEvent, rightToLeftChangedEvent, scrollEvent, sizeChangedEvent, styleChangedEvent, systemColorsChangedEvent, tabIndexChangedEvent;

        public DescValueUnit()
        {
            // The label, text box and layout fields start out null, so nothing should use them
            // before this call.
            InitializeComponent();
        }
    }
}
