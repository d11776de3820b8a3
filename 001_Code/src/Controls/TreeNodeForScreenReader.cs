/*
 * Tree node whose raw Tag fails to compile here, steering reads to the typed TreeNodeTag, which is
 * null otherwise.
 */
using System;
using System.Windows.Forms;

namespace SendTo.Controls
{
	public class TreeNodeForScreenReader : TreeNode
	{
		[Obsolete("Please use TreeNodeTag instead", true)]
		public new object Tag
		{
			get
			{
				return base.Tag;
			}
			set
			{
				base.Tag = value;
			}
		}

		public TreeNodeTag TreeNodeTag => base.Tag as TreeNodeTag;
	}
}
