using System.Windows.Forms;

namespace SendTo.Controls
{
    public partial class DescValueUnit : UserControl
    {
    }
}
