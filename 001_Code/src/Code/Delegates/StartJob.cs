using System.Windows.Forms;
using SendTo.Code.BL;
using EvdavexClientLibrary.EvdavexServices;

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
