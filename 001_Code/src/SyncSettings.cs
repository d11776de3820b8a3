/*
 * Holds one folder-sync setup: a dataroom folder, a local folder, a sync method and an interval in
 * minutes. The customer and hour window are read live from the global Program._settings.
 * GetSyncSettings rebuilds an instance from a SyncSettings XML node, and XML writes one back. The
 * two must agree on element names, and GetSyncSettings expects the folder data under a child named
 * Recent.
 */
using System;
using System.Xml;

namespace SendTo
{
    public class SyncSettings
    {
        public Recent DataroomFolder;
        public string LocalFolder;
        public Code.Enums.SyncMethod Method;
        public int Minutes;

        public CachedCustomer Customer
        {
            // A new CachedCustomer is built on every read, using the text before the first slash
            // of DataroomFolder.System, trimmed; for example "abc / x" gives "abc".
            get { return new CachedCustomer(Program._settings.SyncCustomer, DataroomFolder.System.Split('/')[0].Trim()); }
        }

        public int FromHour
        {
            get { return Program._settings.SyncFromHour; }
        }

        public int TillHour
        {
            get { return Program._settings.SyncTillHour; }
        }

        public int HourOnly
        {
            get { return Program._settings.SyncHourOnly; }
        }

        public SyncSettings(Recent dataroomFolder, string localFolder, Code.Enums.SyncMethod method, int minutes)
        {
            DataroomFolder = dataroomFolder;
            LocalFolder = localFolder;
            Method = method;
            Minutes = minutes;
        }

        public static SyncSettings GetSyncSettings(XmlNode oSyncSettingsNode)
        {
            string strLocalFolder;
            int intMinutes;
            Code.Enums.SyncMethod method;
            string system;
            int objectId, dataroomID;

            // A null node yields null instead of throwing, but any missing child element below
            // makes SelectSingleNode return null and the InnerText access throw.
            if(oSyncSettingsNode == null)
                return null;

            strLocalFolder = oSyncSettingsNode.SelectSingleNode("LocalFolder").InnerText;
            intMinutes = Convert.ToInt32(oSyncSettingsNode.SelectSingleNode("Minutes").InnerText);
            // SyncMethod is stored as its integer value, so the number is cast straight back to
            // the enum.
            method = (Code.Enums.SyncMethod) Convert.ToInt32(oSyncSettingsNode.SelectSingleNode("SyncMethod").InnerText);

            XmlNode oRecentNode = oSyncSettingsNode.SelectSingleNode("Recent");
            system = oRecentNode.SelectSingleNode("System").InnerText;
            dataroomID = Convert.ToInt32(oRecentNode.SelectSingleNode("DataroomID").InnerText);
            objectId = Convert.ToInt32(oRecentNode.SelectSingleNode("ObjectID").InnerText);

            SyncSettings oSyncSettings = new SyncSettings(new Recent(system, objectId, dataroomID, true), strLocalFolder, method, intMinutes);

            return oSyncSettings;
        }


        public XmlDocument XML
        {
            get
            {
                XmlDocument oXmlDocument = new XmlDocument();
                XmlElement oSyncSettingsNode = oXmlDocument.CreateElement("SyncSettings");
                XmlNode oAppendNode = oXmlDocument.AppendChild(oSyncSettingsNode);
                // The folder's XML belongs to another XmlDocument, so it must be deep-imported
                // before it can be appended here.
                var oRecent = oXmlDocument.ImportNode(DataroomFolder.XML.DocumentElement, true);
                oAppendNode.AppendChild(oRecent);

                XmlElement oLocalFolder = oXmlDocument.CreateElement("LocalFolder");
                oLocalFolder.InnerText = LocalFolder;
                oAppendNode.AppendChild(oLocalFolder);

                XmlElement oMinutes = oXmlDocument.CreateElement("Minutes");
                oMinutes.InnerText = Minutes.ToString();
                oAppendNode.AppendChild(oMinutes);

                XmlElement oSyncMethod = oXmlDocument.CreateElement("SyncMethod");
                // The method is written as its integer so GetSyncSettings can cast it back.
                oSyncMethod.InnerText = ((int) Method).ToString();
                oAppendNode.AppendChild(oSyncMethod);             

                return oXmlDocument;
            }
        }
    }
}
