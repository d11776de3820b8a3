using System.Windows.Forms;
using SendTo.Code.Enums;

namespace SendTo.Controls
{
	public class TreeNodeTag
	{
		public Server Server { get; private set; }

		public Dataroom Dataroom { get; private set; }

		public DMO DMO { get; private set; }

		public Host Host { get; private set; }

		public NodeType TreeNodeType { get; private set; }

		/// <summary>
		/// All reference properties stay null here.
		/// </summary>
		public TreeNodeTag(NodeType eNodeType)
		{
			TreeNodeType = eNodeType;
		}

		/// <summary>
		/// Constructor for Serverinformation
		/// </summary>
		/// <param name="oServer">Server information</param>
		/// <param name="eNodeType">Type of Node: NodeType.Server</param>
		public TreeNodeTag(Server oServer, Host oHost, NodeType eNodeType)
		{
			this.Server = oServer;
			this.Host = oHost;
			TreeNodeType = eNodeType;
		}

		/// <summary>
		/// Constructor for DMOs
		/// </summary>
		/// <param name="oServer">Server information</param>
		/// <param name="oDataroom">Dataroom information</param>
		/// <param name="oDMO">DMO information</param>
		/// <param name="eNodeType">Type of Node: NodeType.DMO else just the server needed</param>
		public TreeNodeTag(Server oServer, Dataroom oDataroom, DMO oDMO, NodeType eNodeType)
		{
			this.Server = oServer;
			this.Dataroom = oDataroom;
			this.DMO = oDMO;
			TreeNodeType = eNodeType;
		}

		/// <summary>
		/// Joins the non-null parts with ':' in a fixed order. For example, a server URL "a.b", DMO
		/// ID 5 and a type value of 3 give "a.b:5:3".
		/// </summary>
		public override string ToString()
		{
			string sRet = string.Empty;

			if (this.Server != null)
			{
				sRet = sRet + this.Server.URLWithoutProtocol + ":";
			}

			if (this.Host != null)
			{
				sRet = sRet + this.Host.ID + ":";
			}

			if (this.Dataroom != null)
			{
				sRet = sRet + this.Dataroom.ID + ":";
			}

			if (this.DMO != null)
			{
				sRet = sRet + this.DMO.ID + ":";
			}

			// The node type is always appended last, so a tag with only a type still gives its
			// number.
			sRet += ((int)TreeNodeType).ToString();

			return sRet;
		}
	}
}
