/*
 * Delegate type taking a form, a Recent and a report path string.
 */
using System.Windows.Forms;

namespace SendTo.Code.Delegates
{
    public delegate void StartSimulation(Form form, Recent recent, string reportPath);
}
