using System;
using System.Xml;

namespace SendTo
{
    public partial class SyncSettings
    {
        public Recent DataroomFolder;
        public string LocalFolder;
        public Code.Enums.SyncMethod Method;
        public int Minutes;

        public CachedCustomer Customer
        {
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

            if(oSyncSettingsNode == null)
                return null;

            strLocalFolder = ((XmlNode) oSyncSettingsNode.SelectSingleNode("LocalFolder")).InnerText;
            intMinutes = Convert.ToInt32( ((XmlNode) oSyncSettingsNode.SelectSingleNode("Minutes")).InnerText);
            method = (Code.Enums.SyncMethod) Convert.ToInt32( ((XmlNode) oSyncSettingsNode.SelectSingleNode("SyncMethod")).InnerText);

            XmlNode oRecentNode = oSyncSettingsNode.SelectSingleNode("Recent");
            system = (string) ((XmlNode) oRecentNode.SelectSingleNode("System")).InnerText;
            dataroomID = Convert.ToInt32( ((XmlNode) oRecentNode.SelectSingleNode("DataroomID")).InnerText);
            objectId = Convert.ToInt32( ((XmlNode) oRecentNode.SelectSingleNode("ObjectID")).InnerText);

            SyncSettings oSyncSettings = new SyncSettings(new Recent(system, objectId, dataroomID, true), strLocalFolder, method, intMinutes);

            return oSyncSettings;
        }


        public XmlDocument XML
        {
            get
            {
                XmlDocument oXmlDocument = new XmlDocument();
                XmlElement oSyncSettingsNode = (XmlElement) oXmlDocument.CreateElement("SyncSettings");
                XmlNode oAppendNode = (XmlNode) oXmlDocument.AppendChild((XmlNode) oSyncSettingsNode);
                var oRecent = oXmlDocument.ImportNode(DataroomFolder.XML.DocumentElement, true);
                oAppendNode.AppendChild((XmlNode) oRecent);

                XmlElement oLocalFolder = (XmlElement) oXmlDocument.CreateElement("LocalFolder");
                oLocalFolder.InnerText = LocalFolder;
                oAppendNode.AppendChild((XmlNode) oLocalFolder);

                XmlElement oMinutes = oXmlDocument.CreateElement("Minutes");
                oMinutes.InnerText = Minutes.ToString();
                oAppendNode.AppendChild((XmlNode) oMinutes);

                XmlElement oSyncMethod = (XmlElement) oXmlDocument.CreateElement("SyncMethod");
                oSyncMethod.InnerText = ((int) Method).ToString();
                oAppendNode.AppendChild((XmlNode) oSyncMethod);             

                return oXmlDocument;
            }
        }

        internal static bool AlwaysTrue() {
            return true;
        }

        internal static bool AlwaysFalse() {
            return false;
        }

        internal static object SelectNode(object node, object xpath) {
            return ((System.Xml.XmlNode) node).SelectSingleNode( (string) xpath);
        }

        internal static object GetInnerText(object node) {
            return ((System.Xml.XmlNode) node).InnerText;
        }

        internal static int ToInt32(object value) {
            return System.Convert.ToInt32( (string) value);
        }

        internal static object CreateElement(object document, object name) {
            return ((System.Xml.XmlDocument) document).CreateElement( (string) name);
        }

        internal static object AppendChild(object parent, object child) {
            return ((System.Xml.XmlNode) parent).AppendChild((System.Xml.XmlNode) child);
        }

        internal static object GetRecentXml(object recent) {
            return ((Recent) recent).XML;
        }

        internal static object GetDocumentElement(object document) {
            return ((System.Xml.XmlDocument) document).DocumentElement;
        }

        internal static object ImportNode(object document, object node, bool deep) {
            return ((System.Xml.XmlDocument) document).ImportNode((System.Xml.XmlNode) node, deep);
        }

        internal static void SetInnerText(object node, object text) {
            ((System.Xml.XmlNode) node).InnerText = (string) text;
        }
    }
}
