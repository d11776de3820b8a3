using System;
using System.Collections;
using System.Collections.Generic;
using BrainloopClientLibrary.BrainloopServices;
using SendTo.Code.Enums;

namespace SendTo
{
    /// <summary>
    /// Complete menu structure.
    /// </summary>
    public class Dataroom
    {
        /// <summary>
        /// Default construtor.
        /// </summary>
        /// <param name="iID">Unique identifier (normally the Project Workspace ID).</param>
        /// <param name="sName">The externally visible name of the dataroom.</param>
        /// <param name="iSMSLoginPolicy">Bitfield of allowed login and authentication methods.</param>
        public Dataroom(int iID, string sName, int iSMSLoginPolicy)
        {
            // HostID and RootFolderID start at -1, meaning no host and the default root; the
            // DataroomItem constructor replaces both.
            _children = new DMO[] {  };
            HostID = -1;
            RootFolderID = -1;
            ID = iID;
            Name = sName;
            // The integer is taken as a bitfield of TokenType flags without validation; every
            // constructor overwrites the field initializer here.
            SMSLoginPolicy = (TokenType)iSMSLoginPolicy;
        }

        /// <summary>
        /// Chains to the basic constructor first, then fills in the host, root folder and style
        /// URLs from the server item.
        /// </summary>
        public Dataroom(DataroomItem oDataroom)
            : this(oDataroom.ID, oDataroom.Name, oDataroom.SMSLoginPolicy)
        {
            HostID = oDataroom.DRCID;
            RootFolderID = oDataroom.RootFolderID;
            // Null URLs make Logo and Stylesheet fall back to their built-in relative paths.
            _urlLogo = oDataroom.LogoUrl;
            _urlStylesheet = oDataroom.StylesheetUrl;
        }

        public override string ToString()
        {
            string result = "";

            result += "Dataroom" + "\n";
            result += "ID: " + ID + "\n";
            result += "Name: " + Name + "\n";
            result += "Host ID: " + HostID + "\n";
            // Uses Logo, so the default path appears when no logo URL is set.
            result += "Logo: " + Logo + "\n";
            result = result + "_urlStylesheet: " + _urlStylesheet + "\n";
    
            return result;
        }

        /// <summary>
        /// Null is ignored, and entries equal under DMO.Equals, meaning the same name ignoring
        /// case, are skipped; the array is replaced only when something is added.
        /// </summary>
        public void AddChild(DMO oDMO)
        {
            if (oDMO == null)
            {
                return;
            }

            ArrayList newDMOs = new ArrayList(_children);
            if (!newDMOs.Contains(oDMO))
            {
                newDMOs.Add(oDMO);
                _children = new DMO[newDMOs.Count];
                newDMOs.CopyTo(_children);
            }
        }

        public void AddChildren(DMO[] aDMOs)
        {
            // aDMOs must not be null; its null elements are skipped by AddChild.
            foreach (DMO oDMO in aDMOs)
            {
                AddChild(oDMO);
            }
        }

        #region Properties

        /// <summary>
        /// Unique identifier (normally the Project Workspace ID).
        /// </summary>
        public int ID
        {
            get { return _id; }
            private set { _id = value; }
        }
        
        /// <summary>
        /// The externally visible name of the dataroom.
        /// </summary>
        public string Name
        {
            get { return _name; }
            private set { _name = value; }
        }
        
        /// <summary>
        /// An url where to pick up the logo image (or a default logo). 
        /// </summary>
        public string Logo
        {
            // Only null falls back to the default; an empty URL is returned as it is.
            get { return _urlLogo ?? "/customerfiles/logos/b_ball.gif"; }
        }

        /// <summary>
        /// An url where to pick up the stylesheet (or a default stylesheet).
        /// </summary>
        public string Stylesheet
        {
            get { return _urlStylesheet ?? "/customerfiles/css/default.css"; }
        }

        /// <summary>
        /// Id of the topmost visible folder. Default root of the context (complete structure or dataroom) for id -1.
        /// </summary>
        public int RootFolderID
        {
            get { return _rootFolderId; }
            private set { _rootFolderId = value; }
        }

        /// <summary>
        /// Id of the host project workspace (i.e. the complete structure).
        /// </summary>
        public int HostID
        {
            get { return _hostId; }
            private set { _hostId = value; }
        }

        /// <summary>
        /// Returns if no login policy is set or UsernamePassword is an allowed login token type.
        /// </summary>
        public bool AllowUsernamePasswordLogin
        {
            // A policy of 0 places no restriction, so password login is allowed; e.g. a policy
            // holding only SMSEveryDay returns false.
            get
            {
                if (SMSLoginPolicy == 0)
                    return true;
                if ((SMSLoginPolicy & TokenType.UsernamePassword) == TokenType.UsernamePassword)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Actually returns if any SMS login is allowed.
        /// </summary>
        public bool AllowSMSLogin
        {
            get
            {
                // True if any one of the three SMS interval flags is set, e.g. SMSEveryWeek alone.
                if ((SMSLoginPolicy & TokenType.SMSEverySession) == TokenType.SMSEverySession ||
                    (SMSLoginPolicy & TokenType.SMSEveryDay) == TokenType.SMSEveryDay ||
                    (SMSLoginPolicy & TokenType.SMSEveryWeek) == TokenType.SMSEveryWeek)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Actually returns if SMS login on an every session base is allowed.
        /// </summary>
        public bool AllowSMSEverySessionLogin
        {
            get
            {
                if ((SMSLoginPolicy & TokenType.SMSEverySession) == TokenType.SMSEverySession)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Actually returns if SMS login on an every day base is allowed.
        /// </summary>
        public bool AllowSMSEveryDayLogin
        {
            get
            {
                if ((SMSLoginPolicy & TokenType.SMSEveryDay) == TokenType.SMSEveryDay)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Actually returns if SMS login on an every week base is allowed.
        /// </summary>
        public bool AllowSMSEveryWeekLogin
        {
            get
            {
                if ((SMSLoginPolicy & TokenType.SMSEveryWeek) == TokenType.SMSEveryWeek)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Actually returns if certificates are an allowed login method.
        /// </summary>
        public bool AllowCertificateLogin
        {
            get
            {
                if ((SMSLoginPolicy & TokenType.Certificate) == TokenType.Certificate)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Actually returns if LDAP domains are an allowed login method.
        /// </summary>
        public bool AllowLdapLogin
        {
            get
            {
                if ((SMSLoginPolicy & TokenType.LdapDomain) == TokenType.LdapDomain)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Actually returns if non-mobile users may authenticate via SMS.
        /// </summary>
        public bool AllowSMSNonMobileUsers
        {
            get
            {
                if ((SMSLoginPolicy & TokenType.SMSNonMobile) == TokenType.SMSNonMobile)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Array of all child objects.
        /// </summary>
        public DMO[] Children
        {
            get
            {
                // Every read copies the children into a new array and stores it, so each call
                // allocates.
                ArrayList newDMOs = new ArrayList(_children);
                newDMOs.TrimToSize();
                _children = new DMO[newDMOs.Count];
                newDMOs.CopyTo(_children);
                return _children;
            }
        }

        #endregion

        #region Fields

        private int _id;
        private string _name;
        private readonly string _urlLogo;
        private readonly string _urlStylesheet;
        private int _rootFolderId;
        private int _hostId;
        /// <summary>
        /// Public and writable, so the Allow properties reflect any later change to it.
        /// </summary>
        public TokenType SMSLoginPolicy = TokenType.UsernamePassword;
        private DMO[] _children;

        #endregion

        
    }
}
