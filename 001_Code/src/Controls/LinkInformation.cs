/*
 * Read-only set of link limits fixed by the constructor: whether Brainmark and original downloads
 * are allowed, the minimum link security and the maximum link age.
 */
using BrainloopClientLibrary.BrainloopServices;

namespace SendTo.Controls
{
	public class LinkInformation
	{
		public bool DownloadBrainmark { get; private set; }

		public bool DownloadOriginal { get; private set; }

		public SendLinkType MinLinkSecurity { get; private set; }

		public int MaxLinkAge { get; private set; }

		public LinkInformation(bool bDownloadBrainmark, bool bDownloadOriginal, SendLinkType iMinLinkSecurity, int iMaxLinkage)
		{
			MaxLinkAge = iMaxLinkage;
			DownloadBrainmark = bDownloadBrainmark;
			MinLinkSecurity = iMinLinkSecurity;
			DownloadOriginal = bDownloadOriginal;
		}
	}
}
