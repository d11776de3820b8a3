using System;
using System.Collections.Generic;
using System.Xml;

namespace SendTo
{
    public static class XmlHelpers
    {
        /// <summary>
        /// GetNode creates every missing element on the path, so removing a path that did not exist
        /// first creates it and then removes the last element.
        /// </summary>
        public static void RemoveNode(ref XmlDocument document, string xmlPath)
        {
            XmlNode oNode = GetNode(ref document, xmlPath);

            oNode.ParentNode.RemoveChild(oNode);
        }

        public static string[] GetStringArray(XmlDocument document, string xmlPath, string[] Default)
        {
            string[] Result = null;
            Result = Default;
            // All getters prefix "/evdavex", so xmlPath must start with "/" and is read below the
            // root. For example, "/option/Server" becomes "/evdavex/option/Server". A bad XPath or
            // any other exception returns Default.
            xmlPath = "/evdavex" + xmlPath;
            try
            {
                XmlNodeList l_NodeList = document.SelectNodes(xmlPath);

                // If nothing matches, Default is returned, which may be null.
                if (l_NodeList != null && l_NodeList.Count > 0)
                {
                    Result = new string[l_NodeList.Count];
                    int i = 0;
                    foreach (XmlNode xml in l_NodeList)
                    {
                        Result[i++] = xml.InnerText;
                    }
                }
            }
            catch { }
            return Result;
        }

        public static int GetInt(XmlDocument document, string xmlPath, int Default)
        {
            int Result = 0;
            xmlPath = "/evdavex" + xmlPath;
            Result = Default;
            try
            {
                XmlNode l_Node = document.SelectSingleNode(xmlPath);

                if (l_Node != null)
                {
                    // This uses the current culture. Text that is not a number falls back to
                    // Default through the catch.
                    Result = Convert.ToInt32(l_Node.InnerText);
                }
            }
            catch { }
            return Result;
        }

        public static double GetDouble(XmlDocument document, string xmlPath, double Default)
        {
            double Result = 0;
            xmlPath = "/evdavex" + xmlPath;
            Result = Default;
            try
            {
                XmlNode l_Node = document.SelectSingleNode(xmlPath);

                if (l_Node != null)
                {
                    // The invariant culture makes "1.5" read as one and a half under every locale.
                    Result = Convert.ToDouble(l_Node.InnerText, System.Globalization.CultureInfo.InvariantCulture);
                }
            }
            catch { }
            return Result;
        }


        public static string GetString(XmlDocument document, string xmlPath)
        {
            return GetString(document, xmlPath, null);
        }

        public static string GetString(XmlDocument document, string xmlPath, string Default)
        {
            string Result = null;
            xmlPath = "/evdavex" + xmlPath;
            Result = Default;
            try
            {
                XmlNode l_Node = document.SelectSingleNode(xmlPath);

                if (l_Node != null)
                {
                    Result = l_Node.InnerText;
                }
            }
            catch { }
            return Result;
        }

        public static bool GetBool(XmlDocument document, string xmlPath, bool Default)
        {
            bool Result = false;
            xmlPath = "/evdavex" + xmlPath;
            Result = Default;
            try
            {
                XmlNode l_Node = document.SelectSingleNode(xmlPath);

                if (l_Node != null)
                {
                    // "true" and "false" match in any case, and "0" and "1" are also accepted. Any
                    // other text keeps Default.
                    if (l_Node.InnerText.ToLower() == "true")
                    {
                        Result = true;
                    }
                    else if (l_Node.InnerText.ToLower() == "false")
                    {
                        Result = false;
                    }
                    else if (l_Node.InnerText == "0")
                    {
                        Result = false;
                    }
                    else if (l_Node.InnerText == "1")
                    {
                        Result = true;
                    }
                }
            }
            catch { }
            return Result;
        }

        public static void AddSettingToXml(ref XmlDocument document, string xmlPath, string value)
        {
            // Missing elements on the path are created first. Setting InnerText replaces any
            // existing children.
            GetNode(ref document, xmlPath).InnerText = value;
        }

        public static void AddSettingArrayToXml(ref XmlDocument document, string xmlPath, string elementName, IEnumerable<string> sValues)
        {
            XmlNode xmlNode = GetNode(ref document, xmlPath);
            // This appends to what is already there, so calling it twice duplicates the elements.
            foreach (string sValue in sValues)
            {
                XmlElement element = document.CreateElement(elementName);
                xmlNode.AppendChild(element).InnerText = sValue;
            }
        }

        public static XmlNode GetNode(ref XmlDocument document, string xmlPath)
        {
            XmlNode oNode = null;
            XmlNode l_Node = null;
            // Empty segments are dropped, so "/option/Server" and "option/Server" are the same.
            // Unlike the getters, the path starts at whatever the document element is. An empty
            // path returns null.
            string[] XmlNodes = xmlPath.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            l_Node = document.DocumentElement;

            for (int i = 0; i < XmlNodes.Length; i++)
            {
                xmlPath = XmlNodes[i];
                // Each segment is used as an XPath step, and the first match is reused. A missing
                // segment is created as a new child.
                oNode = l_Node.SelectSingleNode(xmlPath);

                if (oNode != null)
                {
                    l_Node = oNode;
                    continue;
                }

                XmlElement l_Element = document.CreateElement(xmlPath);
                oNode = l_Node.AppendChild(l_Element);
                l_Node = oNode;
            }

            return oNode;
        }
    }
}
