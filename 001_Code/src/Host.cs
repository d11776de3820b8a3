/*
 * Models a host that is identified by a numeric ID and has a display name. A host can be built
 * from values or from an XML node's hostID and hostName attributes. Equality and hashing use only
 * the ID, so two hosts with the same ID but different names are equal. The nested comparer orders
 * hosts by name, ignoring case.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

namespace SendTo
{
    public class Host
    {
        public int ID { get; private set; }

        public string Name { get; private set; }

        public Host(int id, string name)
        {
            ID = id;
            Name = name;
        }

        /// <summary>
        /// If an attribute is missing, reading its Value throws NullReferenceException. A
        /// non-numeric hostID makes Convert.ToInt32 throw FormatException.
        /// </summary>
        public Host(XmlNode oNode)
        {
            ID = Convert.ToInt32(oNode.Attributes["hostID"].Value);
            Name = oNode.Attributes["hostName"].Value;
        }

        public override bool Equals(object obj)
        {
            if ((object)(obj as Host) == null)
            {
                return false;
            }

            return Equals((Host)obj); 
        }

        public bool Equals(Host oHost)
        {
            if ((object)oHost == null)
            {
                return false;
            }

            return oHost.ID == this.ID;
        }

        public override int GetHashCode()
        {
            return this.ID.GetHashCode();
        }

        public class HostComparer : IComparer
        {
            /// <summary>
            /// Casting throws InvalidCastException when either argument is not a Host.
            /// </summary>
            public int Compare(Object a, Object b)
            {
                return Compare((Host)a, (Host)b);
            }

            public int Compare(Host a, Host b)
            {
                // Null sorts first: (host, null) gives 1, (null, host) gives -1, and (null, null)
                // gives 0.
                if (((object)a != null) && ((object)b == null))
                {
                    return 1;
                }

                if ((object)a == null)
                {
                    return (object)b == null ? 0 : -1;
                }

                return string.Compare(a.Name, b.Name, true);
            }
        }
    }
}
