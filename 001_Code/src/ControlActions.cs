/*
 * Static helpers keep the program-wide server and recent-item arrays on Program up to date, and
 * save each change through Program._settings. Each list edit builds a new array in a local
 * collection and only then replaces the Program field before the XML is rewritten, so any caller
 * still holding the old array keeps its old contents. The remaining helpers fill a URL combo box
 * from settings, show a server dialog prefilled from a Server, and open an object's page in the
 * browser.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Brainloop.Client.Tools.Helpers;
using SendTo.Code.Enums;

namespace SendTo
{
    public class ControlActions
    {
        /// <summary>
        /// Appends every known server from settings in their stored order; items already in the
        /// combo box are not cleared first.
        /// </summary>
        public static void FillKnownSites(System.Windows.Forms.ComboBox tSysURL)
        {
            string[] sKnownServers = Program._settings.KnownServers;
            for (int i = 0; i < sKnownServers.Length; i++)
            {
                string sCurServer = sKnownServers[i];
                tSysURL.Items.Add(sCurServer);
            }
        }

        /// <summary>
        /// The new server goes in first and any existing entry equal to it is skipped, so adding a
        /// known server moves it to the front: [A, B, C] plus B gives [B, A, C].
        /// </summary>
        public static void AddServer(Server oServer)
        {
            Server[] oOldServers;
            ArrayList oServers;

            oOldServers = Program._servers;
            oServers = new ArrayList();
            oServers.Add(oServer);

            for (int i = 0; i < oOldServers.Length; i++)
            {
                Server oCurServer = oOldServers[i];
                if (oCurServer.Equals(oServer))
                {
                    continue;
                }
                else
                {
                    oServers.Add(oCurServer);
                }
            }
            Program._servers = (Server[]) oServers.ToArray(typeof(Server));
            Program._settings.UpdateServerXML();
        }

        /// <summary>
        /// Swaps each entry that equals the modified server for the new object in its existing
        /// position; if nothing matches, the contents stay the same but the array and XML are still
        /// replaced.
        /// </summary>
        public static void ChangeServer(Server oModifiedServer)
        {
            Server[] oOldServers;
            List<Server> oServers;

            oOldServers = Program._servers;
            oServers = new List<Server>();

            for (int i = 0; i < oOldServers.Length; i++)
            {
                Server oCurServer = oOldServers[i];
                if (oCurServer.Equals(oModifiedServer))
                    oServers.Add(oModifiedServer);
                else
                    oServers.Add(oCurServer);
            }

            Program._servers = oServers.ToArray();
            Program._settings.UpdateServerXML();
            Program._settings.UpdateServerXML();
        }

        /// <summary>
        /// Drops null entries and every entry with the same ObjectID, saves, and returns the new
        /// array; a null argument changes nothing and returns the current array.
        /// </summary>
        public static Recent[] RemoveRecent(Recent oRecent)
        {
            if (oRecent != null)
            {
                Program._recents = Program._recents.Where(p => p != null).Where(p => p.ObjectID != oRecent.ObjectID).ToList().ToArray();
                Program._settings.UpdateRecentXML();
            }
            return Program._recents;
        }
        /// <summary>
        /// Removes only the entry at iIndex, so [r0, r1, r2] with 1 gives [r0, r2]; an index
        /// outside the array removes nothing, but the XML is still rewritten.
        /// </summary>
        public static void RemoveRecent(int iIndex)
        {
            Recent[] oOldRecents;
            ArrayList oRecents;

            oOldRecents = Program._recents;
            oRecents = new ArrayList();

            for (int i = 0; i < oOldRecents.Length; i++)
            {
                Recent oCurrentRecent = oOldRecents[i];
                if (i == iIndex)
                    continue;
                else
                    oRecents.Add(oCurrentRecent);
            }

            Program._recents = (Recent[]) oRecents.ToArray(typeof(Recent));
            Program._settings.UpdateRecentXML();
        }

        public static bool ModifyServer(Server oServer)
        {
            // The URL box is filled but disabled, so only credentials, certificate and login
            // settings can be changed here.
            ServerDialog oServerDialog = new ServerDialog(oServer);

            oServerDialog.txtSystemURL.Text = oServer.URL;
            oServerDialog.txtSystemURL.Enabled = false;
            oServerDialog.txtUsername.Text = oServer.UserLogin;
            // The stored secure password is turned back into plain text for the box; with no
            // stored password the box is left empty.
            oServerDialog.txtPassword.Text = oServer.Password != null ? SecurityUtil.GetStringFromSecure(oServer.Password) : string.Empty;
            oServerDialog.cbRememberPassword.Checked = oServer.RememberPassword;
            oServerDialog.txtSamlUser.Text = oServer.SamlUsername;
            oServerDialog.cbEnableCertificatePinning.Checked = oServer.EnableCertificatePinning;

            // Without a certificate the three certificate boxes keep the dialog's own defaults.
            if (oServer.Certificate != null)
            {
                oServerDialog.txtCertificateSubject.Text = oServer.Certificate.Subject;
                oServerDialog.txtCertificateIssuer.Text = oServer.Certificate.Issuer;
                oServerDialog.txtCertificateSerialnumer.Text = oServer.Certificate.GetSerialNumberString();
            }

            switch (oServer.LoginMethod)
            {
                case LoginMethods.UsernamePassword:
                    oServerDialog.tabControlAuthentication.SelectedTab = oServerDialog.tabUsername;
                    break;
                case LoginMethods.Certificate:
                    oServerDialog.tabControlAuthentication.SelectedTab = oServerDialog.tabCertificate;
                    break;
                case LoginMethods.SAML:
                    oServerDialog.tabControlAuthentication.SelectedTab = oServerDialog.tabSaml;
                    break;
                // Any other login method leaves whichever tab the dialog selects by itself.
                default:
                    break;
            }

            // The using block disposes the dialog once ShowDialog returns; the result is true only
            // when the user closes it with OK.
            using (oServerDialog)
                return oServerDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK;
        }
        public static void ViewDMOInWebBrowser(DMO oDMO, Server oServer)
        {      
              // The server URL is used exactly as stored, with the object's page path and ID added
              // to the end.
              string sRequestUrl = oServer.URL + "/dmo/dmo.aspx?intObjectID=" + oDMO.ID;
              Util.OpenPath(sRequestUrl);
        }
    }
}
