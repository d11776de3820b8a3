using System.Windows.Forms;

namespace SendTo.Controls
{
    public partial class DescValueUnit : UserControl
    {
        private System.ComponentModel.IContainer HXppOmJrJ6;
        private TableLayoutPanel B8nplxPDmP;
        private Label up8ppkcInb;
        private Label ztjpT7qRwH;
        private TextBox Vk2p36v599;
        private System.EventHandler HRyl8c1UoG, dadlZPAw8m, YHjlsSEXtu, y5RlNXvYP0, c5wlJfjg5q, W1Tl5oHkZ2, RJHlUtE8cd, MbTlexx81Q, OM8ltXSI5s, y9jlMVTbQe;
        private System.EventHandler Cf8lntxd2N, tlXlrguhUf, oO1lKVInFD, I5VlzLPsJ4, Ac7piEKmfP, AUwpdCJYei, RDApwhAmFT, jstp25jaoL, TkJpEJ6kNV, CGgpHpqOce;

        public DescValueUnit()
        {
            InitializeComponent();
        }
    }
}
