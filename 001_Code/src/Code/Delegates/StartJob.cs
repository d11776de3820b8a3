/*
 * Delegate type taking a form, a Recent, a report path, recipients, message subject and body, link
 * type and age, and a freeze flag.
 */
using System.Windows.Forms;
using BrainloopClientLibrary.BrainloopServices;

namespace SendTo.Code.Delegates
{
    public delegate void StartJob(
        Form form,
        Recent recent,
        string reportPath,
        string[] recipients,
        string msgSubject,
        string msgBody,
        SendLinkType linkType,
        int linkAge,
        bool freeze);
}
