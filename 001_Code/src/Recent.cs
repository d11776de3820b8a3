/*
 * Represents one recently used folder: its server path text, the folder object's ID, its dataroom
 * ID and a recent flag. The folder can be written out as a small XML document. Two entries are
 * equal when they resolve to the same server, compared by URL without protocol, and have the same
 * object ID. The static AddRecent and RemoveRecent methods rebuild Program._recents and persist it
 * through Program._settings. AddRecent puts the new entry first, drops any equal older entries and
 * limits the list to the RecentFolders setting.
 */
using System;
using System.Collections;
using System.Linq;
using System.Xml;
using System.Globalization;

namespace SendTo
{
    public class Recent
    {
        public Recent(string system, int objectId, int dataroomId, bool isRecent)
        {
            System = system;
            FolderName = system.Split('/').Select(part => part.Trim()).LastOrDefault(part => part.Length > 0);
            ObjectID = objectId;
            DataroomID = dataroomId;
            IsRecent = isRecent;
        }

        public string System { get; private set; }

        public string FolderName { get; private set; }

        public int ObjectID { get; private set; }

        public int DataroomID { get; private set; }

        public bool IsRecent { get; private set; }

        /// <summary>
        /// The server is resolved again on every read. Any exception from the lookup is swallowed,
        /// and the property returns null instead.
        /// </summary>
        public Server Server
        {
            get
            {
                try
                {
                    return Util.GetServerFromPath(this.System);
                }
                catch { }

                return null;
            }
        }

        /// <summary>
        /// Each read builds a new document with a Recent root and System, DataroomID and ObjectID
        /// children. The IDs are written with invariant culture, and FolderName and IsRecent are
        /// not written.
        /// </summary>
        public XmlDocument XML
        {
            get
            {
                XmlDocument doc = new XmlDocument();
                XmlElement recent = doc.CreateElement("Recent");
                XmlNode n = doc.AppendChild(recent);

                XmlElement system = doc.CreateElement("System");
                system.InnerText = this.System;
                n.AppendChild(system);

                XmlElement dataroomID = doc.CreateElement("DataroomID");
                dataroomID.InnerText = DataroomID.ToString(CultureInfo.InvariantCulture);
                n.AppendChild(dataroomID);

                XmlElement objectID = doc.CreateElement("ObjectID");
                objectID.InnerText = ObjectID.ToString(CultureInfo.InvariantCulture);
                n.AppendChild(objectID);

                return doc;
            }
        }

        public override bool Equals(object obj)
        {
            if ((object)(obj as Recent) == null)
            {
                return false;
            }

            return Equals((Recent)obj);
        }

        /// <summary>
        /// If either entry's Server cannot be resolved, the result is false, even when an entry is
        /// compared with itself. Such entries are therefore never treated as duplicates.
        /// </summary>
        public bool Equals(Recent oRecent)
        {
            if ((object)oRecent == null)
            {
                return false;
            }

            if ((object)oRecent.Server == null)
            {
                return false;
            }

            if ((object)this.Server == null)
            {
                return false;
            }

            if (oRecent.Server.URLWithoutProtocol != this.Server.URLWithoutProtocol)
            {
                return false;
            }

            return (oRecent.ObjectID == this.ObjectID);
        }

        public override int GetHashCode()
        {
            // as Equals: recents of one object on one server are equal, whatever their path text
            return this.ObjectID.GetHashCode();
        }

        /// <summary>
        /// Reloads settings and recents first, then puts the new entry first and appends older
        /// entries until the list reaches RecentFolders. For example, with a limit of 3 and
        /// [A,B,C], adding B gives [B,A,C] and adding D gives [D,A,B]. A limit below 1 never equals
        /// i, so nothing is cut.
        /// </summary>
        public static void AddRecent(Recent oRecent)
        {
            Program._settings.Refresh();

            Program._recents = Program._settings.GetRecent();

            ArrayList updatedFolders = new ArrayList();
            updatedFolders.Add(oRecent);

            int i = 1;

            Recent[] recentFolders = Program._recents;

            // Check If We Already Contain This Recent.
            for (int x = 0; x < recentFolders.Length; x++)
            {
                Recent r = recentFolders[x];

                // If We Already Contain It Then Skip Adding It To Our Array List
                if (r.Equals(oRecent))
                {
                    continue; 
                }

                // i counts the entries already in the list, which starts at 1 because it holds the
                // new entry.
                if (i == Program._settings.RecentFolders)
                {
                    break;
                }

                updatedFolders.Add(r);
                i++;
            }

            Program._recents = (Recent[])updatedFolders.ToArray(typeof(Recent));

            Program._settings.UpdateRecentXML();
        }

        /// <summary>
        /// Works on the in-memory Program._recents without reloading settings, and removes every
        /// entry equal to the given one before saving.
        /// </summary>
        public static void RemoveRecent(Recent oRecent)
        {
            ArrayList updatedFolders = new ArrayList();

            Recent[] recentFolders = Program._recents;

            for (int i = 0; i < recentFolders.Length; i++)
            {
                Recent r = recentFolders[i];

                if (r.Equals(oRecent))
                {
                    continue;
                }

                updatedFolders.Add(r);
            }

            Program._recents = (Recent[])updatedFolders.ToArray(typeof(Recent));

            Program._settings.UpdateRecentXML();
        }
    }
}
